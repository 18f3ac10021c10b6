/*
 * Turns automatic upgrading of one residence building on or off. The building is found by uid, and
 * the flag chooses between StartUpgrade and CancelUpgrade. GetFocusLayer returns the building's
 * main base layer, or null once the building no longer exists. The uid and flag are serialised
 * before the base command's fields.
 */
using UnityEngine;

public class ChangeResidenceAutoUpgradeUserCommand : UserCommand {

	private int buildingUId;
	private bool isOn;

	public override byte byteTypeId {
		get { return 17; }
		set { }
	}

	public ChangeResidenceAutoUpgradeUserCommand() {}

	public ChangeResidenceAutoUpgradeUserCommand(Building building, bool isOn) {
		// Only the uid is kept, so the building is looked up fresh each time the command is
		// processed or focused.
		buildingUId = building.uid;
		this.isOn = isOn;
	}

	public override bool Process() {
		Building residence = Game.instance.GetEntityByUId<Building>(buildingUId);
		// A building that has gone since the command was made yields false, and neither upgrade
		// call is made.
		if (residence == null) { return false; }
		if (isOn) {
			residence.StartUpgrade();
		} else {
			residence.CancelUpgrade();
		}
		return true;
	}

	public override FloorTileLayer GetFocusLayer() {
		Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
		if (building == null) {
			return null;
		}
		return building.occupierData.mainBaseLayer;
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(buildingUId, buffer, offset);
		offset = DataEncoder.Encode(isOn, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out isOn, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

}
