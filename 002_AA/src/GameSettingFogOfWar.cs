/// <summary>
/// Whether unexplored land is hidden.
/// </summary>
public enum GameSettingFogOfWar
{
	ON,
	OFF,
}
