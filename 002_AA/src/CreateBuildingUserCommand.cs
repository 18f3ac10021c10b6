/*
 * Places a building for a player as a command that can be previewed, re-validated and replayed.
 * Prepare makes a temporary preview building, stores it under preparedCommandUId and reserves the
 * site. Unprepare hides that preview, releases the site and records that a preview existed.
 * Process checks the position again on the current board and creates the real building, marking it
 * Ready when Unprepare ran first. For train stations, Process also works out which tiles in front
 * of the platforms must accept track. Serialise and Deserialise use one fixed field order, and
 * fields added later are read only from newer bundles.
 */
using System;
using System.Collections.Generic;

public class CreateBuildingUserCommand : UserCommand
{
    private BuildingID buildingTypeId;
    private Age age;
    /// <summary>
    /// Integer rotation, turned into a direction vector with FloorIntVector2.CreateFromRotationInt
    /// wherever it is used; it is sent as a single byte, so only values 0 to 255 survive
    /// serialisation.
    /// </summary>
    private int rotation;
    private bool isFlipped;
    private int manualHeightChange;
    /// <summary>
    /// Kept as a reference so the command can be serialised; every step resolves it back to a
    /// layer, and Process treats a null result as failure.
    /// </summary>
    private FloorTileLayerRef floorTileLayerRef;
    public Building.State initialState;
    private bool isCreateFlag;
    private bool isConstructionPaused;
    private TerritoryOwnershipRequirementType territoryOwnershipRequirementType;

    public override byte byteTypeId
    {
        get
        {
            return (byte)FixedUserCommandTypeID.CREATE_BUILDING;
        }
        set
        {
        }
    }

    public Building createdBuilding { get; protected set; }

    /// <summary>
    /// Set by Unprepare and read by Process: a building made after its preview was removed gets
    /// PreparedState.Ready, otherwise NotPrepared.
    /// </summary>
    private bool hadPrepared;

    /// <summary>
    /// Leaves every field at its default until Deserialise fills it.
    /// </summary>
    public CreateBuildingUserCommand()
    {

    }

    public CreateBuildingUserCommand(BuildingID buildingTypeId, Age age, int rotation, bool isFlipped,
    int manualHeightChange, FloorTileLayer layer,
    TerritoryOwnershipRequirementType territoryOwnershipRequirementType = TerritoryOwnershipRequirementType.PlayerOwned,
    Building.State initialState = Building.State.UNDER_CONSTRUCTION,
    bool isCreateFlag = false,
    bool isConstructionPaused = false)
    {
        this.buildingTypeId = buildingTypeId;
        this.age = age;
        this.rotation = rotation;
        this.isFlipped = isFlipped;
        this.manualHeightChange = manualHeightChange;
        this.initialState = initialState;
        this.isCreateFlag = isCreateFlag;
        this.isConstructionPaused = isConstructionPaused;

        this.territoryOwnershipRequirementType = territoryOwnershipRequirementType;

        this.floorTileLayerRef = layer.GetRef();

    }

    public override void Prepare()
    {
        base.Prepare();
        FloorTileLayer layer = Game.instance.floorData.GetFloorTileLayerByRef(floorTileLayerRef);
        // The main base layer is the land layer one step from the chosen layer along the reversed
        // rotation vector; when there is none, no preview is made and no entry is stored.
        FloorTileLayer mainBaseLayer = Game.instance.floorData.GetLandLayer(layer.coord + FloorIntVector2.Reverse(FloorIntVector2.CreateFromRotationInt(rotation)));
        if (mainBaseLayer != null)
        {
            Building building = Entity.GenerateObject<Building>((byte)buildingTypeId);
            // The preview uid is preparedEntityUIdOffset plus the running counter, which advances
            // on each use; road preview flags count down from the same offset instead.
            building.OnTempCreation(age, preparedEntityUIdOffset + preparedEntityUIdCounter++);
            // Stores the preview as the only entity for this command; Unprepare reads it back as
            // entities[0].
            Game.instance.preparedCommandUIdPreparedEntityDict[preparedCommandUId] = new List<Entity> { building };
            // Shown as TEMPORARY while remembering that it would start UNDER_CONSTRUCTION.
            building.state = Building.State.TEMPORARY;
            building.tempConstructionState = Building.State.UNDER_CONSTRUCTION;

            building.preparedState = Building.PreparedState.Prepared;
            building.tempOccupierData.mainBaseLayer = mainBaseLayer;
            building.tempOccupierData.isFlipped = isFlipped;
            building.tempOccupierData.rotation = FloorIntVector2.CreateFromRotationInt(rotation);
            building.CreateRender();
            // Unprepare later passes the same arguments to UnprepareBuildingSite to undo this
            // reservation.
            Game.instance.PrepareBuildingSite(GetPlayer(), buildingTypeId, layer, FloorIntVector2.CreateFromRotationInt(rotation), isFlipped, manualHeightChange, preparedCommandUId, building);
        }
    }

