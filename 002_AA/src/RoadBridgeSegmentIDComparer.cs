/*
 * Equality comparer for RoadBridgeSegmentID that compares enum values directly and uses the
 * underlying integer as the hash. The static instance lets callers share one comparer.
 */
using System.Collections.Generic;

public class RoadBridgeSegmentIDComparer : IEqualityComparer<RoadBridgeSegmentID>
{
	public static RoadBridgeSegmentIDComparer instance = new RoadBridgeSegmentIDComparer();

	public bool Equals(RoadBridgeSegmentID x, RoadBridgeSegmentID y)
	{
		return x == y;
	}

	public int GetHashCode(RoadBridgeSegmentID x)
	{
		return (int)x;
	}
}
