/// <summary>
/// Event of type BuildingItemPurchased carrying the item type and its price.
/// </summary>
public class EntityItemPurchasedEvent : EntityEvent
{
	public ItemID itemTypeId;
	public float price;

	public EntityItemPurchasedEvent()
	{
		type = Type.BuildingItemPurchased;
	}
}
