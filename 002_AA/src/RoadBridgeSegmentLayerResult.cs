/*
 * A serialisable struct holding a coordinate, a height and an error flag, written and read as
 * coord, height, isError. Both methods must keep that order for the byte offsets to line up.
 */
using UnityEngine;

public struct RoadBridgeSegmentLayerResult : ISerialisable
{
    public FloorIntVector2 coord;

    public int height;

    public bool isError;

    public override string ToString()
    {
        return ReusableData.FormatString("FloorTileLayerHeight - coord: {0}, height: {1}, isError: {2}", coord, height, isError);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.coord, buffer, offset);
        offset = DataEncoder.Encode(this.height, buffer, offset);
        offset = DataEncoder.Encode(this.isError, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.coord, buffer, offset);
        offset = DataEncoder.Decode(out this.height, buffer, offset);
        offset = DataEncoder.Decode(out this.isError, buffer, offset);

        return offset;
    }
}
