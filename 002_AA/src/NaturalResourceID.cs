/// <summary>
/// Mineable natural resource types, in the order NaturalResources.cs registers them. _NONE is the
/// default; _HIDDEN marks deposits not yet revealed.
/// </summary>
public enum NaturalResourceID
{
	_NONE,
	STONE,
	IRON_ORE,
	COAL,
	QUARTZ,
	GOLD,
	CLAY,
	SALT,
	_HIDDEN
}
