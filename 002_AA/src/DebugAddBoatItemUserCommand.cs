/// <summary>
/// Debug command that creates one item of a given type for the commanding player and puts it into a
/// boat's storage. Process fails if the boat is gone or has no storage. GetFocusLayer points at the
/// boat's main base layer.
/// </summary>
public class DebugAddBoatItemUserCommand : UserCommand {
	int boatUId;
	ItemID itemTypeId;

	public override byte byteTypeId { get => (byte)UserCommandTypeId.DEBUG_ADD_BOAT_ITEM; set { } }

	public DebugAddBoatItemUserCommand() : base() {
	}

	public DebugAddBoatItemUserCommand(Boat boat, ItemID itemTypeId) {
		this.boatUId = boat.uid;
		this.itemTypeId = itemTypeId;
	}

	public override bool Process() {
		Boat boat = Game.instance.GetEntityByUId<Boat>(boatUId);
		if(boat == null) {
			return false;
		}

		// The item is created before the storage check, so it exists even when Process returns
		// false.
		Item item = Game.instance.CreateItem(itemTypeId, this.GetPlayer(), null, null);
		if(boat.storageData != null) {
			// AutoAddItem's outcome is not checked; success depends only on storage existing.
			boat.storageData.AutoAddItem(item);
			return true;
		}
		return false;
	}

	public override FloorTileLayer GetFocusLayer() {
		return Game.instance.GetEntityByUId<Boat>(boatUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - boatUId: {1}, itemTypeId: {2}", base.ToString(), boatUId, itemTypeId);
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(boatUId, buffer, offset);
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out boatUId, buffer, offset);
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
