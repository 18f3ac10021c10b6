using System.Collections.Generic;

/// <summary>
/// Equality comparer for item categories, hashing by the enum's value without boxing.
/// </summary>
public class ItemCategoryComparer : IEqualityComparer<Item.Category>
{
	public bool Equals(Item.Category x, Item.Category y)
	{
		return x == y;
	}

	public int GetHashCode(Item.Category x)
	{
		return (int)x;
	}
}
