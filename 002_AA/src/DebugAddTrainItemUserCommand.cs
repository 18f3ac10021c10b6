/// <summary>
/// Debug command that adds one item of a given type to a train, with the item owned by the train's
/// owner. Process refuses a fully loaded train up front. It then tries to add a newly created item
/// and destroys the item again if the train will not take it.
/// </summary>
public class DebugAddTrainItemUserCommand : UserCommand {
	int trainUId;
	ItemID itemTypeId;

	public override byte byteTypeId { get => (byte)UserCommandTypeId.DEBUG_ADD_TRAIN_ITEM; set { } }

	public DebugAddTrainItemUserCommand() : base() {
	}

	public DebugAddTrainItemUserCommand(Train train, ItemID itemTypeId) {
		this.trainUId = train.uid;
		this.itemTypeId = itemTypeId;
	}

	public override bool Process() {
		Train train = Game.instance.GetEntityByUId<Train>(trainUId);
		if(train == null) {
			return false;
		}

		if(train.IsFullyLoaded()) {
			return false;
		}

		// The item is owned by the train's owner, not by the command's player as in
		// DebugAddItemUserCommand.
		Item item = Game.instance.CreateItem(itemTypeId, train.ownerData.owner, null, null);
		if(train.TryAutoAddItem(item)) {
			return true;
		} else {
			// A rejected item is destroyed so none is left unplaced, and Process then returns
			// false.
			Game.instance.DestroyItem(train.ownerData.owner, item, true);
		}
		return false;
	}

	public override FloorTileLayer GetFocusLayer() {
		return Game.instance.GetEntityByUId<Train>(trainUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - trainUId: {1}", base.ToString(), trainUId);
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(trainUId, buffer, offset);
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out trainUId, buffer, offset);
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
