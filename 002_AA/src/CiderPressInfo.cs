/*
 * Registers the cider press at startup by appending one BuildingInfo to Buildings.buildings, in
 * the same shape as the church's record. Its 3-by-4 footprint can be walked only along the front
 * row and the middle column up to (0,2). A production recipe turns APPLES into CIDER, and
 * construction costs planks and stone behind the same tech requirement as the church. All storage,
 * worker and construction-site positions are offsets from origin (0,0); they fall on footprint
 * tiles, and several of them share a tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class declares no members of its own beyond the static registration method; the registered
/// record is a plain BuildingInfo.
/// </summary>
[Serializable]
public class CiderPressInfo : BuildingInfo
{
    /// <summary>
    /// Unity runs this once by itself when play starts, through RuntimeInitializeOnLoadMethod;
    /// nothing in game code calls it.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        // Unlike the church, no maxAmount is set here, so the count limit is whatever BuildingInfo
        // holds when that field is not set.
        Buildings.buildings.Add(new BuildingInfo
        {
            typeId = BuildingID.Cider_Press,
            category = Building.Category.Food_Production1,
            baseOffsets = new List<BuildingBaseOffset>
            { new()
                {
                    // The footprint has twelve tiles, x from -1 to 1 and y from 0 to 3, each 12
                    // high. (0,0), (0,1) and (0,2) set no inaccessibleDirections, so they keep
                    // BuildingBaseOffset's own value, whereas the church passes empty lists. Row 0
                    // closes SOUTH except at (0,0), the entrance. The side tiles in rows 1 and 2
                    // and all of row 3 are isPassable false, which leaves (-1,0), (0,0), (1,0),
                    // (0,1) and (0,2) as the walkable tiles.
                    coord = new FloorIntVector2(-1, 0),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.WEST,
                    FloorIntVector2.SOUTH
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 0),
                    heightOccupation = 12
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 0),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.EAST,
                    FloorIntVector2.SOUTH
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 1),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.WEST
                },
                    isPassable = false
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 1),
                    heightOccupation = 12
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 1),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.EAST
                },
                    isPassable = false
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 2),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.WEST
                },
                    isPassable = false
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 2),
                    heightOccupation = 12
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 2),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.EAST
                },
                    isPassable = false
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 3),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.NORTH,
                    FloorIntVector2.WEST
                },
                    isPassable = false
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 3),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.NORTH
                },
                    isPassable = false
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 3),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.NORTH,
                    FloorIntVector2.EAST
                },
                    isPassable = false
                }
            },
            ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
        {
            {
                Age.ONE,
                new List<EntityDataComponentInfo>
                {
                    new BuildingConstructionDataInfo
                    {
                        // Age.ONE is the only age with data; construction takes 60 time units,
                        // like the church.
                        time = 60f,
                        costs = new List<Cost>
                        {
                            new()
                            {
                                // The costs are 6 PLANKS and 8 STONE, 14 items against the
                                // church's 30.
                                type = Cost.Type.ITEM,
                                itemTypeId = ItemID.PLANKS,
                                quantity = 6
                            },
                            new()
                            {
                                type = Cost.Type.ITEM,
                                itemTypeId = ItemID.STONE,
                                quantity = 8
                            }
                        },
                        requirements = new List<Requirement>
                        {
                            new()
                            {
                                // Tech_Researched on targetId 50, the same requirement the church
                                // uses.
                                type = Requirement.Type.Tech_Researched,
                                targetId = 50
                            }
                        }
                    },
                    new BuildingProductionDataInfo
                    {
                        itemStackGroupsProduced = new List<ItemStackGroup>
                        {
                            new()
                            {
                                stacks = new List<ItemStack>
                                {
                                    new()
                                    {
                                        // Each cycle yields a single group of 2 CIDER.
                                        itemTypeId = ItemID.CIDER,
                                        quantity = 2
                                    }
                                }
                            }
                        },
                        processTime = 15f,
                        itemRequirements = new List<BuildingProductionRequirement>
                        {
                            new()
                            {
                                // Each 15-second cycle takes 1 APPLES for 2 CIDER, the reverse of
                                // the church's 2-for-1 ratio. For example, four back-to-back
                                // cycles, 60 seconds, use 4 apples and give 8 cider.
                                itemTypeId = ItemID.APPLES,
                                amount = 1
                            }
                        },
                        activeDirtyType = EntityDirtyType.ANIMATION
                    }
                }
            }
        },
            componentInfos = new List<EntityDataComponentInfo>
        {
            new BuildingStorageConstructionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new()
                    {
                        // Construction-incoming storage is on (1,0) with height 3, the same tile
                        // as the outgoing spot below.
                        coord = new FloorIntVector2(1, 0),
                        height = 3
                    }
                }
            },
            new BuildingStorageConstructionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new()
                    {
                        // Construction storage is on (0,2) with height 10; production-incoming and
                        // production storage below also use (0,2), so this last walkable tile of
                        // the middle column holds three spots.
                        coord = new FloorIntVector2(0, 2),
                        height = 10,
                        slotOffset = 0f
                    }
                }
            },
            new BuildingStorageIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new()
                    {
                        // Incoming goods have two spots of height 2: (-1,0) on the walkable front
                        // row and (-1,1) on the non-passable tile behind it.
                        coord = new FloorIntVector2(-1, 0),
                        height = 2
                    },
                    new()
                    {
                        coord = new FloorIntVector2(-1, 1),
                        height = 2
                    }
                }
            },
            new BuildingStorageOutgoingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new()
                    {
                        // The outgoing spot is on (1,0), the front corner that closes EAST and
                        // SOUTH, with height 2.
                        coord = new FloorIntVector2(1, 0),
                        height = 2
                    }
                }
            },
            new BuildingStorageProductionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new()
                    {
                        // The production-incoming spot is on (0,2), height 1, with no slot offset.
                        coord = new FloorIntVector2(0, 2),
                        height = 1,
                        slotOffset = 0f
                    }
                }
            },
            new BuildingStorageProductionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new()
                    {
                        // The production storage spot uses the same (0,2), height 1 and zero slot
                        // offset as the production-incoming spot above.
                        coord = new FloorIntVector2(0, 2),
                        height = 1,
                        slotOffset = 0f
                    }
                }
            }
        },
            unitPositions = new List<UnitPositionInfo>
        {
            new()
            {
                // The DEFAULT_WORKER's home and work offsets are the same tile, (0,1), both with
                // zero sub-offset. The two UTILITY units are isInitial, have no work offset, and
                // share (0,0); only their sub-offsets, (0.3,0.2) and (0.2,-0.3), separate them.
                unitTypeId = UnitID.DEFAULT_WORKER,
                homeLayerOffset = new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(0, 1),
                    subX = 0f,
                    subY = 0f
                },
                workLayerOffset = new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(0, 1),
                    subX = 0f,
                    subY = 0f
                }
            },
            new UnitPositionInfo
            {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(0, 0),
                    subX = 0.3f,
                    subY = 0.2f
                }
            },
            new UnitPositionInfo
            {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(0, 0),
                    subX = 0.2f,
                    subY = -0.3f
                }
            }
        },
            constructionSiteIdleLoc = new FloorIntVector2SubLocation
            {
                coord = new FloorIntVector2(0, 1),
                subX = 0f,
                subY = 0f
            },
            constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
        {
            new()
            {
                // The idle spot during construction is the centre of (0,1), and both worker
                // sub-locations are on the same tile at (-0.2,0) and (0.1,0.1), so idle and
                // working builders share that middle-column tile and are kept apart only by
                // sub-offsets.
                coord = new FloorIntVector2(0, 1),
                subX = -0.2f,
                subY = 0f
            },
            new FloorIntVector2SubLocation
            {
                coord = new FloorIntVector2(0, 1),
                subX = 0.1f,
                subY = 0.1f
            }
        }
        });
    }
}
