/// <summary>
/// Event of type ItemPickedUp naming the unit involved; Release drops that unit before the base
/// release.
/// </summary>
public class EntityItemPickedUpEvent : EntityEvent
{
    public Unit unit;

    public EntityItemPickedUpEvent()
    {
        type = Type.ItemPickedUp;
    }

    public override void Release()
    {
        unit = null;
        base.Release();
    }
}
