/*
 * Clears every priority layer of a building. Prepare and Unprepare each call the base method
 * first, then register or withdraw this command instance with the building's priority layers data.
 * Both do nothing further when the building or that data is missing. Process clears the layers, or
 * returns false in those same missing cases. Only the building uid is serialised, before the base
 * command's data.
 */
using UnityEngine;

public class ClearAllBuildingPriorityLayersUserCommand : UserCommand {
    
    private int buildingUId;
    
    public override byte byteTypeId {
        get { return 87; }
        set { }
    }

    public ClearAllBuildingPriorityLayersUserCommand() {}
    
    public ClearAllBuildingPriorityLayersUserCommand(Building building) {
        this.buildingUId = building.uid;
    }

    public override void Prepare () {
        base.Prepare();
        // The building is looked up on every call, because the command holds only its uid.
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building?.priorityLayersData == null) {
            return;
        }
        // The command object itself is registered, so Unprepare must be called on the same
        // instance to remove it again.
        building.priorityLayersData.AddPreparedClearLayersCommand(this);
    }

    public override void Unprepare () {
        base.Unprepare();
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building?.priorityLayersData == null) {
            return;
        }
        // The early return above keeps Unprepare harmless for a building with no priority layers
        // data.
        building.priorityLayersData.RemovePreparedClearLayersCommand(this);
    }

    public override bool Process() {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null || building.priorityLayersData == null) {
            return false;
        }

        // Clearing happens only here, in Process. Prepare and Unprepare only register and withdraw
        // the command instance.
        building.priorityLayersData.ClearAllPriorityLayers();
        return true;
    }

    public override FloorTileLayer GetFocusLayer() {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null) {
            return null;
        }
        return building.occupierData.mainBaseLayer;
    }

    public override string ToString() {
        return string.Format("{0} - buildingUId: {1}", base.ToString(), buildingUId);
    }

    public override int Serialise (byte[] buffer, int offset) {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise (byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
    
}
