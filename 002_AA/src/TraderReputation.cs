/// <summary>
/// A player's standing with the traders. The value is also an index: PlayerTraderData keeps one
/// list entry per level, so LEVEL_1 must stay 0 and the levels must stay consecutive.
/// </summary>
public enum TraderReputation
{
    LEVEL_1 = 0,
    LEVEL_2 = 1,
    LEVEL_3 = 2,
    LEVEL_4 = 3,
    LEVEL_5 = 4,
}
