/// <summary>
/// Moves a demand source type to a new index in the sending player's consumption priority order for
/// one item category. The player comes from the base command's playerId. The index is stored as a
/// byte, so only 0 to 255 survive the constructor's cast. Serialise writes the category, source
/// type and index in that order, and Deserialise reads them in the same order with no version
/// checks.
/// </summary>
public class ChangeItemCategoryDemandSourceTypePriorityUserCommand : UserCommand {
	public override byte byteTypeId { get { return 118; } set { } }

	Item.Category itemCategory;
	ItemDemandBase.SourceType itemDemandSourceType;
	byte newIndex;

	public ChangeItemCategoryDemandSourceTypePriorityUserCommand () { }

	public ChangeItemCategoryDemandSourceTypePriorityUserCommand (Item.Category itemCategory, ItemDemandBase.SourceType itemDemandSourceType, int newIndex) {
		this.itemCategory = itemCategory;
		this.itemDemandSourceType = itemDemandSourceType;
		// The cast keeps only the low eight bits, so an index of 256 becomes 0.
		this.newIndex = (byte) newIndex;
	}

	public override bool Process () {
		Player player = Game.instance.playerManager.GetPlayerByGameId(this.playerId);

		// The byte is widened back to int before it reaches the player's priority method.
		player.ChangeItemConsumptionPriority(itemCategory, itemDemandSourceType, (int)this.newIndex);

		return true;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - itemCategory: {1}, itemDemandSourceType: {2}, newIndex: {3}", base.ToString(), itemCategory, itemDemandSourceType, newIndex);
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.itemCategory, buffer, offset);
		offset = DataEncoder.Encode(this.itemDemandSourceType, buffer, offset);
		offset = DataEncoder.Encode(this.newIndex, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.itemCategory, buffer, offset);
		offset = DataEncoder.Decode(out this.itemDemandSourceType, buffer, offset);
		offset = DataEncoder.Decode(out this.newIndex, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
