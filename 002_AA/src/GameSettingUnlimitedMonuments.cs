/// <summary>
/// ON: monuments are not limited in number.
/// </summary>
public enum GameSettingUnlimitedMonuments
{
	OFF,
	ON,
}
