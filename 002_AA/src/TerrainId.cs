/// <summary>
/// Terrain types painted on ground tiles. Footprints ask for some by number: the fishing hut names
/// 0 Water (its row beside the entrance) and 2 Grass; piers, floating watchtowers and the far rows
/// of the coast buildings ask for 1, the open sea floor.
/// </summary>
public enum TerrainId
{
	Water,
	Sand,
	Grass,
	Dirt,
	Rock,
	Snow
}
