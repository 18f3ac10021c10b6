/// <summary>
/// ON: the player may create resources in storage at will (sandbox).
/// </summary>
public enum GameSettingFreeResourceCreation
{
	OFF,
	ON,
}
