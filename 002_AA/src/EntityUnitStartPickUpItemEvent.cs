/// <summary>
/// Event of type UnitStartPickUpItem carrying the item, which is cleared on Release.
/// </summary>
public class EntityUnitStartPickUpItemEvent : EntityEvent
{
    public Item item;

    public EntityUnitStartPickUpItemEvent()
    {
        type = Type.UnitStartPickUpItem;
    }

    public override void Release()
    {
        item = null;
        base.Release();
    }
}
