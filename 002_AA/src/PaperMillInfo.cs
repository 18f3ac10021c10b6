/*
 * Registers a paper mill when the game starts. The mill is a 6×4 footprint that needs research 51,
 * costs bricks, planks and iron, and turns 3 logs and 2 water into 2 paper per cycle. A static
 * startup hook builds one BuildingInfo in this order: footprint cells with heights and blocked
 * sides, then age-0 construction and production components, then six storage roles, then one
 * worker and three utility places. The finished entry is appended to the shared
 * Buildings.buildings list. Its layout mirrors the orchard registration, but it has more cells and
 * storage roles and no structure allowance.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Declares no members apart from the startup hook, and the registered entry is a plain
/// BuildingInfo, not an instance of this class.
/// </summary>
public class PaperMillInfo : BuildingInfo {

    /// <summary>
    /// Unity calls this once per play session, after the first scene loads. Its order against the
    /// orchard hook is not fixed, so neither registration may assume the other has run.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
        // Only appends to the shared list, and reads nothing from it.
        var list = Buildings.buildings;
        
        // typeId and category go in the initializer, and every other field is assigned afterwards
        // on the same object.
        var info = new BuildingInfo {
            typeId = BuildingID.Paper_Mill,
            category = Building.Category.Item_Production,
        };
        
        // The footprint has 24 cells, x from -2 to 3 and y from 0 to 3. Columns 0 and 1 form a low
        // strip of height 12, except for (0,2), which is height 1. The side columns -2, -1, 2 and
        // 3 rise to 26 and then reach 30 in the back row. The outer edges carry blocked sides:
        // SOUTH on row 0, NORTH on row 3, WEST on x=-2 and EAST on x=3. The corner cells block two
        // sides.
        info.baseOffsets = new List<BuildingBaseOffset> {
            new BuildingBaseOffset {
                // The origin cell is passable and has no blocked sides. Storage and unit offsets
                // below are measured from it.
                coord = new FloorIntVector2(0, 0),
                heightOccupation = 12
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-1, 0),
                heightOccupation = 12,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.SOUTH
                },
                isPassable = false
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-2, 0),
                heightOccupation = 12,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.SOUTH,
                    FloorIntVector2.WEST
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(1, 0),
                heightOccupation = 12,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.SOUTH
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(2, 0),
                heightOccupation = 12,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.SOUTH
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(3, 0),
                heightOccupation = 12,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.SOUTH,
                    FloorIntVector2.EAST
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(0, 1),
                heightOccupation = 12,
                isPassable = false
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-1, 1),
                heightOccupation = 26
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-2, 1),
                heightOccupation = 26,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.WEST
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(1, 1),
                heightOccupation = 12
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(2, 1),
                heightOccupation = 26
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(3, 1),
                heightOccupation = 26,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.EAST
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(0, 2),
                heightOccupation = 1,
                isPassable = false
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-1, 2),
                heightOccupation = 26
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-2, 2),
                heightOccupation = 26,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.WEST
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(1, 2),
                heightOccupation = 12
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(2, 2),
                heightOccupation = 26
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(3, 2),
                heightOccupation = 26,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.EAST
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(0, 3),
                heightOccupation = 12,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.NORTH
                },
                isPassable = false
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-1, 3),
                heightOccupation = 30,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.NORTH
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-2, 3),
                heightOccupation = 30,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.NORTH,
                    FloorIntVector2.WEST
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(1, 3),
                heightOccupation = 12,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.NORTH
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(2, 3),
                heightOccupation = 30,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.NORTH
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(3, 3),
                heightOccupation = 30,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.NORTH,
                    FloorIntVector2.EAST
                }
            },
        };

        info.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>> {
            [0] = new List<EntityDataComponentInfo> {
                new BuildingConstructionDataInfo {
                    // Construction takes 180 time units, three times the orchard's 60, and costs
                    // 20 bricks, 10 planks and 10 iron.
                    time = 180,
                    costs = new List<Cost> {
                        new Cost {
                            type = Cost.Type.ITEM,
                            itemTypeId = ItemID.BRICKS,
                            quantity = 20
                        },
                        new Cost {
                            type = Cost.Type.ITEM,
                            itemTypeId = ItemID.PLANKS,
                            quantity = 10
                        },
                        new Cost {
                            type = Cost.Type.ITEM,
                            itemTypeId = ItemID.IRON,
                            quantity = 10
                        },
                    },
                    requirements = new List<Requirement> {
                        new Requirement {
                            // Building is gated on the research with id 51, which is a different
                            // id from the orchard's 50.
                            type = Requirement.Type.Tech_Researched,
                            targetId = 51
                        },
                    },
                },
                new BuildingProductionDataInfo {
                    processTime = 12.5f,
                    displayProcessTime = 15,
                    itemStackGroupsProduced = new List<ItemStackGroup> {
                        new ItemStackGroup {
                            // Each cycle yields one group with one stack of 2 paper. processTime
                            // is 12.5 and displayProcessTime is 15.
                            stacks = new List<ItemStack> {
                                new ItemStack {
                                    itemTypeId = ItemID.PAPER,
                                    quantity = 2
                                }
                            }
                        }
                    },
                    itemRequirements = new List<BuildingProductionRequirement> {
                        new BuildingProductionRequirement {
                            // Each cycle consumes 3 logs and 2 water. Per sheet that is 1.5 logs
                            // and 1 water, so two cycles turn 6 logs and 4 water into 4 paper.
                            itemTypeId = ItemID.LOGS,
                            amount = 3,
                        },
                        new BuildingProductionRequirement {
                            itemTypeId = ItemID.WATER,
                            amount = 2,
                        }
                    }
                },
            },
        };

        // Six storage roles each get one spot, given as a footprint cell plus a height.
        info.componentInfos = new List<EntityDataComponentInfo> {
            new BuildingStorageConstructionIncomingDataInfo {
                storageOffsets = new List<StorageOffset> {
                    new StorageOffset {
                        // Incoming construction goods use (1,0) at height 3. The outgoing spot
                        // further down uses the same cell at the same height.
                        coord = new FloorIntVector2(1, 0),
                        height = 3,
                    }
                }
            },
            new BuildingStorageConstructionDataInfo {
                storageOffsets = new List<StorageOffset> {
                    new StorageOffset {
                        // Construction storage is on (0,1), which is impassable, at height 10.
                        coord = new FloorIntVector2(0, 1),
                        height = 10,
                    }
                }
            },
            new BuildingStorageIncomingDataInfo {
                storageOffsets = new List<StorageOffset> {
                    new StorageOffset {
                        // Incoming goods go to (-1,0), an impassable cell in the front row whose
                        // south side is blocked.
                        coord = new FloorIntVector2(-1, 0),
                        height = 3,
                    }
                }
            },
            new BuildingStorageOutgoingDataInfo {
                storageOffsets = new List<StorageOffset> {
                    new StorageOffset {
                        // Outgoing goods share cell (1,0) and height 3 with the incoming
                        // construction spot above.
                        coord = new FloorIntVector2(1, 0),
                        height = 3,
                    }
                }
            },
            new BuildingStorageProductionIncomingDataInfo {
                storageOffsets = new List<StorageOffset> {
                    new StorageOffset {
                        // Production inputs also sit on (0,1) at height 3, the same cell as
                        // construction storage but lower.
                        coord = new FloorIntVector2(0, 1),
                        height = 3,
                    }
                }
            },
            new BuildingStorageProductionDataInfo {
                storageOffsets = new List<StorageOffset> {
                    new StorageOffset {
                        // Production storage is on (1,1), the cell where the worker's home and
                        // work places also lie.
                        coord = new FloorIntVector2(1, 1),
                        height = 2,
                    }
                }
            },
        };

        // Unit places are given as a cell plus a sub-cell x/y.
        info.unitPositions = new List<UnitPositionInfo> {
            new UnitPositionInfo {
                // Only this worker has a separate work offset. Home is at (0.3, -0.2) and work at
                // (0.0, 0.1), both on cell (1,1).
                unitTypeId = UnitID.DEFAULT_WORKER,
                homeLayerOffset = new FloorIntVector2SubLocation {
                    coord = new FloorIntVector2(1, 1),
                    subX = 0.3f,
                    subY = -0.2f
                },
                workLayerOffset = new FloorIntVector2SubLocation {
                    coord = new FloorIntVector2(1, 1),
                    subX = 0.0f,
                    subY = 0.1f
                }
            },
            new UnitPositionInfo {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new FloorIntVector2SubLocation {
                    coord = new FloorIntVector2(0, 0),
                    subX = -0.2f,
                    subY = 0.0f
                }
            },
            new UnitPositionInfo {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new FloorIntVector2SubLocation {
                    coord = new FloorIntVector2(0, 0),
                    subX = 0.2f,
                    subY = 0.0f
                }
            },
            new UnitPositionInfo {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new FloorIntVector2SubLocation {
                    coord = new FloorIntVector2(0, 0),
                    subX = 0.1f,
                    subY = 0.3f
                }
            },
        };

        // The entry is appended last, after all fields are filled.
        list.Add(info);
    }
}
