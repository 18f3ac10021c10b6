using System;
using System.Collections.Generic;

/// <summary>
/// Item stacks that belong together, such as the outputs of one production step; id tells the
/// groups of a building apart.
/// </summary>
[Serializable]
public class ItemStackGroup : ISerialisable
{
    public int id;
    public List<ItemStack> stacks = new List<ItemStack>();

    public override string ToString()
    {
        return ReusableData.FormatString("ItemStackGroup[{0}: {1}]", id, string.Join(", ", stacks));
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(id, buffer, offset);
        offset = DataEncoder.EncodeList(stacks, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out id, buffer, offset);
        offset = DataEncoder.DecodeList(out stacks, buffer, offset);
        return offset;
    }
}
