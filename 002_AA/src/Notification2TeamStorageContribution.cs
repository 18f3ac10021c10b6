/*
 * Tells the team that a player added an item to shared storage. Only the contributing player's
 * game id and the item type are saved, in that order, ahead of the base data. The player's name is
 * looked up each time the message is built, and the icon comes from the item type.
 */
using UnityEngine;

public class Notification2TeamStorageContribution : Notification2
{
    public override byte byteTypeId { get { return 31; } set { } }
    public byte playerId;
    public ItemID itemTypeId;

    public override string GetMessage()
    {
        var estr = base.GetMessage();
        // FormatString receives the player's name as its first argument and the item name as its
        // second, so the message template must refer to them in that order.
        return estr.FormatString(Game.instance.playerManager.GetPlayerByGameId(playerId).name, itemTypeId.ToName());
    }

    public override Sprite GetIcon()
    {
        // The icon shows the contributed item type, not the player.
        return IconManager.instance.GetSpriteIcon(itemTypeId);
    }

    public override string ToString()
    {
        return "[Notification2TeamStorageContribution]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(playerId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out playerId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
