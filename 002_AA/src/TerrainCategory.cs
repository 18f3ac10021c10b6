/// <summary>
/// Broad terrain groups that fields and buildings require. Fertile is 0, the one category every
/// plantable field's IsTerrainCategory requirement accepts; sheep fields and wells also accept 4,
/// which no member names yet.
/// </summary>
public enum TerrainCategory
{
	Fertile = 0,
	Snow,
	Prairie,
	Sand
}
