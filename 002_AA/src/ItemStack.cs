/*
 * Holds a quantity of one item type and writes it to or reads it from a byte buffer, each call
 * returning the offset just past its bytes.
 */
using System;

/// <summary>
/// An amount of one item type.
/// </summary>
[Serializable]
public class ItemStack : ISerialisable
{
    public ItemID itemTypeId;
    public int quantity;

    public override string ToString()
    {
        return ReusableData.FormatString("{0}x{1}", quantity, itemTypeId);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(quantity, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Reads the fields in the order Serialise wrote them, type then quantity, so both must change
    /// together.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out quantity, buffer, offset);
        return offset;
    }
}
