/// <summary>
/// Records that a source entity wants a unit of a given type for a player, and saves it as plain
/// identifiers. Serialise writes the unit type, the source uid (or -1), the player game id, the
/// check tick and the building unit id, and Deserialise must read them back in exactly that order.
/// The uid and player id land in the pp fields, so OnPostDeserialise has to run after loading to
/// turn them back into the entity and player references.
/// </summary>
public class UnitDemand : ISerialisable
{
    public UnitID unitTypeId;
    public Entity sourcingEntity;
    private int ppSourceUId;
    public int checkTick = -1;
    public int buildingUnitId;
    public Player player;
    private byte ppPlayerId;

    public void OnPostDeserialise()
    {
        sourcingEntity = Game.instance.GetEntityByUId<Entity>(ppSourceUId);

        // A source that cannot be resolved is logged with its uid and unit type, and loading
        // carries on with a null reference.
        if (sourcingEntity == null)
        {
            UnityEngine.Debug.LogError(("---sourcingEntity null, ppSourceUId:" + ppSourceUId) + ", unitTypeId:" + unitTypeId);
        }

        player = Game.instance.playerManager.GetPlayerByGameId(ppPlayerId);

        // A loaded check tick of 0 is turned back into -1, the field's starting value, so either
        // value leads to the same state after loading.
        if (checkTick == 0)
        {
            checkTick = -1;
        }
    }

    public override string ToString()
    {
        return ("[UD" + ((sourcingEntity != null) ? sourcingEntity.uid.ToString() : "-")) + ":" + unitTypeId + "]";
    }

    public string GetDescription()
    {
        return ("[" + checkTick) + "] " + ((sourcingEntity != null) ? sourcingEntity.GetName() : "-") + " wants a unit";
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(unitTypeId, buffer, offset);
        // -1 is written in place of a uid when there is no source entity.
        offset = DataEncoder.Encode((sourcingEntity != null) ? sourcingEntity.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(player.gameId, buffer, offset);
        offset = DataEncoder.Encode(checkTick, buffer, offset);
        offset = DataEncoder.Encode(buildingUnitId, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out unitTypeId, buffer, offset);
        offset = DataEncoder.Decode(out ppSourceUId, buffer, offset);
        offset = DataEncoder.Decode(out ppPlayerId, buffer, offset);
        offset = DataEncoder.Decode(out checkTick, buffer, offset);
        offset = DataEncoder.Decode(out buildingUnitId, buffer, offset);
        return offset;
    }
}
