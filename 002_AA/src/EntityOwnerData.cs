/// <summary>
/// The player an entity belongs to. The owner is saved as its player id and looked up again after
/// loading; Player.noone stands for "no owner".
/// </summary>
public class EntityOwnerData : EntityDataComponent
{
    public Player owner;
    int ppOwnerId = -1;

    public EntityOwnerData()
    {
        typeId = TypeID.Owner;
    }

    public void SetOwner(Player newOwner)
    {
        owner = newOwner;
    }

    public void RemoveOwner()
    {
        owner = Player.noone;
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        owner = Game.instance.playerManager.GetPlayerByGameId(ppOwnerId) ?? Player.noone;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(owner != null ? owner.gameId : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppOwnerId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
