/// <summary>
/// Mineable natural resource types, in the order NaturalResources.cs registers them. _NONE is 255,
/// the value ResourceCollectorUnit sets when nothing is carried; _HIDDEN marks deposits not yet
/// revealed.
/// </summary>
public enum NaturalResourceID
{
	STONE,
	IRON_ORE,
	COAL,
	QUARTZ,
	GOLD,
	CLAY,
	SALT,
	_HIDDEN,
	_NONE = 255
}
