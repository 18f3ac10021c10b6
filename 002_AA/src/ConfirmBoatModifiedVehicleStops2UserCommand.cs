/*
 * Carries a boat's new list of port stops as uids so the change can be serialised. Process looks
 * up the boat and each port again, keeps the ports that exist and have pier data in their listed
 * order, and hands them to SetVehicleStops. It returns false without changing anything when the
 * boat is gone. Serialise writes the boat uid and port list ahead of the base command's data, and
 * Deserialise reads them back in that order.
 */
using System.Collections.Generic;

public class ConfirmBoatModifiedVehicleStops2UserCommand : UserCommand {

	int boatUId;
	List<int> portUIds = new List<int>();

	public override byte byteTypeId {
		get { return 127; }
		set {}
	}

	public ConfirmBoatModifiedVehicleStops2UserCommand() {}

	public ConfirmBoatModifiedVehicleStops2UserCommand(TransportBoat boat, List<Building> ports) {
		boatUId = boat.uid;
		portUIds = ports.ConvertAll(port => port.uid);
	}

	public override bool Process() {
		TransportBoat boat = Game.instance.GetEntityByUId<TransportBoat>(boatUId);
		if (boat == null) {
			return false;
		}

		List<Building> ports = new List<Building>();
		foreach (int portUId in portUIds) {
			Building port = Game.instance.GetEntityByUId<Building>(portUId);
			if (port != null && port.pierData != null) {
				ports.Add(port);
			}
		}
		boat.SetVehicleStops(ports);

		return true;
	}

	public override string ToString() {
		return string.Format("{0} - boatUId: {1}, ports: {2}", base.ToString(), boatUId, string.Join(",", portUIds));
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(boatUId, buffer, offset);
		offset = DataEncoder.Encode(portUIds, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out boatUId, buffer, offset);
		offset = DataEncoder.Decode(out portUIds, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
