/// <summary>
/// ON: buildings are built at no cost.
/// </summary>
public enum GameSettingFreeConstruction
{
	OFF,
	ON,
}
