/// <summary>
/// Icon of an item type the building produces.
/// </summary>
public class InWorldEntityOverlayProductionUI : InWorldEntityOverlayBaseUI
{
    public ItemID itemTypeId { get; private set; }

    public void Init(Building building, int priority, ItemID itemTypeId)
    {
        this.itemTypeId = itemTypeId;
        base.Init(building, priority);
    }
}
