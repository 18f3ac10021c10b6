/*
 * Sets a transport boat's control state. Process finds the boat by uid and returns false if it is
 * missing; otherwise it returns SetControlState's own result. GetFocusLayer uses the boat's
 * current locomotor layer, or null without a boat. The uid and state are serialised before the
 * base data, and ToString shows only the uid.
 */
using UnityEngine;

public class ChangeTransportBoatControlStateUserCommand : UserCommand {

	private int boatUId;
	private TransportBoat.ControlState controlState;

	public override byte byteTypeId {
		get {
			return 43;
		}
		set { }
	}

	public ChangeTransportBoatControlStateUserCommand() { }

	public ChangeTransportBoatControlStateUserCommand(TransportBoat boat, TransportBoat.ControlState controlState) {
		this.boatUId = boat.uid;
		this.controlState = controlState;
	}

	public override bool Process() {
		// The boat is looked up again at processing time, so it may have been removed since the
		// command was created.
		TransportBoat boat = Game.instance.GetEntityByUId<TransportBoat>(boatUId);
        if (boat == null) {
            return false;
        }
		// A state change that SetControlState rejects fails the whole command.
		return boat.SetControlState(controlState);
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
		offset = DataEncoder.Encode(controlState, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out boatUId, buffer, offset);
		offset = DataEncoder.Decode(out controlState, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