    public override void Unprepare()
    {
        base.Unprepare();
        FloorTileLayer layer = Game.instance.floorData.GetFloorTileLayerByRef(floorTileLayerRef);
        Game.instance.UnprepareBuildingSite(GetPlayer(), buildingTypeId, layer, FloorIntVector2.CreateFromRotationInt(rotation), isFlipped, manualHeightChange, preparedCommandUId);
        hadPrepared = true;

        // TryGetValue covers the case where Prepare found no main base layer and stored nothing.
        if (Game.instance.preparedCommandUIdPreparedEntityDict.TryGetValue(preparedCommandUId, out List<Entity> entities))
        {
            Entity entity = entities[0];
            GameRender.instance.QueueEntityRenderHide(entity);
            Game.instance.preparedCommandUIdPreparedEntityDict.Remove(preparedCommandUId);
        }
    }

    public override bool Process()
    {
        FloorTileLayer layer = Game.instance.floorData.GetFloorTileLayerByRef(floorTileLayerRef);
        if (layer == null)
        {
            return false;
        }

        Player player = GetPlayer();
        List<FloorTileLayerDirections> prepareForwardTrackDirList = null;

        // Null for any building type without train station data, so only stations build the
        // track-direction list.
        var storationInfo = buildingTypeId.ToInfo()
            .GetCompInfo<BuildingTrainStationDataInfo>(EntityDataComponent.TypeID.Building_Train_Station);

        if (storationInfo != null)
        {
            prepareForwardTrackDirList = new List<FloorTileLayerDirections>();

            foreach (TrainStationPlatformGroupSpec platformGroupSpec in storationInfo.platformGroupSpecs)
            {
                foreach (FloorIntVector2 offset in platformGroupSpec.offsets)
                {
                    // Adjust track directions based on rotations and flips
                    FloorIntVector2 adjustedOffset = offset;
                    // Each platform offset is flipped first and then rotated. The target tile is
                    // the base tile (layer.coord minus the rotation vector), plus the rotated
                    // offset, plus one step along the rotated platform direction. Example: layer
                    // (5,5), rotation vector (1,0), rotated offset (0,2) and rotated direction
                    // (0,1) give (4,5)+(0,2)+(0,1) = (4,8).
                    if (isFlipped)
                    {
                        adjustedOffset.Flip();
                    }
                    FloorIntVector2 rotatedOffsetBelong = FloorIntVector2.Rotate(adjustedOffset, FloorIntVector2.CreateFromRotationInt(rotation));
                    FloorIntVector2 rotatedTrackDir = FloorIntVector2.Rotate(platformGroupSpec.platformDir, FloorIntVector2.CreateFromRotationInt(rotation));

                    FloorIntVector2 otherLayerCoord = (layer.coord - FloorIntVector2.CreateFromRotationInt(rotation)) + rotatedOffsetBelong + rotatedTrackDir;
                    FloorTileLayer otherLayer = Game.instance.floorData.GetLandLayer(otherLayerCoord);

                    // The required track directions are the platform direction turned one and
                    // three rotation steps past the building's rotation; the tile may be null when
                    // GetLandLayer finds no land at that coordinate.
                    prepareForwardTrackDirList.Add(new FloorTileLayerDirections
                    {
                        layer = otherLayer,
                        dirHash = new HashSet<FloorIntVector2>()
                        {
                            FloorIntVector2.Rotate(platformGroupSpec.platformDir, rotation + 1),
                            FloorIntVector2.Rotate(platformGroupSpec.platformDir, rotation + 3)
                        }
                    });
                }
            }
        }

        // The position is validated again on the board as it is when the command runs, and the
        // result is written into the shared ReusableData.tempValidityResult.
        if (!Game.instance.IsValidBuildingPosition(player, layer, buildingTypeId, age, FloorIntVector2.CreateFromRotationInt(rotation), isFlipped, manualHeightChange, territoryOwnershipRequirementType,
        false, ref ReusableData.tempValidityResult, null, null, false, prepareForwardTrackDirList))
        {
            return false;
        }

        createdBuilding = Game.instance.CreateBuilding(buildingTypeId, age, layer, FloorIntVector2.CreateFromRotationInt(rotation), isFlipped, manualHeightChange, player, initialState, isCreateFlag, isConstructionPaused);
        if (createdBuilding != null)
        {
            createdBuilding.preparedState = hadPrepared ? Building.PreparedState.Ready : Building.PreparedState.NotPrepared;
        }
        // A null building from CreateBuilding makes the command fail.
        return createdBuilding != null;
    }

