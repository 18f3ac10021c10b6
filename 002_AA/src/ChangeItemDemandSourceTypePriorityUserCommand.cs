/*
 * Asks the issuing player to move an item's demand source type to a new slot in its consumption
 * priority. The item id, source type and one-byte index are written in field order ahead of the
 * base command's data and read back in that same order. Process hands them to the three-argument
 * ChangeItemConsumptionPriority.
 */
using UnityEngine;

public class ChangeItemDemandSourceTypePriorityUserCommand : UserCommand {

	private ItemID itemTypeId;
	private ItemDemandBase.SourceType itemDemandSourceType;
	private byte newIndex;


	/// <summary>
	/// The tag is fixed at 59, because the setter ignores any value.
	/// </summary>
	public override byte byteTypeId {
		get { return 59; }
		set { }
	}

	public ChangeItemDemandSourceTypePriorityUserCommand() {}

	public ChangeItemDemandSourceTypePriorityUserCommand(ItemID itemTypeId, ItemDemandBase.SourceType itemDemandSourceType, int newIndex) {
		this.itemTypeId = itemTypeId;
		this.itemDemandSourceType = itemDemandSourceType;
		// The cast keeps the low 8 bits only, so an index of 256 becomes 0.
		this.newIndex = (byte)newIndex;
	}

	public override bool Process() {
		Game.instance.playerManager.GetPlayerByGameId(playerId).ChangeItemConsumptionPriority(
			itemTypeId,
			itemDemandSourceType,
			newIndex
		);
		return true;
	}

	public override string ToString() {
		return string.Format("{0} - itemTypeId: {1}, itemDemandSourceType: {2}, newIndex: {3}",
			base.ToString(),
			itemTypeId,
			itemDemandSourceType,
			newIndex
		);
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(itemDemandSourceType, buffer, offset);
		offset = DataEncoder.Encode(newIndex, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out itemDemandSourceType, buffer, offset);
		// These reads mirror Serialise field by field. A new field has to go in at the same
		// position in both methods.
		offset = DataEncoder.Decode(out newIndex, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

}
