/// <summary>
/// Scenario settings that concern the human players. Difficulty is the AI's view of the scenario
/// difficulty: EASY, NORMAL and HARD match ScenarioDifficulty's CASUAL, NORMAL and HARD.
/// </summary>
public class HumanPlayerScenarioData
{
    public enum Difficulty
    {
        EASY,
        NORMAL,
        HARD
    }
}
