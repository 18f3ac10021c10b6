/// <summary>
/// Kinds of expedition a port can send out.
/// </summary>
public enum PortExpeditionId
{
	ColonyShipHarbour,
	FloatingWatchtower,
	ColonyShipLargeHarbour
}
