/*
 * Tells the player that a watchtower was lost to another player. The saved data holds that
 * player's game id followed by a building name string, both ahead of the base data. The message
 * fills in only the player's name, which is looked up each time the text is built.
 */
using UnityEngine;

public class Notification2WatchtowerLost : Notification2
{
    public override byte byteTypeId { get { return 27; } set { } }
    public byte otherPlayerGameId;
    /// <summary>
    /// Saved and loaded with the notification but not placed into the message here.
    /// </summary>
    public string buildingName;

    public override Sprite GetIcon()
    {
        return IconManager.instance.generalTerritorySpr;
    }

    public override string GetMessage()
    {
        return base.GetMessage().Replace("<player>", Game.instance.playerManager.GetPlayerByGameId(otherPlayerGameId).name);
    }

    public override string ToString()
    {
        return "[Notification2WatchtowerLost]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(otherPlayerGameId, buffer, offset);
        offset = DataEncoder.Encode(buildingName, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out otherPlayerGameId, buffer, offset);
        // Reads the string after the id, mirroring the write order in Serialise.
        offset = DataEncoder.Decode(out buildingName, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
