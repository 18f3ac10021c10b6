using System.Collections.Generic;

/// <summary>
/// Hash is the enum's integer value; equality compares values directly.
/// </summary>
public class TrackSpecialModeComparer : IEqualityComparer<TrackSpecialMode>
{
	public bool Equals(TrackSpecialMode x, TrackSpecialMode y) => x == y;

	public int GetHashCode(TrackSpecialMode x) => (int)x;

	public static TrackSpecialModeComparer instance = new TrackSpecialModeComparer();
}
