/// <summary>
/// Territory as usual, or none (building anywhere; then there is no fog of war either).
/// </summary>
public enum GameSettingTerritory
{
	DEFAULT,
	OFF,
}
