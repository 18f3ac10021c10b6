/*
 * Carries a train's new list of station stops as uids so the change can be serialised. Process
 * looks up the train and each station again, keeps the stations that exist and have train station
 * data in their listed order, and hands them to SetVehicleStops. It returns false without changing
 * anything when the train is gone. Serialise writes the train uid and station list ahead of the
 * base command's data, and Deserialise reads them back in that order.
 */
using System.Collections.Generic;

public class ConfirmTrainModifiedVehicleStops2UserCommand : UserCommand {

	int trainUId;
	List<int> stationUIds = new List<int>();

	public override byte byteTypeId {
		get { return 128; }
		set {}
	}

	public ConfirmTrainModifiedVehicleStops2UserCommand() {}

	public ConfirmTrainModifiedVehicleStops2UserCommand(Train train, List<Building> stations) {
		trainUId = train.uid;
		stationUIds = stations.ConvertAll(station => station.uid);
	}

	public override bool Process() {
		Train train = Game.instance.GetEntityByUId<Train>(trainUId);
		if (train == null) {
			return false;
		}

		List<Building> stations = new List<Building>();
		foreach (int stationUId in stationUIds) {
			Building station = Game.instance.GetEntityByUId<Building>(stationUId);
			if (station != null && station.trainStationData != null) {
				stations.Add(station);
			}
		}
		train.SetVehicleStops(stations);

		return true;
	}

	public override string ToString() {
		return string.Format("{0} - trainUId: {1}, stations: {2}", base.ToString(), trainUId, string.Join(",", stationUIds));
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(trainUId, buffer, offset);
		offset = DataEncoder.Encode(stationUIds, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out trainUId, buffer, offset);
		offset = DataEncoder.Decode(out stationUIds, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
