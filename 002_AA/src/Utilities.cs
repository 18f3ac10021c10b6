/*
 * Registers placeable utility types in a shared static list and defines how each utility's tile
 * footprint is written to and read from a byte buffer. The start-marker entry is added by a Unity
 * load-time hook, so it appears in Utilities.Get() only after that hook runs. Offsets are
 * serialised ahead of the base EntityInfo fields and read back in that same order.
 */
using System.Collections.Generic;
using UnityEngine;
using static UtilityID;

public class ScenarioStartMarkerInfo : BuildingInfo
{
	/// <summary>
	/// Unity calls this once at runtime startup, and it is the only code shown that fills
	/// Utilities.utilities. The footprint has 16 cells: the origin (0,0) plus a three-wide row, x
	/// from -1 to 1, for each y from 1 to 5, giving 1 + 3×5 = 16.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		Utilities.utilities.Add(new UtilityInfo
		{
			typeId = Scenario_Player_Start_Marker,
			baseOffsets = new List<BuildingBaseOffset>
			{
                new BuildingBaseOffset {coord = new FloorIntVector2(0, 0) },
                new BuildingBaseOffset {coord = new FloorIntVector2(1, 1) },
                new BuildingBaseOffset {coord = new FloorIntVector2(0, 1) },
                new BuildingBaseOffset {coord = new FloorIntVector2(-1, 1) },
                new BuildingBaseOffset {coord = new FloorIntVector2(1, 2) },
                new BuildingBaseOffset {coord = new FloorIntVector2(0, 2) },
                new BuildingBaseOffset {coord = new FloorIntVector2(-1, 2) },
                new BuildingBaseOffset {coord = new FloorIntVector2(1, 3) },
                new BuildingBaseOffset {coord = new FloorIntVector2(0, 3) },
                new BuildingBaseOffset {coord = new FloorIntVector2(-1, 3) },
                new BuildingBaseOffset {coord = new FloorIntVector2(1, 4) },
                new BuildingBaseOffset {coord = new FloorIntVector2(0, 4) },
                new BuildingBaseOffset {coord = new FloorIntVector2(-1, 4) },
                new BuildingBaseOffset {coord = new FloorIntVector2(1, 5) },
                new BuildingBaseOffset {coord = new FloorIntVector2(0, 5) },
                new BuildingBaseOffset {coord = new FloorIntVector2(-1, 5) }
            }
		});
	}
}

public class Utilities
{
    /// <summary>
    /// Mutable and shared: Get returns this same instance, so any caller's additions are seen by
    /// all callers.
    /// </summary>
    public static List<UtilityInfo> utilities = new List<UtilityInfo>();

    public static List<UtilityInfo> Get() { return utilities; }
}

public class UtilityIDComparer : IEqualityComparer<UtilityID>
{
    public static UtilityIDComparer instance = new UtilityIDComparer();

    public bool Equals(UtilityID x, UtilityID y) { return x == y; }
    public int GetHashCode(UtilityID x) { return (int)x; }
}

public class UtilityInfo : EntityInfo
{
    /// <summary>
    /// Stores the ID in a single byte, so it round-trips only IDs whose value is between 0 and 255.
    /// </summary>
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (UtilityID)value; } }

    public UtilityID typeId;
    public List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();

    /// <summary>
    /// Returns the offset just past the last byte written, which the next writer continues from.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(baseOffsets, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList(out baseOffsets, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
