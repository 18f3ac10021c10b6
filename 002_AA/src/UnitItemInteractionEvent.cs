/// <summary>
/// Event carrying an item and a storage location, both cleared on Release; it sets no event type of
/// its own.
/// </summary>
public class UnitItemInteractionEvent : EntityEvent
{
    public Item item;
    public ItemStorageLocation itemStorageLocation;

    public override void Release()
    {
        item = null;
        itemStorageLocation = null;
        base.Release();
    }
}
