/// <summary>
/// Event of type ItemStartDropWithinStorage carrying a storage location, which is cleared on
/// Release before the base release.
/// </summary>
public class ItemDroppedWithinStorageEvent : EntityEvent
{
    public ItemStorageLocation storageLocation;

    public ItemDroppedWithinStorageEvent()
    {
        type = Type.ItemStartDropWithinStorage;
    }

    public override void Release()
    {
        storageLocation = null;
        base.Release();
    }
}
