/// <summary>
/// Debug purposes.
/// </summary>
public class CreateTestTransportBoatUserCommand : UserCommand {

	/// <summary>
	/// Resolved again in Process, which fails if the building no longer exists.
	/// </summary>
	int buildingUId;

	public override byte byteTypeId { get => (byte)UserCommandTypeId.CREATE_TEST_TRANSPORTBOAT; set { } }


	public CreateTestTransportBoatUserCommand() : base() {
	}

	public CreateTestTransportBoatUserCommand(Building building) { 
		this.buildingUId = building.uid;
	}

	public override bool Process() {
		Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
		if(building == null) {
			return false;
		}

		// Succeeds only when Game.CreateTestTransportBoat returns a boat.
		return Game.instance.CreateTestTransportBoat(building) != null;
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - buildingUId: {1}", base.ToString(), buildingUId);
	}


	/// <summary>
	/// Only the building uid is written, ahead of the base fields; Deserialise reads in the same
	/// order.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(buildingUId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out buildingUId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
