/// <summary>
/// Icon of an urgent demand of the building: one item type, or one item category.
/// </summary>
public class InWorldEntityOverlayDemandUI : InWorldEntityOverlayBaseUI
{
    public ItemDemand itemDemand { get; private set; }
    public ItemCategoryDemand itemCategoryDemand { get; private set; }

    public void Init(Building building, int priority, ItemDemand itemDemand)
    {
        this.itemDemand = itemDemand;
        itemCategoryDemand = null;
        base.Init(building, priority);
    }

    public void Init(Building building, int priority, ItemCategoryDemand itemCategoryDemand)
    {
        itemDemand = null;
        this.itemCategoryDemand = itemCategoryDemand;
        base.Init(building, priority);
    }
}
