/// <summary>
/// Debug purposes.
/// </summary>
public class CreateTrainUserCommand : UserCommand {

	int buildingUId;
	int platformIndex;
	TrainID trainTypeId;

	/// <summary>
	/// Holds the train from the last Process call, so GetFocusLayer returns null until a train
	/// exists.
	/// </summary>
	public Train createdTrain;

	public override byte byteTypeId { get => (byte)UserCommandTypeId.CREATE_TRAIN; set { } }


	public CreateTrainUserCommand() : base() {
	}

	public CreateTrainUserCommand(Building building, int platformIndex, TrainID trainTypeId) { 
		this.buildingUId = building.uid;
		this.platformIndex = platformIndex;
		this.trainTypeId = trainTypeId;
	}

	public override bool Process() {
		Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
		if(building == null) {
			return false;
		}

		// Success means Game.CreateTrain returned a train for the stored platform index and type.
		createdTrain = Game.instance.CreateTrain(building, platformIndex, trainTypeId);
		return createdTrain != null;
	}

	public override FloorTileLayer GetFocusLayer() {
		// Focuses on the layer the engine's locomotor currently occupies.
		return createdTrain?.engine.locomotorData.currentLayer;
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - buildingUId: {1}", base.ToString(), buildingUId);
	}


	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(buildingUId, buffer, offset);
		offset = DataEncoder.Encode(platformIndex, buffer, offset);
		offset = DataEncoder.Encode(trainTypeId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out buildingUId, buffer, offset);
		// platformIndex and trainTypeId are read only from bundle version 1062; otherwise they
		// keep their defaults.
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 1062) {
			offset = DataEncoder.Decode(out platformIndex, buffer, offset);
			offset = DataEncoder.Decode(out trainTypeId, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}
