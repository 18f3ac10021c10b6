/*
 * Carries a request for the issuing player to move one entity type to a new position in the
 * consumption priority of an item and demand source. Process passes all four values to that
 * player's four-argument ChangeItemConsumptionPriority. Serialise writes the fields in declaration
 * order before the base command's data. Deserialise reads them back in the same order, and the
 * bundle version being read decides how the entity type is decoded.
 */
using UnityEngine;

public class ChangeItemDemandSourceTypeBuildingTypePriorityUserCommand : UserCommand {

	private ItemID itemTypeId;
	private ItemDemandBase.SourceType itemDemandSourceType;
	/// <summary>
	/// Held as a plain int so that both an entity type id and a BuildingID widened to int can be
	/// stored here.
	/// </summary>
	private int entityTypeId; // previously it was a beildingTypeId
	private byte newIndex;



	/// <summary>
	/// The setter discards writes, so every instance reports the same fixed tag of 103.
	/// </summary>
	public override byte byteTypeId {
		get { return 103; }
		set { }
	}

	public ChangeItemDemandSourceTypeBuildingTypePriorityUserCommand() {}

	public ChangeItemDemandSourceTypeBuildingTypePriorityUserCommand(ItemID itemTypeId, ItemDemandBase.SourceType itemDemandSourceType, int entityTypeId, int newIndex) {
		this.itemTypeId = itemTypeId;
		this.itemDemandSourceType = itemDemandSourceType;
		this.entityTypeId = entityTypeId;
		// The cast keeps only the low 8 bits, so 260 arrives as 4. Indexes must stay within 0 to
		// 255 to survive.
		this.newIndex = (byte)newIndex;
	}

	public override bool Process() {
		Game.instance.playerManager.GetPlayerByGameId(playerId).ChangeItemConsumptionPriority(
			itemTypeId,
			itemDemandSourceType,
			entityTypeId,
			newIndex
		);
		return true;
	}

	public override string ToString() {
		return string.Format("{0} - itemTypeId: {1}, itemDemandSourceType: {2}, entityTypeId: {3}, newIndex: {4}",
			base.ToString(),
			itemTypeId,
			itemDemandSourceType,
			entityTypeId,
			newIndex
		);
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(itemDemandSourceType, buffer, offset);
		offset = DataEncoder.Encode(entityTypeId, buffer, offset);
		offset = DataEncoder.Encode(newIndex, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out itemDemandSourceType, buffer, offset);

		// From bundle version 1304 on, this slot holds the entity type as an int. Earlier bundles
		// hold a BuildingID here, which is read and cast to int so later code sees one form.
		if (CoreManager.instance.currentDeserialiseBundleVersion >= 1304) {
			offset = DataEncoder.Decode(out entityTypeId, buffer, offset);
		} else {
			BuildingID buildingTypeId;
			offset = DataEncoder.Decode(out buildingTypeId, buffer, offset);

			entityTypeId = (int)buildingTypeId;
		}

		// newIndex is read after the entity type, just as Serialise writes it. Changing this order
		// would shift every later field, including the base command's.
		offset = DataEncoder.Decode(out newIndex, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

}
