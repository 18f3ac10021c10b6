/*
 * Tells the player that territory was lost to another player. Only that player's game id is saved.
 * It is turned into a name each time the message is built, and the general territory icon is
 * always shown.
 */
using UnityEngine;

public class Notification2TerritoryLost : Notification2
{
    public override byte byteTypeId { get { return 25; } set { } }
    public byte otherPlayerId;

    public override Sprite GetIcon()
    {
        return IconManager.instance.generalTerritorySpr;
    }

    public override string GetMessage()
    {
        // The id is resolved on every call rather than once after loading, so the name shown is
        // the player's name at display time.
        return base.GetMessage().Replace("<player>", Game.instance.playerManager.GetPlayerByGameId(otherPlayerId).name);
    }

    public override string ToString()
    {
        return "[Notification2TerritoryLost]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(otherPlayerId, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out otherPlayerId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
