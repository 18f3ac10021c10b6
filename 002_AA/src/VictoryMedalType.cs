/// <summary>
/// Medals, best first: ScenarioData.GetVictoryMedalType picks the lowest value that qualifies, and
/// only values below _NONE can be returned.
/// </summary>
public enum VictoryMedalType
{
	GOLD,
	SILVER,
	BRONZE,
	_NONE
}
