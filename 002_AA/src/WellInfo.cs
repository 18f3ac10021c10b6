using System.Collections.Generic;
using UnityEngine;

public class WellInfo : BuildingInfo
{
    /// <summary>
    /// Runs once at load through the Unity attribute and only builds data and adds it.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static new void OnInit()
    {
        List<BuildingInfo> infos = Buildings.buildings;

        BuildingInfo info;
        info = new BuildingInfo
        {
            typeId = BuildingID.Well,
            category = Building.Category.Food_Production1,
        };

        // L-shaped footprint of (0,0), (0,1) and (1,0). The walkable anchor tile is closed only
        // from the west. (0,1) is impassable, closed on three sides, and its Requirement matches
        // only terrain categories 0 and 4.
        info.baseOffsets = new List<BuildingBaseOffset>
        {
            new BuildingBaseOffset {coord = new FloorIntVector2(0, 0), inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.WEST }, heightOccupation = 12},
            new BuildingBaseOffset {coord = new FloorIntVector2(0, 1), isPassable = false, inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.NORTH, FloorIntVector2.WEST, FloorIntVector2.EAST}, heightOccupation = 12,
                requirements = new List<Requirement>
                {
                    new Requirement{type = Requirement.Type.IsTerrainCategory, matchIdHash = new HashSet<int>{0, 4}},
                }},
            new BuildingBaseOffset {coord = new FloorIntVector2(1, 0), isPassable = false, heightOccupation = 12},
        };

        info.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
        {
            {Age.I, new List<EntityDataComponentInfo>
                {
                    new BuildingConstructionDataInfo
                    {
                        // Costs five time units and a single log, with energyCost set to 0 and no
                        // tech requirement listed, unlike the other buildings here.
                        time = 5,
                        costs = new List<Cost>
                        {
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.LOGS, quantity = 1 },
                        },
                        energyCost = 0,
                    },
                    new BuildingProductionDataInfo
                    {
                        processTime = 6.5f,
                        displayProcessTime = 7.5f,
                        itemStackGroupsProduced = new List<ItemStackGroup>
                        {
                            new ItemStackGroup
                            {
                                // Yields one water per cycle with no item consumed: the
                                // requirement names the WATER_SOURCE category rather than an item
                                // type. activeDirtyType is set to ANIMATION, and the internal time
                                // of 6.5 is shown as 7.5.
                                stacks = new List<ItemStack>
                                {
                                    new ItemStack { itemTypeId = ItemID.WATER, quantity = 1 },
                                },
                            },
                        },
                        itemRequirements = new List<BuildingProductionRequirement>
                        {
                            new BuildingProductionRequirement { miscCatTypeId = Game.MiscellaneousCategory.WATER_SOURCE },
                        },
                        activeDirtyType = EntityDirtyType.ANIMATION,
                    },
                }
            },
        };

        // Construction input and water output share tile (1,0), and construction stock and
        // produced water share (0,1). The production slot is raised by heightOffset 1.13 above the
        // base of its tile.
        info.componentInfos = new List<EntityDataComponentInfo>
        {
            new BuildingStorageConstructionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(1, 0), height = 3 },
                },
            },
            new BuildingStorageConstructionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(0, 1), height = 2, slotOffset = 0f },
                },
            },
            new BuildingStorageOutgoingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(1, 0), height = 1 },
                },
            },
            new BuildingStorageProductionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(0, 1), height = 1, slotOffset = 0f, heightOffset = 1.13f },
                },
            },
        };

        // The worker's home and work spots are the same point on the anchor tile, at (0.3, 0.4).
        // The one initial utility unit sits on the same tile at (-0.2, -0.2).
        info.unitPositions = new List<UnitPositionInfo>
        {
            new UnitPositionInfo { unitTypeId = UnitID.DEFAULT_WORKER, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = 0.3f, subY = 0.4f }, workLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = 0.3f, subY = 0.4f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 0), subX = -0.2f, subY = -0.2f } },
        };

        infos.Add(info);
    }
}
