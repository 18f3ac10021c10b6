/*
 * Announces that war was declared by or on another player. It works like the other diplomacy
 * notifications: it saves one game id, Deserialise keeps that raw id, and OnPostDeserialise finds
 * the Player afterwards. NO_PLAYER_ID stands for "no player" in both directions and causes the
 * message to fall back to "unknown player".
 */
using UnityEngine;

public class Notification2PlayerWarDeclared : Notification2
{
    public override byte byteTypeId { get { return 21; } set { } }
    /// <summary>
    /// Starts as NO_PLAYER_ID, so a lookup happens only once Deserialise has read a real id.
    /// </summary>
    private byte ppPlayerGameId = Player.NO_PLAYER_ID;
    public Player player;

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        if (ppPlayerGameId != Player.NO_PLAYER_ID)
            player = Game.instance.playerManager.GetPlayerByGameId(ppPlayerGameId);
    }

    public override string GetMessage()
    {
        var estr = base.GetMessage();
        estr = estr.Replace("<player>", player != null ? player.name : "unknown player");
        return estr;
    }

    public override string ToString()
    {
        return "[Notification2PlayerWarDeclared]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // A null player is saved as NO_PLAYER_ID rather than failing on player.gameId.
        offset = DataEncoder.Encode(player != null ? player.gameId : Player.NO_PLAYER_ID, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppPlayerGameId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
