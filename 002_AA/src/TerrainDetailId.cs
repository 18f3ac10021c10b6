/// <summary>
/// Terrain detail decorations. _None is the default.
/// </summary>
public enum TerrainDetailId
{
	_None,
	WaterBlob3x3A,
	WaterBlob3x3B,
	Empty
}
