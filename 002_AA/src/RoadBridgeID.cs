/// <summary>
/// Road bridge types.
/// </summary>
public enum RoadBridgeID
{
	Wood,
	Iron,
	Steel
}
