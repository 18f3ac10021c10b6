using Newtonsoft.Json;

/// <summary>
/// Terrain tuning in the codex: how much longer trees take to grow and be planted on snow, and how
/// far (in tiles) an owner sees around what it owns.
/// </summary>
public class TerrainInfo : ISerialisable
{
    public float snowTreeGrowthTimeFactor = 2f;

    [JsonIgnore]
    public int defaultFogOfWarDistance = 4;

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(snowTreeGrowthTimeFactor, buffer, offset);
        offset = DataEncoder.Encode(defaultFogOfWarDistance, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out snowTreeGrowthTimeFactor, buffer, offset);
        offset = DataEncoder.Decode(out defaultFogOfWarDistance, buffer, offset);
        return offset;
    }
}
