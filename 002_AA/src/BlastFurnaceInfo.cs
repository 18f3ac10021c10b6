using System.Collections.Generic;
using UnityEngine;

public class BlastFurnaceInfo : BuildingInfo
{
    /// <summary>
    /// Runs once at startup like the bakery hook. Unity sets no order between the two, so neither
    /// entry can count on the other already being in the list.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        List<BuildingInfo> buildingInfos = Buildings.buildings;
        BuildingInfo blastFurnaceInfo = new BuildingInfo
        {
            typeId = BuildingID.Blast_Furnace,
            category = Building.Category.Item_Production,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset
                    {
                        // Nine cells span x -1 to 1 and y 0 to 2. The west column reaches heights
                        // 20, 20 and 17 against 12 everywhere else. Only (1,0) and (1,1) are
                        // impassable, and they carry the incoming and outgoing slots below. Other
                        // cells exclude individual sides, such as NORTH along the whole top row
                        // and WEST on the west cells.
                        coord = new FloorIntVector2(0, 0), heightOccupation = 12
                    },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(-1, 0), 
                    inaccessibleDirections = new List<FloorIntVector2>() {FloorIntVector2.WEST, FloorIntVector2.SOUTH},
                    heightOccupation = 20
                },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(1, 0), 
                    isPassable = false, 
                    heightOccupation = 12
                },
                new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(0, 1), 
                        inaccessibleDirections = new List<FloorIntVector2>() {FloorIntVector2.WEST},
                        heightOccupation = 12 
                    },
                new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(-1, 1), 
                        inaccessibleDirections= new List<FloorIntVector2>() {FloorIntVector2.WEST}, 
                        heightOccupation = 20
                    },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(1, 1), 
                    isPassable = false, 
                    heightOccupation = 12
                },
                new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(0, 2), 
                        inaccessibleDirections= new List<FloorIntVector2>() {FloorIntVector2.NORTH}, 
                        heightOccupation = 12
                    },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(-1, 2), 
                    inaccessibleDirections= new List<FloorIntVector2>() {FloorIntVector2.NORTH, FloorIntVector2.WEST}, 
                    heightOccupation = 17
                },
                new BuildingBaseOffset {
                    coord = new FloorIntVector2(1, 2),
                    inaccessibleDirections= new List<FloorIntVector2>() {FloorIntVector2.NORTH, FloorIntVector2.EAST},
                    heightOccupation = 12 
                }
            },
            ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>()
            {
                {Age.I, new List<EntityDataComponentInfo>()
                    { 
                        new BuildingConstructionDataInfo
                        {
                            // 120 is a quarter of the bakery's 480 in the same unit.
                            time = 120.00f,
                            costs = new List<Cost>()
                            {
                                new Cost
                                {
                                    // The furnace costs only PLANKS and STONE, 10 of each, 20
                                    // items against the bakery's 30. It needs no IRON, so a
                                    // furnace can be built before any iron exists, whereas a
                                    // bakery needs 5 IRON.
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.PLANKS,
                                    quantity = 10
                                },
                                new Cost
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.STONE,
                                    quantity = 10
                                }
                            },
                            requirements = new List<Requirement>()
                            {
                                new Requirement
                                {
                                    // A single Tech_Researched requirement, where the bakery lists
                                    // two.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 50
                                }
                            }
                        },
                        new BuildingProductionDataInfo
                        {
                            processTime = 14,
                            displayProcessTime = 15f,
                            itemStackGroupsProduced = new List<ItemStackGroup>()
                            {
                                new ItemStackGroup
                                {
                                    // processTime is 14 while displayProcessTime is 15f. They are
                                    // separate fields, so changing one leaves the other as it is.
                                    // No additionalTime is set here, unlike the bakery's 5.
                                    stacks = new List<ItemStack>()
                                    {
                                        new ItemStack
                                        {
                                            itemTypeId = ItemID.IRON,
                                            quantity = 1
                                        }
                                    }
                                }
                            },
                            itemRequirements = new List<BuildingProductionRequirement>()
                            {
                                new BuildingProductionRequirement
                                {
                                    // One IRON_ORE yields one IRON per cycle. For example, 5 ore
                                    // across five cycles covers the 5 IRON a bakery's construction
                                    // costs.
                                    itemTypeId = ItemID.IRON_ORE,
                                    amount = 1
                                }
                            }
                        },
                        new BuildingFuelConsumptionDataInfo
                        {
                            fuelRequirements = new List<BuildingFuelConsumptionRequirement>()
                            {
                                new BuildingFuelConsumptionRequirement
                                {
                                    // Burns FUEL-category items at 1.0 per day, twice the bakery's
                                    // 0.5.
                                    itemCategory =  Item.Category.FUEL,
                                    usageRatePerDay = 1.0f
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
                    // Construction material arrives at (-1,0) with height 3 and is then held at
                    // (-1,1) with height 10.
                    storageOffsets = new List<StorageOffset>()
                    {
                        new StorageOffset
                        {
                            coord = new FloorIntVector2(-1, 0), 
                            height = 3
                        }
                    }
                },
                new BuildingStorageConstructionDataInfo
                {
                    storageOffsets = new List<StorageOffset>()
                    {
                        new StorageOffset
                        {
                            // (-1,1) also carries the production incoming slot defined below, so
                            // one cell holds both the construction slot and the production
                            // incoming slot.
                            coord = new FloorIntVector2(-1, 1), 
                            height = 10
                        },
                    }
                },
                new BuildingStorageIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>()
                    {
                        new StorageOffset
                        {
                            // The incoming slot at (1,0), height 3, and the outgoing slot at
                            // (1,1), height 2, sit on the two impassable east cells.
                            coord = new FloorIntVector2(1, 0), 
                            height = 3
                        }
                    }
                },
                new BuildingStorageOutgoingDataInfo
                {
                    storageOffsets = new List<StorageOffset>()
                    {
                        new StorageOffset
                        {
                            coord = new FloorIntVector2(1, 1), 
                            height = 2
                        }
                    }
                },
                new BuildingStorageProductionIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>()
                    {
                        new StorageOffset
                        {
                            coord = new FloorIntVector2(-1, 1),
                            height = 3,
                            slotOffset = 0.0f
                        }
                    },
                },
                new BuildingStorageProductionDataInfo
                {
                    storageOffsets = new List<StorageOffset>()
                    {
                        new StorageOffset
                        {
                            // The production slot at (0,2), height 1, is on the same cell where
                            // the blacksmith works and where the first construction worker stands.
                            coord = new FloorIntVector2(0, 2),
                            height = 1,
                            slotOffset = 0.0f
                        }
                    }
                }
            },
            unitPositions = new List<UnitPositionInfo>()
            {
                new UnitPositionInfo
                {
                    // The blacksmith's home is (1,2) offset by (-0.2,-0.1). The work spot at (0,2)
                    // is the only position in either building that sets rotationY, here 80f. Two
                    // initial UTILITY units share home cell (0,0), one at its centre and one at
                    // (-0.3,0.2).
                    unitTypeId = UnitID.BLACKSMITH,
                    homeLayerOffset = new FloorIntVector2SubLocation
                        {coord = new FloorIntVector2(1, 2), subX = -0.2f, subY = -0.1f},
                    workLayerOffset = new FloorIntVector2SubLocation
                        {coord = new FloorIntVector2(0, 2), subX = 0.0f, subY = -0.2f, rotationY = 80f}
                },
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                        {coord = new FloorIntVector2(0, 0), subX = 0.0f, subY = 0.0f}
                },
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                        {coord = new FloorIntVector2(0, 0), subX = -0.3f, subY = 0.2f}
                }
            },
            constructionSiteIdleLoc = new FloorIntVector2SubLocation
                {coord = new FloorIntVector2(0, 1), subX = 0.0f, subY = 0.4f},
            constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>()
            {
                new FloorIntVector2SubLocation
                    {coord = new FloorIntVector2(0, 2), subX = -0.3f, subY = 0.1f},
                new FloorIntVector2SubLocation
                    {coord = new FloorIntVector2(0, 1), subX = -0.4f, subY = -0.2f}
            }
        };
        // As with the bakery, the record is complete before it enters the shared list.
        buildingInfos.Add(blastFurnaceInfo);
    }   
}
