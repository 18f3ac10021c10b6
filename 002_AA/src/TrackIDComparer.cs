using System.Collections.Generic;

/// <summary>
/// Equality and hash use the enum's integer value; share the one instance.
/// </summary>
public class TrackIDComparer : IEqualityComparer<TrackID>
{
	public static TrackIDComparer instance = new TrackIDComparer();

	public bool Equals(TrackID x, TrackID y)
	{
		return x == y;
	}

	public int GetHashCode(TrackID x)
	{
		return (int)x;
	}
}
