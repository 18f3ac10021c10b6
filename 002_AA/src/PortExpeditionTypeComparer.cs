/*
 * Equality comparer for PortExpeditionId that compares with == and hashes by the integer value,
 * shared through one static instance.
 */
using System.Collections.Generic;

public class PortExpeditionTypeComparer : IEqualityComparer<PortExpeditionId>
{
	public bool Equals(PortExpeditionId x, PortExpeditionId y)
	{
		return x == y;
	}

	public int GetHashCode(PortExpeditionId x)
	{
		return (int)x;
	}

	public static PortExpeditionTypeComparer instance = new PortExpeditionTypeComparer();
}