    public override void OnProcessed()
    {
        // Only in networked mode, and only when the player has an ai2, is the new building
        // registered with it.
        if (Game.instance.networkMode == Game.NetworkMode.NETWORKED)
        {
            Player player = GetPlayer();

            if (player.ai2 != null)
            {
                player.ai2.RegisterCreatedBuilding(createdBuilding);
            }
        }

        base.OnProcessed();
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // Null until Process has created the building.
        return createdBuilding?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - floorTileLayerRef: {1}, buildingTypeId: {2}, age: {3}, rotation: {4}, isFlipped: {5}, initialState: {6}, isConstructionPaused: {7}, manualHeightChange: {8}", base.ToString(), floorTileLayerRef, buildingTypeId, age, rotation, isFlipped, initialState, isConstructionPaused, manualHeightChange);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // This order must match Deserialise exactly; the command's own fields come before the base
        // fields.
        offset = DataEncoder.Encode(buildingTypeId, buffer, offset);
        offset = DataEncoder.Encode(age, buffer, offset);
        offset = DataEncoder.Encode((byte)rotation, buffer, offset);
        offset = DataEncoder.Encode(isFlipped, buffer, offset);
        offset = DataEncoder.Encode(manualHeightChange, buffer, offset);
        offset = floorTileLayerRef.Serialise(buffer, offset);
        offset = DataEncoder.Encode((byte)initialState, buffer, offset);
        offset = DataEncoder.Encode(isCreateFlag, buffer, offset);
        offset = DataEncoder.Encode(isConstructionPaused, buffer, offset);
        offset = DataEncoder.Encode(territoryOwnershipRequirementType, buffer, offset);
        offset = base.Serialise(buffer, offset);
        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingTypeId, buffer, offset);
        offset = DataEncoder.Decode(out age, buffer, offset);
        byte _rotation;
        // Rotation was written as a byte and is widened back to int here.
        offset = DataEncoder.Decode(out _rotation, buffer, offset);
        rotation = _rotation;
        offset = DataEncoder.Decode(out isFlipped, buffer, offset);
        offset = DataEncoder.Decode(out manualHeightChange, buffer, offset);
        // A fresh reference is created because Deserialise fills an existing instance.
        floorTileLayerRef = new FloorTileLayerRef();
        offset = floorTileLayerRef.Deserialise(buffer, offset);
        byte _initialState;
        offset = DataEncoder.Decode(out _initialState, buffer, offset);
        initialState = (Building.State)_initialState;
        offset = DataEncoder.Decode(out isCreateFlag, buffer, offset);
        // Older bundles do not contain this field, so it keeps its default value and the read
        // offset stays aligned.
        if (CoreManager.instance.currentDeserialiseBundleVersion >= 978)
        {
            offset = DataEncoder.Decode(out isConstructionPaused, buffer, offset);
        }

        // Same as above: older bundles leave territoryOwnershipRequirementType at its default.
        if (CoreManager.instance.currentDeserialiseBundleVersion >= 1389)
        {
            offset = DataEncoder.Decode(out territoryOwnershipRequirementType, buffer, offset);
        }
        offset = base.Deserialise(buffer, offset);
        return offset;
    }
}
