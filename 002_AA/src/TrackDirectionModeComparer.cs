using System.Collections.Generic;

/// <summary>
/// Hash is the enum's integer value; equality compares values directly.
/// </summary>
public class TrackDirectionModeComparer : IEqualityComparer<TrackDirectionMode>
{
	public bool Equals(TrackDirectionMode x, TrackDirectionMode y) => x == y;

	public int GetHashCode(TrackDirectionMode x) => (int)x;

	public static TrackDirectionModeComparer instance = new TrackDirectionModeComparer();
}
