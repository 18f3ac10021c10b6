/// <summary>
/// Utility (map editor marker) types.
/// </summary>
public enum UtilityID
{
	Scenario_Player_Start_Marker
}
