/// <summary>
/// Destroys a building by uid, with a prepare step that flags the building as pending destruction
/// and an unprepare step that clears the flag again. All three steps look the uid up again and do
/// nothing, or return false, when the building is gone. Process returns whatever the game's destroy
/// call reports.
/// </summary>
public class DestroyBuildingUserCommand : UserCommand {
    private int buildingUId;

    public override byte byteTypeId { get { return 9; } set { } }

    public DestroyBuildingUserCommand() { }
    public DestroyBuildingUserCommand(Building building) {
        buildingUId = building.uid;
    }

    /// <summary>
    /// Calls the base first, then marks the building; Unprepare undoes exactly this mark.
    /// </summary>
    public override void Prepare() {
        base.Prepare();

        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null) {
            return;
        }

        building.SetPreparedDestroy();
    }

    public override void Unprepare() {
        base.Unprepare();

        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null) {
            return;
        }

        building.UnsetPreparedDestroy();
    }

    public override bool Process() {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null) {
            return false;
        }

        return Game.instance.DestroyBuilding(building);
    }

    public override FloorTileLayer GetFocusLayer() {
        // Focus is the building's main base layer, or null once it no longer exists.
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString() {
        return $"{base.ToString()} - buildingUId: {buildingUId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
