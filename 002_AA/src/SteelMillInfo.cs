/*
 * Defines the steel mill, a 5 by 4 production building spanning x -1 to 3 and y 0 to 3, and adds
 * it to the shared Buildings.buildings list when Unity runs the static initializer on load. Its
 * age 0 data holds the construction cost, a recipe that turns IRON into STEEL, and a per-day fuel
 * draw tied to an item category. Data that applies at every age places the storage spots, and the
 * unit positions add a blacksmith plus four starting utility workers. The STEEL it makes is one of
 * the costs of the small train station defined alongside it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only hosts the static initializer; the registered object is a new plain BuildingInfo.
/// </summary>
public class SteelMillInfo : BuildingInfo
{
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        // A local name for the shared registry that the station also appends to.
        List<BuildingInfo> buildings = Buildings.buildings;

        var info = new BuildingInfo
        {
            typeId = BuildingID.Steel_Mill,
            category = Building.Category.Item_Production
        };
        // The whole west column, x=-1, is impassable and holds the incoming and outgoing storage;
        // (1,1) and (1,2) are also impassable and hold the construction and production stockpiles.
        // Most cells occupy 4 * 3 = 12. The four cells at x 2 to 3, y 1 to 2 occupy 4 * 5 = 20,
        // and the two north-east cells occupy 27. The east edge blocks access from the east, the
        // north row from x=1 to 3 blocks it from the north, and (3,0) also blocks the south.
        var baseOffsets = new List<BuildingBaseOffset>
        {
            //floor
            new BuildingBaseOffset { coord = new FloorIntVector2(-1, 0), isPassable = false, heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(0, 0), heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(1, 0), heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(2, 0), heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(3, 0), inaccessibleDirections = new List<FloorIntVector2>{ FloorIntVector2.EAST, FloorIntVector2.SOUTH }, heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(-1, 1), isPassable = false, heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(0, 1), heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(1, 1), isPassable = false, heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(2, 1), heightOccupation = 4 * 5 },
            new BuildingBaseOffset { coord = new FloorIntVector2(3, 1), heightOccupation = 4 * 5, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.EAST} },
            new BuildingBaseOffset { coord = new FloorIntVector2(-1, 2), isPassable = false, heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(0, 2), heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(1, 2), isPassable = false, heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(2, 2), heightOccupation = 4 * 5 },
            new BuildingBaseOffset { coord = new FloorIntVector2(3, 2), heightOccupation = 4 * 5, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.EAST} },
            new BuildingBaseOffset { coord = new FloorIntVector2(-1, 3), isPassable = false, heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(0, 3), heightOccupation = 4 * 3 },
            new BuildingBaseOffset { coord = new FloorIntVector2(1, 3), heightOccupation = 4 * 3, inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH } },
            new BuildingBaseOffset { coord = new FloorIntVector2(2, 3), heightOccupation = 27, inaccessibleDirections = new List<FloorIntVector2>{ FloorIntVector2.NORTH } },
            new BuildingBaseOffset { coord = new FloorIntVector2(3, 3), heightOccupation = 27, inaccessibleDirections = new List<FloorIntVector2>{ FloorIntVector2.NORTH, FloorIntVector2.EAST } }
        };
        
        info.baseOffsets = baseOffsets;
        // Only age 0 is keyed; unlike the station, it carries production and fuel components
        // besides the construction data.
        info.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
        {
            {
                0,
                new List<EntityDataComponentInfo>
                {
                    new BuildingConstructionDataInfo
                    {
                        // The build time is 240, and the cost is 12 planks, 10 stone, 20 bricks
                        // and 10 iron; the only listed requirement is the ENGINEERING research
                        // group, without the second tech the station lists.
                        time = 240f,
                        costs = new List<Cost>
                        {
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 12 },
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 10 },
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.BRICKS, quantity = 20 },
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.IRON, quantity = 10 },
                        },
                        requirements = new List<Requirement>
                        {
                            new Requirement { type = Requirement.Type.Tech_Researched, targetId = (int)TechID.ENGINEERING_1 }
                        }
                    },

                    new BuildingProductionDataInfo
                    {
                        processTime = 18f,
                        displayProcessTime = 20f,
                        itemStackGroupsProduced = new List<ItemStackGroup>
                        {
                            new ()
                            {
                                // The produced group is a single stack of 2 STEEL; processTime
                                // (18) and displayProcessTime (20) are separate values, so
                                // changing one leaves the other as it is.
                                stacks = new List<ItemStack>
                                {
                                    new ()
                                    {
                                        itemTypeId = ItemID.STEEL,
                                        quantity = 2
                                    }
                                }
                            }
                        },
                        itemRequirements = new List<BuildingProductionRequirement>
                        {
                            new ()
                            {
                                // By these quantities, 4 IRON goes with 2 STEEL, or 2 iron per
                                // steel, so the 10 steel the station costs needs 20 iron.
                                itemTypeId = ItemID.IRON,
                                amount = 4
                            }
                        }
                    },

                    new BuildingFuelConsumptionDataInfo()
                    {
                        fuelRequirements = new List<BuildingFuelConsumptionRequirement>
                        {
                            new ()
                            {
                                // The fuel requirement names an item category rather than an item
                                // id, with a rate of 3 per day.
                                itemCategory = Item.Category.FUEL,
                                usageRatePerDay = 3
                            }
                        }
                    }
                }
            }
        };
        // These components apply at every age. Construction-incoming is at (1,0), and the
        // height-20 construction stockpile is at (1,1). Incoming goods use two spots, (-1,0) and
        // (-1,1), and outgoing goods use (-1,2). The production-incoming and production storages
        // use identical spots at (1,2): height 2, slot 0 and a centre shifted 0.3 in x.
        info.componentInfos = new List<EntityDataComponentInfo>
        {
            new BuildingStorageConstructionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(1,0), height = 3 }
                }
            },

            new BuildingStorageConstructionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(1,1), height = 20 }
                }
            },

            new BuildingStorageIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(-1,0), height = 3 },
                    new StorageOffset { coord = new FloorIntVector2(-1,1), height = 3 }
                }
            },

            new BuildingStorageOutgoingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(-1,2), height = 3 }
                }
            },

            new BuildingStorageProductionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(1,2), height = 2, slotOffset = 0, centreOffset = new FloorVector2(0.3f, 0) }
                }
            },

            new BuildingStorageProductionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(1,2), height = 2, slotOffset = 0, centreOffset = new FloorVector2(0.3f, 0) }
                }
            }
        };
        // The blacksmith is the only unit with a work position, and both of its positions lie in
        // cell (1,0); it is not flagged isInitial. The four utility workers are flagged isInitial
        // and sit 0.2 from the centre of (0,0), at the corners of a square.
        info.unitPositions = new List<UnitPositionInfo>
        {
            new UnitPositionInfo { unitTypeId = UnitID.BLACKSMITH, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(1, 0), subX = 0.0f, subY = -0.3f }, workLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(1, 0), subX = 0.2f, subY = 0.4f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = -0.2f, subY = 0.2f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = -0.2f, subY = -0.2f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = 0.2f, subY = 0.2f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = 0.2f, subY = -0.2f } }
        };

        // The entry is added last, once every field is set.
        buildings.Add(info);
    }
}
