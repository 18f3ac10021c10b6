
/// <summary>
/// Starts or cancels editing of a vehicle's stops for either a transport boat or a train, named by
/// a single uid. Process looks the uid up as a general Entity and fails only when nothing is found.
/// It then applies the flag to whichever of the two vehicle types the entity turns out to be. The
/// uid and flag are serialised before the base command's data.
/// </summary>
public class ChangeVehicleStopsModificationStateUserCommand : UserCommand {

	int vehicleUId;
	bool isOn;

	public override byte byteTypeId {
		get { return 126; }
		set {}
	}

	public ChangeVehicleStopsModificationStateUserCommand() {}

	public ChangeVehicleStopsModificationStateUserCommand(int vehicleUId, bool isOn) {
		this.vehicleUId = vehicleUId;
		this.isOn = isOn;
	}

	public override bool Process() {
		// Looking the uid up as a plain Entity lets one field name either kind of vehicle.
		Entity entity = Game.instance.GetEntityByUId<Entity>(vehicleUId);
		if (entity == null) {
			return false;
		}

		// Boats and trains are tested separately with as. Each has its own
		// StartModifyingVehicleStops and CancelModifyingVehicleStops.
		TransportBoat boat = entity as TransportBoat;
		if (boat != null) {
			if (isOn) {
				boat.StartModifyingVehicleStops();
			} else {
				boat.CancelModifyingVehicleStops();
			}
		}

		Train train = entity as Train;
		if (train != null) {
			if (isOn) {
				train.StartModifyingVehicleStops();
			} else {
				train.CancelModifyingVehicleStops();
			}
		}

		// An entity that is neither a TransportBoat nor a Train still returns true, with nothing
		// changed.
		return true;
	}

	public override string ToString() {
		return string.Format("{0} - buildingUId: {1}, isOn: {2}", base.ToString(), vehicleUId, isOn);
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(vehicleUId, buffer, offset);
		offset = DataEncoder.Encode(isOn, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out vehicleUId, buffer, offset);
		offset = DataEncoder.Decode(out isOn, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
