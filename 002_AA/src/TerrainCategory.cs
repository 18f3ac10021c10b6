/// <summary>
/// Broad terrain groups that fields and buildings require.
/// </summary>
public enum TerrainCategory
{
	Snow,
	Fertile,
	Prairie,
	Sand
}
