using System.Collections.Generic;
using UnityEngine;

public class BakeryInfo : BuildingInfo
{
    /// <summary>
    /// Unity runs this once at startup but sets no order among RuntimeInitializeOnLoadMethod hooks.
    /// The bakery's index in Buildings.buildings, relative to the blast furnace or any other
    /// building, is therefore not fixed, and only its typeId identifies the entry reliably.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        // This is only a local alias for the static list. The Add at the end changes the shared
        // collection itself, so every registering hook writes into the same list.
        List<BuildingInfo> buildingInfos = Buildings.buildings;

        BuildingInfo bakeryInfo = new BuildingInfo
        {
            typeId = BuildingID.Bakery,
            category = Building.Category.Food_Production2,
            baseOffsets = new List<BuildingBaseOffset>()
            {
                new BuildingBaseOffset{
                    // The base offsets cover x from -1 to 2 and y from 0 to 3, all sixteen cells
                    // present. Cells with isPassable = false block movement, and
                    // inaccessibleDirections lists the sides excluded for a cell, e.g. WEST and
                    // SOUTH on the outer corner (-1,0) and EAST and SOUTH on (2,0). Every cell
                    // occupies height 12 except (0,2), which at 17 is the one cell taller than the
                    // rest.
                    coord = new FloorIntVector2(-1, 0), 
                    isPassable = false, 
                    inaccessibleDirections = new List<FloorIntVector2>() {FloorIntVector2.WEST, FloorIntVector2.SOUTH},
                    heightOccupation = 12
                },
                new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(0, 0), heightOccupation = 12 
                    },
                new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(1, 0),
                        heightOccupation = 12 
                    },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(2, 0), 
                    isPassable = false, 
                    inaccessibleDirections = new List<FloorIntVector2>() {FloorIntVector2.EAST, FloorIntVector2.SOUTH},
                    heightOccupation = 12
                },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(-1, 1), 
                    isPassable = false, 
                    inaccessibleDirections= new List<FloorIntVector2>() {FloorIntVector2.WEST, FloorIntVector2.NORTH},
                    heightOccupation = 12 
                },
                new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(0, 1), 
                        heightOccupation = 12 
                    },
                new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(1, 1), 
                        heightOccupation = 12 
                    },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(2, 1),
                    heightOccupation = 12
                },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(-1, 2),
                    heightOccupation = 12
                },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(0, 2), 
                    isPassable = false,
                    heightOccupation = 17
                },
                new BuildingBaseOffset {
                    coord = new FloorIntVector2(1, 2), 
                    heightOccupation = 12 
                },
                new BuildingBaseOffset {
                    coord = new FloorIntVector2(2, 2),
                    heightOccupation = 12 
                },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(-1, 3), 
                    isPassable = false,
                    heightOccupation = 12
                },
                new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(0, 3),
                        inaccessibleDirections = new List<FloorIntVector2>() {FloorIntVector2.NORTH, FloorIntVector2.SOUTH},
                        heightOccupation = 12,
                    },
                new BuildingBaseOffset {
                    coord = new FloorIntVector2(1, 3),
                    heightOccupation = 12 
                },
                new BuildingBaseOffset{
                    coord = new FloorIntVector2(2, 3),
                    heightOccupation = 12
                }
            },
            ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>()
            {
                {Age.I, new List<EntityDataComponentInfo>()
                    { 
                        new BuildingConstructionDataInfo
                        {
                            // The build time is in the same unit as the blast furnace's 120 in
                            // this document, so the bakery takes four times as long to construct.
                            time = 480.00f,
                            costs = new List<Cost>()
                            {
                                new Cost
                                {
                                    // There are four item costs: 10 PLANKS, 5 STONE, 10 BRICKS and
                                    // 5 IRON, 30 items in all. IRON is what the blast furnace
                                    // registered in this document produces, one per cycle from one
                                    // IRON_ORE, so building a bakery needs at least five furnace
                                    // cycles of output first.
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.PLANKS,
                                    quantity = 10
                                },
                                new Cost
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.STONE,
                                    quantity = 5
                                },
                                new Cost
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.BRICKS,
                                    quantity = 10
                                },
                                new Cost
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.IRON,
                                    quantity = 5
                                }
                            },
                            requirements = new List<Requirement>()
                            {
                                new Requirement
                                {
                                    // targetId holds a tech id. The bakery lists two
                                    // Tech_Researched entries, 51 and 105, where the blast furnace
                                    // lists only 50.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 51
                                },
                                new Requirement
                                {
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 105
                                }
                            }
                        },
                        new BuildingProductionDataInfo
                        {
                            processTime = 10.0f,
                            additionalTime = 5.0f,
                            itemStackGroupsProduced = new List<ItemStackGroup>()
                            {
                                new ItemStackGroup
                                {
                                    // itemStackGroupsProduced holds a single group with a single
                                    // stack, so each finished cycle yields exactly 2 BREAD. The
                                    // cycle timing is given as processTime 10 plus a separate
                                    // additionalTime of 5.
                                    stacks = new List<ItemStack>()
                                    {
                                        new ItemStack
                                        {
                                            itemTypeId = ItemID.BREAD,
                                            quantity = 2
                                        }
                                    }
                                }
                            },
                            itemRequirements = new List<BuildingProductionRequirement>()
                            {
                                new BuildingProductionRequirement
                                {
                                    // Each cycle consumes 2 FLOUR and 1 WATER for the 2 BREAD
                                    // above, so flour becomes bread one for one. For example, ten
                                    // loaves take five cycles, 10 FLOUR and 5 WATER.
                                    itemTypeId = ItemID.FLOUR,
                                    amount = 2
                                },
                                new BuildingProductionRequirement
                                {
                                    itemTypeId = ItemID.WATER,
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
                                    // Fuel is matched by Item.Category rather than by a specific
                                    // ItemID, so any item in the FUEL category satisfies it. The
                                    // daily rate of 0.5 is half the blast furnace's 1.0.
                                    itemCategory =  Item.Category.FUEL,
                                    usageRatePerDay = 0.5f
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
                    // StorageOffset coords use the same origin as baseOffsets. Construction
                    // materials arrive at (1,0) with height 3 and are then held at (1,2) with
                    // height 10, the largest height among the bakery's slots.
                    storageOffsets = new List<StorageOffset>()
                    {
                        new StorageOffset
                        {
                            coord = new FloorIntVector2(1, 0), 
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
                            // (1,2) is also the cell both construction workers stand on, at
                            // sub-offsets (0.2, 0) and (-0.2, -0.4). The construction stock and
                            // the builders therefore share one cell.
                            coord = new FloorIntVector2(1, 2), 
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
                            // There are two incoming slots, each with height 2, on the western
                            // column at (-1,0) and (-1,1). The blast furnace has only one.
                            coord = new FloorIntVector2(-1, 0), 
                            height = 2
                        },
                        new StorageOffset
                        {
                            coord = new FloorIntVector2(-1, 1),
                            height = 2
                        }
                    }
                },
                new BuildingStorageOutgoingDataInfo
                {
                    storageOffsets = new List<StorageOffset>()
                    {
                        new StorageOffset
                        {
                            // Finished goods leave from (2,0), the south-east corner cell, which
                            // the footprint marks impassable with its EAST and SOUTH sides
                            // excluded.
                            coord = new FloorIntVector2(2, 0), 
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
                            // The production incoming slot and the production slot below share
                            // cell (0,3), whose NORTH and SOUTH sides are excluded in the
                            // footprint. Both use slotOffset 0.0, with heights 2 and 1
                            // respectively.
                            coord = new FloorIntVector2(0, 3),
                            height = 2,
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
                            coord = new FloorIntVector2(0, 3),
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
                    // The baker lives at (2,3) and works at (-1,3), opposite ends of the top row,
                    // and is not flagged isInitial. The three UTILITY units are flagged isInitial
                    // and share home cell (0,1), separated only by sub-location at (-0.25,-0.2),
                    // (0.25,-0.2) and (-0.25,0.2), so no two of them stand on the same spot.
                    unitTypeId = UnitID.BAKER,
                    homeLayerOffset = new FloorIntVector2SubLocation
                        {coord = new FloorIntVector2(2, 3), subX = -0.3f, subY = 0.0f},
                    workLayerOffset = new FloorIntVector2SubLocation
                        {coord = new FloorIntVector2(-1, 3), subX = 0.4f, subY = 0.0f}
                },
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                        {coord = new FloorIntVector2(0, 1), subX = -0.25f, subY = -0.2f}
                },
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                        {coord = new FloorIntVector2(0, 1), subX = 0.25f, subY = -0.2f}
                },
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                        {coord = new FloorIntVector2(0, 1), subX = -0.25f, subY = 0.2f}
                }
            },
            constructionSiteIdleLoc = new FloorIntVector2SubLocation
                {coord = new FloorIntVector2(0, 2), subX = 0.0f, subY = 0.0f},
            constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>()
            {
                new FloorIntVector2SubLocation
                    {coord = new FloorIntVector2(1, 2), subX = 0.2f, subY = 0f},
                new FloorIntVector2SubLocation
                    {coord = new FloorIntVector2(1, 2), subX = -0.2f, subY = -0.4f}
            }
        };
        // The object initializer has finished before Add runs, so anything reading the list sees
        // the bakery record only in its complete form.
        buildingInfos.Add(bakeryInfo);
    }
}
