/// <summary>
/// Scenario difficulties. CASUAL, NORMAL and HARD are 0, 1 and 2: the difficulty windows index
/// their toggles by these values. EASY is the same as CASUAL and STANDARD the same as NORMAL.
/// </summary>
public enum ScenarioDifficulty
{
	CASUAL,
	NORMAL,
	HARD,
	Tutorial,
	EASY = CASUAL,
	STANDARD = NORMAL
}
