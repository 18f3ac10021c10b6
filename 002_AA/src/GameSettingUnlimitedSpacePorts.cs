/// <summary>
/// ON: space ports are not limited in number (only with the market on).
/// </summary>
public enum GameSettingUnlimitedSpacePorts
{
	OFF,
	ON,
}
