/*
 * An equality comparer for WaterContentID that treats equal enum values as equal and uses the
 * integer value as the hash.
 */
using System.Collections.Generic;

public class WaterContentIDComparer : IEqualityComparer<WaterContentID>
{
	public static WaterContentIDComparer instance = new WaterContentIDComparer();

	public bool Equals(WaterContentID x, WaterContentID y)
	{
		return x == y;
	}

	public int GetHashCode(WaterContentID x)
	{
		return (int)x;
	}
}
