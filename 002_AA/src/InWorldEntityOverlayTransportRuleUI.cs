/// <summary>
/// Icon of one transport rule of the building's flags: an item type, the rule type and whether it
/// holds for goods leaving or arriving.
/// </summary>
public class InWorldEntityOverlayTransportRuleUI : InWorldEntityOverlayBaseUI
{
    public ItemID itemTypeId { get; private set; }
    public TransportRuleType transportRuleType { get; private set; }
    public TransportRuleDirection transportRuleDirection { get; private set; }

    public void Init(Building building, int priority, ItemID itemTypeId, TransportRuleType transportRuleType, TransportRuleDirection transportRuleDirection)
    {
        this.itemTypeId = itemTypeId;
        this.transportRuleType = transportRuleType;
        this.transportRuleDirection = transportRuleDirection;
        base.Init(building, priority);
    }
}
