/// <summary>
/// Event of type MilitaryChangeTarget carrying a floor position.
/// </summary>
public class BuildingMilitaryChangeTargetEvent : EntityEvent
{
    public FloorVector3 pos;

    public BuildingMilitaryChangeTargetEvent()
    {
        type = Type.MilitaryChangeTarget;
    }
}
