/// <summary>
/// ON: elevated rail may be laid without its usual height and support limits.
/// </summary>
public enum GameSettingUnrestrictedElevatedRail
{
	OFF,
	ON,
}
