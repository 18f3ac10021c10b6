/*
 * Tells the player that someone gained a runestone. It saves the player's game id and the
 * runestone's entity reference. Deserialise keeps only the raw ids, and OnPostDeserialise resolves
 * them to the Player and the Runestone after loading. The title and message both fill "<player>"
 * with that player's name, and the icon comes from the runestone entity.
 */
using UnityEngine;

public class Notification2PlayerGainedRunestone : Notification2
{
    public override byte byteTypeId { get { return 35; } set { } }
    public Player player; private byte ppPlayerGameId;
    public Runestone runestone; private int ppRunestoneUId;

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();

        // Both lookups run without a check for a missing id, so the player and the runestone must
        // exist when this runs.
        player = Game.instance.playerManager.GetPlayerByGameId(ppPlayerGameId);
        runestone = Game.instance.GetEntityByUId<Runestone>(ppRunestoneUId);
    }

    public override string GetTitle()
    {
        var estr = base.GetTitle();
        estr = estr.Replace("<player>", player.name);
        return estr;
    }

    public override string GetMessage()
    {
        var estr = base.GetMessage();
        estr = estr.Replace("<player>", player.name);
        return estr;
    }

    public override Sprite GetIcon()
    {
        // The cast to Entity selects the entity form of GetSpriteIcon rather than any other form
        // of that method.
        return IconManager.instance.GetSpriteIcon((Entity)runestone);
    }

    public override string ToString()
    {
        return "[Notification2GainedRunestone]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(player.gameId, buffer, offset);
        // The runestone is written with EncodeEntity, and DecodeEntity gives back a uid instead of
        // the object.
        offset = DataEncoder.EncodeEntity(runestone, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppPlayerGameId, buffer, offset);
        offset = DataEncoder.DecodeEntity(out ppRunestoneUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
