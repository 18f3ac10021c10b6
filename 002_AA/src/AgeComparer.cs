/*
 * Compares Age values directly and hashes each one by its integer value; one shared instance is
 * provided.
 */
using System.Collections.Generic;
using UnityEngine.Events;
public class AgeComparer : IEqualityComparer<Age>
{
	public bool Equals(Age x, Age y)
	{
		return x == y;
	}

	public int GetHashCode(Age x)
	{
		return (int)x;
	}

	public static AgeComparer instance = new AgeComparer();
}
