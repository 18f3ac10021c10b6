/*
 * Tells the player that another player captured a watchtower. Only that player's game id is saved.
 * It is turned into a name each time the message is built, and the general territory icon is
 * shown.
 */
using UnityEngine;

public class Notification2WatchtowerCaptured : Notification2
{
    public override byte byteTypeId { get { return 26; } set { } }
    public byte otherPlayerGameId;

    public override Sprite GetIcon()
    {
        return IconManager.instance.generalTerritorySpr;
    }

    public override string GetMessage()
    {
        // Looks the player up by id on every call; the id must match an existing player for its
        // name to be read.
        return base.GetMessage().Replace("<player>", Game.instance.playerManager.GetPlayerByGameId(otherPlayerGameId).name);
    }

    public override string ToString()
    {
        return "[Notification2WatchtowerCaptured]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(otherPlayerGameId, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out otherPlayerGameId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
