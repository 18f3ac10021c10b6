/*
 * Equality comparer for TechID that tests values with == and hashes each one by its integer value.
 */
using UnityEngine;
using System.Collections.Generic;

public class TechIDComparer : IEqualityComparer<TechID> {

	public static TechIDComparer instance = new TechIDComparer();

	public bool Equals(TechID x, TechID y)
	{
		return x == y;
	}

	public int GetHashCode(TechID x)
	{
		return (int)x;
	}
}
