/// <summary>
/// Direction a transport rule applies to.
/// </summary>
public enum TransportRuleDirection
{
	Incoming,
	Outgoing
}
