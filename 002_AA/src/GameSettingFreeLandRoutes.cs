/// <summary>
/// ON: roads and paths are laid at no cost.
/// </summary>
public enum GameSettingFreeLandRoutes
{
	OFF,
	ON,
}
