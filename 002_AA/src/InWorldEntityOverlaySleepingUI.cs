/// <summary>
/// Icon of a worker of the building that is asleep.
/// </summary>
public class InWorldEntityOverlaySleepingUI : InWorldEntityOverlayBaseUI
{
    public Unit unit { get; private set; }

    public void Init(Building building, int priority, Unit unit)
    {
        this.unit = unit;
        base.Init(building, priority);
    }
}
