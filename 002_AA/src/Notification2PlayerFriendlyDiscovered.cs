/*
 * Tells the player that a friendly player was discovered. Only that player's game id is saved.
 * Deserialise stores the id, and OnPostDeserialise turns it into a Player, so the lookup happens
 * only after all data is loaded. A missing player is saved as NO_PLAYER_ID and is shown as
 * "unknown player".
 */
using UnityEngine;

public class Notification2PlayerFriendlyDiscovered : Notification2
{
    public override byte byteTypeId { get { return 20; } set { } }
    /// <summary>
    /// Holds the id between Deserialise and OnPostDeserialise. It starts as NO_PLAYER_ID, so a
    /// notification that was never loaded skips the lookup.
    /// </summary>
    private byte ppPlayerGameId = Player.NO_PLAYER_ID;
    public Player player;

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();

        // A stored NO_PLAYER_ID leaves player null, and GetMessage then falls back to "unknown
        // player".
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
        return "[Notification2PlayerFriendlyDiscovered]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(player != null ? player.gameId : Player.NO_PLAYER_ID, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppPlayerGameId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
