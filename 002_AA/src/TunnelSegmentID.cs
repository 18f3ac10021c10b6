/// <summary>
/// Tunnel segment types.
/// </summary>
public enum TunnelSegmentID
{
	Default
}
