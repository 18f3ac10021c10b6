/// <summary>
/// Event of type ItemAddedToStorage carrying a storage location, which is cleared on Release before
/// the base release.
/// </summary>
public class ItemAddedToStorageEvent : EntityEvent
{
    public ItemStorageLocation itemStorageLocation;

    public ItemAddedToStorageEvent()
    {
        type = Type.ItemAddedToStorage;
    }

    public override void Release()
    {
        itemStorageLocation = null;
        base.Release();
    }
}
