/*
 * Weighting record for one item or, while itemTypeId stays _NONE, a whole item category.
 * ProcessWeighting adds weighting into totalWeighting on each call until ClearWeighting zeroes it.
 * All four fields are serialised in one fixed order, which Deserialise must read back the same
 * way.
 */
using Newtonsoft.Json;

public class AI2ResourceBalanceCheckWeighting : ISerialisable
{
    public ItemID itemTypeId = ItemID._NONE;
    public Item.Category itemCategory;
    public int weighting;
    public int totalWeighting;

    public void ProcessWeighting()
    {
        // Example: a weighting of 3 processed four times gives a totalWeighting of 12.
        totalWeighting += weighting;
    }

    public void ClearWeighting()
    {
        totalWeighting = 0;
    }

    public override string ToString()
    {
        // Labels the entry by its item when one is set, otherwise by its category.
        return ReusableData.FormatString("AIItemBalanceCheckWeighting {0} - {1}({2})", itemTypeId != ItemID._NONE ? itemTypeId.ToString(): itemCategory.ToString(), totalWeighting, weighting);
    }

    #region Serialization
      public int Serialise(byte[] buffer, int offset)
      {
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(itemCategory, buffer, offset);
        offset = DataEncoder.Encode(weighting, buffer, offset);
        offset = DataEncoder.Encode(totalWeighting, buffer, offset);
        return offset;
      }

      public int Deserialise(byte[] buffer, int offset)
      {
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out itemCategory, buffer, offset);
        offset = DataEncoder.Decode(out weighting, buffer, offset);
        offset = DataEncoder.Decode(out totalWeighting, buffer, offset);
        return offset;
      }
    #endregion
}
