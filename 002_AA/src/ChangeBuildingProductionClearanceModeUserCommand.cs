/// <summary>
/// Carries a building uid and an on/off flag, and when processed finds the building and hands the
/// flag to its production data's clearance setting. Serialise writes the uid and then the flag
/// before the base command's fields, and Deserialise reads them back in that same order.
/// </summary>
public class ChangeBuildingProductionClearanceModeUserCommand : UserCommand {
	public int buildingUId;
	public bool isEnabled;

	/// <summary>
	/// The setter discards any assignment, so this command always reports type id 123.
	/// </summary>
	public override byte byteTypeId { get { return 123; } set { } }

	public ChangeBuildingProductionClearanceModeUserCommand () { }

	public ChangeBuildingProductionClearanceModeUserCommand (Building building, bool isEnabled) {
		this.buildingUId = building.uid;
		this.isEnabled = isEnabled;
	}

	public override bool Process () {
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		// A building that no longer exists makes Process return false without touching any state.
		if (building == null) { return false; }

		building.productionData.UpdateClearanceEnabled(isEnabled);

		return true;
	}

	public override FloorTileLayer GetFocusLayer () {
		// Resolves the building again on each call, so this gives null once the building is gone.
		return Game.instance.GetEntityByUId<Building>(this.buildingUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - buildingUId: {1}, isEnabled: {2}", base.ToString(), buildingUId, isEnabled);
	}

	/// <summary>
	/// The order of these writes must match the reads in Deserialise, or every later field is read
	/// at the wrong offset.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(buildingUId, buffer, offset);
		offset = DataEncoder.Encode(isEnabled, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out isEnabled, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
