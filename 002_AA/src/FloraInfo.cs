/*
 * Describes one kind of natural map object and converts it to and from a binary bundle buffer.
 * Serialise writes this class's fields in a fixed order and then passes the advanced offset to the
 * base EntityInfo. Deserialise must read the same fields in the same order before doing the same.
 * Fields added after the oldest bundles are read only when Game.instance.currentBundleVersion is
 * high enough; otherwise they keep whatever value they already held. Subclasses put their own
 * fields in front and then call these methods.
 */
using UnityEngine;
using UnityEngine.Serialization;

using System.Collections.Generic;

using Newtonsoft.Json;

public class FloraInfo : EntityInfo
{
    // What General category this belongs to - Tree, Decoration etc.
    public Flora.Category category;
    public Flora.ColourPaletteCategory colourPaletteCategory;

    // Time taken for this entity to grow before it's price pops up in the market
    public float growthTime = 60f;

    // (0-1)Initial growth this entity has when spawned.
    public float initGrowth;
    public float maxSubPositionOffset;

    public float minScale = 1f;
    public float maxScale = 1f;

    public float minPlantScale = 1f;
    public float maxPlantScale = 1f;

    public bool can360Rotate = true;
    public bool canHaveSubLoc = true;

    //tile stuff
    public FloorTileLayer.OccupierType occupierType;
    /// <summary>
    /// Tile offsets the object covers, relative to its anchor tile. The empty default is replaced
    /// by 2x2, 1x2 or 3x3 footprints in catalogue entries.
    /// </summary>
    public List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();
    /// <summary>
    /// This is separate from validTerrainCategoryHash and no catalogue entry fills it. It is part
    /// of the binary data only from bundle version 490.
    /// </summary>
    public HashSet<TerrainId> validTerrainTypes = new HashSet<TerrainId>();
    /// <summary>
    /// Defaults to 1. The cactus tree uses 3, and the palm tree and snowman use 1.5.
    /// </summary>
    public float plantTimeFactor = 1f;
    public bool isPerpendicular;

    /// <summary>
    /// FormerlySerializedAs keeps Unity-serialized data stored under the old name. JsonIgnore keeps
    /// the field out of Json.NET output, but Serialise still writes it to the binary bundle.
    /// </summary>
    [FormerlySerializedAs("zzz_itemYield")][JsonIgnore]
    public ItemStack baseItemYield;

    /// <summary>
    /// This is not part of the binary format: Serialise never writes it and Deserialise never reads
    /// it.
    /// </summary>
    [JsonIgnore]
    public ItemStack chopTime;

    /// <summary>
    /// Stays -1 for entries that set no height; catalogue values run from 5 to 36.
    /// </summary>
    [FormerlySerializedAs("heightLeeway")]
    public int heightOccupation = -1;

    [JsonIgnore]
    public override byte byteTypeId
    {
        get
        {
            return (byte)typeId;
        }
        set
        {
            typeId = (FloraID)value;
        }
    }

    public bool isMapEditorPlaceable;

