/*
 * Announces that peace was declared with another player. Saving keeps just that player's game id.
 * OnPostDeserialise maps the id back to a Player after the base class has finished its own
 * post-load step. With no player, NO_PLAYER_ID is written, the lookup is skipped on load, and the
 * message names an "unknown player".
 */
using UnityEngine;

public class Notification2PlayerPeaceDeclared : Notification2
{
    public override byte byteTypeId { get { return 22; } set { } }
    private byte ppPlayerGameId = Player.NO_PLAYER_ID;
    public Player player;

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        // The base post-load step runs first, then the id lookup, and only when a real id was
        // stored.
        if (ppPlayerGameId != Player.NO_PLAYER_ID)
            player = Game.instance.playerManager.GetPlayerByGameId(ppPlayerGameId);
    }

    public override string GetMessage()
    {
        var estr = base.GetMessage();
        // Uses the player's name if the player was resolved, otherwise the fixed text "unknown
        // player".
        estr = estr.Replace("<player>", player != null ? player.name : "unknown player");
        return estr;
    }

    public override string ToString()
    {
        return "[Notification2PlayerPeaceDeclared]";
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
