/// <summary>
/// A building's demand for a number of items of any type in one category (food, fuel, ...).
/// </summary>
public class ItemCategoryDemand : ItemDemandBase
{
    public Item.Category itemCategory;

    public override byte byteTypeId { get { return (byte)Type.Item_Category; } }

    public ItemCategoryDemand(Building sourcingBuilding, Item.Category itemCategory, int amount, SourceType sourceType) : base(sourcingBuilding, amount, sourceType)
    {
        this.itemCategory = itemCategory;
    }

    public override bool Matches(Item item)
    {
        return item.category == itemCategory;
    }

    protected override void OnComplete()
    {
        sourcingBuilding.RemoveItemCategoryDemand(this);
    }

    public override string ToString()
    {
        return ReusableData.FormatString("ItemCategoryDemand[{0}] {1} x{2} for {3}", itemCategory, sourceType, amount, sourcingBuilding);
    }
}
