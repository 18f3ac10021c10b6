/*
 * Stores four sub-height floats for a floor tile layer, tagged SUB_HEIGHT in the constructor, and
 * writes or reads the whole array in one DataEncoder call.
 */
using UnityEngine;

public class FloorTileLayerSubHeightData : FloorTileLayerDataComponent
{
    public float[] subHeights = new float[4];

    public FloorTileLayerSubHeightData()
    {
        typeId = TypeID.SUB_HEIGHT;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.subHeights, buffer, offset);

        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // Decode assigns the array through out, replacing the one made by the field initialiser.
        offset = DataEncoder.Decode(out this.subHeights, buffer, offset);

        return offset;
    }
}
