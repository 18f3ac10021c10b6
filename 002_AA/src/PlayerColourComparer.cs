/*
 * Compares player colour ids by equality and hashes each one by its integer value, with one shared
 * instance for use in collections.
 */
using System.Collections.Generic;

public class PlayerColourComparer : IEqualityComparer<PlayerColourId>
{
	public static PlayerColourComparer instance = new PlayerColourComparer();

	public bool Equals(PlayerColourId x, PlayerColourId y)
	{
		return x == y;
	}

	public int GetHashCode(PlayerColourId x)
	{
		return (int)x;
	}
}
