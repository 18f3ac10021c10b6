/*
 * Removes all priority entities from one building. The building is found by uid, and the command
 * fails when the building is gone or has no priority entities data. Otherwise it calls
 * ClearAllPriorityEntities with true and reports success. The focus layer is the building's main
 * base layer, and only the uid is serialised ahead of the base command's data.
 */
using UnityEngine;

public class ClearAllBuildingPriorityEntitiesUserCommand : UserCommand {
    
    private int buildingUId;
    
    public override byte byteTypeId {
        get { return 134; }
        set { }
    }

    public ClearAllBuildingPriorityEntitiesUserCommand() {}
    
    public ClearAllBuildingPriorityEntitiesUserCommand(Building building) {
        this.buildingUId = building.uid;
    }

    public override bool Process() {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        // The second test runs only for an existing building, so buildings without priority
        // entities data are rejected without throwing.
        if (building == null || building.priorityEntitiesData == null) {
            return false;
        }

        building.priorityEntitiesData.ClearAllPriorityEntities(true);
        return true;
    }

    /// <summary>
    /// This uses a fresh lookup, so the focus is null once the building is gone, even if processing
    /// succeeded earlier.
    /// </summary>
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
