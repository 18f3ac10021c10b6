/// <summary>
/// Building placement, entered by picking a building in the build menu: the picked building
/// follows the pointer as a prepared preview standing on the layer under it (its entrance one
/// step along the rotation), Shift + wheel turns it, and a left click orders it there for the
/// local player with its entrance flag. Cancelling leaves the mode.
/// </summary>
public class InputBuildingState : InputBaseState
{
    private BuildingID buildingTypeId;
    private Age age;
    private int rotation;
    private CreateBuildingUserCommand previewCommand;

    public InputBuildingState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public void ChangeBuilding(BuildingID buildingTypeId, Age age)
    {
        this.buildingTypeId = buildingTypeId;
        this.age = age;
        RefreshPreview();
    }

    public override void Exit()
    {
        ClearPreview();
        base.Exit();
    }

    public override void UnInitGame()
    {
        // The game's layers are gone, so the preview is forgotten rather than unprepared.
        previewCommand = null;
        base.UnInitGame();
    }

    public override void Update()
    {
        if (hasFloorTileLayerChanged)
        {
            RefreshPreview();
        }
    }

    public override void OnLeftMouseDown()
    {
        CreateBuildingUserCommand command = CreateCommand();
        if (command == null)
        {
            return;
        }
        // The preview holds the site, so it goes before the order is checked against the board.
        ClearPreview();
        Game.instance.RecordUserCommand(command, Player.me);
        RefreshPreview();
    }

    public override void OnScrollLeft()
    {
        rotation = (rotation + 3) % 4;
        RefreshPreview();
    }

    public override void OnScrollRight()
    {
        rotation = (rotation + 1) % 4;
        RefreshPreview();
    }

    /// <summary>
    /// The order for the building standing on the layer under the pointer; null off the map.
    /// </summary>
    private CreateBuildingUserCommand CreateCommand()
    {
        if (currentFloorTileLayer == null || buildingTypeId == default(BuildingID))
        {
            return null;
        }
        FloorIntVector2 entranceCoord = currentFloorTileLayer.coord + FloorIntVector2.CreateFromRotationInt(rotation);
        FloorTileLayer entranceLayer = Game.instance.floorData.IsInBounds(entranceCoord) ? Game.instance.floorData.GetLandLayer(entranceCoord) : null;
        if (entranceLayer == null)
        {
            return null;
        }
        return new CreateBuildingUserCommand(buildingTypeId, age, rotation, false, 0, entranceLayer, isCreateFlag: true);
    }

    private void RefreshPreview()
    {
        ClearPreview();
        if (Player.me == null)
        {
            return;
        }
        previewCommand = CreateCommand();
        if (previewCommand != null)
        {
            previewCommand.playerId = Player.me.gameId;
            previewCommand.Prepare();
        }
    }

    private void ClearPreview()
    {
        if (previewCommand != null)
        {
            previewCommand.Unprepare();
            previewCommand = null;
        }
    }
}
