/// <summary>
/// Reasons an action is not valid. None is the default (valid).
/// </summary>
public enum ValidityResultType
{
	None,
	CantDestroy_CommandPrepared,
	CantDestroy_Burning,
	OutOfBounds,
	Occupied,
	Water,
	OutsideTerritory,
	InvalidTerrain,
	TooSteep,
	NotAvailable,
	NotResearched,
	BuildingLimitReached
}
