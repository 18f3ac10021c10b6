/// <summary>
/// Tunnel types.
/// </summary>
public enum TunnelID
{
	Brick
}
