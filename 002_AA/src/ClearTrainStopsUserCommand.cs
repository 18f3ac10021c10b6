using UnityEngine;

/// <summary>
/// Clears all vehicle stops of a train found by uid, returning false if the train is missing. Its
/// focus layer is the main base layer of the track that the engine currently occupies. The uid is
/// the only field serialised ahead of the base data.
/// </summary>
public class ClearTrainStopsUserCommand : UserCommand {

	private int trainUId;

	public override byte byteTypeId {
		get { return 30; }
		set { }
	}

	public ClearTrainStopsUserCommand() {}

	public ClearTrainStopsUserCommand(Train train) {
		trainUId = train.uid;
	}

	public override bool Process() {
		Train train = Game.instance.GetEntityByUId<Train>(trainUId);
        if (train == null) {
            return false;
        }

		// The train's whole stop list is cleared in one call, with no stop index involved.
		train.ClearAllVehicleStops();

		return true;
	}

	public override FloorTileLayer GetFocusLayer() {
		Train train = Game.instance.GetEntityByUId<Train>(trainUId);
		if (train == null) {
			return null;
		}
		// This follows the engine to its current track sub-location's track and uses that track's
		// main base layer. Only a missing train is guarded against along this chain.
		return train.engine.trainLocomotorData.currentTrackSubLoc.track.occupierData.mainBaseLayer;
	}

	public override string ToString() {
		return string.Format("{0} - trainUId: {1}", base.ToString(), trainUId);
	}


	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(trainUId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out trainUId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
