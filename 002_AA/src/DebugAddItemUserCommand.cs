/// <summary>
/// Debug command that adds one item of a given type to a building. It tries the building's
/// temporary storage first and falls back to its incoming storage. An item is created only once a
/// storage with room is found. Process returns false when the building is gone or neither storage
/// has room. Fields serialise as building uid, then item type.
/// </summary>
public class DebugAddItemUserCommand : UserCommand {
	int buildingUId;
	ItemID itemTypeId;

	public override byte byteTypeId { get => (byte)UserCommandTypeId.DEBUG_ADD_ITEM; set { } }

	public DebugAddItemUserCommand() : base() {
	}

	public DebugAddItemUserCommand(Building building, ItemID itemTypeId) {
		this.buildingUId = building.uid;
		this.itemTypeId = itemTypeId;
	}

	public override bool Process() {
		Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
		if(building == null) {
			return false;
		}

		if(building.temporaryStorageData != null) {
			// If temporary storage has room, incoming storage is never touched.
			if(building.temporaryStorageData.HasRoom()) {
				// Items in either storage are owned by the command's player.
				Item item = Game.instance.CreateItem(itemTypeId, this.GetPlayer(), building, null);
				building.temporaryStorageData.AutoAddItem(item);
				return true;
			}
		}

		if (building.incomingStorageData != null)
		{
			if (building.incomingStorageData.HasRoom())
			{
				Item item = Game.instance.CreateItem(itemTypeId, this.GetPlayer(), building, null);
				building.incomingStorageData.AutoAddItem(item);
				// Only the incoming-storage path forces an idle check on the building after
				// adding.
				building.ForceIdleCheck();
				return true;
			}
		}

		return false;
	}

	public override FloorTileLayer GetFocusLayer() {
		// Returns null when the building no longer exists.
		return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - buildingUId: {1}, itemTypeId: {2}", base.ToString(), buildingUId, itemTypeId);
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(buildingUId, buffer, offset);
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
