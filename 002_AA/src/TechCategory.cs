/// <summary>
/// Groups that techs are listed under in the research overview.
/// </summary>
public enum TechCategory
{
	CONSTRUCTION,
	TRANSPORTATION,
	MINING,
	MILITARY,
	AGRICULTURE,
	zzz_MILITARY_DEFENCE,
	FORESTRY,
	SCIENTIFIC,
	RESIDENTIAL,
	LAND_ROUTES,
	TRADE
}
