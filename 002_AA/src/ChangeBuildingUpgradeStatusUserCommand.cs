/// <summary>
/// Pauses or resumes an upgrade already under way on a building, chosen by a single flag. A missing
/// building makes Process return false. The uid and flag are encoded in that order ahead of the
/// base command's fields.
/// </summary>
public class ChangeBuildingUpgradeStatusUserCommand : UserCommand {
	public override byte byteTypeId { get { return 113; } set { } }

	int buildingUId;
	bool isPaused;

	public ChangeBuildingUpgradeStatusUserCommand () { }

    public ChangeBuildingUpgradeStatusUserCommand (Building building, bool isPaused) {
		this.buildingUId = building.uid;
		this.isPaused = isPaused;
    }

    public override bool Process () {
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		if (building == null) { return false; }

		// True calls PauseUpgrade and false calls ResumeUpgrade. There is no separate check of
		// whether an upgrade is running before either call.
		if (this.isPaused) {
			building.PauseUpgrade();
		} else {
			building.ResumeUpgrade();
		}

		return true;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - buildingUId: {1}, isPaused: {2}", base.ToString(), this.buildingUId, this.isPaused);
	}

	/// <summary>
	/// The uid and flag must be written in the same order that Deserialise reads them.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.isPaused, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.isPaused, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
