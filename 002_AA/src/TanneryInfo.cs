/*
 * Registers the tannery, a 3 by 3 production building, in the shared Buildings.buildings list from
 * a Unity startup hook. The hook fills one BuildingInfo with a footprint, construction data keyed
 * by age and a recipe that turns 1 hide and 1 salt into 1 leather. It also sets storage slots, one
 * worker and two utility units, and the spots where builders wait and work on the construction
 * site. Unlike the storehouses, the production data sits in ageComponentsDict next to the
 * construction data, while componentInfos holds only storage.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only the startup hook; the definition it registers is a plain BuildingInfo.
/// </summary>
public class TanneryInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this static, parameterless method once at runtime load, and nothing in this code
    /// calls it.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        // The same shared list the storehouse hooks append to.
        List<BuildingInfo> buildingInfos = Buildings.buildings;

        // The category is Item_Production rather than Storage.
        BuildingInfo buildingInfo = new BuildingInfo
        {
            typeId = BuildingID.Tannery,
            category = Building.Category.Item_Production
        };
        {
            // The footprint is 3 by 3: x runs -1..1 and y runs 0..2, each tile with
            // heightOccupation 12. Only (0, 0), (0, 1) and (1, 1) leave isPassable unset. They
            // form an L from (0, 0) north to (0, 1) and then east to (1, 1), which is the worker's
            // work tile. No tile sets any blocked direction.
            buildingInfo.baseOffsets = new List<BuildingBaseOffset>
            {
                new()
                {
                    coord = new FloorIntVector2(-1, 0),
                    isPassable = false,
                    heightOccupation = 12
                },
                new()
                {
                    coord = new FloorIntVector2(0, 0),
                    heightOccupation = 12
                },
                new()
                {
                    coord = new FloorIntVector2(1, 0),
                    isPassable = false,
                    heightOccupation = 12
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 1),
                    isPassable = false,
                    heightOccupation = 12
                },
                new()
                {
                    coord = new FloorIntVector2(0, 1),
                    heightOccupation = 12
                },
                new()
                {
                    coord = new FloorIntVector2(1, 1),
                    heightOccupation = 12
                },
                new()
                {
                    coord = new FloorIntVector2(-1, 2),
                    isPassable = false,
                    heightOccupation = 12
                },
                new()
                {
                    coord = new FloorIntVector2(0, 2),
                    isPassable = false,
                    heightOccupation = 12
                },
                new()
                {
                    coord = new FloorIntVector2(1, 2),
                    isPassable = false,
                    heightOccupation = 12
                }
            };
            // The (Age) 0 key holds both the construction data and the production data, so the
            // recipe is looked up by age just like the cost.
            buildingInfo.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
            {
                {
                    (Age) 0, new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // time = 120f is double the large storehouse's 60f and eight times the
                            // small storehouse's 15f.
                            time = 120f,
                            costs = new List<Cost>
                            {
                                new()
                                {
                                    // The cost is 10 each of planks, stone and bricks, 30 items in
                                    // total across three item types.
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.PLANKS,
                                    quantity = 10
                                },
                                new()
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.STONE,
                                    quantity = 10
                                },
                                new()
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.BRICKS,
                                    quantity = 10
                                }
                            },
                            requirements = new List<Requirement>
                            {
                                new()
                                {
                                    // The same research target id, 51, as the large storehouse.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 51
                                }
                            }
                        },
                        new BuildingProductionDataInfo
                        {
                            processTime = 13.5f,
                            displayProcessTime = 15f,
                            itemStackGroupsProduced = new List<ItemStackGroup>
                            {
                                new()
                                {
                                    // There is a single output group, with its id cast from 0.
                                    // processTime is 13.5f while displayProcessTime is 15f, a gap
                                    // of 1.5f between the two values.
                                    id = 0,
                                    stacks = new List<ItemStack>
                                    {
                                        new()
                                        {
                                            // Each cycle's output is 1 leather.
                                            itemTypeId = ItemID.LEATHER,
                                            quantity = 1
                                        }
                                    }
                                }
                            },
                            itemRequirements = new List<BuildingProductionRequirement>
                            {
                                new()
                                {
                                    // The recipe lists two inputs at amount 1 each, hide and salt,
                                    // against one leather out.
                                    itemTypeId = ItemID.HIDE,
                                    amount = 1
                                },
                                new()
                                {
                                    itemTypeId = ItemID.SALT,
                                    amount = 1
                                }
                            }
                        }
                    }
                }
            };
            // Storage only, six component kinds over four tiles. Tile (1, 0) carries
            // construction-incoming (height 3) and outgoing (height 2). Tile (-1, 0) carries
            // incoming (height 3). Tile (0, 1) carries construction stock (height 10). Tile (1, 2)
            // carries both production-incoming and production (height 1 each).
            buildingInfo.componentInfos = new List<EntityDataComponentInfo>
            {
                new BuildingStorageConstructionIncomingDataInfo
                {
                    // This slot shares tile (1, 0) with the outgoing slot further down.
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
                            // Construction stock height 10 is half the storehouses' 20.
                            coord = new FloorIntVector2(0, 1),
                            height = 10
                        }
                    }
                },
                new BuildingStorageIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new()
                        {
                            // The incoming slot sits on (-1, 0), a tile the footprint marks
                            // impassable.
                            coord = new FloorIntVector2(-1, 0),
                            height = 3
                        }
                    }
                },
                new BuildingStorageOutgoingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new()
                        {
                            // The outgoing slot, height 2, on the same tile as the
                            // construction-incoming slot.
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
                            // Production-incoming and production both use (1, 2) with height 1.
                            coord = new FloorIntVector2(1, 2),
                            height = 1
                        }
                    }
                },
                new BuildingStorageProductionDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new()
                        {
                            coord = new FloorIntVector2(1, 2),
                            height = 1
                        }
                    }
                }
            };
            // One DEFAULT_WORKER, without isInitial, lives on (0, 1) and works on (1, 1), both
            // tiles of the passable L. Two initial utility units share (0, 0).
            buildingInfo.unitPositions = new List<UnitPositionInfo>
            {
                new()
                {
                    // Only this entry sets a workLayerOffset. Its home and work tiles differ,
                    // while the utility units have a home spot only.
                    unitTypeId = UnitID.DEFAULT_WORKER,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 1),
                        subX = -0.1f,
                        subY = 0.1f
                    },
                    workLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(1, 1),
                        subX = 0f,
                        subY = 0.4f
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0.2f,
                        subY = 0f
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0f,
                        subY = -0.3f
                    }
                }
            };
            // On the construction site, builders idle at the centre of (0, 1).
            buildingInfo.constructionSiteIdleLoc = new FloorIntVector2SubLocation
            {
                coord = new FloorIntVector2(0, 1),
                subX = 0f,
                subY = 0f
            };
            // The one working sub-location is also on (0, 1), 0.2 up in y from the idle spot, so
            // idle and working builders stand apart.
            buildingInfo.constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
            {
                new()
                {
                    coord = new FloorIntVector2(0, 1),
                    subX = 0f,
                    subY = 0.2f
                }
            };
        };
        // Appended to the same shared list as the storehouses.
        buildingInfos.Add(buildingInfo);
    }
}
