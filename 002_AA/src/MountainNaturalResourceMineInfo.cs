/*
 * Adds a mountain-mine flora type that carries extra placement offsets for a building, registers
 * its single 3x3 catalogue entry, and extends the binary format. Its two fields are written before
 * the inherited FloraInfo fields and read back in that same order. buildingMainBaseLayerOffset is
 * read only from bundle version 238 on.
 */
using System.Collections.Generic;

public class MountainNaturalResourceMineInfo : FloraInfo
{
    public List<FloorIntVector2> matchBuildingOffsets;
    public FloorIntVector2 buildingMainBaseLayerOffset;

    [UnityEngine.RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        #region Mountain Natural Resource Mine 3x3
        // The footprint is centred on the anchor, and only tile (0,1) is marked FLATTEN. Unlike
        // the rock footprints, isPassable is left unset on every tile. can360Rotate is false.
        Floras.floras.Add(new MountainNaturalResourceMineInfo
        {
            category = Flora.Category.MountainMine,
            typeId = FloraID.MOUNTAIN_NATURAL_RESOURCE_MINE_3_3_A,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1,
            can360Rotate = false,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(-1, -1) },
                new BuildingBaseOffset { coord = new FloorIntVector2(-1,  0) },
                new BuildingBaseOffset { coord = new FloorIntVector2(-1,  1) },

                new BuildingBaseOffset { coord = new FloorIntVector2( 0, -1) },
                new BuildingBaseOffset { coord = new FloorIntVector2( 0,  0) },
                new BuildingBaseOffset { coord = new FloorIntVector2( 0,  1), autoAdjustType = BuildingBaseOffset.AutoAdjustType.FLATTEN },

                new BuildingBaseOffset { coord = new FloorIntVector2( 1, -1) },
                new BuildingBaseOffset { coord = new FloorIntVector2( 1,  0) },
                new BuildingBaseOffset { coord = new FloorIntVector2( 1,  1) }
            },
            occupierType = FloorTileLayer.OccupierType.SEMI_HARD,
            matchBuildingOffsets = new List<FloorIntVector2>
            {
                new FloorIntVector2(0, 0),
                new FloorIntVector2(0, -1)
            },
            buildingMainBaseLayerOffset = new FloorIntVector2(0, -4),
            heightOccupation = 16,
        });
        #endregion
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList<FloorIntVector2>(matchBuildingOffsets, buffer, offset);
        offset = DataEncoder.Encode(buildingMainBaseLayerOffset, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList<FloorIntVector2>(out matchBuildingOffsets, buffer, offset);

        // Older bundles leave buildingMainBaseLayerOffset with the value it held before this call.
        if (Game.instance.currentBundleVersion >= 238)
        {
            offset = DataEncoder.Decode<FloorIntVector2>(out buildingMainBaseLayerOffset, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
