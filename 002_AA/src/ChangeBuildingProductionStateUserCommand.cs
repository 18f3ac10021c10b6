/// <summary>
/// Turns a building's production on or off through its production data, keyed by the building's
/// uid. Prepare registers this command with that production data and Unprepare removes it again, so
/// the two are meant to run as a pair on the same command. Process returns whatever the production
/// data's update reports, and the uid and flag travel over the wire ahead of the base command's
/// fields.
/// </summary>
public class ChangeBuildingProductionStateUserCommand : UserCommand {
	/// <summary>
	/// Private, unlike isEnabled, so it is set only by the constructor or by Deserialise.
	/// </summary>
	int buildingUId;
	public bool isEnabled;

	public override byte byteTypeId { get { return 90; } set { } }

    public ChangeBuildingProductionStateUserCommand () { }

    public ChangeBuildingProductionStateUserCommand (Building building, bool isEnabled) {
		this.buildingUId = building.uid;
		this.isEnabled = isEnabled;
    }

	/// <summary>
	/// The base preparation runs first, and then this command is added to the building's production
	/// data. A missing building is skipped with no error.
	/// </summary>
	public override void Prepare () {
		base.Prepare();

		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		if (building == null) { return; }

		building.productionData.AddPreparedChangePrioritisationCommand(this);
	}

	/// <summary>
	/// Undoes what Prepare added. It looks the building up again by uid, so if the building has
	/// gone since Prepare, nothing is removed.
	/// </summary>
	public override void Unprepare () {
		base.Unprepare();

		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		if (building == null) { return; }

		building.productionData.RemovePreparedChangePrioritisationCommand(this);
	}

    public override bool Process () {
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		if (building == null) { return false; }

		// Passes the production data's own result straight through, so the command can succeed or
		// fail based on that update.
		return building.productionData.UpdateEnabled(isEnabled);
	}

	public override FloorTileLayer GetFocusLayer () {
		return Game.instance.GetEntityByUId<Building>(this.buildingUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - buildingUId: {1}, isEnabled: {2}", base.ToString(), buildingUId, isEnabled);
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.isEnabled, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.isEnabled, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
