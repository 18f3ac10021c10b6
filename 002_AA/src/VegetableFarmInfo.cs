/*
 * Registers the vegetable farm building definition when the game loads. Because of the
 * RuntimeInitializeOnLoadMethod attribute, Unity runs the static OnInit method once at startup.
 * OnInit builds one BuildingInfo with object initializers and appends it to the shared
 * Buildings.buildings list. The definition combines a 4-by-2 tile footprint, construction,
 * production and field-allowance data for the TWILIGHT age only, storage positions, unit home
 * positions and construction-site positions. No other state is read or written, so any reader of
 * Buildings.buildings sees this entry only once OnInit has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Information for constructing a building.
/// <para>See the individual fields for setup details.</para>
/// </summary> 
public class VegetableFarmInfo : BuildingInfo
{
    // This method adds the new building to the buildings list
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        // Holds a reference to the shared static list, not a copy, so the Add at the end changes
        // the list every other reader of Buildings.buildings sees. Each run of OnInit appends one
        // more entry; nothing here checks whether a Vegetable_Farm entry already exists.
        List<BuildingInfo> BuildingsListInfo = Buildings.buildings;
        // The object registered is a plain BuildingInfo, not a VegetableFarmInfo, and every field
        // not set in this initializer keeps its BuildingInfo default.
        BuildingInfo buildingInfo1 = new BuildingInfo
        {
            typeId = BuildingID.Vegetable_Farm,
            category = Building.Category.Food_Production1,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset
                {
                    // Footprint tiles are offsets from the building's origin, with x from -2 to 1
                    // and y from 0 to 1, eight tiles in all. Blocked directions sit on outer
                    // edges: (-2,0), the corner with the lowest x and y, lists SOUTH and WEST.
                    // (0,0) keeps an empty list and is the only bottom-row tile without SOUTH.
                    // Top-row tiles (0,1), (-2,1) and (1,1) are also set not passable, while
                    // (-1,1) sets neither list nor isPassable. Every tile uses heightOccupation 12
                    // except (1,0), which uses 23.
                    coord = new FloorIntVector2(0, 0),
                    inaccessibleDirections = new List<FloorIntVector2>(),
                    heightOccupation = 12,
                    
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 0),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.SOUTH
                    },
                    heightOccupation = 12,
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-2, 0),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.SOUTH,
                        FloorIntVector2.WEST
                    },
                    heightOccupation = 12,
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 0),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.SOUTH,
                        FloorIntVector2.EAST
                    },
                    heightOccupation = 23,
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 1),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH
                    },
                    isPassable = false,
                    heightOccupation = 12,
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 1),
                    heightOccupation = 12,
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-2, 1),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH,
                        FloorIntVector2.WEST
                    },
                    isPassable = false,
                    heightOccupation = 12,
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 1),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH,
                        FloorIntVector2.EAST
                    },
                    isPassable = false ,
                    heightOccupation = 12,
                },
            },
            ageComponentsDict = new Dictionary <Age, List<EntityDataComponentInfo>>
            {
                //0
                {
                    Age.TWILIGHT, new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // TWILIGHT is the only age key in this dictionary, so construction
                            // time 15.0 and the cost of 2 logs are the whole construction data for
                            // this building.
                            time = 15.0f,
                            costs = new List<Cost>
                            {
                                // Logs
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.LOGS, quantity = 2 },
                            }
                        },
                        new BuildingProductionPlantableFarmDataInfo
                        {
                            processTime = 15.0f,
                            displayProcessTime = 30.0f,
                            itemStackGroupsProduced = new List<ItemStackGroup>
                            {
                                new ItemStackGroup
                                {
                                    // processTime (15) and displayProcessTime (30) are separate
                                    // values, so changing one leaves the other as it is. The
                                    // produced list holds one group containing one stack.
                                    stacks = new List<ItemStack>
                                    {
                                        new ItemStack
                                        {
                                            // Two VEGETABLES in the produced stack, matching the 2
                                            // LOGS the building costs.
                                            itemTypeId = ItemID.VEGETABLES,
                                            quantity = 2,
                                        },
                                    },
                                },
                            },
                             itemRequirements = new List<BuildingProductionRequirement>
                             {
                                 new BuildingProductionRequirement
                                 {
                                     // Production lists one requirement, a VEGETABLE_FIELD
                                     // miscellaneous category with no quantity set. The structure
                                     // allowance below is for Vegetable_Field structures.
                                     miscCatTypeId = Game.MiscellaneousCategory.VEGETABLE_FIELD,
                                 },
                             },
                        },
                        new BuildingStructuresDataInfo
                        {
                            structureAllowances = new List<BuildingStructureAllowanceDataInfo>
                            {
                                new BuildingStructureAllowanceDataInfo
                                {
                                    // An allowance amount of 4 Vegetable_Field structures, defined
                                    // for TWILIGHT only like the rest of the age data.
                                    structureTypeId = StructureID.Vegetable_Field,
                                    amount = 4,
                                },
                            },
                        },
                    }
                },
            },
            componentInfos = new List<EntityDataComponentInfo>
            {
                new BuildingStorageConstructionDataInfo
                {
                        // Storage positions reuse footprint tiles. Construction and production
                        // storage sit on (1,0), the tile with heightOccupation 23.
                        // Construction-incoming, incoming and outgoing storage sit on (-2,0).
                        // Construction storage at height 10 is the highest of the six storage
                        // entries.
                        storageOffsets = new List<StorageOffset>
                        {
                        // input 1
                         new StorageOffset
                         {
                             // Only this entry and the production storage set slotOffset, both to
                             // 0.
                             coord = new FloorIntVector2(1, 0),
                             height = 10,
                             slotOffset = 0,
                         },
                    },
                },
                new BuildingStorageConstructionIncomingDataInfo
                {
                        storageOffsets = new List<StorageOffset>
                        {
                        // input 1
                         new StorageOffset
                         {
                             // Construction-incoming storage at height 3, one above the incoming
                             // and outgoing storage on the same tile.
                             coord = new FloorIntVector2(-2, 0),
                             height = 3,
                         },
                    },
                },
                new BuildingStorageIncomingDataInfo
                {
                        storageOffsets = new List<StorageOffset>
                        {
                        // input 1
                         new StorageOffset
                         {
                             // Incoming storage shares coord (-2,0) and height 2 with the outgoing
                             // storage below.
                             coord = new FloorIntVector2(-2, 0),
                             height = 2,
                         },
                    },
                },
                new BuildingStorageOutgoingDataInfo
                {
                        storageOffsets = new List<StorageOffset>
                        {
                        // input 1
                         new StorageOffset
                         {
                             coord = new FloorIntVector2(-2, 0),
                             height = 2,
                         },
                    },
                },
                new BuildingStorageProductionIncomingDataInfo
                {
                        storageOffsets = new List<StorageOffset>
                        {
                        // input 1
                         new StorageOffset
                         {
                             // Production-incoming storage uses the same tile and height as the
                             // production storage that follows.
                             coord = new FloorIntVector2(1, 0),
                             height = 2,
                         },
                    },
                },
                new BuildingStorageProductionDataInfo
                {
                        storageOffsets = new List<StorageOffset>
                        {
                        // input 1
                         new StorageOffset
                         {
                             coord = new FloorIntVector2(1, 0),
                             height = 2,
                             slotOffset = 0,
                         },
                    },
                },

            },
            unitPositions = new List<UnitPositionInfo>
            {
                new UnitPositionInfo
                {
                    // The VEGETABLE_FARMER's home layer offset is on (0,0), shifted 0.2 along
                    // subX. The UTILITY unit after it is flagged isInitial and sits on (-1,0) at
                    // (-0.4, -0.2). Neither unit sets a work layer offset.
                    unitTypeId = UnitID.VEGETABLE_FARMER,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0.2f,
                        subY = 0.0f,
                    },
                },
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(-1, 0),
                        subX = -0.4f,
                        subY = -0.2f,
                    },
                },
            },
            constructionSiteIdleLoc = new FloorIntVector2SubLocation
            {
                coord = new FloorIntVector2(0, 1),
                subX = 0f,
                subY = 0f,
            },
            constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
            {
                // far side (far layer), close corner (left)
                new FloorIntVector2SubLocation
                {
                    // constructionSiteIdleLoc above is the centre of tile (0,1). Three worker
                    // spots follow, two on (1,0) and one on (1,1), told apart by their sub-tile
                    // offsets. After this list, isAvailable is set to true.
                    coord = new FloorIntVector2(1, 0),
                    subX = 0.3f,
                    subY = 0.4f,
                },
                // close side (near layer), close corner (right)
                new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(1, 0),
                    subX = 0.1f,
                    subY = -0.3f,
                },
                    // close side (near layer), close corner (left)
                new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(1, 1),
                    subX = -0.3f,
                    subY = 0.4f,
                },
            },
            isAvailable = true,
        };

        // Add the new building to the buildings list
        BuildingsListInfo.Add(buildingInfo1);
    }
}
