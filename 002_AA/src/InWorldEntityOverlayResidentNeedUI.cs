/// <summary>
/// Icon of a residence's unmet need and the item category demand that would meet it.
/// </summary>
public class InWorldEntityOverlayResidentNeedUI : InWorldEntityOverlayBaseUI
{
    public BuildingActiveNeed activeNeed { get; private set; }
    public ItemCategoryDemand demand { get; private set; }

    public void Init(Building building, BuildingActiveNeed activeNeed, ItemCategoryDemand demand, int priority)
    {
        this.activeNeed = activeNeed;
        this.demand = demand;
        base.Init(building, priority);
    }
}
