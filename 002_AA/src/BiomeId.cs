/// <summary>
/// Biomes a generated map can use.
/// </summary>
public enum BiomeId
{
	Temperate,
	Desert,
	Arctic
}
