/*
 * Compares PlayerColourId values with == and hashes each by its underlying integer; the static
 * instance is shared by every collection that uses it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerColourIdComparer : IEqualityComparer<PlayerColourId>
{
    public bool Equals(PlayerColourId x, PlayerColourId y)
    {
        return x == y;
    }

    public int GetHashCode(PlayerColourId x)
    {
        return (int)x;
    }

    public static PlayerColourIdComparer instance = new PlayerColourIdComparer();
}
