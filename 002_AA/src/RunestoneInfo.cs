/*
 * Adds a runestone flora type with a point rate, registers a small and a large runestone, and
 * extends the binary format with the two rate fields. pointsPerCycle and daysPerPoint are written
 * before the FloraInfo fields. When reading, each is taken only if the bundle version reaches its
 * threshold; otherwise it keeps its current value, which is 0 for a new object.
 */
using UnityEngine;

using System.Collections.Generic;

public class RunestoneInfo : FloraInfo
{
    public int pointsPerCycle = 0;
    public float daysPerPoint = 0;

    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        #region Small Runestone
        // Both runestones share a 2x2 corner-anchored footprint, HARD occupancy and daysPerPoint
        // 4; the large one gives pointsPerCycle 2 against 1. growthTime is not set, so it keeps
        // the default 60 rather than the -1 used by other non-growing entries.
        Floras.floras.Add(new RunestoneInfo
        {
            typeId = FloraID.Small_Runestone,
            category = Flora.Category.Special,
            minScale = 1f,
            maxScale = 1f,
            can360Rotate = true,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 0) },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 0) },
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 1) },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 1) },
            },
            occupierType = FloorTileLayer.OccupierType.HARD,
            pointsPerCycle = 1,
            daysPerPoint = 4
        });
        #endregion
        #region Large Runestone
        Floras.floras.Add(new RunestoneInfo
        {
            typeId = FloraID.Large_Runestone,
            category = Flora.Category.Special,
            minScale = 1f,
            maxScale = 1f,
            can360Rotate = true,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 0) },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 0) },
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 1) },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 1) },
            },
            occupierType = FloorTileLayer.OccupierType.HARD,
            pointsPerCycle = 2,
            daysPerPoint = 4
        });
        #endregion


    }
    #region Extra

    /**
     * Added version 1476
     * - pointsPerCycle
     * Added version 1475
     * - daysPerPoint
     */

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(pointsPerCycle, buffer, offset);
        offset = DataEncoder.Encode(daysPerPoint, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // Logs three bundle-version values on every call, but only
        // Game.instance.currentBundleVersion decides what is read.
        Debug.LogFormat("Game.instance.currentBundleVersion: {0}", Game.instance.currentBundleVersion);
        Debug.LogFormat("CoreManager.instance.currentDeserialiseBundleVersion: {0}", CoreManager.instance.currentDeserialiseBundleVersion);
        Debug.LogFormat("SaveGameManager.currentDeserialiseBundleVersion: {0}", SaveGameManager.currentDeserialiseBundleVersion);
        // The thresholds differ by one. A version-1475 bundle reads daysPerPoint but not
        // pointsPerCycle. Version 1476 and later read both, with pointsPerCycle first, in the
        // order Serialise writes them.
        if (Game.instance.currentBundleVersion >= 1476)
        {
            offset = DataEncoder.Decode(out pointsPerCycle, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1475)
        {
            offset = DataEncoder.Decode(out daysPerPoint, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
    #endregion
}
