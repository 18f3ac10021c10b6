/*
 * Registers trees, their stumps, small decorations and the snowman in the shared flora catalogue
 * at load time. Trees set a positive growthTime, an initial growth fraction, a yield of one log, a
 * plant scale range and the terrain categories they may stand on. Stumps and decorations use
 * growthTime -1 and the ENVIRONMENT occupier type. None of these entries sets baseOffsets, so each
 * keeps the empty default list.
 */
using System.Collections.Generic;

public class FloraTrees
{
    [UnityEngine.RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        #region Fir Tree Object
        // validTerrainCategoryHash is rebuilt with TerrainCategoryComparer.instance because the
        // initializer replaces the field's default set. initGrowth 0.3 makes the tree spawn 30%
        // grown. The plant scale of 1.2 to 1.5 lies inside the general range of 1 to 1.8.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Tree,
            colourPaletteCategory = Flora.ColourPaletteCategory.Flora,
            typeId = FloraID.FIR_TREE,
            growthTime = 240f,
            minScale = 1f,
            maxScale = 1.8f,
            baseItemYield = new ItemStack { itemTypeId = ItemID.LOGS, quantity = 1 },
            minPlantScale = 1.2f,
            maxPlantScale = 1.5f,
            initGrowth = 0.3f,
            maxSubPositionOffset = 0.2f,
            validTerrainCategoryHash = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance)
            {
                TerrainCategory.Fertile,
                TerrainCategory.Prairie,
                TerrainCategory.Snow
            },
            occupierType = FloorTileLayer.OccupierType.HARD,
            heightOccupation = 28,
            isMapEditorPlaceable = true
        });
        #endregion

        #region Fir Tree Stump
        // Stump entries have category None, no terrain list and no yield. The fir, cypress, cactus
        // and gum stumps are identical apart from typeId.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.None,
            colourPaletteCategory = Flora.ColourPaletteCategory.Flora,
            typeId = FloraID.FIR_TREE_STUMP,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1.1f,
            maxSubPositionOffset = 0.3f,
            occupierType = FloorTileLayer.OccupierType.ENVIRONMENT
        });
        #endregion

        #region Small Rock
        // This is a Decoration rather than a Tree, and only it and the cactus bush set
        // isPerpendicular. Its scale range of 0.6 to 2 is the widest here.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Decoration,
            colourPaletteCategory = Flora.ColourPaletteCategory.Rock,
            typeId = FloraID.SMALL_ROCK,
            growthTime = -1,
            minScale = 0.6f,
            maxScale = 2f,
            maxSubPositionOffset = 0.5f,
            occupierType = FloorTileLayer.OccupierType.ENVIRONMENT,
            isPerpendicular = true,
            isMapEditorPlaceable = true
        });
        #endregion

        #region Cypress Tree
        // Same terrain categories and log yield as the fir, with a lower scale range and
        // heightOccupation 34 instead of 28.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Tree,
            colourPaletteCategory = Flora.ColourPaletteCategory.Flora,
            typeId = FloraID.CYPRESS_TREE,
            growthTime = 240f,
            minScale = 0.7f,
            maxScale = 1.7f,
            minPlantScale = 0.9f,
            maxPlantScale = 1.3f,
            initGrowth = 0.3f,
            baseItemYield = new ItemStack { itemTypeId = ItemID.LOGS, quantity = 1 },
            maxSubPositionOffset = 0.25f,
            validTerrainCategoryHash = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance)
            {
                TerrainCategory.Fertile,
                TerrainCategory.Prairie,
                TerrainCategory.Snow
            },
            occupierType = FloorTileLayer.OccupierType.HARD,
            heightOccupation = 34,
            isMapEditorPlaceable = true
        });
        #endregion

        #region Cactus Tree
        // Sand is its only terrain. growthTime 1800 is 7.5 times the fir's 240, and
        // plantTimeFactor 3 is the highest of any entry.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Tree,
            colourPaletteCategory = Flora.ColourPaletteCategory.Flora,
            typeId = FloraID.CACTUS_TREE,
            growthTime = 1800f,
            minScale = 1.5f,
            maxScale = 2f,
            baseItemYield = new ItemStack { itemTypeId = ItemID.LOGS, quantity = 1 },
            minPlantScale = 1.5f,
            maxPlantScale = 2,
            initGrowth = 0.3f,
            maxSubPositionOffset = 0.25f,
            validTerrainCategoryHash = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance)
            {
                TerrainCategory.Sand
            },
            plantTimeFactor = 3,
            occupierType = FloorTileLayer.OccupierType.HARD,
            heightOccupation = 8,
            isMapEditorPlaceable = true
        });
        #endregion

        #region Palm Tree
        // Accepts Sand as well as Fertile and Prairie, while the fir and cypress take Snow instead
        // of Sand. growthTime 900 is between the fir and the cactus tree.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Tree,
            colourPaletteCategory = Flora.ColourPaletteCategory.Flora,
            typeId = FloraID.PALM_TREE,
            growthTime = 900f,
            minScale = 1f,
            maxScale = 2f,
            baseItemYield = new ItemStack { itemTypeId = ItemID.LOGS, quantity = 1 },
            minPlantScale = 1f,
            maxPlantScale = 1.3f,
            initGrowth = 0.25f,
            maxSubPositionOffset = 0.35f,
            validTerrainCategoryHash = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance)
            {
                TerrainCategory.Fertile,
                TerrainCategory.Prairie,
                TerrainCategory.Sand
            },
            plantTimeFactor = 1.5f,
            occupierType = FloorTileLayer.OccupierType.HARD,
            heightOccupation = 20,
            isMapEditorPlaceable = true
        });
        #endregion

        #region Cactus
        // maxScale is the integer 1 converted to float, giving a range of 0.5 to 1.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Decoration,
            colourPaletteCategory = Flora.ColourPaletteCategory.Flora,
            typeId = FloraID.CACTUS_BUSH,
            growthTime = -1,
            minScale = 0.5f,
            maxScale = 1,
            maxSubPositionOffset = 0.5f,
            occupierType = FloorTileLayer.OccupierType.ENVIRONMENT,
            isPerpendicular = true,
            isMapEditorPlaceable = true
        });
        #endregion

        #region Cypress Tree Stump
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.None,
            colourPaletteCategory = Flora.ColourPaletteCategory.Flora,
            typeId = FloraID.CYPRESS_TREE_STUMP,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1.1f,
            maxSubPositionOffset = 0.3f,
            occupierType = FloorTileLayer.OccupierType.ENVIRONMENT
        });
        #endregion

        #region Cactus Tree Stump
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.None,
            colourPaletteCategory = Flora.ColourPaletteCategory.Flora,
            typeId = FloraID.CACTUS_TREE_STUMP,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1.1f,
            maxSubPositionOffset = 0.3f,
            occupierType = FloorTileLayer.OccupierType.ENVIRONMENT
        });
        #endregion

        #region Gum Tree Stump
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.None,
            colourPaletteCategory = Flora.ColourPaletteCategory.Flora,
            typeId = FloraID.GUM_TREE_STUMP,
            growthTime = -1,
            minScale = 0.9f,
            maxScale = 1.1f,
            maxSubPositionOffset = 0.3f,
            occupierType = FloorTileLayer.OccupierType.ENVIRONMENT
        });
        #endregion

        #region Snowman
        // colourPaletteCategory is not set, so it keeps the enum's default value. initGrowth 1
        // makes it spawn fully grown. Unlike trees it has growthTime -1 and no yield, though it
        // has a terrain list and plant scale range as they do.
        Floras.floras.Add(new FloraInfo
        {
            category = Flora.Category.Snowman,
            typeId = FloraID.SNOWMAN,
            growthTime = -1,
            minScale = 0.7f,
            maxScale = 1.3f,
            minPlantScale = 0.7f,
            maxPlantScale = 1.3f,
            initGrowth = 1,
            maxSubPositionOffset = 0.2f,
            validTerrainCategoryHash = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance)
            {
                TerrainCategory.Snow
            },
            plantTimeFactor = 1.5f,
            occupierType = FloorTileLayer.OccupierType.HARD,
            heightOccupation = 5
        });
        #endregion
    }
}
