/*
 * Registers the church's building definition once at startup by adding one fully populated
 * BuildingInfo to the shared Buildings.buildings list. The record sets out a 5-by-4 footprint
 * whose outer edges are closed except for one south-facing gap. It also gives a one-minute
 * construction stage priced in planks and stone behind a tech requirement, and a production recipe
 * that turns ENERGY_L2 into DIVINE_ENERGY. Storage spots, a priest's home and work tiles, two
 * initial utility units and construction-site positions are all offsets from the origin tile
 * (0,0), and each of them falls on a tile listed in baseOffsets. The file keeps no state of its
 * own; its whole effect is the single Add call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class declares no fields or instance members of its own and only hosts the static
/// registration method; the record it registers is a plain BuildingInfo, not a ChurchInfo.
/// </summary>
[Serializable]
public class ChurchInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls methods marked RuntimeInitializeOnLoadMethod by itself once when play starts,
    /// with no caller in game code, and by default after the first scene has loaded; code that
    /// reads Buildings.buildings before then will not find the church.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        // The entry is built entirely with object initializers; maxAmount = 1 is the only count
        // limit set for it, which allows one church at a time.
        Buildings.buildings.Add(new BuildingInfo
        {
            typeId = BuildingID.Church,
            category = Building.Category.Special,
            maxAmount = 1,
            baseOffsets = new List<BuildingBaseOffset>
            { new()
                {
                    // The footprint has twenty tiles, x from -2 to 2 and y from 0 to 3, all with
                    // heightOccupation 12. Along row 0 every tile closes SOUTH except (0,0), so
                    // that tile is the only gap in the outer wall; column -2 closes WEST, column 2
                    // closes EAST and row 3 closes NORTH. Inside, (-1,1) closes EAST and (0,1)
                    // closes WEST, which sets the same wall from both sides. (2,0) and (1,1) are
                    // also isPassable false, and both hold storage spots below.
                    coord = new FloorIntVector2(-2, 0),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.WEST,
                    FloorIntVector2.SOUTH
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 0),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.SOUTH
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 0),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>()
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 0),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.SOUTH
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(2, 0),
                    heightOccupation = 12,
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.NORTH,
                    FloorIntVector2.SOUTH,
                    FloorIntVector2.EAST
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-2, 1),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.WEST
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 1),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.EAST
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 1),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.WEST,
                    FloorIntVector2.NORTH
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 1),
                    heightOccupation = 12,
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.EAST
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(2, 1),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.EAST
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-2, 2),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.WEST
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 2),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>()
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 2),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>()
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 2),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>()
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(2, 2),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.EAST
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-2, 3),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.NORTH,
                    FloorIntVector2.WEST
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 3),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.NORTH
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 3),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.NORTH
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 3),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.NORTH
                }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(2, 3),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                {
                    FloorIntVector2.NORTH,
                    FloorIntVector2.EAST
                }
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
                        // Age.ONE is the only key in ageComponentsDict, so this construction stage
                        // and the production recipe below exist for that age alone; construction
                        // takes 60 time units.
                        time = 60f,
                        costs = new List<Cost>
                        {
                            new()
                            {
                                // Two ITEM costs, 10 PLANKS and 20 STONE, 30 items in all, about
                                // twice the cider press's 6 and 8.
                                type = Cost.Type.ITEM,
                                itemTypeId = ItemID.PLANKS,
                                quantity = 10
                            },
                            new()
                            {
                                type = Cost.Type.ITEM,
                                itemTypeId = ItemID.STONE,
                                quantity = 20
                            }
                        },
                        requirements = new List<Requirement>
                        {
                            new()
                            {
                                // The single requirement is a Tech_Researched check on targetId
                                // 50; the cider press uses the same targetId, so both depend on
                                // the same research.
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
                                // One produced group holding a single stack of 1 DIVINE_ENERGY per
                                // cycle.
                                stacks = new List<ItemStack>
                                {
                                    new()
                                    {
                                        itemTypeId = ItemID.DIVINE_ENERGY,
                                        quantity = 1
                                    }
                                }
                            }
                        },
                        processTime = 10f,
                        itemRequirements = new List<BuildingProductionRequirement>
                        {
                            new()
                            {
                                // Each 10-second cycle takes 2 ENERGY_L2 for 1 DIVINE_ENERGY. For
                                // example, six back-to-back cycles, 60 seconds, use 12 ENERGY_L2
                                // and give 6 DIVINE_ENERGY.
                                itemTypeId = ItemID.ENERGY_L2,
                                amount = 2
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
                // The construction-incoming spot is on (1,1), one of the two non-passable tiles,
                // with height 3; the outgoing spot below shares this tile.
                storageOffsets = new List<StorageOffset>
                {
                    new()
                    {
                        coord = new FloorIntVector2(1, 1),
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
                        // Construction storage sits on (1,2) with height 80; the one construction
                        // worker sub-location is on the same tile.
                        coord = new FloorIntVector2(1, 2),
                        height = 80
                    }
                }
            },
            new BuildingStorageProductionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new()
                    {
                        // Production inputs are stored on (-1,2), which is also the priest's work
                        // tile, so the ENERGY_L2 waiting for a cycle sits where the priest works.
                        coord = new FloorIntVector2(-1, 2),
                        height = 80,
                        slotOffset = 0f
                    }
                }
            },
            new BuildingStorageOutgoingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new()
                    {
                        // The outgoing spot shares (1,1) with construction-incoming storage but is
                        // placed on its own: one shelf slot, shifted -0.38 on the second axis and
                        // raised 0.2, so the two spots on this tile do not sit at the same point.
                        coord = new FloorIntVector2(1, 1),
                        height = 1,
                        shelfItemSlotCount = 1,
                        slotOffset = 0f,
                        centreOffset = new FloorVector2(0f, -0.38f),
                        heightOffset = 0.2f
                    }
                }
            },
            new BuildingStorageIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new()
                    {
                        // General incoming storage uses the corner tile (2,0), which is
                        // non-passable and closed on NORTH, SOUTH and EAST, and gets height 80.
                        coord = new FloorIntVector2(2, 0),
                        height = 80
                    }
                }
            }
        },
            unitPositions = new List<UnitPositionInfo>
        {
            new()
            {
                // The priest lives on (-1,0) at sub-offset (-0.3,-0.1) and works on (-1,2). The
                // two UTILITY units after it are both isInitial, have no work offset, and share
                // home tile (0,0), the entrance; only their sub-offsets, (-0.15,0.2) and
                // (0.3,0.3), keep them apart.
                unitTypeId = UnitID.PRIEST,
                homeLayerOffset = new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(-1, 0),
                    subX = -0.3f,
                    subY = -0.1f
                },
                workLayerOffset = new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(-1, 2),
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
                    subX = -0.15f,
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
                    subX = 0.3f,
                    subY = 0.3f
                }
            }
        },
            constructionSiteIdleLoc = new FloorIntVector2SubLocation
            {
                coord = new FloorIntVector2(0, 0),
                subX = 0f,
                subY = -0.3f
            },
            constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
        {
            new()
            {
                // The idle spot during construction is the entrance tile (0,0), shifted -0.3 on
                // the second axis. The single worker sub-location is on (1,2), beside the
                // construction storage there, and setting isAvailable to false explicitly closes
                // the record.
                coord = new FloorIntVector2(1, 2),
                subX = 0f,
                subY = 0.2f
            }
        },
            isAvailable = false
        });
    }
}
