/*
 * Holds a siding's access offsets, base offsets and rotation and writes them to a byte buffer in
 * that order. Deserialise reads them back in the same order, and each method returns the offset
 * just past its data.
 */
using System.Collections.Generic;

public class EngineYardSidingDataInfo : ISerialisable
{
    public List<FloorIntVector2> accessOffsets;
    public List<FloorIntVector2> baseOffsets;
    public int rotation;

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(accessOffsets, buffer, offset);
        offset = DataEncoder.EncodeList(baseOffsets, buffer, offset);
        offset = DataEncoder.Encode(rotation, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList(out accessOffsets, buffer, offset);
        offset = DataEncoder.DecodeList(out baseOffsets, buffer, offset);
        offset = DataEncoder.Decode(out rotation, buffer, offset);

        return offset;
    }
}
