using System.Collections.Generic;

/// <summary>
/// Hash is the enum's integer value; equality compares values directly.
/// </summary>
public class TrackStepModeComparer : IEqualityComparer<TrackStepMode>
{
	public bool Equals(TrackStepMode x, TrackStepMode y) => x == y;

	public int GetHashCode(TrackStepMode x) => (int)x;

	public static TrackStepModeComparer instance = new TrackStepModeComparer();
}
