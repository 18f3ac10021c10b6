/*
 * Defines the large and small storehouses and adds each to the shared Buildings.buildings list
 * when Unity runs the static OnInit hooks at runtime load. Each hook builds one plain BuildingInfo
 * in the same order: type and category, the tile footprint with blocked sides, construction time
 * and cost keyed by age, storage and other components, then entrances and unit home spots. It then
 * appends the result. The classes only host the hooks; neither one creates an instance of itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only the startup hook for the large storehouse; the definition it registers is a separate
/// BuildingInfo object, not this class.
/// </summary>
public class StorehouseLargeInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this static, parameterless method once at runtime load, and nothing in this code
    /// calls it. It must stay static and parameterless for the attribute to pick it up.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        // The local holds a reference to the shared list, so the Add at the end changes
        // Buildings.buildings itself. The storehouse and tannery hooks all append to this same
        // list.
        List<BuildingInfo> buildingInfos = Buildings.buildings;

        // Only typeId and category are set in the initializer. Every other field is assigned
        // afterwards on the same object, before it is added.
        BuildingInfo buildingInfo = new BuildingInfo
        {
            typeId = BuildingID.Storehouse_Large,
            category = Building.Category.Storage
        };
        {
            // The footprint is 3 columns by 5 rows: x runs -1..1 and y runs 0..4, giving 15 tiles,
            // each with heightOccupation 10. The side tiles block their outer face: WEST at x = -1
            // and EAST at x = 1. The y = 0 corners also block SOUTH and the y = 4 corners also
            // block NORTH. The centre-column tiles at x = 0 set neither isPassable nor any blocked
            // direction.
            buildingInfo.baseOffsets = new List<BuildingBaseOffset>
            {
                new()
                {
                    // All coords are offsets from (0, 0), the south end of the centre column. The
                    // entrances, storage slots and unit spots below use the same offsets, so
                    // moving a tile here means checking those lists too.
                    coord = new FloorIntVector2(0, 0),
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 0),
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.SOUTH,
                        FloorIntVector2.WEST
                    },
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(1, 0),
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.SOUTH,
                        FloorIntVector2.EAST
                    },
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(0, 1),
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 1),
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.WEST
                    },
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(1, 1),
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST
                    },
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(0, 2),
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 2),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.WEST
                    },
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(1, 2),
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST
                    },
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(0, 3),
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 3),
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.WEST
                    },
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(1, 3),
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST
                    },
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(0, 4),
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 4),
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH,
                        FloorIntVector2.WEST
                    },
                    heightOccupation = 10
                },
                new()
                {
                    coord = new FloorIntVector2(1, 4),
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH,
                        FloorIntVector2.EAST
                    },
                    heightOccupation = 10
                }
            };
            // Construction data is keyed by age, and only the (Age) 0 key is filled. This
            // definition therefore gives time, cost and requirements for that key alone.
            buildingInfo.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
            {
                {
                    (Age) 0, new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // time = 60f is four times the small storehouse's 15f.
                            time = 60f,
                            costs = new List<Cost>
                            {
                                new()
                                {
                                    // The single cost is 6 bricks, where the small storehouse
                                    // costs logs. The cost and the requirement are separate lists,
                                    // so the research check below stands apart from the item cost.
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.BRICKS,
                                    quantity = 6
                                }
                            },
                            requirements = new List<Requirement>
                            {
                                new()
                                {
                                    // This requires a researched tech with target id 51, the same
                                    // id the tannery requires.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 51
                                }
                            }
                        }
                    }
                }
            };
            // These components are not keyed by age. The last entry is a bot-creation point on
            // tile (1, 2), facing EAST and shifted -0.05 in x, with creationDuration 2f.
            buildingInfo.componentInfos = new List<EntityDataComponentInfo>
            {
                new BuildingStorageConstructionIncomingDataInfo
                {
                    // Tile (1, 0) also holds one of the temporary storage slots below, so it
                    // carries both a construction-incoming slot and a storehouse slot.
                    storageOffsets = new List<StorageOffset>
                    {
                        new()
                        {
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
                            // The construction stock sits on centre tile (0, 1) with height 20,
                            // far above the height 3 of the other slots here.
                            coord = new FloorIntVector2(0, 1),
                            height = 20
                        }
                    }
                },
                new BuildingStorageTemporaryDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new()
                        {
                            // There are eight slots on the side columns at y = 0, 1, 3 and 4. They
                            // skip y = 2, where the utility units live at (-1, 2) and the bot is
                            // created at (1, 2). Each centreOffset moves its slot inward: x is
                            // +0.15 on the west column and -0.15 on the east, and y is +0.15 on
                            // row 0, -0.15 on row 4, and 0 between. For example, (1, 4) gets
                            // (-0.15, -0.15). The slot heights add up to 8 × 3 = 24.
                            coord = new FloorIntVector2(-1, 0),
                            height = 3,
                            slotOffset = 0.2f,
                            centreOffset = new FloorVector2(0.15f, 0.15f)
                        },
                        new()
                        {
                            coord = new FloorIntVector2(-1, 1),
                            height = 3,
                            slotOffset = 0.2f,
                            centreOffset = new FloorVector2(0.15f, 0f)
                        },
                        new()
                        {
                            coord = new FloorIntVector2(-1, 3),
                            height = 3,
                            slotOffset = 0.2f,
                            centreOffset = new FloorVector2(0.15f, 0f)
                        },
                        new()
                        {
                            coord = new FloorIntVector2(-1, 4),
                            height = 3,
                            slotOffset = 0.2f,
                            centreOffset = new FloorVector2(0.15f, -0.15f)
                        },
                        new()
                        {
                            coord = new FloorIntVector2(1, 0),
                            height = 3,
                            slotOffset = 0.2f,
                            centreOffset = new FloorVector2(-0.15f, 0.15f)
                        },
                        new()
                        {
                            coord = new FloorIntVector2(1, 1),
                            height = 3,
                            slotOffset = 0.2f,
                            centreOffset = new FloorVector2(-0.15f, 0f)
                        },
                        new()
                        {
                            coord = new FloorIntVector2(1, 3),
                            height = 3,
                            slotOffset = 0.2f,
                            centreOffset = new FloorVector2(-0.15f, 0f)
                        },
                        new()
                        {
                            coord = new FloorIntVector2(1, 4),
                            height = 3,
                            slotOffset = 0.2f,
                            centreOffset = new FloorVector2(-0.15f, -0.15f)
                        }
                    },
                    isStorehouse = true,
                    isAllowedRules = true,
                    defaultMode = BuildingStorageData.DefaultMode.NOTHING
                },
                new BuildingBotCreationDataInfo
                {
                    creationDuration = 2f,
                    floorCoord = new FloorIntVector2(1, 2),
                    floorRotation = FloorIntVector2.EAST,
                    floorCoordOffset = new FloorVector2(-0.05f, 0f)
                }
            };
            // There are two entrances, one tile beyond each end of the centre column. At (0, -1)
            // the direction (0, 1) points into (0, 0), and at (0, 5) the direction (0, -1) points
            // into (0, 4). This matches the centre lane, which the footprint leaves unblocked at
            // both ends.
            buildingInfo.customEntranceDirections = new List<FloorIntVector2Direction>
            {
                new()
                {
                    // Rows -1 and 5 lie just outside the 0..4 footprint. If the footprint grows or
                    // shrinks, these coords have to move with it.
                    coord = new FloorIntVector2(0, -1),
                    dir = new FloorIntVector2(0, 1)
                },
                new()
                {
                    coord = new FloorIntVector2(0, 5),
                    dir = new FloorIntVector2(0, -1)
                }
            };
            // Six utility units share home tile (-1, 2) and are spread over distinct sub-spots:
            // the four corners at ±0.25, plus (0, 0.25) and (0, -0.25). No two units overlap.
            buildingInfo.unitPositions = new List<UnitPositionInfo>
            {
                new()
                {
                    // Every entry is UnitID.UTILITY with isInitial true. Only the sub-offsets
                    // differ, so a new entry needs a sub-spot not already used on (-1, 2).
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(-1, 2),
                        subX = -0.25f,
                        subY = 0.25f
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(-1, 2),
                        subX = 0.25f,
                        subY = 0.25f
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(-1, 2),
                        subX = 0.25f,
                        subY = -0.25f
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(-1, 2),
                        subX = -0.25f,
                        subY = -0.25f
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(-1, 2),
                        subX = 0f,
                        subY = 0.25f
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(-1, 2),
                        subX = 0f,
                        subY = -0.25f
                    }
                }
            };
        };
        // This flag is set before Add, so it is already in place when the definition enters the
        // list.
        buildingInfo.isAvailable = true;
        // The list keeps insertion order, so this entry's position depends on when Unity runs this
        // hook relative to the others.
        buildingInfos.Add(buildingInfo);
    }
}

/// <summary>
/// Holds only the startup hook for the small storehouse; like the large one, it registers a plain
/// BuildingInfo.
/// </summary>
public class StorehouseSmallInfo : BuildingInfo
{
    /// <summary>
    /// This follows the same hook pattern as the large storehouse, but with a 2 by 2 footprint, no
    /// requirements list, no bot-creation point and no custom entrances.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        // The same shared list the large storehouse and tannery append to.
        List<BuildingInfo> buildingInfos = Buildings.buildings;

        // The same Storage category as the large storehouse; only typeId tells the two apart.
        BuildingInfo buildingInfo = new BuildingInfo
        {
            typeId = BuildingID.Storehouse_Small,
            category = Building.Category.Storage
        };
        {
            // The footprint is 2 by 2: x runs -1..0 and y runs 0..1, with no heightOccupation set.
            // The blocked sides close every outer face but one. EAST is blocked on x = 0, WEST on
            // x = -1, NORTH on y = 1, and on the bottom row only (-1, 0) blocks SOUTH. That leaves
            // the south face of (0, 0) as the only open outer side. The west column is impassable,
            // and the east column sets no isPassable.
            buildingInfo.baseOffsets = new List<BuildingBaseOffset>
            {
                new()
                {
                    // Tile (0, 0) holds both utility units' home spots and the only unblocked
                    // outer face.
                    coord = new FloorIntVector2(0, 0),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST
                    }
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 0),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.SOUTH,
                        FloorIntVector2.WEST
                    },
                    isPassable = false
                },
                new()
                {
                    coord = new FloorIntVector2(0, 1),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH,
                        FloorIntVector2.EAST
                    }
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 1),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH,
                        FloorIntVector2.WEST
                    },
                    isPassable = false
                }
            };
            // Only the (Age) 0 key is filled. There is no requirements list, so no research gate
            // is set for this building.
            buildingInfo.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
            {
                {
                    (Age) 0, new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // time = 15f is a quarter of the large storehouse's 60f.
                            time = 15f,
                            costs = new List<Cost>
                            {
                                new()
                                {
                                    // The single cost is 3 logs, against 6 bricks for the large
                                    // storehouse.
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.LOGS,
                                    quantity = 3
                                }
                            }
                        }
                    }
                }
            };
            // The same three storage component kinds as the large storehouse, in the same order,
            // but without the bot-creation component.
            buildingInfo.componentInfos = new List<EntityDataComponentInfo>
            {
                new BuildingStorageConstructionIncomingDataInfo
                {
                    // Tile (-1, 0) is also one of the two temporary storage tiles, so it carries
                    // both kinds of slot.
                    storageOffsets = new List<StorageOffset>
                    {
                        new()
                        {
                            coord = new FloorIntVector2(-1, 0),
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
                            // The construction stock uses the same coord and height as in the
                            // large storehouse.
                            coord = new FloorIntVector2(0, 1),
                            height = 20
                        }
                    }
                },
                new BuildingStorageTemporaryDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new()
                        {
                            // Two slots on the west column, height 2 and slotOffset 0.15, against
                            // height 3 and slotOffset 0.2 in the large storehouse. The +0.15 x
                            // shift pulls both slots toward x = 0. The y shifts of +0.15 on row 0
                            // and -0.15 on row 1 pull them toward each other. The heights add up
                            // to 4, against 24 in the large storehouse.
                            coord = new FloorIntVector2(-1, 0),
                            height = 2,
                            slotOffset = 0.15f,
                            centreOffset = new FloorVector2(0.15f, 0.15f)
                        },
                        new()
                        {
                            coord = new FloorIntVector2(-1, 1),
                            height = 2,
                            slotOffset = 0.15f,
                            centreOffset = new FloorVector2(0.15f, -0.15f)
                        }
                    },
                    isStorehouse = true,
                    isAllowedRules = true,
                    defaultMode = BuildingStorageData.DefaultMode.NOTHING
                }
            };
            // Two initial utility units share tile (0, 0) at subX 0.15, with subY +0.25 and -0.25,
            // mirrored about the tile's middle.
            buildingInfo.unitPositions = new List<UnitPositionInfo>
            {
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0.15f,
                        subY = 0.25f
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0.15f,
                        subY = -0.25f
                    }
                }
            };
        };
        // Appended to the same shared list as the large storehouse.
        buildingInfos.Add(buildingInfo);
    }
}
