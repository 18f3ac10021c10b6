/*
 * Builds one sheep-farm BuildingInfo when Unity loads the runtime and appends it to the list read
 * from Buildings.buildings. The object is filled in stages. The footprint is set in the
 * initializer. The age-keyed construction, production and field data come next, then the storage
 * spots and unit positions. The single Add at the end runs only after all of these are set, so the
 * list never holds a partly built definition. The footprint is a 3×3 block of occupied tiles plus
 * one unoccupied tile to its north where a Sheep_Field structure is created. The production data
 * ties meat output to sheep and to that field.
 */
using System.Collections.Generic;
using UnityEngine;

public class SheepFarmInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this static method on its own at startup, after the first scene loads, because
    /// the attribute uses its default load type. No scene object or caller is needed.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        // infos is the list the finished definition is appended to. The method only adds to it and
        // never looks for an existing entry with the same typeId, so running it again would add a
        // second one.
        var infos = Buildings.buildings;
        // A plain BuildingInfo is created here, not a SheepFarmInfo, so the class only carries the
        // load hook.
        var building = new BuildingInfo
        {
            typeId = BuildingID.Sheep_Farm,
            category = Building.Category.Food_Production1,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset
                {
                    // Tiles with x from -1 to 1 and y from 0 to 2 form the nine-tile body, each
                    // with heightOccupation 12. Only (-1,0) and (-1,2) set isPassable to false.
                    // The east and west columns list their outer side, and some other sides, in
                    // inaccessibleDirections. The centre tile (0,2) adjusts its NORTH side.
                    coord = new FloorIntVector2(0, 0),
                    heightOccupation = 12
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 1),
                    heightOccupation = 12
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 2),
                    heightOccupation = 12,
                    sidesToAdjust = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH
                    }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 0),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST,
                        FloorIntVector2.SOUTH,
                        FloorIntVector2.NORTH
                    }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 1),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST,
                        FloorIntVector2.NORTH,
                        FloorIntVector2.SOUTH
                    }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(1, 2),
                    heightOccupation = 12,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST,
                        FloorIntVector2.NORTH,
                    }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 0),
                    heightOccupation = 12,
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.WEST,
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
                    }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 2),
                    heightOccupation = 12,
                    isPassable = false,
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.WEST,
                        FloorIntVector2.NORTH
                    }
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 3),
                    isOccupy = false,
                    isBypassVerify = true,
                    structureToCreate = StructureID.Sheep_Field,
                    autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
                    requirements = new List<Requirement>
                    {
                        new Requirement
                        {
                            // This requirement belongs to the (0,3) tile. That tile sets isOccupy
                            // false and isBypassVerify true, creates Sheep_Field and uses no
                            // auto-adjust. It passes only when its terrain category id is in the
                            // set holding 0 and 4. The HashSet makes this a membership test.
                            type = Requirement.Type.IsTerrainCategory,
                            matchIdHash = new HashSet<int>
                            {
                                0,
                                4
                            }
                        }
                    }
                }
            }
        };
        // Construction, production and field data sit under age key 0 and are assigned after the
        // initializer. Storage and units, which have no age key, go into componentInfos and
        // unitPositions below.
        building.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>()
        {
            {
                0, new List<EntityDataComponentInfo>
                {
                    new BuildingConstructionDataInfo
                    {
                        // Construction has time 15 and one cost entry, so the whole price is 2
                        // LOGS.
                        time = 15f,
                        costs = new List<Cost>
                        {
                            new Cost
                            {
                                type = Cost.Type.ITEM,
                                itemTypeId = ItemID.LOGS,
                                quantity = 2
                            }
                        }
                    },
                    new BuildingProductionDataInfo
                    {
                        processTime = 37.5f,
                        minProcessTime = 7.5f,
                        itemStackGroupsProduced = new List<ItemStackGroup>()
                        {
                            new ItemStackGroup
                            {
                                // Production uses processTime 37.5 and minProcessTime 7.5, which
                                // is one fifth of it. Each cycle produces stack group id 0, and
                                // defaultProductionBalance starts at 0.
                                id = 0,
                                stacks = new List<ItemStack>
                                {
                                    new ItemStack
                                    {
                                        // The only stack yields 1 MEAT per cycle, the same item
                                        // the MEAT-restricted outgoing spot accepts.
                                        itemTypeId = ItemID.MEAT,
                                        quantity = 1
                                    }
                                }
                            }
                        },
                        defaultProductionBalance = 0,
                        itemRequirements = new List<BuildingProductionRequirement>
                        {
                            new BuildingProductionRequirement
                            {
                                // The single production requirement names the animal type SHEEP
                                // and sets no item or quantity.
                                animalTypeId = AnimalID.SHEEP
                            }
                        }
                    },
                    new BuildingStructuresDataInfo
                    {
                        structureAllowances = new List<BuildingStructureAllowanceDataInfo>
                        {
                            new BuildingStructureAllowanceDataInfo
                            {
                                // The field allowance gives Sheep_Field an amount of 50, a
                                // minAmount of 20 and reductionInProcessTime 1, with
                                // doesRequiresContinuous true. Its baseCoord (0,3) matches the
                                // footprint tile that creates Sheep_Field. Moving one without the
                                // other leaves them naming different tiles.
                                structureTypeId = StructureID.Sheep_Field,
                                amount = 50,
                                minAmount = 20,
                                reductionInProcessTime = 1f,
                                baseCoord = new FloorIntVector2(0, 3),
                                doesRequiresContinuous = true
                            }
                        }
                    }
                }
            }
        };
        // componentInfos holds the storage definitions that are not keyed by age. Each is a list
        // of tile offsets with a stack height.
        building.componentInfos = new List<EntityDataComponentInfo>
        {
            new BuildingStorageConstructionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // Construction deliveries go to the west tile (-1,0) with height 3. The
                        // WOOL outgoing spot below uses the same tile.
                        coord = new FloorIntVector2(-1, 0),
                        height = 3
                    }
                }
            },
            new BuildingStorageConstructionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // Construction storage is at (1,0) with height 20. The production storage
                        // below shares this tile.
                        coord = new FloorIntVector2(1, 0),
                        height = 20
                    }
                }
            },
            new BuildingStorageOutgoingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // There are two outgoing spots of height 2, each restricted to one item:
                        // MEAT at (-1,2) and WOOL at (-1,0). Both are the west-column tiles the
                        // footprint marks impassable.
                        coord = new FloorIntVector2(-1, 2),
                        height = 2,
                        restrictedItemTypeId = ItemID.MEAT
                    },
                    new StorageOffset
                    {
                        coord = new FloorIntVector2(-1, 0),
                        height = 2,
                        restrictedItemTypeId = ItemID.WOOL
                    }
                }
            },
            new BuildingStorageProductionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // Production storage holds height 1 on the east tile (1,0).
                        coord = new FloorIntVector2(1, 0),
                        height = 1
                    }
                }
            }
        };
        // There are two unit slots. The DEFAULT_WORKER has separate home and work positions. The
        // UTILITY unit is marked isInitial and has only a home position at (-1,1).
        building.unitPositions = new List<UnitPositionInfo>
        {
            new UnitPositionInfo
            {
                // The worker's home is tile (1,1) shifted -0.2 on x. Its work position is tile
                // (1,0) shifted -0.4 on x and +0.4 on y, so home and work lie in adjacent
                // east-column tiles.
                unitTypeId = UnitID.DEFAULT_WORKER,
                homeLayerOffset = new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(1, 1),
                    subX = -0.2f,
                    subY = 0
                },
                workLayerOffset = new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(1, 0),
                    subX = -0.4f,
                    subY = 0.4f
                }
            },
            new UnitPositionInfo
            {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(-1, 1),
                    subX = 0f,
                    subY = 0f
                }
            },
        };
        // Adding last means the list receives the definition only after every field above has been
        // assigned.
        infos.Add(building);
    }
}
