/*
 * Sets how a transport boat navigates. The boat is looked up by uid, and any found boat leads to
 * SetNavigationType and a true result, while a missing one gives false. The focus layer is the
 * boat's current locomotor layer. The uid and navigation type are encoded ahead of the base data,
 * and ToString reports only the uid.
 */
using UnityEngine;

public class ChangeTransportBoatNavigationStateUserCommand : UserCommand {

	/// <summary>
	/// Public fields, so the parameterless constructor plus direct assignment builds the command
	/// the same way as the typed constructor.
	/// </summary>
	public int boatUId;
	public Boat.NavigationType navigationType;

	public override byte byteTypeId {
		get { return 67; }
		set { }
	}

	public ChangeTransportBoatNavigationStateUserCommand() { }

	public ChangeTransportBoatNavigationStateUserCommand(TransportBoat boat, Boat.NavigationType navigationType) {
		this.boatUId = boat.uid;
		this.navigationType = navigationType;
	}

	public override bool Process() {
		TransportBoat boat = Game.instance.GetEntityByUId<TransportBoat>(boatUId);
        if (boat == null) {
            return false;
        }

		// SetNavigationType returns nothing that is checked here, so success only means that the
		// boat was found.
		boat.SetNavigationType(navigationType);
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
		offset = DataEncoder.Encode(navigationType, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out boatUId, buffer, offset);
		offset = DataEncoder.Decode(out navigationType, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
