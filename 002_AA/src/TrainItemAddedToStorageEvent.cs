/// <summary>
/// Event of type TrainItemAddedToStorage carrying an item and a storage location, both cleared on
/// Release before the base release.
/// </summary>
public class TrainItemAddedToStorageEvent : EntityEvent
{
    public Item item;
    public ItemStorageLocation itemStorageLocation;

    public TrainItemAddedToStorageEvent()
    {
        type = Type.TrainItemAddedToStorage;
    }

    public override void Release()
    {
        item = null;
        itemStorageLocation = null;
        base.Release();
    }
}
