/*
 * Compares BuildingID values directly, and the shared instance can serve as a dictionary or set
 * comparer.
 */
using System.Collections.Generic;


public class BuildingIDComparer : IEqualityComparer<BuildingID>
{
    public static BuildingIDComparer instance = new BuildingIDComparer();


    public bool Equals(BuildingID x, BuildingID y)
    {
        return x == y;
    }


    public int GetHashCode(BuildingID x)
    {
        return (int)x;
    }
}
