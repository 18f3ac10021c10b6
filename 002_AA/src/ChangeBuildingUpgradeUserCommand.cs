/// <summary>
/// Starts or cancels a building's upgrade, chosen by the flag. Process first finds the building by
/// uid and returns false if it is missing. Serialise and Deserialise handle the uid and then the
/// flag, ahead of the base command's fields.
/// </summary>
public class ChangeBuildingUpgradeUserCommand : UserCommand {
	public override byte byteTypeId { get { return 69; } set { } }

	int buildingUId;
	bool isOn;

	public ChangeBuildingUpgradeUserCommand () { }

    public ChangeBuildingUpgradeUserCommand (Building building, bool isOn) {
		this.buildingUId = building.uid;
		this.isOn = isOn;
    }

    public override bool Process () {
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		if (building == null) { return false; }

		// True calls StartUpgrade and false calls CancelUpgrade, so turning the flag off cancels
		// the upgrade rather than pausing it.
		if (this.isOn) {
			building.StartUpgrade();
		} else {
			building.CancelUpgrade();
		}

		return true;
	}

	public override FloorTileLayer GetFocusLayer () {
		// Gives null when the building can no longer be found.
		return Game.instance.GetEntityByUId<Building>(this.buildingUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - buildingUId: {1}, isOn: {2}", base.ToString(), this.buildingUId, this.isOn);
	}

	/// <summary>
	/// This write order matches the read order in Deserialise and must stay that way.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.isOn, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.isOn, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
