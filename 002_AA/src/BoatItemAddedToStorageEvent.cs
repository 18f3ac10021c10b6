/// <summary>
/// Event of type BoatItemAddedToStorage carrying an item and a storage location, both cleared on
/// Release before the base release.
/// </summary>
public class BoatItemAddedToStorageEvent : EntityEvent
{
	public Item item;
	public ItemStorageLocation itemStorageLocation;

	public BoatItemAddedToStorageEvent()
	{
		type = Type.BoatItemAddedToStorage;
	}

	public override void Release()
	{
		item = null;
		itemStorageLocation = null;
		base.Release();
	}
}
