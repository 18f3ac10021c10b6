/// <summary>
/// Structure placement for a building's fields: each left click on a land layer records one
/// structure of the chosen type there for the building's owner; the command checks the building's
/// limit and the layer. Cancelling leaves the mode.
/// </summary>
public class InputStructureState : InputBaseState
{
    private StructureID structureTypeId = StructureID.None;
    private Building building;

    public InputStructureState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public void ChangeStructure(StructureID structureTypeId, Building building)
    {
        this.structureTypeId = structureTypeId;
        this.building = building;
    }

    public override void Exit()
    {
        building = null;
        structureTypeId = StructureID.None;
        base.Exit();
    }

    public override void OnLeftMouseDown()
    {
        if (building == null || currentFloorTileLayer == null || currentFloorTileLayer.IsWater())
        {
            return;
        }
        Game.instance.RecordUserCommand(new CreateStructureUserCommand(building, structureTypeId, 0, currentFloorTileLayer), building.ownerData.owner);
    }
}
