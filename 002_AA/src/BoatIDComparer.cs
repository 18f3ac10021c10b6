/*
 * Compares BoatIDs by value and hashes each one to its numeric value, through one shared static
 * instance.
 */
using System.Collections.Generic;

public class BoatIDComparer : IEqualityComparer<BoatID>
{
    public bool Equals(BoatID x, BoatID y)
    {
        return x == y;
    }

    public int GetHashCode(BoatID x)
    {
        return (int)x;
    }

    public static BoatIDComparer instance = new BoatIDComparer();
}
