/// <summary>
/// Event of type MilitaryTakeHit carrying a floor position and an isFirst flag.
/// </summary>
public class BuildingMilitaryTakeHitEvent : EntityEvent
{
    public FloorVector3 pos;
    public bool isFirst;

    public BuildingMilitaryTakeHitEvent()
    {
        type = Type.MilitaryTakeHit;
    }
}
