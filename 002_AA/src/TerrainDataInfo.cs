/*
 * Holds a terrain id and category and serialises them to a byte buffer. It also provides an
 * equality comparer for TerrainCategory that compares with == and hashes by the enum's integer
 * value.
 */
using System.Collections.Generic;


public class TerrainCategoryComparer : IEqualityComparer<TerrainCategory>
{

    public static readonly TerrainCategoryComparer instance = new TerrainCategoryComparer();

    public bool Equals(TerrainCategory x, TerrainCategory y)
    {
        return x == y;
    }

    public int GetHashCode(TerrainCategory x)
    {
        return (int) x;
    }
}

public class TerrainDataInfo : ISerialisable
{
    public TerrainId terrainId;

    public TerrainCategory terrainCategory;

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(terrainId, buffer, offset);
        offset = DataEncoder.Encode(terrainCategory, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Reads the id and then the category, matching Serialise. Changing either order would misread
    /// both fields.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out terrainId, buffer, offset);
        offset = DataEncoder.Decode(out terrainCategory, buffer, offset);
        return offset;
    }
}
