/// <summary>
/// Holds one floor coordinate, saved and loaded as a single encoded value, and formats it as text
/// in ToString.
/// </summary>
public class WaterContentBaseOffset : ISerialisable
{
	public FloorIntVector2 coord;

	public override string ToString()
	{
		return ReusableData.FormatString<FloorIntVector2>("[WaterContentBaseOffset, coord: {0}", coord);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(coord, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out coord, buffer, offset);
		return offset;
	}
}
