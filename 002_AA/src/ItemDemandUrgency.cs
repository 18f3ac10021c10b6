/// <summary>
/// How pressing an item demand is: urgent demands are shown over their building and counted per
/// item on the player.
/// </summary>
public enum ItemDemandUrgency
{
    NORMAL = 0,
    URGENT = 1,
}
