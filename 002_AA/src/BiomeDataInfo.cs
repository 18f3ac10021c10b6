/*
 * Pairs a biome id with a list of terrain height boundaries and copies both into or out of a byte
 * buffer through DataEncoder.
 */
using System.Collections.Generic;


public class BiomeDataInfo : ISerialisable
{
    public BiomeId biomeId;

    public List<TerrainHeightBoundary> terrainHeightBoundaries;

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(biomeId, buffer, offset);
        offset = DataEncoder.EncodeList(terrainHeightBoundaries, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Reads the fields in the order Serialise wrote them. Each call returns the offset just past
    /// its bytes, and the next call uses that offset.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out biomeId, buffer, offset);
        offset = DataEncoder.DecodeList(out terrainHeightBoundaries, buffer, offset);
        return offset;
    }
}
