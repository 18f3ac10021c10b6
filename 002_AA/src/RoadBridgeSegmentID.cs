/// <summary>
/// Road bridge segment types.
/// </summary>
public enum RoadBridgeSegmentID
{
	Default
}
