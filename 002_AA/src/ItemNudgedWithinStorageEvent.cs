/// <summary>
/// Event of type ItemStartMoveWithinStorage carrying a from and a to storage location; Release
/// clears both before the base release.
/// </summary>
public class ItemNudgedWithinStorageEvent : EntityEvent
{
    public ItemStorageLocation fromStorageLocation;
    public ItemStorageLocation toStorageLocation;

    public ItemNudgedWithinStorageEvent()
    {
        type = Type.ItemStartMoveWithinStorage;
    }

    public override void Release()
    {
        fromStorageLocation = null;
        toStorageLocation = null;
        base.Release();
    }
}
