/// <summary>
/// Pooled record that pairs a player with an action value. It is saved as the player's game id and
/// restored to a player reference after load, and it is then registered through
/// ReusableData.SetPlayerActionTimestampPool.
/// </summary>
public class PlayerActionTimestamp : ObjectCacheItem, ISerialisable
{
    public Player player;
    public byte ppPlayerGameId = 254;
    public int action;

    public void OnPostDeserialise()
    {
        // Game id 254 maps to Player.noone; any other id is looked up in the player manager.
        player = (ppPlayerGameId == 254 ? Player.noone : Game.instance.playerManager.GetPlayerByGameId(ppPlayerGameId));
        ReusableData.SetPlayerActionTimestampPool(this);
    }

    public override void Release()
    {
        // Clearing the player before release stops a pooled instance from keeping a reference to
        // its previous player.
        player = null;
        base.Release();
    }

    #region SERIALISE

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(player.gameId, buffer, offset);
        offset = DataEncoder.Encode(action, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppPlayerGameId, buffer, offset);
        offset = DataEncoder.Decode(out action, buffer, offset);
        return offset;
    }

    #endregion
}
