/// <summary>
/// Moves one entity type to a new index in the sending player's consumption priority order for an
/// item category and a demand source type. The player is found through the base command's playerId.
/// The index is held as a byte, so only 0 to 255 travel over the wire. Deserialise reads the entity
/// type either as an int or, for bundles before version 1304, as a BuildingID converted to int.
/// </summary>
public class ChangeItemCategoryDemandSourceTypeBuildingTypePriorityUserCommand : UserCommand {
	public override byte byteTypeId { get { return 106; } set { } }

	Item.Category itemCategory;
	ItemDemandBase.SourceType itemDemandSourceType;
	int entityTypeId;
	/// <summary>
	/// Stored as a byte to keep the encoded command small.
	/// </summary>
	byte newIndex;

	public ChangeItemCategoryDemandSourceTypeBuildingTypePriorityUserCommand () { }

	public ChangeItemCategoryDemandSourceTypeBuildingTypePriorityUserCommand (Item.Category itemCategory, ItemDemandBase.SourceType itemDemandSourceType, int entityTypeId, int newIndex) {
		this.itemCategory = itemCategory;
        this.itemDemandSourceType = itemDemandSourceType;
		this.entityTypeId = entityTypeId;
		// Narrowing to byte keeps only the low eight bits in the default unchecked context. For
		// example, 300 becomes 44 (300 - 256).
		this.newIndex = (byte) newIndex;
	}

	public override bool Process () {
		Player player = Game.instance.playerManager.GetPlayerByGameId(this.playerId);
		if (player == null) {
			return false;
		}

		Item.Category itemCategoryObj = this.itemCategory;

		// The byte is widened back to int here, so the player's priority method sees a value from
		// 0 to 255.
		player.ChangeItemCategoryConsumptionPriority(itemCategoryObj, itemDemandSourceType, entityTypeId, (int) this.newIndex);

		return true;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - itemCategory: {1}, itemDemandSourceType: {2}, entityTypeId: {3}, newIndex: {4}", base.ToString(), itemCategory, itemDemandSourceType, entityTypeId, newIndex);
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.itemCategory, buffer, offset);
		offset = DataEncoder.Encode(this.itemDemandSourceType, buffer, offset);
		offset = DataEncoder.Encode(this.entityTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.newIndex, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.itemCategory, buffer, offset);
		offset = DataEncoder.Decode(out this.itemDemandSourceType, buffer, offset);

		// From version 1304 on, the entity type is encoded as an int. Older bundles hold a
		// BuildingID, which is decoded and cast to int, so an old replay feeds the same field.
		if (CoreManager.instance.currentDeserialiseBundleVersion >= 1304) {
			offset = DataEncoder.Decode(out this.entityTypeId, buffer, offset);
		} else {
			BuildingID buildingTypeId;
			offset = DataEncoder.Decode(out buildingTypeId, buffer, offset);
			entityTypeId = (int)buildingTypeId;
		}
		
		offset = DataEncoder.Decode(out this.newIndex, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
