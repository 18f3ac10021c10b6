/// <summary>
/// The computer players of a sandbox game: none, or the scenario's AI players at a difficulty.
/// </summary>
public enum GameSettingAI
{
	OFF,
	CASUAL,
	NORMAL,
	HARD,
}
