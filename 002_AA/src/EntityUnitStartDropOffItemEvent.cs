/// <summary>
/// Event of type UnitStartDropOffItem carrying the item; Release clears it before the base release.
/// </summary>
public class EntityUnitStartDropOffItemEvent : EntityEvent
{
    public Item item;

    public EntityUnitStartDropOffItemEvent()
    {
        type = Type.UnitStartDropOffItem;
    }

    public override void Release()
    {
        item = null;
        base.Release();
    }
}
