/// <summary>
/// Event carrying the scoring player, a point amount and the source entity; it sets no event type
/// of its own.
/// </summary>
public class VictoryPointScoredEvent : EntityEvent
{
	public Player player;
	public int amount;
	public Entity sourceEntity;
}
