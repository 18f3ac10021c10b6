/*
 * Warns that a watchtower is under attack. The message names the tower through the notification's
 * entity and names the attacker through a saved game id. The id is kept raw by Deserialise and
 * turned into a Player only in OnPostDeserialise. A missing attacker is saved as NO_PLAYER_ID and
 * appears as "unknown player".
 */
using UnityEngine;

public class Notification2WatchtowerAttacked : Notification2
{
    public override byte byteTypeId { get { return 6; } set { } }
    private byte ppPlayerGameId = Player.NO_PLAYER_ID;
    public Player player;

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();

        // Skips the lookup when no attacker was saved, so player stays null.
        if (ppPlayerGameId != Player.NO_PLAYER_ID)
            player = Game.instance.playerManager.GetPlayerByGameId(ppPlayerGameId);
    }

    public override Sprite GetIcon()
    {
        return IconManager.instance.generalTerritorySpr;
    }

    public override string GetMessage()
    {
        // The building name comes from the base entity data, and the player name comes from the
        // resolved attacker or the fallback text.
        return base.GetMessage().Replace("<building>", GetEntityName()).Replace("<player>", player != null ? player.name : "unknown player");
    }

    public override string ToString()
    {
        return "[Notification2WatchtowerAttacked]";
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
