/*
 * Clears all structures of a building found by uid, failing when the building or its structures
 * data is missing. Only the uid is encoded before the base command's data. There is no ToString or
 * GetFocusLayer override here, so the inherited versions apply.
 */
using UnityEngine;

public class ClearStructuresUserCommand : UserCommand {

	private int buildingUId;

	public override byte byteTypeId {
		get { return 7; }
		set { }
	}

	public ClearStructuresUserCommand() {}

	public ClearStructuresUserCommand(Building building) {
		buildingUId = building.uid;
	}

	public override bool Process() {
		Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
		// A single null-conditional test rejects both a missing building and a building without
		// structures data.
		if (building?.structuresData == null) {
			return false;
		}
		building.structuresData.ClearAllStructures();
		return true;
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
