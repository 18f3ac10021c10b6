/*
 * An equality comparer for FloraID that compares values directly and uses the integer value as the
 * hash.
 */
using System.Collections.Generic;

public class FloraIDComparer : IEqualityComparer<FloraID>
{
	public static FloraIDComparer instance = new FloraIDComparer();

	public bool Equals(FloraID x, FloraID y)
	{
		return x == y;
	}

	public int GetHashCode(FloraID x)
	{
		return (int)x;
	}
}
