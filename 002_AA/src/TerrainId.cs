/// <summary>
/// Terrain types painted on land tiles.
/// </summary>
public enum TerrainId
{
	Sand,
	Grass,
	Dirt,
	Rock,
	Snow,
	Water
}
