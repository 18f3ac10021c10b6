/*
 * Registers the rock and mountain entries of the flora catalogue when the game loads. One static
 * method builds each FloraInfo with an object initializer and appends it to the shared
 * Floras.floras list; no other state is kept. Every entry is in the Rock category, with growthTime
 * -1, impassable tiles, no sub-location and SEMI_HARD occupancy. The entries differ in footprint,
 * scale range, height, rotation and whether the map editor offers them.
 */
using UnityEngine;

using System.Collections.Generic;

public class FloraRocks
{
    /// <summary>
    /// Unity invokes this static method once at startup, with no caller in game code. Each call
    /// appends, so running it a second time would add every entry again.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        #region Rock 2x2
        // The footprint is anchored at a corner: offsets (0,0) to (1,1) cover the anchor tile and
        // the tiles one step along each axis. A scale range of 0.9 to 1.1 lets instances vary by
        // up to 10% either side of 1. isMapEditorPlaceable is written out as false, even though
        // that is the field default.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Rock,
            colourPaletteCategory = Flora.ColourPaletteCategory.Rock,
            typeId = FloraID.ROCK_2_2_A,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1.1f,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 1), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 1), isPassable = false }
            },
            canHaveSubLoc = false,
            occupierType = FloorTileLayer.OccupierType.SEMI_HARD,
            isMapEditorPlaceable = false
        });
        #endregion

        #region Rock 2x2 Variant 2
        // Identical to ROCK_2_2_A apart from typeId.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Rock,
            colourPaletteCategory = Flora.ColourPaletteCategory.Rock,
            typeId = FloraID.ROCK_2_2_B,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1.1f,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 1), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 1), isPassable = false }
            },
            canHaveSubLoc = false,
            occupierType = FloorTileLayer.OccupierType.SEMI_HARD,
            isMapEditorPlaceable = false
        });
        #endregion

        #region Mountain 2x2
        // maxScale is the integer 1, converted implicitly to the float field, so the range is 0.9
        // to 1. isMapEditorPlaceable is not set, so it keeps its default of false.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Rock,
            colourPaletteCategory = Flora.ColourPaletteCategory.Rock,
            typeId = FloraID.MOUNTAIN_2_2_A,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 1), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 1), isPassable = false }
            },
            canHaveSubLoc = false,
            occupierType = FloorTileLayer.OccupierType.SEMI_HARD
        });
        #endregion

        #region Mountain 2x2 Variant 2
        // Identical to MOUNTAIN_2_2_A apart from typeId.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Rock,
            colourPaletteCategory = Flora.ColourPaletteCategory.Rock,
            typeId = FloraID.MOUNTAIN_2_2_B,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 1), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 1), isPassable = false }
            },
            canHaveSubLoc = false,
            occupierType = FloorTileLayer.OccupierType.SEMI_HARD
        });
        #endregion

        #region Mountain 2x2 Variant 3
        // Unlike variants A and B, this variant sets heightOccupation to 15 instead of keeping the
        // -1 default.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Rock,
            colourPaletteCategory = Flora.ColourPaletteCategory.Rock,
            typeId = FloraID.MOUNTAIN_2_2_C,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 1), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 1), isPassable = false }
            },
            canHaveSubLoc = false,
            heightOccupation = 15,
            occupierType = FloorTileLayer.OccupierType.SEMI_HARD
        });
        #endregion

        #region Mountain 2x2 TALL variant
        // Shares variant C's footprint but uses heightOccupation 36, the largest of any entry
        // here. It is the only 2x2 mountain offered to the map editor.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Rock,
            colourPaletteCategory = Flora.ColourPaletteCategory.Rock,
            typeId = FloraID.MOUNTAIN_2_2_C_TALL,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 1), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(1, 1), isPassable = false }
            },
            canHaveSubLoc = false,
            heightOccupation = 36,
            occupierType = FloorTileLayer.OccupierType.SEMI_HARD,
            isMapEditorPlaceable = true
        });
        #endregion

        #region Mountain 1x2
        // Covers two tiles, (0,0) and (0,1), along one axis. It is the only rock entry that turns
        // can360Rotate off.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Rock,
            colourPaletteCategory = Flora.ColourPaletteCategory.Rock,
            typeId = FloraID.MOUNTAIN_2_1_A,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1.1f,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 1), isPassable = false }
            },
            canHaveSubLoc = false,
            occupierType = FloorTileLayer.OccupierType.SEMI_HARD,
            can360Rotate = false,
            isMapEditorPlaceable = true
        });
        #endregion

        #region Mountain 3x3
        // The footprint is centred on the anchor: offsets run from -1 to 1 on both axes, nine
        // tiles in all. Setting can360Rotate to true only restates the default.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Rock,
            colourPaletteCategory = Flora.ColourPaletteCategory.Rock,
            typeId = FloraID.MOUNTAIN_3_3_A,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1,
            can360Rotate = true,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(-1, -1), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(-1, 0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2(-1, 1), isPassable = false },

                new BuildingBaseOffset { coord = new FloorIntVector2( 0, -1), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2( 0,  0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2( 0,  1), isPassable = false },

                new BuildingBaseOffset { coord = new FloorIntVector2( 1, -1), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2( 1,  0), isPassable = false },
                new BuildingBaseOffset { coord = new FloorIntVector2( 1,  1), isPassable = false }
            },
            canHaveSubLoc = false,
            occupierType = FloorTileLayer.OccupierType.SEMI_HARD,
            isMapEditorPlaceable = true
        });
        #endregion
    }
}
