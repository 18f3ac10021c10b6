/// <summary>
/// Repeatable random numbers from the xxHash32 of (seed, call index): after SetSeed(n) the same
/// sequence of Range calls always gives the same values, so renders seeded with an entity's uid
/// look the same every time they are made.
/// </summary>
public class XXHash
{
    const uint PRIME32_2 = 2246822519U;
    const uint PRIME32_3 = 3266489917U;
    const uint PRIME32_4 = 668265263U;
    const uint PRIME32_5 = 374761393U;

    private uint seed;
    private uint index;

    public XXHash(int seed = 0)
    {
        SetSeed(seed);
    }

    /// <summary>
    /// Restarts the sequence from the given seed.
    /// </summary>
    public void SetSeed(int seed)
    {
        this.seed = (uint)seed;
        index = 0;
    }

    /// <summary>
    /// The xxHash32 of one 4-byte value with the current seed.
    /// </summary>
    private uint GetHash(uint value)
    {
        uint h = seed + PRIME32_5 + 4U;
        h += value * PRIME32_3;
        h = RotateLeft(h, 17) * PRIME32_4;
        h ^= h >> 15;
        h *= PRIME32_2;
        h ^= h >> 13;
        h *= PRIME32_3;
        h ^= h >> 16;
        return h;
    }

    private static uint RotateLeft(uint value, int count)
    {
        return (value << count) | (value >> (32 - count));
    }

    private uint Next()
    {
        return GetHash(index++);
    }

    /// <summary>
    /// A whole number from min (inclusive) to max (exclusive), as UnityEngine.Random.Range; min
    /// when max is not above min.
    /// </summary>
    public int Range(int min, int max)
    {
        if (max <= min)
        {
            return min;
        }
        return min + (int)(Next() % (uint)(max - min));
    }

    /// <summary>
    /// A value from min to max, both inclusive.
    /// </summary>
    public float Range(float min, float max)
    {
        return min + (max - min) * (Next() / (float)uint.MaxValue);
    }
}
