using System;

/// <summary>
/// One fuel a building burns: the item type, or any item of a category when itemCategory is set,
/// and how many it uses per game day.
/// </summary>
[Serializable]
public class BuildingFuelConsumptionRequirement : ISerialisable
{
    public ItemID itemTypeId;
    public Item.Category itemCategory;
    public float usageRatePerDay;

    public override string ToString()
    {
        return ReusableData.FormatString("Fuel[{0}, {1}, {2}/day]", itemTypeId, itemCategory, usageRatePerDay);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(usageRatePerDay, buffer, offset);
        offset = DataEncoder.Encode(itemCategory, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out usageRatePerDay, buffer, offset);
        offset = DataEncoder.Decode(out itemCategory, buffer, offset);
        return offset;
    }
}
