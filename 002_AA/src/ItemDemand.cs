/// <summary>
/// A building's demand for a number of items of one type.
/// </summary>
public class ItemDemand : ItemDemandBase
{
    /// <summary>
    /// Exact item type this demand wants; Matches compares it, so items of another type in the same
    /// category never count toward it.
    /// </summary>
    public ItemID itemTypeId;

    public override byte byteTypeId { get { return (byte)Type.Item_Type; } }

    public ItemDemand(Building sourcingBuilding, ItemID itemTypeId, int amount, SourceType sourceType) : base(sourcingBuilding, amount, sourceType)
    {
        this.itemTypeId = itemTypeId;
    }

    public override bool Matches(Item item)
    {
        return item.typeId == itemTypeId;
    }

    /// <summary>
    /// Called only once, through ItemDemandBase.Complete, which guards repeats; it detaches the
    /// demand from its building's item demands.
    /// </summary>
    protected override void OnComplete()
    {
        sourcingBuilding.RemoveItemDemand(this);
    }

    public override string ToString()
    {
        return ReusableData.FormatString("ItemDemand[{0}] {1} x{2} for {3}", itemTypeId, sourceType, amount, sourcingBuilding);
    }
}
