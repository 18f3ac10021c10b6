using System.Collections.Generic;
using UnityEngine;

public class WheatFarmInfo : BuildingInfo
{
    /// <summary>
    /// Called once by Unity at load; with new, this static method hides BuildingInfo's own OnInit.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static new void OnInit()
    {
        List<BuildingInfo> infos = Buildings.buildings;

        BuildingInfo info;
        info = new BuildingInfo
        {
            typeId = BuildingID.Wheat_Farm,
            category = Building.Category.Food_Production2,
        };

        // Six tiles with x from -1 to 0 and y from 0 to 2, a 2 by 3 block. (-1,0) and (-1,2) are
        // impassable. (-1,2), the tallest at height 21, is also closed on all four sides, so units
        // can neither enter nor cross it.
        info.baseOffsets = new List<BuildingBaseOffset>
        {
            new BuildingBaseOffset {coord = new FloorIntVector2(0,  0), inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.EAST}, heightOccupation = 12},
            new BuildingBaseOffset {coord = new FloorIntVector2(-1, 0), isPassable = false, heightOccupation = 12},
            new BuildingBaseOffset {coord = new FloorIntVector2(0,  1), heightOccupation = 12},
            new BuildingBaseOffset {coord = new FloorIntVector2(-1, 1), heightOccupation = 12, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.NORTH}},
            new BuildingBaseOffset {coord = new FloorIntVector2(0,  2), heightOccupation = 14, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.NORTH, FloorIntVector2.EAST}},
            new BuildingBaseOffset {coord = new FloorIntVector2(-1, 2), heightOccupation = 21, isPassable = false, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.NORTH, FloorIntVector2.WEST, FloorIntVector2.EAST, FloorIntVector2.SOUTH}},
        };

        info.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
        {
            {Age.I, new List<EntityDataComponentInfo>
                {
                    new BuildingConstructionDataInfo
                    {
                        // Construction takes ninety time units and costs 6 planks and 10 stone. It
                        // needs two researched techs, targetId 50 and 110.
                        time = 90,
                        costs = new List<Cost>
                        {
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 6 },
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 10 },
                        },
                        requirements = new List<Requirement>
                        {
                            new Requirement { type = Requirement.Type.Tech_Researched, targetId = 50 },
                            new Requirement { type = Requirement.Type.Tech_Researched, targetId = 110 },
                        },
                    },
                    new BuildingProductionPlantableFarmDataInfo
                    {
                        processTime = 15,
                        displayProcessTime = 45,
                        itemStackGroupsProduced = new List<ItemStackGroup>
                        {
                            new ItemStackGroup
                            {
                                // Each cycle yields 6 wheat; processTime is 15, while
                                // displayProcessTime is 45, three times as long.
                                stacks = new List<ItemStack>
                                {
                                    new ItemStack { itemTypeId = ItemID.WHEAT, quantity = 6 },
                                },
                            },
                        },
                        itemRequirements = new List<BuildingProductionRequirement>
                        {
                            new BuildingProductionRequirement { miscCatTypeId = Game.MiscellaneousCategory.WHEAT_FIELD },
                        },
                    },
                    new BuildingStructuresDataInfo
                    {
                        structureAllowances = new List<BuildingStructureAllowanceDataInfo>
                        {
                            new BuildingStructureAllowanceDataInfo { structureTypeId = StructureID.Wheat_Field, amount = 3 },
                        },
                    },
                }
            },
        };

        // Construction input and wheat output share the impassable tile (-1,0). Construction stock
        // stacks to 20 and harvested wheat to 4 on (0,2), which is closed on its north and east
        // edges.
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
                    new StorageOffset { coord = new FloorIntVector2(0, 2), height = 20 },
                },
            },
            new BuildingStorageOutgoingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(-1, 0), height = 3 },
                },
            },
            new BuildingStorageProductionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(0, 2), height = 4, slotOffset = 0f },
                },
            },
        };

        // The farmer has only a home spot, at the centre of tile (0,1), and no work offset, unlike
        // the workers of the well and the weaponsmith. Two initial utility units sit on the anchor
        // tile, mirrored across subY.
        info.unitPositions = new List<UnitPositionInfo>
        {
            new UnitPositionInfo { unitTypeId = UnitID.WHEAT_FARMER, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 1), subX = 0f, subY = 0f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = 0.25f, subY = 0.25f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = 0.25f, subY = -0.25f } },
        };

        // Appending only after every field is set keeps a partly built entry out of the shared
        // list.
        infos.Add(info);
    }
}
