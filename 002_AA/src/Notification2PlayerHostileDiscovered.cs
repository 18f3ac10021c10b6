/*
 * Tells the player that a hostile player was discovered. It saves only that player's game id and
 * resolves it back to a Player in OnPostDeserialise, once deserialising has finished. A null
 * player is written as NO_PLAYER_ID, which leaves player null after loading and shows "unknown
 * player" in the message.
 */
using UnityEngine;

public class Notification2PlayerHostileDiscovered : Notification2
{
    public override byte byteTypeId { get { return 19; } set { } }
    /// <summary>
    /// Raw id read by Deserialise; it defaults to NO_PLAYER_ID so the post-load lookup is skipped
    /// unless an id was read.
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
        return "[Notification2PlayerHostileDiscovered]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Writes NO_PLAYER_ID when no player is set, so the saved byte always has a value.
        offset = DataEncoder.Encode(player != null ? player.gameId : Player.NO_PLAYER_ID, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppPlayerGameId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
