/*
 * An equality comparer for FlagID that compares values directly and uses the integer value as the
 * hash.
 */
using System.Collections.Generic;

public class FlagIDComparer : IEqualityComparer<FlagID>
{
	public static FlagIDComparer instance = new FlagIDComparer();

	public bool Equals(FlagID x, FlagID y)
	{
		return x == y;
	}

	public int GetHashCode(FlagID x)
	{
		return (int)x;
	}
}
