using System.Collections.Generic;

/// <summary>
/// Equality comparer for trader reputation levels, hashing by the enum's value without boxing.
/// </summary>
public class TraderReputationComparer : IEqualityComparer<TraderReputation>
{
	public bool Equals(TraderReputation x, TraderReputation y)
	{
		return x == y;
	}

	public int GetHashCode(TraderReputation x)
	{
		return (int)x;
	}
}
