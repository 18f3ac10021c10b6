using System.Collections.Generic;

/// <summary>
/// Hash is the enum's integer value; equality compares values directly.
/// </summary>
public class TrackElevationModeComparer : IEqualityComparer<TrackElevationMode>
{
	public bool Equals(TrackElevationMode x, TrackElevationMode y) => x == y;

	public int GetHashCode(TrackElevationMode x) => (int)x;

	public static TrackElevationModeComparer instance = new TrackElevationModeComparer();
}
