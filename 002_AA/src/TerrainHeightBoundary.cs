/// <summary>
/// One height band of a biome: land whose average height is at most maxHeight (and above the
/// previous band's) gets terrainId, of category terrainCategory.
/// </summary>
public class TerrainHeightBoundary : ISerialisable
{
	public int maxHeight;
	public TerrainId terrainId;
	public TerrainCategory terrainCategory;

	public TerrainHeightBoundary()
	{
	}

	public TerrainHeightBoundary(int maxHeight, TerrainId terrainId, TerrainCategory terrainCategory)
	{
		this.maxHeight = maxHeight;
		this.terrainId = terrainId;
		this.terrainCategory = terrainCategory;
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(maxHeight, buffer, offset);
		offset = DataEncoder.Encode((int)terrainId, buffer, offset);
		offset = DataEncoder.Encode((int)terrainCategory, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		int value;
		offset = DataEncoder.Decode(out maxHeight, buffer, offset);
		offset = DataEncoder.Decode(out value, buffer, offset);
		terrainId = (TerrainId)value;
		offset = DataEncoder.Decode(out value, buffer, offset);
		terrainCategory = (TerrainCategory)value;
		return offset;
	}
}
