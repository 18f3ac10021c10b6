/// <summary>
/// Holds one firing point of a military building: a floor coordinate, a 3D offset vector and a
/// height, written to a byte buffer in that order. Reading follows the same order. The offset
/// vector is read only from bundles at version 241 or later; for earlier bundles it is not read and
/// keeps its current value.
/// </summary>
public class BuildingMilitaryFireLocationOffset : ISerialisable
{
    public FloorIntVector2 coord;
    public UnityEngine.Vector3 offset;
    public int height;

    public override string ToString()
    {
        return "[BuildingMilitaryFireLocationOffset, coord:" + this.coord.ToString() + "]";
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = this.coord.Serialise(buffer, offset);
        offset = DataEncoder.Encode(this.offset, buffer, offset);
        offset = DataEncoder.Encode(this.height, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        this.coord = default(FloorIntVector2);
        offset = this.coord.Deserialise(buffer, offset);
        if (Game.instance.currentBundleVersion >= 241)
        {
            offset = DataEncoder.Decode(out this.offset, buffer, offset);
        }
        offset = DataEncoder.Decode(out this.height, buffer, offset);
        return offset;
    }
}
