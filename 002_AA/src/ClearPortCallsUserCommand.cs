using UnityEngine;

/// <summary>
/// Clears all vehicle stops of a transport boat found by uid, returning false if the boat is
/// missing. The focus layer is the boat's current locomotor layer. The uid is the only field
/// written before the base command's data.
/// </summary>
public class ClearPortCallsUserCommand : UserCommand {

	/// <summary>
	/// Public, so it can be set directly as well as through the typed constructor.
	/// </summary>
	public int boatUId;

	public override byte byteTypeId {
		get { return 29; }
		set { }
	}

	public ClearPortCallsUserCommand() { }

	public ClearPortCallsUserCommand(TransportBoat boat) {
		boatUId = boat.uid;
	}

	public override bool Process() {
		TransportBoat boat = Game.instance.GetEntityByUId<TransportBoat>(boatUId);
        if (boat == null) {
            return false;
        }

		// All stops are removed in one call. No stop index travels with the command.
		boat.ClearAllVehicleStops();

		return true;
	}

	public override FloorTileLayer GetFocusLayer() {
		TransportBoat boat = Game.instance.GetEntityByUId<TransportBoat>(boatUId);
		if (boat == null) {
			return null;
		}
		return boat.boatLocomotorData.currentLayer;
	}

	public override string ToString() {
		return string.Format("{0} - boatUId: {1}", base.ToString(), boatUId);
	}


	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(boatUId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out boatUId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
