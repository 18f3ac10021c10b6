using System.Collections.Generic;

/// <summary>
/// Hash is the enum's integer value; equality compares values directly.
/// </summary>
public class TrackLandModeComparer : IEqualityComparer<TrackLandMode>
{
	public bool Equals(TrackLandMode x, TrackLandMode y) => x == y;

	public int GetHashCode(TrackLandMode x) => (int)x;

	public static TrackLandModeComparer instance = new TrackLandModeComparer();
}
