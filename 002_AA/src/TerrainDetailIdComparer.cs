/*
 * An equality comparer for TerrainDetailId that compares with == and hashes by casting to int; the
 * static instance lets collections share one comparer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerrainDetailIdComparer : IEqualityComparer<TerrainDetailId>
{
    public static TerrainDetailIdComparer instance = new TerrainDetailIdComparer();
    public bool Equals(TerrainDetailId x, TerrainDetailId y)
    {
        return x == y;
    }

    public int GetHashCode(TerrainDetailId x)
    {
        return (int)x;
    }
}
