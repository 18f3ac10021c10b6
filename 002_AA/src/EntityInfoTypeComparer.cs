/*
 * An equality comparer for EntityInfo.Type that compares enum values directly and uses the integer
 * value as the hash.
 */
using System;
using System.Collections.Generic;

public class EntityInfoTypeComparer : IEqualityComparer<EntityInfo.Type>
{
	public static EntityInfoTypeComparer instance = new EntityInfoTypeComparer();

	public bool Equals(EntityInfo.Type x, EntityInfo.Type y)
	{
		return x == y;
	}

	public int GetHashCode(EntityInfo.Type x)
	{
		return (int)x;
	}
}
