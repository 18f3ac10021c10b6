/*
 * Defines an equality comparer for CliffID, a cliff entity description, and a factory listing the
 * known cliff types. The comparer compares enum values directly. The description's serialised form
 * adds nothing beyond its base class. Get returns three descriptions: sandstone, granite and
 * desert rock.
 */
using System.Collections.Generic;
using UnityEngine;

public class CliffIDComparer : IEqualityComparer<CliffID>
{
    public static CliffIDComparer instance = new CliffIDComparer();

    public bool Equals(CliffID x, CliffID y)
    {
        return x == y;
    }

    public int GetHashCode(CliffID x)
    {
        // Uses the enum's underlying numeric value as the hash, which matches Equals comparing
        // values directly.
        return (int)x;
    }
}

public class CliffInfo : EntityInfo
{
    public CliffID typeId;

    /// <summary>
    /// Exposes the cliff type to the base class as a byte; the cast keeps only the low eight bits,
    /// so a type round-trips only if its value lies in 0–255.
    /// </summary>
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (CliffID)value; } }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Writes no cliff-specific fields and returns the offset the base produced.
        var o = base.Serialise(buffer, offset);

        return o;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        var o = base.Deserialise(buffer, offset);

        return o;
    }
}

public class Cliffs
{
	public static List<CliffInfo> Get()
	{
		// Builds a fresh list on every call, so callers that modify it do not affect later calls.
		return new List<CliffInfo>
		{
			new CliffInfo {
                typeId = CliffID.SANDSTONE,
            },
            new CliffInfo
            {
                typeId = CliffID.GRANITE,
            },
            new CliffInfo
            {
                typeId = CliffID.DESERT_ROCK,
            },
        };
	}
}
