/*
 * Registers the fletcher's static definition at startup by adding one BuildingInfo to the shared
 * Buildings.buildings list. The entry sets a 3-by-2 tile footprint, age A0 construction and
 * production data, storage tiles for each stage of material flow, and three unit slots. Every
 * position is an offset from the building's (0,0) tile, and the code keeps no state beyond that
 * list entry.
 */
using System.Collections.Generic;
using UnityEngine;
 
/// <summary>
/// Holds only the static registration method; the entry added to the list is a plain BuildingInfo,
/// not an instance of this class.
/// </summary>
public class FletcherInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this parameterless static method on its own once the runtime loads, so nothing
    /// in the game needs to call it.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        // Every call appends a new entry to the list, and the method does not check whether a
        // Fletcher entry already exists.
        Buildings.buildings.Add(new BuildingInfo
        {
            typeId = BuildingID.Fletcher,
            category = Building.Category.Military,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new()
                {
                    // The footprint covers x from -1 to 1 and y from 0 to 1, and every tile
                    // occupies height 12. This centre tile lists no blocked directions, while each
                    // other tile blocks the outer sides it sits on. That leaves the south side of
                    // (0,0) as the only outer edge that stays open.
                    coord = new FloorIntVector2(0, 0),
                    heightOccupation = 12
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 0),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.SOUTH, FloorIntVector2.WEST
                    }
                },
                new()
                {
                    coord = new FloorIntVector2(1, 0),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.SOUTH, FloorIntVector2.EAST
                    }
                },
                new()
                {
                    coord = new FloorIntVector2(0, 1),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH
                    }
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 1),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH, FloorIntVector2.WEST
                    }
                },
                new()
                {
                    coord = new FloorIntVector2(1, 1),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH, FloorIntVector2.EAST
                    }
                }
            },

            ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
            {
                {
                    Age.A0, new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // These values apply only under Age.A0, because they sit in
                            // ageComponentsDict rather than in the age-independent componentInfos
                            // list.
                            time = 30,
                            costs = new List<Cost>
                            {
                                new()
                                {
                                    // Building it costs 4 PLANKS and 4 STONE in total.
                                    type=Cost.Type.ITEM,
                                    itemTypeId = ItemID.PLANKS,
                                    quantity =4
                                },
                                new()
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.STONE,
                                    quantity =4
                                }
                            },
                            requirements = new List<Requirement>
                            {
                                new()
                                {
                                    // The two Tech_Researched requirements name their techs by raw
                                    // ids 50 and 20 rather than by named constants.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 50
                                },
                                new()
                                {
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 20
                                }
                            }
                        },
                        new BuildingProductionDataInfo
                        {
                            processTime = 7.5f,
                            itemStackGroupsProduced = new List<ItemStackGroup>
                            {
                                new()
                                {
                                    // Each produced group holds a list of stacks; here there is
                                    // one group with one stack.
                                    stacks = new List<ItemStack>
                                    {
                                        new()
                                        {
                                            // One production cycle of processTime 7.5 makes 1
                                            // ARROWS.
                                            itemTypeId = ItemID.ARROWS,
                                            quantity = 1
                                        }
                                    }
                                }
                            },
                            itemRequirements = new List<BuildingProductionRequirement>
                            {
                                new BuildingProductionRequirement
                                {
                                    // Each cycle uses 1 LOGS, so 10 logs make 10 arrows over 10
                                    // cycles.
                                    itemTypeId = ItemID.LOGS,
                                    amount = 1
                                }
                            }
                        }
                    }
                }
            },
            componentInfos = new List<EntityDataComponentInfo>()
            {
                new BuildingStorageConstructionIncomingDataInfo
                {
                    // Each storage component places its storage on a footprint tile with a height
                    // value. Some tiles are shared: (-1,1) holds both this storage and outgoing
                    // storage, and (0,1) holds both production storages.
                    storageOffsets = new List<StorageOffset>
                    {
                        new()
                        {
                            // Incoming construction materials are stored on the back-left tile
                            // with height 3.
                            coord = new FloorIntVector2(-1, 1), height = 3
                        }
                    }
                },
                new BuildingStorageConstructionDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new()
                        {
                            // Construction storage takes the largest height here, 10, on the
                            // back-right tile.
                            coord = new FloorIntVector2(1, 1), height = 10
                        }
                    }
                },
                new BuildingStorageIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new()
                        {
                            // Incoming goods for normal operation go on the front-right tile,
                            // which blocks its south and east sides.
                            coord = new FloorIntVector2(1, 0), height = 2
                        }
                    }
                },
                new BuildingStorageOutgoingDataInfo
                {
                    storageOffsets = new()
                    {
                        new()
                        {
                            // Outgoing storage uses the same tile as incoming construction
                            // storage, (-1,1), but with height 2 instead of 3.
                            coord = new FloorIntVector2(-1, 1), height = 2
                        }
                    }
                },
                new BuildingStorageProductionIncomingDataInfo
                {
                    storageOffsets = new()
                    {
                        new()
                        {
                            // Production input uses tile (0,1), the same tile as the worker's work
                            // position below.
                            coord = new FloorIntVector2(0, 1), height = 1
                        }
                    }
                },
                new BuildingStorageProductionDataInfo
                {
                    storageOffsets = new()
                    {
                        new()
                        {
                            // Production storage sits on the same tile and height as production
                            // input.
                            coord = new FloorIntVector2(0, 1), height = 1
                        }
                    }
                }
            },
            unitPositions = new List<UnitPositionInfo>
            {
                new()
                {
                    // The worker's home is at (1,1) and its work spot is at (0,1). This entry does
                    // not set isInitial, unlike the two UTILITY entries. The UTILITY entries set
                    // only a home offset, both on tile (0,0). Their sub-offsets, subX -0.25 versus
                    // subX 0.25 with subY -0.1, place them at different points on that tile.
                    unitTypeId = UnitID.DEFAULT_WORKER,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(1, 1)
                    },
                    workLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 1)
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = -0.25f
                    }
                },
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0.25f,
                        subY = -0.1f
                    }
                }
            }
        });
    }
}
