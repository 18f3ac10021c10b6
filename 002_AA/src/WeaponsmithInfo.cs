using System.Collections.Generic;
using UnityEngine;

public class WeaponsmithInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this static method at load because of the attribute; the new modifier only hides
    /// a same-named static OnInit in BuildingInfo, since static methods cannot be overridden.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static new void OnInit()
    {
        List<BuildingInfo> infos = Buildings.buildings;

        BuildingInfo info;
        info = new BuildingInfo
        {
            typeId = BuildingID.Weaponsmith,
            category = Building.Category.Military,
        };

        {
            // Footprint relative to the anchor tile (0,0): x runs from -1 to 1 and y from 0 to 1,
            // a 3 by 2 block. The tiles (-1,0), (1,0) and (1,1) cannot be walked through, and
            // inaccessibleDirections closes their outer edges; for example (-1,0) is closed on its
            // west and south sides.
            info.baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 0), heightOccupation = 12 },
                new BuildingBaseOffset { coord = new FloorIntVector2(-1, 0) , heightOccupation = 16, isPassable = false, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.WEST, FloorIntVector2.SOUTH}},
                new BuildingBaseOffset { coord = new FloorIntVector2( 1, 0) , heightOccupation = 12, isPassable = false, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.EAST, FloorIntVector2.SOUTH}},
                new BuildingBaseOffset { coord = new FloorIntVector2(0, 1) , heightOccupation = 12, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.NORTH}},
                new BuildingBaseOffset { coord = new FloorIntVector2(-1, 1), heightOccupation = 16, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.WEST, FloorIntVector2.NORTH}},
                new BuildingBaseOffset { coord = new FloorIntVector2( 1, 1) , heightOccupation = 12, isPassable = false, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.EAST, FloorIntVector2.NORTH}},
            };
        }

        info.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
        {
            {Age.I, new List<EntityDataComponentInfo>
                {
                    new BuildingConstructionDataInfo
                    {
                        // Construction takes 45 time units and costs 6 bricks, 6 planks and 4
                        // iron. It is gated on two researched techs, targetId 51 and 25, both of
                        // which must be met.
                        time = 45,
                        costs = new List<Cost>
                        {
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.BRICKS, quantity = 6 },
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 6 },
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.IRON, quantity = 4 },
                        },
                        requirements = new List<Requirement>
                        {
                            new Requirement { type = Requirement.Type.Tech_Researched, targetId = 51 },
                            new Requirement { type = Requirement.Type.Tech_Researched, targetId = 25 },
                        },
                    },
                    new BuildingProductionDataInfo
                    {
                        processTime = 13.5f,
                        displayProcessTime = 15f,
                        itemStackGroupsProduced = new List<ItemStackGroup>
                        {
                            new ItemStackGroup
                            {
                                // Each cycle lists one cannonball as output and iron with amount 2
                                // as its input. processTime 13.5 is set a little below the 15
                                // given as displayProcessTime.
                                stacks = new List<ItemStack>
                                {
                                    new ItemStack { itemTypeId = ItemID.CANNONBALLS, quantity = 1 },
                                },
                            },
                        },
                        itemRequirements = new List<BuildingProductionRequirement>
                        {
                            new BuildingProductionRequirement { itemTypeId = ItemID.IRON, amount = 2 },
                        },
                    },
                    new BuildingFuelConsumptionDataInfo
                    {
                        fuelRequirements = new List<BuildingFuelConsumptionRequirement>
                        {
                            new BuildingFuelConsumptionRequirement { itemCategory = Item.Category.FUEL, usageRatePerDay = 1 },
                        },
                    },
                }
            },
        };

        // Storage spots by flow, each on a footprint tile with a stack height. Production input
        // and production storage both sit on (-1,1). The other four flows each get their own tile,
        // with construction stock stacking up to 20 high on (0,1).
        info.componentInfos = new List<EntityDataComponentInfo>
        {
            new BuildingStorageConstructionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(-1, 0), height = 3 },
                },
            },
            new BuildingStorageConstructionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(0, 1), height = 20 },
                },
            },
            new BuildingStorageIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(1, 0), height = 3 },
                },
            },
            new BuildingStorageOutgoingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(1, 1), height = 2 },
                },
            },
            new BuildingStorageProductionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(-1, 1), height = 2, slotOffset = 0f },
                },
            },
            new BuildingStorageProductionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(-1, 1), height = 2, slotOffset = 0f },
                },
            },
        };

        // One default worker has home and work spots on tile (0,1), 0.4 apart in x. Two utility
        // units flagged isInitial get home spots only, both on the anchor tile.
        info.unitPositions = new List<UnitPositionInfo>
        {
            new UnitPositionInfo { unitTypeId = UnitID.DEFAULT_WORKER, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 1), subX = 0.2f, subY = 0.1f }, workLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 1), subX = -0.2f, subY = 0f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = -0.2f, subY = 0f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = 0f, subY = 0.3f } },
        };

        // The finished definition reaches the rest of the game only through this add to
        // Buildings.buildings.
        infos.Add(info);
    }
}
