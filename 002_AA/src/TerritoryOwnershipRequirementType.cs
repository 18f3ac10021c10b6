/// <summary>
/// Territory a placement must be in.
/// </summary>
public enum TerritoryOwnershipRequirementType
{
	PlayerOwned,
	PlayerOwnerOrUnowned
}
