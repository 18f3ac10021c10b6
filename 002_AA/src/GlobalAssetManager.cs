/*
 * Builds and holds the shared floor, water, overlay and unit materials plus two runtime textures
 * they sample. One is a colour grid with a 64-pixel cell per terrain type and per player colour.
 * The other is a packed atlas of land route, building, structure, track, dynamic floor, terrain
 * detail and overlay textures. Each category has an inspector default list and a hidden custom
 * list, and custom entries replace defaults with the same id. InitGame fills the dictionaries that
 * map ids to grid cells and atlas rects, and those lookups, SetCustomTerrainColour and the land
 * route toggles depend on it having run since the last Reset.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

/// <summary>
/// Other code reaches this manager through ResourceSingleton&lt;GlobalAssetManager&gt;.Instance,
/// the same pattern CreateCache uses to reach AssetPoolManager.
/// </summary>
public class GlobalAssetManager : ResourceSingleton<GlobalAssetManager>
{
    /// <summary>
    /// One texture queued for the detail atlas during InitGame. Each entry sets only the id fields
    /// of its own category; building entries set buildingAge and no id. The unpacking loop tests
    /// the id fields in a fixed order to pick which dictionary receives the packed rect.
    /// </summary>
    private class TexturePackingRef
    {
        public Texture2D texture;

        public DynamicFloorId dynamicFloorId = DynamicFloorId._None;

        public TerrainDetailId detailId = TerrainDetailId._None;

        /// <summary>
        /// Shift in floor tiles added to the packed rect's corner, converted at 128/4096 UV per
        /// tile. Buildings, structures, tracks and water blob details get a non-negative shift from
        /// their footprint; the other categories leave it unset.
        /// </summary>
        public FloorIntVector2 offset;

        /// <summary>
        /// Land route entries carry both a path and a road id, and the same packed rect is stored
        /// under each of them.
        /// </summary>
        public LandRouteID pathLandRouteId = LandRouteID._None;

        public LandRouteID roadLandRouteId = LandRouteID._None;

        public BuildingAge buildingAge;

        public StructureID structureId = StructureID.None;

        public TrackID trackId = TrackID._NONE;

        public TerrainOverlayId overlayId;

        /// <summary>
        /// Copied unchanged into the TerrainOverlayCoord built for this overlay.
        /// </summary>
        public bool isPadded = false;
    }

    /// <summary>
    /// CreateCache registers this prefab under the category found from the prefab's runtime type in
    /// subAssetTypeDict, with subId as the sub id.
    /// </summary>
    [Serializable]
    public class SubAssetListItem
    {
        public AssetPoolItem prefab;
        public int subId;
    }

    /// <summary>
    /// Registered under category 50 plus the resource id, with amount as the sub id; for example,
    /// resource id 3 with amount 2 registers as category 53, sub id 2.
    /// </summary>
    [Serializable]
    public class NaturalResourceSubAssetListItem
    {
        public AssetPoolItem prefab;

        public NaturalResourceID naturalResourceTypeId;

        public int amount;
    }

    /// <summary>
    /// Registered under category 100 plus the resource id, with sub id 101 when isActiveMine is set
    /// and 100 when it is not.
    /// </summary>
    [Serializable]
    public class NaturalResourceMountainMineSubAssetListItem
    {
        public AssetPoolItem prefab;

        public NaturalResourceID naturalResourceTypeId;

        public bool isActiveMine;
    }

    /// <summary>
    /// Cast to int for the sub asset category number, so TreeFieldTree is category 0 and
    /// PlantableFieldPlantable is category 1.
    /// </summary>
    public enum SubAssetType
    {
        TreeFieldTree,
        PlantableFieldPlantable
    }

    [Serializable]
    public class BuildingTextureRef
    {
        public BuildingAge buildingAge;
        public Texture2D texture;
    }

    /// <summary>
    /// A custom entry replaces a default one only when their pathLandRouteId values match;
    /// roadLandRouteId comes from whichever entry wins.
    /// </summary>
    [Serializable]
    public class LandRouteTextureRef
    {
        public LandRouteID pathLandRouteId;
        public LandRouteID roadLandRouteId;
        public Texture2D texture;
    }

    [Serializable]
    public class TerrainDetailTextureRef
    {
        [FormerlySerializedAs("decorationId")]
        public TerrainDetailId detailId;

        public Texture2D texture;
    }

    /// <summary>
    /// Stored whole in terrainTypeDetailSpecDict, one spec per terrain. A custom spec for a terrain
    /// replaces the default spec entirely and does not merge its detail list into the default's.
    /// </summary>
    [Serializable]
    public class TerrainTypeDetailSpec
    {
        public float frequency;

        [FormerlySerializedAs("decorationIds")]
        [FormerlySerializedAs("decorationId")]
        public List<TerrainDetailId> detailIds;

        [FormerlySerializedAs("terrainType")]
        public TerrainId terrainId;
    }

    [Serializable]
    public class TerrainOverlayTextureRef
    {
        public TerrainOverlayId overlayId;
        public Texture2D texture;
        public bool isPadded = false;
    }

    /// <summary>
    /// Atlas rect of one overlay together with the padding flag from its source texture ref.
    /// </summary>
    [Serializable]
    public class TerrainOverlayCoord
    {
        public Rect rect;
        public bool isPadded;
    }

    [Serializable]
    public class DynamicFloorTextureRef
    {
        public DynamicFloorId dynamicFloorId;

        public Texture2D texture;
    }

    [Serializable]
    public class StructureTextureRef
    {
        public StructureID structureId;

        public Texture2D texture;
    }

    /// <summary>
    /// Lets a structure that has no texture of its own borrow the packed rect of a dynamic floor.
    /// It is used only when no fixed texture was packed for that structure id.
    /// </summary>
    [Serializable]
    public class StructureDynamicSpec
    {
        public StructureID structureId;

        public DynamicFloorId dynamicFloorId;
    }

    /// <summary>
    /// Fixed means the rect came from the structure's own packed texture, shifted by its footprint.
    /// Dynamic means the rect is a dynamic floor's packed rect, taken unshifted.
    /// </summary>
    [Serializable]
    public class StructureCoord
    {
        public enum FloorType
        {
            Dynamic,
            Fixed
        }

        public FloorType floorType;

        public Rect rect;
    }

    [Serializable]
    public class TrackTextureRef
    {
        public TrackID trackId;

        public Texture2D texture;
    }

    [Serializable]
    public class TerrainTypeColourRef
    {
        [FormerlySerializedAs("terrainType")]
        public TerrainId terrainId;

        public Color color;
    }

    /// <summary>
    /// color1 is painted into the colour grid and kept as the primary colour; color2 is only kept
    /// in playerColourSecondaryColDict and is never painted.
    /// </summary>
    [Serializable]
    public class PlayerColourRef
    {
        public PlayerColourId playerId;

        [FormerlySerializedAs("color")]
        public Color color1;

        public Color color2;
    }

    /// <summary>
    /// In InitGame, isOn adds the unit id to floorColliderUnitIdHash and false removes it. Entries
    /// apply in list order, defaults before customs, so a later entry for the same id wins.
    /// </summary>
    [Serializable]
    public class UnitIdFloorColliderSpec
    {
        public UnitID unitId;
        public bool isOn;
    }

    /// <summary>
    /// Same add-or-remove handling as UnitIdFloorColliderSpec, applied to
    /// floorColliderUtilityUnitSpecificBuildingIdHash.
    /// </summary>
    [Serializable]
    public class BuildingIdUtilityUnitFloorColliderSpec
    {
        public BuildingID buildingId;
        public bool isOn;
    }

    /// <summary>
    /// Receives _BaseColour from the colour grid, _DetailTex from the atlas, _DetailDarkness and
    /// the contour factor.
    /// </summary>
    [FormerlySerializedAs("floorBuildingsMat")]
    [Header("Floor")]
    public Material mainFloorMat;

    public Material mainFloorWoodenRoadBridgeMat;

    public Material mainFloorIronRoadBridgeMat;

    public Material mainFloorSteelRoadBridgeMat;

    public Material waterSeaMat;

    public Material waterSeaMapEditorMat;

    public Material waterMarshMat;

    public Material topFringeMat;

    public Material overlayMat;

    public Material botMainMat;

    private Texture2D debugCustomTxr1;

    private Texture2D debugCustomTxr2;

    private Texture2D debugCustomTxr3;

    /// <summary>
    /// Template copied pixel for pixel into customBaseColourTxr at InitGame before the terrain and
    /// player cells are painted over it. Its width and height set the size of the colour grid.
    /// </summary>
    public Texture2D baseColourTxr;

    public Texture2D debugTxr1;

    public Texture2D debugTxr2;

    public Texture2D debugTxr3;

    /// <summary>
    /// Assigned to the sea material's _Ramp whenever customWaterRamp is null.
    /// </summary>
    public Texture2D defaultWaterRamp;

    [HideInInspector]
    public Texture2D customWaterRamp;

    /// <summary>
    /// Used whenever customWaterFoamColor equals transparent black (0,0,0,0), which is the value
    /// Reset writes to mean no custom foam colour.
    /// </summary>
    public Color defaultWaterFoamColor;

    [HideInInspector]
    public Color customWaterFoamColor;

    /// <summary>
    /// Used unless customTerrainDetailDarkness is above zero.
    /// </summary>
    public float defaultTerrainDetailDarkness;

    /// <summary>
    /// A value of -1 marks it unset. InitGame tests for greater than zero, so zero or any negative
    /// value also falls back to the default.
    /// </summary>
    [HideInInspector]
    public float customTerrainDetailDarkness = -1f;

    /// <summary>
    /// List order sets each terrain's cell index in the colour grid, counting from 0, so reordering
    /// this list moves terrains to different cells.
    /// </summary>
    public List<TerrainTypeColourRef> defaultTerrainTypeColourRefs;

    /// <summary>
    /// List order sets each player's cell index, counting from 32. With 16 cells per row, player
    /// cells begin on the third row of the grid.
    /// </summary>
    public List<PlayerColourRef> defaultPlayerColourRefs;

    [FormerlySerializedAs("defaultTerrainDecorationTextureRefs")]
    public List<TerrainDetailTextureRef> defaultTerrainDetailTextureRefs;

    [FormerlySerializedAs("defaultTerrainTypeDecorationSpecs")]
    public List<TerrainTypeDetailSpec> defaultTerrainTypeDetailSpecs;

    public List<TerrainOverlayTextureRef> defaultTerrainOverlayTextureRefs;

    public List<DynamicFloorTextureRef> defaultDynamicFloorTextureRefs;

    public List<BuildingTextureRef> defaultBuildingTextureRefs;

    public List<StructureTextureRef> defaultStructureTextureRefs;

    public List<LandRouteTextureRef> defaultLandRouteTextureRefs;

    [FormerlySerializedAs("defaultStructureDynamicSpecs")]
    public List<StructureDynamicSpec> defaultStructureDynamicFloorSpecs;

    public List<TrackTextureRef> defaultTrackTextureRefs;

    /// <summary>
    /// The hidden custom lists below are filled by other code before InitGame, and null means no
    /// overrides. While merging, InitGame removes from the terrain colour, player colour and land
    /// route custom lists every entry that matched a default.
    /// </summary>
    [HideInInspector]
    public List<TerrainTypeColourRef> customTerrainTypeColourRefs;

    [HideInInspector]
    public List<PlayerColourRef> customPlayerColourRefs;

    [HideInInspector]
    public List<TerrainTypeDetailSpec> customTerrainTypeDetailSpecs;

    [HideInInspector]
    public List<TerrainDetailTextureRef> customTerrainDetailTextureRefs;

    [HideInInspector]
    public List<TerrainOverlayTextureRef> customTerrainOverlayTextureRefs;

    [HideInInspector]
    public List<DynamicFloorTextureRef> customDynamicFloorTextureRefs;

    [HideInInspector]
    public List<BuildingTextureRef> customBuildingTextureRefs;

    [HideInInspector]
    public List<StructureTextureRef> customStructureTextureRefs;

    [HideInInspector]
    public List<LandRouteTextureRef> customLandRouteTextureRefs;

    [HideInInspector]
    public List<StructureDynamicSpec> customStructureDynamicSpecs;

    [HideInInspector]
    public List<TrackTextureRef> customTrackTextureRefs;

    /// <summary>
    /// Packed rect of the blank 128 by 128 transparent texture that InitGame adds under
    /// TerrainDetailId.Empty, stored without any offset.
    /// </summary>
    [HideInInspector]
    public Rect emptyCoordRect;

    /// <summary>
    /// Maps a terrain to its cell index in the colour grid. SetCustomTerrainColour reads it to find
    /// which 64-pixel block to repaint.
    /// </summary>
    [HideInInspector]
    public Dictionary<TerrainId, int> terrainColourIdDict = new Dictionary<TerrainId, int>(FloorTileLayerTerrainTypeComparer.instance);

    [HideInInspector]
    public Dictionary<TerrainId, Color> terrainColourDict = new Dictionary<TerrainId, Color>(FloorTileLayerTerrainTypeComparer.instance);

    [HideInInspector]
    public Dictionary<PlayerColourId, int> playerColourIdDict = new Dictionary<PlayerColourId, int>(PlayerColourIdComparer.instance);

    [HideInInspector]
    public Dictionary<PlayerColourId, Color> playerColourPrimaryColDict = new Dictionary<PlayerColourId, Color>(PlayerColourIdComparer.instance);

    [HideInInspector]
    public Dictionary<PlayerColourId, Color> playerColourSecondaryColDict = new Dictionary<PlayerColourId, Color>(PlayerColourIdComparer.instance);

    /// <summary>
    /// The atlas rect dictionaries from here on are cleared and refilled together by InitGame from
    /// a single PackTextures call. Their rects are in 0 to 1 UV units of customDetailTxr.
    /// </summary>
    [HideInInspector]
    public Dictionary<TerrainDetailId, Rect> terrainDetailFloorCoordDict = new Dictionary<TerrainDetailId, Rect>(TerrainDetailIdComparer.instance);

    /// <summary>
    /// Built from defaults and then overwritten by any custom spec for the same terrain. It holds
    /// no atlas data.
    /// </summary>
    [HideInInspector]
    public Dictionary<TerrainId, TerrainTypeDetailSpec> terrainTypeDetailSpecDict = new Dictionary<TerrainId, TerrainTypeDetailSpec>(FloorTileLayerTerrainTypeComparer.instance);

    [HideInInspector]
    public Dictionary<TerrainOverlayId, TerrainOverlayCoord> terrainOverlayFloorCoordDict = new Dictionary<TerrainOverlayId, TerrainOverlayCoord>(TerrainOverlayIdComparer.instance);

    [HideInInspector]
    public Dictionary<DynamicFloorId, Rect> dynamicFloorCoordDict = new Dictionary<DynamicFloorId, Rect>(DynamicFloorIdComparer.instance);

    [HideInInspector]
    public Dictionary<BuildingAge, Rect> buildingFloorCoordDict = new Dictionary<BuildingAge, Rect>(BuildingAgeComparer.instance);

    [HideInInspector]
    public Dictionary<StructureID, StructureCoord> structureFloorCoordDict = new Dictionary<StructureID, StructureCoord>(StructureIDComparer.instance);

    /// <summary>
    /// Holds each land route's rect under both its path id and its road id. DisableLandRouteFloor
    /// empties it until EnableLandRouteFloor restores it.
    /// </summary>
    [HideInInspector]
    public Dictionary<LandRouteID, Rect> landRouteFloorCoordDict = new Dictionary<LandRouteID, Rect>(LandRouteIDComparer.instance);

    [HideInInspector]
    public Dictionary<TrackID, Rect> trackFloorCoordDict = new Dictionary<TrackID, Rect>(TrackIDComparer.instance);

    /// <summary>
    /// Created in InitGame as an 8192 by 8192 texture, then resized by PackTextures, and set back
    /// to null by Reset.
    /// </summary>
    [SerializeField]
    public Texture2D customDetailTxr;

    /// <summary>
    /// Colour grid built in InitGame and repainted by SetCustomTerrainColour. It is null after
    /// Reset until the next InitGame.
    /// </summary>
    [SerializeField]
    private Texture2D customBaseColourTxr;

    /// <summary>
    /// Keyed by an integer id. The Get methods check the custom dictionary first, then the defaults
    /// that Awake fills.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, TreeFieldTreeRenderPositionSpec> defaultTreeFieldRenderScaleRangeDict = new Dictionary<int, TreeFieldTreeRenderPositionSpec>();

    [HideInInspector]
    public Dictionary<int, TreeFieldTreeRenderPositionSpec> customTreeFieldRenderScaleRangeDict = new Dictionary<int, TreeFieldTreeRenderPositionSpec>();

    [HideInInspector]
    public Dictionary<int, PlantableFieldPlantableRenderPositionSpec> defaultPlantableFieldRenderScaleRangeDict = new Dictionary<int, PlantableFieldPlantableRenderPositionSpec>();

    [HideInInspector]
    public Dictionary<int, PlantableFieldPlantableRenderPositionSpec> customPlantableFieldRenderScaleRangeDict = new Dictionary<int, PlantableFieldPlantableRenderPositionSpec>();

    public List<UnitIdFloorColliderSpec> defaultFloorColliderUnitIdSpecs;

    [HideInInspector]
    public List<UnitIdFloorColliderSpec> customFloorColliderUnitIdSpecs;

    /// <summary>
    /// Rebuilt on each InitGame from the default specs and then the custom specs;
    /// GetFloorColliderUnitId answers from it.
    /// </summary>
    [HideInInspector]
    public HashSet<UnitID> floorColliderUnitIdHash = new HashSet<UnitID>(UnitIDComparer.instance);

    public List<BuildingIdUtilityUnitFloorColliderSpec> defaultFloorColliderUtilityUnitSpecificBuildingIdSpecs;

    [HideInInspector]
    public List<BuildingIdUtilityUnitFloorColliderSpec> customFloorColliderUtilityUnitSpecificBuildingIdSpecs;

    [HideInInspector]
    public HashSet<BuildingID> floorColliderUtilityUnitSpecificBuildingIdHash = new HashSet<BuildingID>(BuildingIDComparer.instance);

    /// <summary>
    /// Used for botMainMat's _MainTex whenever customBotColourTxr is null; defaultBotRampTxr plays
    /// the same role for _Ramp.
    /// </summary>
    public Texture2D defaultBotColourTxr;

    public Texture2D defaultBotRampTxr;

    [HideInInspector]
    public Texture2D customBotColourTxr;

    [HideInInspector]
    public Texture2D customBotRampTxr;

    public GameObject iconPromptPfb;

    /// <summary>
    /// Shader property id resolved once, so each contour SetFloat call skips the string lookup.
    /// </summary>
    private static readonly int ContourFactor = Shader.PropertyToID("_ContourFactor");

    [Header("Tree Materials")]
    public Material pineNormalMat;

    public Material pineFadeMat;

    public Material trunkNormalMat;

    public Material trunkFadeMat;

    [Header("Natural Resource Materials")]
    public Material naturalResourceStoneNormalMat;

    public Material naturalResourceStoneFadeMat;

    public Material naturalResourceClayNormalMat;

    public Material naturalResourceClayFadeMat;

    public Material naturalResourceIronOreNormalMat;

    public Material naturalResourceIronOreFadeMat;

    public Material naturalResourceIronOre2NormalMat;

    public Material naturalResourceIronOre2FadeMat;

    public Material naturalResourceCoalNormalMat;

    public Material naturalResourceCoalFadeMat;

    public Material naturalResourceCoal2NormalMat;

    public Material naturalResourceCoal2FadeMat;

    public Material naturalResourceSaltNormalMat;

    public Material naturalResourceSaltFadeMat;

    public Material naturalResourceQuartzNormalMat;

    public Material naturalResourceQuartzFadeMat;

    public Material naturalResourceGoldNormalMat;

    public Material naturalResourceGoldFadeMat;

    public Material naturalResourceGold2NormalMat;

    public Material naturalResourceGold2FadeMat;

    [Header("Map Materials")]
    public Shader waterSeaShd;

    public Shader waterSeaMapEditorShd;

    public Shader waterSeaMapShd;

    [Header("Bridge Materials")]
    public Material ironBridgeMat;

    public Material ironBridgeValidMat;

    public Material ironBridgeInvalidMat;

    [Header("Power Pack Materials")]
    public Material powerPackFullMat;

    public Material powerPackLowMat;

    public Material powerPackEmptyMat;

    public Material powerPackBlueMat;

    public Material powerPackRedMat;

    public Material powerPackYellowMat;

    [Header("Item Movement Curves")]
    public AnimationCurve[] shelfMoveBackCrvs;

    public AnimationCurve shelfDropCrv;

    [Header("Fonts")]
    public List<TMP_FontAsset> fontAssets = new List<TMP_FontAsset>();

    /// <summary>
    /// SetTextScale writes largeSize or normalSize into the scale of every font in fontAssets.
    /// </summary>
    public float normalSize = 1f;

    public float largeSize = 1.3f;

    public float extraLargeSize = 1.6f;

    [Header("Scenarios")]
    public Texture2D defaultScenarioThumbnail;

    public Texture2D defaultWorkshopThumbnail;

    [Header("Mods")]
    public Texture2D defaultModThumbnail;

    public Texture2D missingModThumbnail;

    /// <summary>
    /// Size of the packed atlas, recorded after packing because PackTextures can change the
    /// texture's dimensions.
    /// </summary>
    [HideInInspector]
    public int customDetailAtlasWidth;

    [HideInInspector]
    public int customDetailAtlasHeight;

    public string debugStr = "";

    /// <summary>
    /// Written to the main floor's contour property while contour mode is on; zero is written while
    /// it is off.
    /// </summary>
    public float mainFloorContourFactor;

    /// <summary>
    /// Keyed by exact runtime type. A subAssets prefab of any type not listed here makes the
    /// dictionary lookup in CreateCache throw KeyNotFoundException.
    /// </summary>
    public Dictionary<Type, SubAssetType> subAssetTypeDict = new Dictionary<Type, SubAssetType>
    {
        {
            typeof(TreeFieldTreeRender),
            SubAssetType.TreeFieldTree
        },
        {
            typeof(PlantableFieldPlantableRender),
            SubAssetType.PlantableFieldPlantable
        }
    };

    /// <summary>
    /// Base category numbers for natural resource sub assets. CreateCache adds the resource id to
    /// them, writing the same values as literals, which keeps these categories apart from the 0 and
    /// 1 of SubAssetType.
    /// </summary>
    public const int subAssetSurfaceDepositCatOffset = 50;

    public const int subAssetShaftMineCatOffset = 100;

    public List<SubAssetListItem> subAssets = new List<SubAssetListItem>();

    public List<NaturalResourceSubAssetListItem> naturalResourceSubAssets = new List<NaturalResourceSubAssetListItem>();

    public List<NaturalResourceMountainMineSubAssetListItem> naturalResourceMountainMineSubAssets = new List<NaturalResourceMountainMineSubAssetListItem>();

    /// <summary>
    /// Backup of the land route rects, held while DisableLandRouteFloor has the live dictionary
    /// emptied.
    /// </summary>
    private Dictionary<LandRouteID, Rect> disabledLandRouteFloorCoordDict = new Dictionary<LandRouteID, Rect>(LandRouteIDComparer.instance);

    public int debugCount;

    /// <summary>
    /// Puts the fonts back to normal scale, fills the default position specs, then calls Reset so
    /// any custom data left in the fields is cleared before a game is set up.
    /// </summary>
    private void Awake()
    {
        SetTextScale(isOn: false);
        // Only tree ids 7 and 9 get defaults. Id 7 varies its scale between 0.9 and 1.1, while id
        // 9 stays at 1. Any other id falls back to a fresh spec in GetTreeFieldTreePositionSpec.
        defaultTreeFieldRenderScaleRangeDict = new Dictionary<int, TreeFieldTreeRenderPositionSpec>
        {
            {
                7,
                new TreeFieldTreeRenderPositionSpec
                {
                    minScale = 0.9f,
                    maxScale = 1.1f,
                    centreOffsetRange = new FloorVector2(0.1f, 0.1f)
                }
            },
            {
                9,
                new TreeFieldTreeRenderPositionSpec
                {
                    minScale = 1f,
                    maxScale = 1f,
                    centreOffsetRange = new FloorVector2(0.1f, 0.1f)
                }
            }
        };
        // Plantable id 2 places a 2 by 2 grid per tile shifted 0.1 on x. Id 1 places a 3 by 3 grid
        // with corners cut and no centre shift.
        defaultPlantableFieldRenderScaleRangeDict = new Dictionary<int, PlantableFieldPlantableRenderPositionSpec>
        {
            {
                2,
                new PlantableFieldPlantableRenderPositionSpec
                {
                    numPerTile = new FloorIntVector2(2, 2),
                    isContinuous = true,
                    doesCutCorners = false,
                    centreOffset = new FloorVector2(0.1f, 0f),
                    randomOffsetRange = new FloorVector2(0.03f, 0.03f)
                }
            },
            {
                1,
                new PlantableFieldPlantableRenderPositionSpec
                {
                    numPerTile = new FloorIntVector2(3, 3),
                    isContinuous = true,
                    doesCutCorners = true,
                    randomOffsetRange = new FloorVector2(0.02f, 0.02f)
                }
            }
        };
        Reset();
    }

    /// <summary>
    /// Clears the custom data before the base singleton teardown runs.
    /// </summary>
    protected override void OnDestroy()
    {
        Reset();
        base.OnDestroy();
    }

    /// <summary>
    /// Drops every custom override and per-game texture, so the next InitGame rebuilds from the
    /// defaults alone. It does not touch the lookup dictionaries or the materials.
    /// </summary>
    public void Reset()
    {
        customLandRouteTextureRefs = null;
        customTerrainTypeColourRefs = null;
        customBuildingTextureRefs = null;
        customStructureTextureRefs = null;
        customTerrainDetailTextureRefs = null;
        customTerrainOverlayTextureRefs = null;
        customTrackTextureRefs = null;
        customPlayerColourRefs = null;
        customDynamicFloorTextureRefs = null;
        customStructureDynamicSpecs = null;
        customTerrainTypeDetailSpecs = null;
        customFloorColliderUnitIdSpecs = null;
        customFloorColliderUtilityUnitSpecificBuildingIdSpecs = null;
        customDetailTxr = null;
        customBaseColourTxr = null;
        customBotColourTxr = null;
        customBotRampTxr = null;
        customWaterRamp = null;
        // Transparent black is the marker InitGame compares against to choose
        // defaultWaterFoamColor.
        customWaterFoamColor = new Color(0f, 0f, 0f, 0f);
        // -1 is the unset marker; InitGame uses the custom darkness only when it is above zero.
        customTerrainDetailDarkness = -1f;
    }

    /// <summary>
    /// Registers every configured sub asset prefab with AssetPoolManager as a category and sub id
    /// pair. Each of the three lists maps into its own category range.
    /// </summary>
    public void CreateCache()
    {
        foreach (SubAssetListItem subAsset in subAssets)
        {
            // A prefab whose runtime type is missing from subAssetTypeDict throws here and stops
            // the registration of the remaining items.
            ResourceSingleton<AssetPoolManager>.Instance.RegisterSubAssetItem(subAsset.prefab, (int)subAssetTypeDict[subAsset.prefab.GetType()], subAsset.subId);
        }
        foreach (NaturalResourceSubAssetListItem naturalResourceSubAsset in naturalResourceSubAssets)
        {
            // The 50 matches subAssetSurfaceDepositCatOffset, so resource id 4 registers as
            // category 54 with its amount as the sub id.
            ResourceSingleton<AssetPoolManager>.Instance.RegisterSubAssetItem(naturalResourceSubAsset.prefab, 50 + (int)naturalResourceSubAsset.naturalResourceTypeId, naturalResourceSubAsset.amount);
        }
        foreach (NaturalResourceMountainMineSubAssetListItem naturalResourceMountainMineSubAsset in naturalResourceMountainMineSubAssets)
        {
            // The 100 matches subAssetShaftMineCatOffset. For resource id 2, an active mine
            // registers as category 102 with sub id 101, and an inactive one as category 102 with
            // sub id 100.
            ResourceSingleton<AssetPoolManager>.Instance.RegisterSubAssetItem(naturalResourceMountainMineSubAsset.prefab, 100 + (int)naturalResourceMountainMineSubAsset.naturalResourceTypeId, naturalResourceMountainMineSubAsset.isActiveMine ? 101 : 100);
        }
    }

    /// <summary>
    /// Rebuilds all per-game render data in stages. It paints the colour grid and uploads it to the
    /// floor and water materials. It then gathers one TexturePackingRef per texture, packs them
    /// into a single atlas and sorts the returned rects into the coordinate dictionaries. Last, it
    /// applies darkness, water, contour, collider and bot settings. Custom lists must be set before
    /// this is called.
    /// </summary>
    public void InitGame()
    {
        // Restores the normal sea shaders, which undoes any earlier ChangeMapMode(true).
        waterSeaMat.shader = waterSeaShd;
        waterSeaMapEditorMat.shader = waterSeaMapEditorShd;
        float realtimeSinceStartup = Time.realtimeSinceStartup;
        List<TexturePackingRef> list = new List<TexturePackingRef>();
        terrainColourIdDict.Clear();
        terrainColourDict.Clear();
        // A new texture the size of the template, with mipmaps, in linear space and with point
        // filtering. Point sampling reads each colour cell's exact colour instead of blending in
        // neighbouring cells.
        customBaseColourTxr = new Texture2D(baseColourTxr.width, baseColourTxr.height, TextureFormat.ARGB32, mipChain: true, linear: true);
        customBaseColourTxr.filterMode = FilterMode.Point;
        customBaseColourTxr.SetPixels(baseColourTxr.GetPixels());
        // num is the running cell index and num2 is the cell size in pixels.
        int num = 0;
        int num2 = 64;
        foreach (TerrainTypeColourRef defaultTerrainTypeColourRef in defaultTerrainTypeColourRefs)
        {
            Color color = defaultTerrainTypeColourRef.color;
            // A custom entry for the same terrain supplies the colour and is taken out of the
            // custom list, so the loop after this one only adds terrains that have no default.
            TerrainTypeColourRef terrainTypeColourRef = customTerrainTypeColourRefs?.Find((TerrainTypeColourRef _ref) => _ref.terrainId == defaultTerrainTypeColourRef.terrainId);
            if (terrainTypeColourRef != null)
            {
                customTerrainTypeColourRefs.Remove(terrainTypeColourRef);
                color = terrainTypeColourRef.color;
            }
            // The cell column is the index mod 16 and the row is index / 16. Index 18 gives column
            // 2, row 1, which fills pixels x 128..191 and y 64..127.
            int num3 = num % 16;
            int num4 = Mathf.FloorToInt((float)num / 16f);
            for (int i = num3 * num2; i < num3 * num2 + num2; i++)
            {
                for (int j = num4 * num2; j < num4 * num2 + num2; j++)
                {
                    customBaseColourTxr.SetPixel(i, j, color);
                }
            }
            terrainColourIdDict[defaultTerrainTypeColourRef.terrainId] = num;
            terrainColourDict[defaultTerrainTypeColourRef.terrainId] = color;
            num++;
        }
        // Terrains that exist only in the custom list take the next cell indices after the
        // defaults. Terrain cells stay clear of the player cells, which start at 32, as long as
        // there are no more than 32 terrain entries.
        if (customTerrainTypeColourRefs != null)
        {
            foreach (TerrainTypeColourRef customTerrainTypeColourRef in customTerrainTypeColourRefs)
            {
                Color color2 = customTerrainTypeColourRef.color;
                int num5 = num % 16;
                int num6 = Mathf.FloorToInt((float)num / 16f);
                for (int k = num5 * num2; k < num5 * num2 + num2; k++)
                {
                    for (int l = num6 * num2; l < num6 * num2 + num2; l++)
                    {
                        customBaseColourTxr.SetPixel(k, l, customTerrainTypeColourRef.color);
                    }
                }
                terrainColourIdDict[customTerrainTypeColourRef.terrainId] = num;
                terrainColourDict[customTerrainTypeColourRef.terrainId] = color2;
                num++;
            }
        }
        // Player cells always start at index 32. The first player fills column 0, row 2, which is
        // pixels x 0..63 and y 128..191.
        num = 32;
        playerColourIdDict.Clear();
        playerColourPrimaryColDict.Clear();
        playerColourSecondaryColDict.Clear();
        foreach (PlayerColourRef defaultPlayerColourRef in defaultPlayerColourRefs)
        {
            Color color3 = defaultPlayerColourRef.color1;
            Color color4 = defaultPlayerColourRef.color2;
            // Same override pattern as for terrain: a custom match replaces both colours and is
            // removed from the custom list.
            PlayerColourRef playerColourRef = customPlayerColourRefs?.Find((PlayerColourRef _ref) => _ref.playerId == defaultPlayerColourRef.playerId);
            if (playerColourRef != null)
            {
                customPlayerColourRefs.Remove(playerColourRef);
                color3 = playerColourRef.color1;
                color4 = playerColourRef.color2;
            }
            int num7 = num % 16;
            int num8 = Mathf.FloorToInt((float)num / 16f);
            for (int m = num7 * num2; m < num7 * num2 + num2; m++)
            {
                for (int n = num8 * num2; n < num8 * num2 + num2; n++)
                {
                    customBaseColourTxr.SetPixel(m, n, color3);
                }
            }
            playerColourIdDict[defaultPlayerColourRef.playerId] = num;
            playerColourPrimaryColDict[defaultPlayerColourRef.playerId] = color3;
            playerColourSecondaryColDict[defaultPlayerColourRef.playerId] = color4;
            num++;
        }
        // Players found only in the custom list follow the default players. Only color1 is painted
        // into their cell.
        if (customPlayerColourRefs != null)
        {
            foreach (PlayerColourRef customPlayerColourRef in customPlayerColourRefs)
            {
                Color color5 = customPlayerColourRef.color1;
                Color color6 = customPlayerColourRef.color2;
                int num9 = num % 16;
                int num10 = Mathf.FloorToInt((float)num / 16f);
                for (int num11 = num9 * num2; num11 < num9 * num2 + num2; num11++)
                {
                    for (int num12 = num10 * num2; num12 < num10 * num2 + num2; num12++)
                    {
                        customBaseColourTxr.SetPixel(num11, num12, customPlayerColourRef.color1);
                    }
                }
                playerColourIdDict[customPlayerColourRef.playerId] = num;
                playerColourPrimaryColDict[customPlayerColourRef.playerId] = color5;
                playerColourSecondaryColDict[customPlayerColourRef.playerId] = color6;
                num++;
            }
        }
        // Each TOOK - MARK log prints the seconds since the previous mark, and the following line
        // restarts the timer.
        Debug.LogFormat("TOOK - MARK 1: {0}", Time.realtimeSinceStartup - realtimeSinceStartup);
        realtimeSinceStartup = Time.realtimeSinceStartup;
        // Uploads the painted pixels and rebuilds the mipmaps before the same texture object is
        // bound to the floor, water and fringe materials.
        customBaseColourTxr.Apply(updateMipmaps: true);
        mainFloorMat.SetTexture("_BaseColour", customBaseColourTxr);
        waterSeaMat.SetTexture("_ColoursTex", customBaseColourTxr);
        waterSeaMapEditorMat.SetTexture("_ColoursTex", customBaseColourTxr);
        waterMarshMat.SetTexture("_ColoursTex", customBaseColourTxr);
        topFringeMat.SetTexture("_BaseColour", customBaseColourTxr);
        // num13 is the tile size in atlas pixels that the UV offset scale below is built from.
        int num13 = 128;
        int num14 = 16;
        foreach (LandRouteTextureRef defaultTextureRef in defaultLandRouteTextureRefs)
        {
            LandRouteTextureRef current = defaultTextureRef;
            if (customLandRouteTextureRefs != null)
            {
                // Matched by path id only. A matched custom ref replaces the default and is
                // removed, so the loop after this one adds just the land routes that have no
                // default.
                LandRouteTextureRef landRouteTextureRef = customLandRouteTextureRefs?.Find((LandRouteTextureRef _ref) => _ref.pathLandRouteId == defaultTextureRef.pathLandRouteId);
                if (landRouteTextureRef != null)
                {
                    current = landRouteTextureRef;
                    customLandRouteTextureRefs.Remove(landRouteTextureRef);
                }
            }
            list.Add(new TexturePackingRef
            {
                pathLandRouteId = current.pathLandRouteId,
                roadLandRouteId = current.roadLandRouteId,
                texture = current.texture
            });
        }
        if (customLandRouteTextureRefs != null)
        {
            foreach (LandRouteTextureRef customLandRouteTextureRef2 in customLandRouteTextureRefs)
            {
                list.Add(new TexturePackingRef
                {
                    pathLandRouteId = customLandRouteTextureRef2.pathLandRouteId,
                    roadLandRouteId = customLandRouteTextureRef2.roadLandRouteId,
                    texture = customLandRouteTextureRef2.texture
                });
            }
        }
        // Custom refs overwrite defaults with the same building age in the dictionary, leaving one
        // texture per age.
        Dictionary<BuildingAge, BuildingTextureRef> dictionary = new Dictionary<BuildingAge, BuildingTextureRef>(BuildingAgeComparer.instance);
        foreach (BuildingTextureRef defaultBuildingTextureRef in defaultBuildingTextureRefs)
        {
            dictionary[defaultBuildingTextureRef.buildingAge] = defaultBuildingTextureRef;
        }
        if (customBuildingTextureRefs != null)
        {
            foreach (BuildingTextureRef customBuildingTextureRef in customBuildingTextureRefs)
            {
                dictionary[customBuildingTextureRef.buildingAge] = customBuildingTextureRef;
            }
        }
        foreach (KeyValuePair<BuildingAge, BuildingTextureRef> item in dictionary)
        {
            // A building age whose type has no info is left out of the atlas, so it gets no rect
            // in buildingFloorCoordDict.
            BuildingInfo buildingInfo = item.Key.buildingTypeId.ToInfo();
            if (buildingInfo != null)
            {
                int num15 = 0;
                int num16 = 0;
                int num17 = 0;
                int num18 = 0;
                // Only occupied offsets count. The minimums start at 0, so they never go above
                // zero, and the maximums are not used afterwards.
                foreach (BuildingBaseOffset baseOffset in buildingInfo.baseOffsets)
                {
                    if (baseOffset.isOccupy)
                    {
                        if (baseOffset.coord.x < num15)
                        {
                            num15 = baseOffset.coord.x;
                        }
                        if (baseOffset.coord.y < num16)
                        {
                            num16 = baseOffset.coord.y;
                        }
                        if (baseOffset.coord.x > num17)
                        {
                            num17 = baseOffset.coord.x;
                        }
                        if (baseOffset.coord.y > num18)
                        {
                            num18 = baseOffset.coord.y;
                        }
                    }
                }
                // Negating the minimum corner gives the tile shift. For occupied x from -2 to 1
                // and y from 0 to 3, the offset is (2, 0).
                list.Add(new TexturePackingRef
                {
                    offset = new FloorIntVector2(-num15, -num16),
                    buildingAge = item.Key,
                    texture = item.Value.texture
                });
            }
        }
        Dictionary<DynamicFloorId, DynamicFloorTextureRef> dictionary2 = new Dictionary<DynamicFloorId, DynamicFloorTextureRef>(DynamicFloorIdComparer.instance);
        foreach (DynamicFloorTextureRef defaultDynamicFloorTextureRef in defaultDynamicFloorTextureRefs)
        {
            dictionary2[defaultDynamicFloorTextureRef.dynamicFloorId] = defaultDynamicFloorTextureRef;
        }
        if (customDynamicFloorTextureRefs != null)
        {
            foreach (DynamicFloorTextureRef customDynamicFloorTextureRef in customDynamicFloorTextureRefs)
            {
                dictionary2[customDynamicFloorTextureRef.dynamicFloorId] = customDynamicFloorTextureRef;
            }
        }
        foreach (KeyValuePair<DynamicFloorId, DynamicFloorTextureRef> item2 in dictionary2)
        {
            list.Add(new TexturePackingRef
            {
                dynamicFloorId = item2.Key,
                texture = item2.Value.texture
            });
        }
        // Same merge and footprint steps as buildings, keyed by structure id. Structures whose
        // info is null are skipped.
        Dictionary<StructureID, StructureTextureRef> dictionary3 = new Dictionary<StructureID, StructureTextureRef>(StructureIDComparer.instance);
        foreach (StructureTextureRef defaultStructureTextureRef in defaultStructureTextureRefs)
        {
            dictionary3[defaultStructureTextureRef.structureId] = defaultStructureTextureRef;
        }
        if (customStructureTextureRefs != null)
        {
            foreach (StructureTextureRef customStructureTextureRef in customStructureTextureRefs)
            {
                dictionary3[customStructureTextureRef.structureId] = customStructureTextureRef;
            }
        }
        foreach (KeyValuePair<StructureID, StructureTextureRef> item3 in dictionary3)
        {
            StructureInfo structureInfo = item3.Key.ToInfo();
            if (structureInfo != null)
            {
                int num19 = 0;
                int num20 = 0;
                int num21 = 0;
                int num22 = 0;
                foreach (BuildingBaseOffset baseOffset2 in structureInfo.baseOffsets)
                {
                    if (baseOffset2.isOccupy)
                    {
                        if (baseOffset2.coord.x < num19)
                        {
                            num19 = baseOffset2.coord.x;
                        }
                        if (baseOffset2.coord.y < num20)
                        {
                            num20 = baseOffset2.coord.y;
                        }
                        if (baseOffset2.coord.x > num21)
                        {
                            num21 = baseOffset2.coord.x;
                        }
                        if (baseOffset2.coord.y > num22)
                        {
                            num22 = baseOffset2.coord.y;
                        }
                    }
                }
                list.Add(new TexturePackingRef
                {
                    offset = new FloorIntVector2(-num19, -num20),
                    structureId = item3.Key,
                    texture = item3.Value.texture
                });
            }
        }
        Dictionary<TrackID, TrackTextureRef> dictionary4 = new Dictionary<TrackID, TrackTextureRef>(TrackIDComparer.instance);
        foreach (TrackTextureRef defaultTrackTextureRef in defaultTrackTextureRefs)
        {
            dictionary4[defaultTrackTextureRef.trackId] = defaultTrackTextureRef;
        }
        if (customTrackTextureRefs != null)
        {
            foreach (TrackTextureRef customTrackTextureRef in customTrackTextureRefs)
            {
                dictionary4[customTrackTextureRef.trackId] = customTrackTextureRef;
            }
        }
        foreach (KeyValuePair<TrackID, TrackTextureRef> item4 in dictionary4)
        {
            // Unlike buildings and structures, the minimum here is taken over every base offset,
            // with no occupancy test.
            TrackInfo trackInfo = item4.Key.ToInfo();
            if (trackInfo != null)
            {
                int num23 = 0;
                int num24 = 0;
                foreach (TrackBaseOffset baseOffset3 in trackInfo.baseOffsets)
                {
                    if (baseOffset3.coord.x < num23)
                    {
                        num23 = baseOffset3.coord.x;
                    }
                    if (baseOffset3.coord.y < num24)
                    {
                        num24 = baseOffset3.coord.y;
                    }
                }
                list.Add(new TexturePackingRef
                {
                    offset = new FloorIntVector2(-num23, -num24),
                    trackId = item4.Key,
                    texture = item4.Value.texture
                });
            }
        }
        Debug.LogFormat("TOOK - MARK 2: {0}", Time.realtimeSinceStartup - realtimeSinceStartup);
        realtimeSinceStartup = Time.realtimeSinceStartup;
        Dictionary<TerrainDetailId, TerrainDetailTextureRef> dictionary5 = new Dictionary<TerrainDetailId, TerrainDetailTextureRef>(TerrainDetailIdComparer.instance);
        foreach (TerrainDetailTextureRef defaultTerrainDetailTextureRef in defaultTerrainDetailTextureRefs)
        {
            dictionary5[defaultTerrainDetailTextureRef.detailId] = defaultTerrainDetailTextureRef;
        }
        if (customTerrainDetailTextureRefs != null)
        {
            foreach (TerrainDetailTextureRef customTerrainDetailTextureRef in customTerrainDetailTextureRefs)
            {
                dictionary5[customTerrainDetailTextureRef.detailId] = customTerrainDetailTextureRef;
            }
        }
        foreach (KeyValuePair<TerrainDetailId, TerrainDetailTextureRef> item5 in dictionary5)
        {
            int num25 = 0;
            int num26 = 0;
            // The two 3 by 3 water blob details are the only details that are shifted. Their
            // minimum of -1 becomes an offset of one tile on each axis, which is 0.03125 UV.
            if (item5.Key == TerrainDetailId.WaterBlob3x3A || item5.Key == TerrainDetailId.WaterBlob3x3B)
            {
                num25 = -1;
                num26 = -1;
            }
            list.Add(new TexturePackingRef
            {
                offset = new FloorIntVector2(-num25, -num26),
                detailId = item5.Key,
                texture = item5.Value.texture
            });
        }
        // Rebuilt before packing, although it holds no textures; the custom spec for a terrain
        // replaces the default one.
        terrainTypeDetailSpecDict.Clear();
        foreach (TerrainTypeDetailSpec defaultTerrainTypeDetailSpec in defaultTerrainTypeDetailSpecs)
        {
            terrainTypeDetailSpecDict[defaultTerrainTypeDetailSpec.terrainId] = defaultTerrainTypeDetailSpec;
        }
        if (customTerrainTypeDetailSpecs != null)
        {
            foreach (TerrainTypeDetailSpec customTerrainTypeDetailSpec in customTerrainTypeDetailSpecs)
            {
                terrainTypeDetailSpecDict[customTerrainTypeDetailSpec.terrainId] = customTerrainTypeDetailSpec;
            }
        }
        // Overlays merge the same way, custom over default by overlay id, and no offset is set for
        // them.
        Dictionary<TerrainOverlayId, TerrainOverlayTextureRef> dictionary6 = new Dictionary<TerrainOverlayId, TerrainOverlayTextureRef>(TerrainOverlayIdComparer.instance);
        foreach (TerrainOverlayTextureRef defaultTerrainOverlayTextureRef in defaultTerrainOverlayTextureRefs)
        {
            dictionary6[defaultTerrainOverlayTextureRef.overlayId] = defaultTerrainOverlayTextureRef;
        }
        if (customTerrainOverlayTextureRefs != null)
        {
            foreach (TerrainOverlayTextureRef customTerrainOverlayTextureRef in customTerrainOverlayTextureRefs)
            {
                dictionary6[customTerrainOverlayTextureRef.overlayId] = customTerrainOverlayTextureRef;
            }
        }
        foreach (KeyValuePair<TerrainOverlayId, TerrainOverlayTextureRef> item6 in dictionary6)
        {
            list.Add(new TexturePackingRef
            {
                overlayId = item6.Key,
                texture = item6.Value.texture,
                isPadded = item6.Value.isPadded
            });
        }
        // A blank transparent 128 by 128 tile added under TerrainDetailId.Empty. Its rect later
        // becomes emptyCoordRect.
        Texture2D texture2D = new Texture2D(128, 128, TextureFormat.ARGB32, mipChain: false);
        Color[] array = new Color[texture2D.width * texture2D.height];
        for (int num27 = 0; num27 < array.Length; num27++)
        {
            array[num27] = Color.clear;
        }
        texture2D.SetPixels(array);
        list.Add(new TexturePackingRef
        {
            detailId = TerrainDetailId.Empty,
            texture = texture2D
        });
        Debug.LogFormat("TOOK - MARK 3A: {0}", Time.realtimeSinceStartup - realtimeSinceStartup);
        realtimeSinceStartup = Time.realtimeSinceStartup;
        // Starting size of the atlas. PackTextures below resizes it to fit the packed textures,
        // within its 8192 limit.
        customDetailTxr = new Texture2D(8192, 8192, TextureFormat.ARGB32, mipChain: true);
        Debug.LogFormat("TOOK - MARK 3B1: {0}", Time.realtimeSinceStartup - realtimeSinceStartup);
        realtimeSinceStartup = Time.realtimeSinceStartup;
        // Clamp keeps sampling near the atlas border from wrapping around to the opposite edge.
        customDetailTxr.wrapMode = TextureWrapMode.Clamp;
        customDetailTxr.filterMode = FilterMode.Trilinear;
        Debug.LogFormat("TOOK - MARK 3B2: {0}", Time.realtimeSinceStartup - realtimeSinceStartup);
        realtimeSinceStartup = Time.realtimeSinceStartup;
        Debug.LogFormat("TOOK - MARK 3B3: {0}", Time.realtimeSinceStartup - realtimeSinceStartup);
        realtimeSinceStartup = Time.realtimeSinceStartup;
        Debug.LogFormat("TOOK - MARK 3C: {0}", Time.realtimeSinceStartup - realtimeSinceStartup);
        realtimeSinceStartup = Time.realtimeSinceStartup;
        // The texture array follows list order, and the rect array PackTextures returns follows
        // the same order, so index i in both refers to the same entry.
        Texture2D[] array2 = new Texture2D[list.Count];
        for (int num28 = 0; num28 < list.Count; num28++)
        {
            array2[num28] = list[num28].texture;
        }
        float realtimeSinceStartup2 = Time.realtimeSinceStartup;
        // Packs with 8 pixels of padding and a maximum size of 8192, keeping the texture readable.
        // The returned rects are fractions of the atlas size, from 0 to 1.
        Rect[] array3 = customDetailTxr.PackTextures(array2, 8, 8192, makeNoLongerReadable: false);
        Debug.LogFormat("TOOK - MARK 3D: {0}", Time.realtimeSinceStartup - realtimeSinceStartup);
        realtimeSinceStartup = Time.realtimeSinceStartup;
        // All coordinate dictionaries are cleared first, so ids dropped since the last InitGame do
        // not keep stale rects.
        terrainDetailFloorCoordDict.Clear();
        terrainOverlayFloorCoordDict.Clear();
        dynamicFloorCoordDict.Clear();
        buildingFloorCoordDict.Clear();
        structureFloorCoordDict.Clear();
        landRouteFloorCoordDict.Clear();
        trackFloorCoordDict.Clear();
        // This simplifies to 128/4096 = 0.03125 UV per tile for any atlas width, and num30 does
        // the same for height. A 2-tile offset therefore moves the rect's x by 0.0625.
        float num29 = (float)num13 * ((float)customDetailTxr.width / 4096f) / (float)customDetailTxr.width;
        float num30 = (float)num13 * ((float)customDetailTxr.height / 4096f) / (float)customDetailTxr.height;
        for (int num31 = 0; num31 < list.Count; num31++)
        {
            TexturePackingRef texturePackingRef = list[num31];
            Rect rect = array3[num31];
            // The first id found away from its None value decides where the rect goes, checked in
            // this order: detail, overlay, dynamic floor, land route, structure, track. Building
            // entries set none of these ids, so they reach the final else.
            if (texturePackingRef.detailId != TerrainDetailId._None)
            {
                if (texturePackingRef.detailId == TerrainDetailId.WaterBlob3x3A)
                {
                    Debug.LogFormat("texturePackingRef[{0}].offset: {1}, packedRect: {2}", texturePackingRef.detailId, texturePackingRef.offset, rect);
                }
                // Only the corner moves; width and height stay as packed, so the region sampled
                // starts that many tiles into the texture.
                terrainDetailFloorCoordDict[texturePackingRef.detailId] = new Rect(rect.x + (float)texturePackingRef.offset.x * num29, rect.y + (float)texturePackingRef.offset.y * num30, rect.width, rect.height);
                if (texturePackingRef.detailId == TerrainDetailId.Empty)
                {
                    emptyCoordRect = rect;
                }
            }
            else if (texturePackingRef.overlayId != TerrainOverlayId.None)
            {
                terrainOverlayFloorCoordDict[texturePackingRef.overlayId] = new TerrainOverlayCoord
                {
                    rect = new Rect(rect.x + (float)texturePackingRef.offset.x * num29, rect.y + (float)texturePackingRef.offset.y * num30, rect.width, rect.height),
                    isPadded = texturePackingRef.isPadded
                };
            }
            else if (texturePackingRef.dynamicFloorId != DynamicFloorId._None)
            {
                // Dynamic floor and land route rects are stored exactly as packed, without any
                // tile offset.
                dynamicFloorCoordDict[texturePackingRef.dynamicFloorId] = rect;
            }
            else if (texturePackingRef.pathLandRouteId != LandRouteID._None)
            {
                // Both ids share one rect, so a lookup by either the path id or the road id finds
                // the same image.
                landRouteFloorCoordDict[texturePackingRef.pathLandRouteId] = rect;
                landRouteFloorCoordDict[texturePackingRef.roadLandRouteId] = rect;
            }
            else if (texturePackingRef.structureId != StructureID.None)
            {
                structureFloorCoordDict[texturePackingRef.structureId] = new StructureCoord
                {
                    floorType = StructureCoord.FloorType.Fixed,
                    rect = new Rect(rect.x + (float)texturePackingRef.offset.x * num29, rect.y + (float)texturePackingRef.offset.y * num30, rect.width, rect.height)
                };
            }
            else if (texturePackingRef.trackId != TrackID._NONE)
            {
                Rect rect2 = new Rect(rect.x + (float)texturePackingRef.offset.x * num29, rect.y + (float)texturePackingRef.offset.y * num30, rect.width, rect.height);
                trackFloorCoordDict[texturePackingRef.trackId] = rect2;
                // The left and right slope-up curves have no textures of their own and reuse the
                // flat curve's rect.
                if (texturePackingRef.trackId == TrackID.CURVE_LEFT)
                {
                    trackFloorCoordDict[TrackID.SLOPE_UP_CURVE_LEFT] = rect2;
                }
                else if (texturePackingRef.trackId == TrackID.CURVE_RIGHT)
                {
                    trackFloorCoordDict[TrackID.SLOPE_UP_CURVE_RIGHT] = rect2;
                }
            }
            else
            {
                // Any entry that reached this branch is treated as a building and stored under its
                // buildingAge.
                buildingFloorCoordDict[texturePackingRef.buildingAge] = new Rect(rect.x + (float)texturePackingRef.offset.x * num29, rect.y + (float)texturePackingRef.offset.y * num30, rect.width, rect.height);
            }
        }
        // Dynamic floor specs for structures merge custom over default by structure id.
        Dictionary<StructureID, DynamicFloorId> dictionary7 = new Dictionary<StructureID, DynamicFloorId>(StructureIDComparer.instance);
        foreach (StructureDynamicSpec defaultStructureDynamicFloorSpec in defaultStructureDynamicFloorSpecs)
        {
            dictionary7[defaultStructureDynamicFloorSpec.structureId] = defaultStructureDynamicFloorSpec.dynamicFloorId;
        }
        if (customStructureDynamicSpecs != null)
        {
            foreach (StructureDynamicSpec customStructureDynamicSpec in customStructureDynamicSpecs)
            {
                dictionary7[customStructureDynamicSpec.structureId] = customStructureDynamicSpec.dynamicFloorId;
            }
        }
        foreach (KeyValuePair<StructureID, DynamicFloorId> item7 in dictionary7)
        {
            // A structure that already has a fixed rect from its own texture keeps it. The dynamic
            // floor lookup throws KeyNotFoundException if that dynamic floor had no texture
            // packed.
            if (!structureFloorCoordDict.ContainsKey(item7.Key))
            {
                structureFloorCoordDict[item7.Key] = new StructureCoord
                {
                    floorType = StructureCoord.FloorType.Dynamic,
                    rect = dynamicFloorCoordDict[item7.Value]
                };
            }
        }
        float realtimeSinceStartup3 = Time.realtimeSinceStartup;
        // Uploads the packed atlas and its mipmaps before the atlas is bound to the materials.
        customDetailTxr.Apply(updateMipmaps: true);
        float realtimeSinceStartup4 = Time.realtimeSinceStartup;
        Debug.LogFormat("TOOK - MARK 4: {0}", Time.realtimeSinceStartup - realtimeSinceStartup);
        realtimeSinceStartup = Time.realtimeSinceStartup;
        customDetailAtlasWidth = customDetailTxr.width;
        customDetailAtlasHeight = customDetailTxr.height;
        mainFloorMat.SetTexture("_DetailTex", customDetailTxr);
        mainFloorWoodenRoadBridgeMat.SetTexture("_DetailTex", customDetailTxr);
        mainFloorIronRoadBridgeMat.SetTexture("_DetailTex", customDetailTxr);
        mainFloorSteelRoadBridgeMat.SetTexture("_DetailTex", customDetailTxr);
        waterSeaMat.SetTexture("_HighlightTex", customDetailTxr);
        waterSeaMapEditorMat.SetTexture("_HighlightTex", customDetailTxr);
        waterMarshMat.SetTexture("_HighlightTex", customDetailTxr);
        overlayMat.SetTexture("_OverlayTex", customDetailTxr);
        // The custom darkness applies only when above zero; the -1 written by Reset selects the
        // default.
        mainFloorMat.SetFloat("_DetailDarkness", (customTerrainDetailDarkness > 0f) ? customTerrainDetailDarkness : defaultTerrainDetailDarkness);
        waterSeaMat.SetTexture("_Ramp", (customWaterRamp != null) ? customWaterRamp : defaultWaterRamp);
        // Transparent black means no custom foam colour, so the default is used.
        waterSeaMat.SetColor("_Color", (customWaterFoamColor != new Color(0f, 0f, 0f, 0f)) ? customWaterFoamColor : defaultWaterFoamColor);
        // Every game starts with contour shading off.
        ChangeContourMode(isOn: false);
        // Built by add or remove in order: defaults first, then customs. A custom isOn false
        // therefore removes a unit that a default entry added.
        floorColliderUnitIdHash.Clear();
        foreach (UnitIdFloorColliderSpec defaultFloorColliderUnitIdSpec in defaultFloorColliderUnitIdSpecs)
        {
            if (defaultFloorColliderUnitIdSpec.isOn)
            {
                floorColliderUnitIdHash.Add(defaultFloorColliderUnitIdSpec.unitId);
            }
            else
            {
                floorColliderUnitIdHash.Remove(defaultFloorColliderUnitIdSpec.unitId);
            }
        }
        if (customFloorColliderUnitIdSpecs != null)
        {
            foreach (UnitIdFloorColliderSpec customFloorColliderUnitIdSpec in customFloorColliderUnitIdSpecs)
            {
                if (customFloorColliderUnitIdSpec.isOn)
                {
                    floorColliderUnitIdHash.Add(customFloorColliderUnitIdSpec.unitId);
                }
                else
                {
                    floorColliderUnitIdHash.Remove(customFloorColliderUnitIdSpec.unitId);
                }
            }
        }
        floorColliderUtilityUnitSpecificBuildingIdHash.Clear();
        foreach (BuildingIdUtilityUnitFloorColliderSpec defaultFloorColliderUtilityUnitSpecificBuildingIdSpec in defaultFloorColliderUtilityUnitSpecificBuildingIdSpecs)
        {
            if (defaultFloorColliderUtilityUnitSpecificBuildingIdSpec.isOn)
            {
                floorColliderUtilityUnitSpecificBuildingIdHash.Add(defaultFloorColliderUtilityUnitSpecificBuildingIdSpec.buildingId);
            }
            else
            {
                floorColliderUtilityUnitSpecificBuildingIdHash.Remove(defaultFloorColliderUtilityUnitSpecificBuildingIdSpec.buildingId);
            }
        }
        if (customFloorColliderUtilityUnitSpecificBuildingIdSpecs != null)
        {
            foreach (BuildingIdUtilityUnitFloorColliderSpec customFloorColliderUtilityUnitSpecificBuildingIdSpec in customFloorColliderUtilityUnitSpecificBuildingIdSpecs)
            {
                if (customFloorColliderUtilityUnitSpecificBuildingIdSpec.isOn)
                {
                    floorColliderUtilityUnitSpecificBuildingIdHash.Add(customFloorColliderUtilityUnitSpecificBuildingIdSpec.buildingId);
                }
                else
                {
                    floorColliderUtilityUnitSpecificBuildingIdHash.Remove(customFloorColliderUtilityUnitSpecificBuildingIdSpec.buildingId);
                }
            }
        }
        // Uploads any custom bot textures before they are bound; a null custom texture falls back
        // to the default below.
        if (customBotColourTxr != null)
        {
            customBotColourTxr.Apply(updateMipmaps: true);
        }
        if (customBotRampTxr != null)
        {
            customBotRampTxr.Apply(updateMipmaps: true);
        }
        botMainMat.SetTexture("_MainTex", (customBotColourTxr != null) ? customBotColourTxr : defaultBotColourTxr);
        botMainMat.SetTexture("_Ramp", (customBotRampTxr != null) ? customBotRampTxr : defaultBotRampTxr);
    }

    /// <summary>
    /// Turns contour shading off and restores the normal sea shader, then drops all custom data
    /// through Reset. The coordinate dictionaries keep their last contents until the next InitGame.
    /// </summary>
    public void UnInitGame()
    {
        mainFloorMat.SetFloat(ContourFactor, 0f);
        waterSeaMat.shader = waterSeaShd;
        customFloorColliderUnitIdSpecs = null;
        customFloorColliderUtilityUnitSpecificBuildingIdSpecs = null;
        Reset();
    }

    /// <summary>
    /// Repaints one terrain's 64 by 64 cell and updates its stored colour. The materials already
    /// hold this texture object, so the Apply call is enough for them to show the change. Call it
    /// after InitGame and before Reset: an unknown terrain throws KeyNotFoundException, and after
    /// Reset the texture is null.
    /// </summary>
    public void SetCustomTerrainColour(TerrainId terrainId, Color col)
    {
        int num = 64;
        int num2 = terrainColourIdDict[terrainId];
        // Same cell math as InitGame: index 5 gives column 5, row 0, which is pixels x 320..383
        // and y 0..63.
        int num3 = num2 % 16;
        int num4 = Mathf.FloorToInt((float)num2 / 16f);
        for (int i = num3 * num; i < num3 * num + num; i++)
        {
            for (int j = num4 * num; j < num4 * num + num; j++)
            {
                customBaseColourTxr.SetPixel(i, j, col);
            }
        }
        terrainColourDict[terrainId] = col;
        customBaseColourTxr.Apply(updateMipmaps: true);
    }

    /// <summary>
    /// Writes the chosen scale into each font's face info. FaceInfo is a struct, so it is copied,
    /// changed and assigned back.
    /// </summary>
    public void SetTextScale(bool isOn)
    {
        foreach (TMP_FontAsset fontAsset in fontAssets)
        {
            UnityEngine.TextCore.FaceInfo faceInfo = fontAsset.faceInfo;
            faceInfo.scale = (isOn ? largeSize : normalSize);
            fontAsset.faceInfo = faceInfo;
            // Marks every TextMeshProUGUI dirty so existing text is laid out again with the new
            // scale.
            TextMeshProUGUI[] array = FindObjectsOfType<TextMeshProUGUI>();
            for (int i = 0; i < array.Length; i++)
            {
                array[i].SetAllDirty();
            }
        }
    }

    /// <summary>
    /// On swaps both sea materials to the map shader. Off gives each material back its own shader.
    /// </summary>
    public void ChangeMapMode(bool isOn)
    {
        waterSeaMat.shader = (isOn ? waterSeaMapShd : waterSeaShd);
        waterSeaMapEditorMat.shader = (isOn ? waterSeaMapShd : waterSeaMapEditorShd);
    }

    /// <summary>
    /// Custom specs take precedence over defaults for the same id.
    /// </summary>
    public TreeFieldTreeRenderPositionSpec GetTreeFieldTreePositionSpec(int id)
    {
        if (customTreeFieldRenderScaleRangeDict.TryGetValue(id, out var value))
        {
            return value;
        }
        if (defaultTreeFieldRenderScaleRangeDict.TryGetValue(id, out value))
        {
            return value;
        }
        // An id found in neither dictionary gets a new spec with default field values on each
        // call.
        return new TreeFieldTreeRenderPositionSpec();
    }

    public PlantableFieldPlantableRenderPositionSpec GetPlantableFieldPlantablePositionSpec(int id)
    {
        if (customPlantableFieldRenderScaleRangeDict.TryGetValue(id, out var value))
        {
            return value;
        }
        if (defaultPlantableFieldRenderScaleRangeDict.TryGetValue(id, out value))
        {
            return value;
        }
        return new PlantableFieldPlantableRenderPositionSpec();
    }

    /// <summary>
    /// True when the unit id ended up in the hash after InitGame's add and remove pass.
    /// </summary>
    public bool GetFloorColliderUnitId(UnitID unitId)
    {
        return floorColliderUnitIdHash.Contains(unitId);
    }

    public bool GetFloorColliderUtilityUnitSpecificBuildingId(BuildingID buildingId)
    {
        return floorColliderUtilityUnitSpecificBuildingIdHash.Contains(buildingId);
    }

    /// <summary>
    /// Saves a copy of the land route rects and empties the live dictionary, so land route lookups
    /// find nothing. Calls must alternate with EnableLandRouteFloor: a second Disable in a row
    /// copies the already empty dictionary over the backup.
    /// </summary>
    public void DisableLandRouteFloor()
    {
        disabledLandRouteFloorCoordDict = new Dictionary<LandRouteID, Rect>(landRouteFloorCoordDict);
        landRouteFloorCoordDict.Clear();
    }

    /// <summary>
    /// Puts the saved rects back and empties the backup. Called without a prior Disable, it leaves
    /// the live dictionary empty.
    /// </summary>
    public void EnableLandRouteFloor()
    {
        landRouteFloorCoordDict.Clear();
        foreach (KeyValuePair<LandRouteID, Rect> item in disabledLandRouteFloorCoordDict)
        {
            landRouteFloorCoordDict[item.Key] = item.Value;
        }
        disabledLandRouteFloorCoordDict.Clear();
    }

    /// <summary>
    /// Off writes 0, and on writes mainFloorContourFactor to the main floor material.
    /// </summary>
    public void ChangeContourMode(bool isOn)
    {
        mainFloorMat.SetFloat(ContourFactor, (!isOn) ? 0f : mainFloorContourFactor);
    }

    public void DebugDeleteMainTexture()
    {
        debugCount++;
        mainFloorMat.SetTexture("_BaseColour", GetDebugTexture());
    }

    public Texture2D GetDebugTexture()
    {
        return null;
    }
}