    /// <summary>
    /// Any replacement set must also be built with TerrainCategoryComparer.instance, as every
    /// catalogue entry does, so membership checks compare categories the same way.
    /// </summary>
    public HashSet<TerrainCategory> validTerrainCategoryHash = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance);

    /// <summary>
    /// Stays null unless an entry sets it, and is written with the nullable list encoder rather
    /// than EncodeList.
    /// </summary>
    public List<ItemStack> customResourceYields;
    public FloraID typeId;

    /**
     * Extra fields:
     * Added version 317:
     *  - minPlantScale
     *  - maxPlantScale
     * Added version 95:
     *  - can360Rotate
     * Added version 125:
     *  - canHaveSubLoc
     */
    public override int Serialise(byte[] buffer, int offset)
    {
        // The order of these calls is the wire format. Each call returns the offset just past what
        // it wrote, and Deserialise reads in exactly this sequence.
        offset = DataEncoder.Encode(category, buffer, offset);
        offset = DataEncoder.Encode(growthTime, buffer, offset);
        offset = DataEncoder.Encode(initGrowth, buffer, offset);
        offset = DataEncoder.Encode(maxSubPositionOffset, buffer, offset);
        offset = DataEncoder.Encode(minScale, buffer, offset);
        offset = DataEncoder.Encode(maxScale, buffer, offset);
        offset = DataEncoder.Encode(minPlantScale, buffer, offset);
        offset = DataEncoder.Encode(maxPlantScale, buffer, offset);
        offset = DataEncoder.Encode(can360Rotate, buffer, offset);
        offset = DataEncoder.Encode(canHaveSubLoc, buffer, offset);
        offset = DataEncoder.Encode(occupierType, buffer, offset);
        offset = DataEncoder.EncodeList<BuildingBaseOffset>(baseOffsets, buffer, offset);
        offset = DataEncoder.Encode(isPerpendicular, buffer, offset);
        offset = DataEncoder.EncodeObj(baseItemYield, buffer, offset);
        offset = DataEncoder.Encode(validTerrainTypes, buffer, offset);
        offset = DataEncoder.Encode(plantTimeFactor, buffer, offset);
        offset = DataEncoder.Encode(heightOccupation, buffer, offset);
        offset = DataEncoder.Encode(isMapEditorPlaceable, buffer, offset);
        offset = DataEncoder.Encode(validTerrainCategoryHash, buffer, offset);
        offset = DataEncoder.Encode(colourPaletteCategory, buffer, offset);
        offset = DataEncoder.EncodeNullableList(customResourceYields, buffer, offset);

        // Base fields are written after FloraInfo's, so a subclass's data comes first, then these
        // fields, then EntityInfo's.
        return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
        // The bundle version is read once here, and every gated field below is checked against it.
        int bundleVersion = Game.instance.currentBundleVersion;
        offset = DataEncoder.Decode<Flora.Category>(out category, buffer, offset);
        offset = DataEncoder.Decode(out growthTime, buffer, offset);
        offset = DataEncoder.Decode(out initGrowth, buffer, offset);
        offset = DataEncoder.Decode(out maxSubPositionOffset, buffer, offset);
        offset = DataEncoder.Decode(out minScale, buffer, offset);
        offset = DataEncoder.Decode(out maxScale, buffer, offset);

        //patch 317.
        if (bundleVersion >= 317)
        {
            // Each gated read sits at the same position as the matching write in Serialise.
            // Reading a field the bundle does not contain would shift every later read.
            offset = DataEncoder.Decode(out minPlantScale, buffer, offset);
            offset = DataEncoder.Decode(out maxPlantScale, buffer, offset);
        }

        //patch 95
        if (bundleVersion >= 95)
        {
            offset = DataEncoder.Decode(out can360Rotate, buffer, offset);
        }

        //patch 125
        if (bundleVersion >= 125)
        {
            offset = DataEncoder.Decode(out canHaveSubLoc, buffer, offset);
        }

        offset = DataEncoder.Decode<FloorTileLayer.OccupierType>(out occupierType, buffer, offset);
        offset = DataEncoder.DecodeList(out baseOffsets, buffer, offset);
        offset = DataEncoder.Decode(out isPerpendicular, buffer, offset);
        offset = DataEncoder.DecodeObj(out baseItemYield, buffer, offset);

        //patch 490
        if (bundleVersion >= 490)
        {
            offset = DataEncoder.Decode(out validTerrainTypes, buffer, offset);
        }

        //patch 493
        if (bundleVersion >= 493)
        {
            offset = DataEncoder.Decode(out plantTimeFactor, buffer, offset);
        }

        //patch 523
        if (bundleVersion >= 523)
        {
            offset = DataEncoder.Decode(out heightOccupation, buffer, offset);
        }

        //patch 1062
        if (bundleVersion >= 1062)
        {
            offset = DataEncoder.Decode(out isMapEditorPlaceable, buffer, offset);
        }

        //patch 1120
        if (bundleVersion >= 1120)
        {
            offset = DataEncoder.Decode(out validTerrainCategoryHash, buffer, offset);
        }

        //patch 1318
        if (Game.instance.currentBundleVersion >= 1318)
        {
            offset = DataEncoder.Decode<Flora.ColourPaletteCategory>(out colourPaletteCategory, buffer, offset);
        }

        // The list is read for versions 1250 to 1299 and from 1360 on. For example, a version-1320
        // bundle reads colourPaletteCategory but skips this list, leaving the field unchanged.
        if ((bundleVersion >= 1250 && bundleVersion < 1300) || (bundleVersion >= 1360))
        {
            offset = DataEncoder.DecodeNullableList<ItemStack>(out customResourceYields, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
