/*
 * Sets a train's control state. Process finds the train by uid and returns true only when
 * SetControlState reports true. The focus layer is the current layer of the train engine's
 * locomotor data. ToString includes only the uid, not the requested state.
 */
using UnityEngine;

public class ChangeTrainControlStateUserCommand : UserCommand {

	private int trainUId;
	private Train.ControlState controlState;

	public override byte byteTypeId {
		get {
			return 31;
		}
		set { }
	}

	public ChangeTrainControlStateUserCommand() { }

	public ChangeTrainControlStateUserCommand(Train train, Train.ControlState controlState) {
		this.trainUId = train.uid;
		this.controlState = controlState;
	}

	public override bool Process() {
		// With a missing train, the ?. chain yields null, and null == true is false. So the
		// command fails without a separate null check.
		return Game.instance.GetEntityByUId<Train>(trainUId)?.SetControlState(controlState) == true;
	}

	public override FloorTileLayer GetFocusLayer() {
		Train train = Game.instance.GetEntityByUId<Train>(trainUId);
		if (train == null) {
			return null;
		}
		// Focus follows wherever the engine currently is, so it changes as the train moves.
		return train.engine.locomotorData.currentLayer;
	}

	public override string ToString() {
		return string.Format("{0} - trainUId: {1}", base.ToString(), trainUId);
	}


	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(trainUId, buffer, offset);
		offset = DataEncoder.Encode(controlState, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out trainUId, buffer, offset);
		offset = DataEncoder.Decode(out controlState, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
