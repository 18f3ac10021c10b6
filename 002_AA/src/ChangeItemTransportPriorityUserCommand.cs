/*
 * Asks the issuing player to move an item to a new position in its transport priority. It carries
 * the item id and a one-byte index, which are encoded before the base command's data and decoded
 * in the same order.
 */
using UnityEngine;

public class ChangeItemTransportPriorityUserCommand : UserCommand {

	public ItemID itemId;
	/// <summary>
	/// Already a byte and public, so callers set it directly, and there is no constructor that
	/// narrows it.
	/// </summary>
	public byte newIndex;

	public override byte byteTypeId {
		get { return 6; }
		set {}
	}

	public override bool Process() {
		Game.instance.playerManager.GetPlayerByGameId(playerId).ChangeItemTransportPriority(itemId, newIndex);
		return true;
	}

	public override string ToString() {
		return string.Format("{0} - itemId: {1}, newIndex: {2}", base.ToString(), itemId, newIndex);
	}
	

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(itemId, buffer, offset);
		offset = DataEncoder.Encode(newIndex, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out itemId, buffer, offset);
		offset = DataEncoder.Decode(out newIndex, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

}
