/// <summary>
/// Destroys an item on behalf of the player who issued the command, found through the base class's
/// player id.
/// </summary>
public class DestroyItemUserCommand : UserCommand {
    public int itemUId;

    public override byte byteTypeId { get { return 22; } set { } }

    public DestroyItemUserCommand() { }
    public DestroyItemUserCommand(Item item) {
        itemUId = item.uid;
    }

    public override bool Process() {
        Item item = Game.instance.GetEntityByUId<Item>(itemUId);
        if (item == null) {
            return false;
        }

        // The player's manual destruction is registered before the item is removed, and the player
        // lookup is assumed to succeed. Once the item resolves, the command reports true whatever
        // DestroyItem does.
        Player player = Game.instance.playerManager.GetPlayerByGameId(playerId);
        player.RegisterManualItemDestruction();

        Game.instance.DestroyItem(player, item, true);
        return true;
    }

    public override string ToString() {
        return $"{base.ToString()} - itemUId: {itemUId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(itemUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out itemUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
