/// <summary>
/// Hints the game gives a player about a problem in its colony (see Player.ForceCheckAdvice).
/// </summary>
public enum AdviceType
{
    _NONE,
    FORESTRY_NO_TILES,
}
