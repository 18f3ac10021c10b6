/// <summary>
/// Event carrying a traded item's type and price; it sets no event type of its own.
/// </summary>
public class BuildingItemTradedEvent : EntityEvent
{
    public ItemID itemTypeId;
    public float price;
}
