using System;

/// <summary>
/// One storage pile of a building: the tile it sits on (coord, in base-offset space), how many items
/// it stacks upward (height), the slot shift along the pile (slotOffset) and the shift of the pile
/// inside its tile (centreOffset), how high above the tile it starts (heightOffset), how many
/// items one shelf slot holds (shelfItemSlotCount) and, when set, the one item type it accepts
/// (restrictedItemTypeId).
/// </summary>
[Serializable]
public class StorageOffset : ISerialisable
{
    public FloorIntVector2 coord;
    public int height;
    public float slotOffset;
    public FloorVector2 centreOffset;
    public float heightOffset;
    public int shelfItemSlotCount;
    public ItemID restrictedItemTypeId;

    public override string ToString()
    {
        return ReusableData.FormatString("StorageOffset[coord:{0}, height:{1}]", coord, height);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = coord.Serialise(buffer, offset);
        offset = DataEncoder.Encode(height, buffer, offset);
        offset = DataEncoder.Encode(slotOffset, buffer, offset);
        offset = centreOffset.Serialise(buffer, offset);
        offset = DataEncoder.Encode(heightOffset, buffer, offset);
        offset = DataEncoder.Encode(shelfItemSlotCount, buffer, offset);
        offset = DataEncoder.Encode(restrictedItemTypeId, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = coord.Deserialise(buffer, offset);
        offset = DataEncoder.Decode(out height, buffer, offset);
        offset = DataEncoder.Decode(out slotOffset, buffer, offset);
        offset = centreOffset.Deserialise(buffer, offset);
        offset = DataEncoder.Decode(out heightOffset, buffer, offset);
        offset = DataEncoder.Decode(out shelfItemSlotCount, buffer, offset);
        offset = DataEncoder.Decode(out restrictedItemTypeId, buffer, offset);
        return offset;
    }
}
