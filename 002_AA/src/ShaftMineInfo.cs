/*
 * Builds one shaft-mine definition as a single BuildingInfo object initializer and adds it to the
 * Buildings.buildings collection when Unity runs the static loader at startup. The definition has
 * three parts that all use one tile grid around the origin tile: baseOffsets for the tiles the
 * building covers or depends on, an age-keyed dictionary of construction, mining and fuel
 * components, and age-independent storage, worker and construction-site positions. These parts
 * agree only through repeated coordinates, such as the entrance tile (1, 4) and the track tiles
 * (1, 2) and (1, 3). Moving a tile in one part therefore means finding and changing every other
 * part that names it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The object registered below is a plain BuildingInfo, not an instance of this class. In the shown
/// code the class holds nothing but the static loader.
/// </summary>
public class ShaftMineInfo : BuildingInfo
{
    /// <summary>
    /// Unity finds this private parameterless static method through the attribute and calls it
    /// during load, so registration needs no scene object or instance. The whole definition is
    /// built in one object initializer before Add runs, so the collection never receives a
    /// half-filled entry.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        {
            // Every FloorIntVector2 coordinate in this initializer is an offset from the
            // building's origin tile (0, 0). Footprint, storage, unit and construction-site
            // coordinates must therefore stay in one frame for them to line up.
            BuildingInfo buildingInfo = new BuildingInfo
            {
                typeId = BuildingID.Shaft_Mine,
                category = Building.Category.Resource_Collection,

                baseOffsets = new List<BuildingBaseOffset>()
                {
                    new BuildingBaseOffset
                    {
                        // The first six entries form the body: x from -1 to 1 and y from 0 to 1, a
                        // 3-by-2 block, each with heightOccupation 12. The origin lists no
                        // inaccessibleDirections, while corner tiles list outward sides; (-1, 0),
                        // for example, lists WEST and SOUTH. Three body tiles, (-1, 0), (-1, 1)
                        // and (1, 1), set isPassable to false, and storage piles further down sit
                        // on those same tiles.
                        coord = new FloorIntVector2( 0, 0),
                        heightOccupation = 12,
                        inaccessibleDirections = new List< FloorIntVector2>(),
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                    new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(-1,0),
                        heightOccupation = 12,
                        inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.WEST, FloorIntVector2.SOUTH },
                        isPassable = false,
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                    new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2( 1, 0),
                        heightOccupation = 12,
                        inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.EAST, FloorIntVector2.SOUTH },
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                    new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2( 0, 1),
                        heightOccupation = 12,
                        inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.NORTH },
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                    new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(-1, 1),
                        heightOccupation = 12,
                        isPassable = false,
                        inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.WEST, FloorIntVector2.NORTH },
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                    new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2( 1, 1),
                        heightOccupation = 12,
                        isPassable = false,
                        inaccessibleDirections = new List<FloorIntVector2>() { FloorIntVector2.EAST, FloorIntVector2.SOUTH },
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                    new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2( 1, 2),
                        heightOccupation = 12,
                        requirements = new List<Requirement>()
                        {
                            new Requirement
                            {
                                // Tiles (1, 2) and (1, 3) lie north of the body, and each carries
                                // a Mountain_Mine_Occupier requirement. Both set isOccupy and
                                // isOwnedTerritoryRequired to false and isBypassVerify to true.
                                // They differ in targetId, 0 here and 255 on the next tile, and
                                // only this one sets heightOccupation. Both age mining components
                                // list these two tiles as externalTrackOffsets, so a change here
                                // has to be repeated there.
                                type = Requirement.Type.Mountain_Mine_Occupier,
                                targetId = 0,
                            }
                        },
                        isBypassVerify = true,
                        isOccupy = false,
                        isOwnedTerritoryRequired = false,
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                    new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2( 1, 3),
                        requirements = new List<Requirement>()
                        {
                            new Requirement
                            {
                                // This second requirement tile also sets showFootprintHighlight to
                                // false. It is followed by (0, 2) and (2, 2), which flank the
                                // requirement tiles with heightOccupation 20, and by (1, 4), the
                                // tile both ages name as entranceTileOffset. Those last three set
                                // isOccupy, isOwnedTerritoryRequired and doesNeedUnoccupied to
                                // false.
                                type = Requirement.Type.Mountain_Mine_Occupier,
                                targetId = 255,
                            }
                        },
                        isBypassVerify = true,
                        isOccupy = false,
                        isOwnedTerritoryRequired = false,
                        showFootprintHighlight = false,
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                    new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2( 0, 2),
                        heightOccupation = 20,
                        isOccupy = false,
                        isOwnedTerritoryRequired = false,
                        doesNeedUnoccupied = false,
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                    new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(2, 2),
                        heightOccupation = 20,
                        isOccupy = false,
                        isOwnedTerritoryRequired = false,
                        doesNeedUnoccupied = false,
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                    new BuildingBaseOffset
                    {
                        coord = new FloorIntVector2(1, 4),
                        isOccupy = false,
                        isOwnedTerritoryRequired = false,
                        doesNeedUnoccupied = false,
                        showFootprintHighlight = false,
                        autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    },
                },

                ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
                {
                    {Age.One, new List<EntityDataComponentInfo>
                        {
                            new BuildingConstructionDataInfo
                            {
                                // Each age key maps to its own list of components, and both lists
                                // hold the same three types in the same order: construction,
                                // mountain mining, then fuel consumption. Age One's construction
                                // entry sets time to 60, the same value Age Two uses.
                                time = 60f,
                                costs = new List<Cost>()
                                {
                                    new Cost
                                    {
                                        // Age One costs one ITEM entry of 8 PLANKS.
                                        type = Cost.Type.ITEM,
                                        itemTypeId = ItemID.PLANKS,
                                        quantity = 8,
                                    },
                                },

                                requirements = new List<Requirement>()
                                {
                                    new Requirement
                                    {
                                        // Age One lists two Tech_Researched requirements, with
                                        // targetId 50 and 40.
                                        type = Requirement.Type.Tech_Researched,
                                        targetId = 50,
                                    },
                                    new Requirement
                                    {
                                        type = Requirement.Type.Tech_Researched,
                                        targetId = 40,
                                    },
                                },
                            },
                            new BuildingProductionMountainMineDataInfo
                            {
                                processTime = -1f,
                                intoProcessTime = 5f,
                                outOfProcessTime = 5f,
                                additionalTime = 0f,

                                miscCatProduced = Game.MiscellaneousCategory.VARIOUS_ITEMS,
                                itemStackGroupsProduced= new List<ItemStackGroup>()
                                {
                                    new ItemStackGroup
                                    {
                                        // The output is one ItemStackGroup holding one stack, and
                                        // miscCatProduced is VARIOUS_ITEMS. Age Two repeats the
                                        // same shape.
                                        stacks = new List<ItemStack>
                                        {
                                            new ItemStack
                                            {
                                                // The stack names
                                                // ItemID._UNSPECIFIED_NATURAL_RESOURCE with quantity
                                                // 4 rather than a concrete item. The concrete
                                                // resources this building can mine appear only in
                                                // mineableNaturalResourceInfos below.
                                                itemTypeId = ItemID._UNSPECIFIED_NATURAL_RESOURCE,
                                                quantity = 4,
                                            },
                                        },
                                    },
                                },

                                itemRequirements = new List<BuildingProductionRequirement>()
                                {
                                    new BuildingProductionRequirement
                                    {
                                        // This requirement names a miscellaneous category, not an
                                        // item: MINING_L2 here and MINING_L3 in Age Two. That step
                                        // matches the fuel tier, which moves from ENERGY_L2 to
                                        // ENERGY_L3.
                                        miscCatTypeId = Game.MiscellaneousCategory.MINING_L2,
                                    },
                                },

                                mineableNaturalResourceInfos = new List<BuildingProductionMountainMineDataMineableNaturalResourceInfo>()
                                {
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        // Each mineable entry pairs a groupId with one natural
                                        // resource and its own processTime. In Age One, group 0
                                        // holds STONE at 30, and group 1 holds COAL, IRON_ORE and
                                        // CLAY at 45 each. The component-level values differ
                                        // between ages: processTime is -1 here against 15 in Age
                                        // Two, and intoProcessTime and outOfProcessTime are 5 each
                                        // here against 2.5 each in Age Two, where additionalTime
                                        // is 2 instead of 0.
                                        groupId = 0,
                                        naturalResourceTypeId = NaturalResourceID.STONE,
                                        processTime = 30f,
                                    },
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        groupId = 1,
                                        naturalResourceTypeId = NaturalResourceID.COAL,
                                        processTime = 45f,
                                    },
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        groupId = 1,
                                        naturalResourceTypeId = NaturalResourceID.IRON_ORE,
                                        processTime = 45f,
                                    },
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        groupId = 1,
                                        naturalResourceTypeId = NaturalResourceID.CLAY,
                                        processTime = 45f,
                                    },
                                },

                                entranceTileOffset = new FloorIntVector2(1, 4),
                                externalTrackOffsets = new List<FloorIntVector2>
                                {
                                    new FloorIntVector2(1, 2),
                                    new FloorIntVector2(1, 3),
                                },
                            },
                            new BuildingFuelConsumptionDataInfo
                            {
                                fuelRequirements = new List<BuildingFuelConsumptionRequirement>
                                {
                                    new BuildingFuelConsumptionRequirement
                                    {
                                        // Age One burns ENERGY_L2 at usageRatePerDay 2. Age Two
                                        // keeps the rate of 2 and switches the item to ENERGY_L3,
                                        // so upgrading changes the fuel item, not the rate.
                                        itemTypeId = ItemID.ENERGY_L2,
                                        usageRatePerDay = 2f,
                                    },
                                },
                            },
                        }
                    },
                    {Age.Two, new List<EntityDataComponentInfo>
                        {
                            new BuildingConstructionDataInfo
                            {
                                // The Age Two list repeats the three component types of Age One in
                                // the same order, and construction time stays at 60. Only costs,
                                // research ids, mining times, resources and fuel item change.
                                time = 60f,
                                costs = new List<Cost>()
                                {
                                    new Cost
                                    {
                                        // Age Two costs 12 PLANKS plus 12 BRICKS, 24 items in
                                        // total, against 8 PLANKS in Age One. Bricks appear only
                                        // in this age.
                                        type = Cost.Type.ITEM,
                                        itemTypeId = ItemID.PLANKS,
                                        quantity = 12,
                                    },
                                    new Cost
                                    {
                                        type = Cost.Type.ITEM,
                                        itemTypeId = ItemID.BRICKS,
                                        quantity = 12,
                                    },
                                },

                                requirements = new List<Requirement>()
                                {
                                    new Requirement
                                    {
                                        // Age Two uses research ids 51 and 41, each one higher
                                        // than the Age One pair of 50 and 40.
                                        type = Requirement.Type.Tech_Researched,
                                        targetId = 51,
                                    },
                                    new Requirement
                                    {
                                        type = Requirement.Type.Tech_Researched,
                                        targetId = 41,
                                    },
                                },
                            },
                            new BuildingProductionMountainMineDataInfo
                            {
                                processTime = 15f,
                                intoProcessTime = 2.5f,
                                outOfProcessTime = 2.5f,
                                additionalTime = 2f,

                                miscCatProduced = Game.MiscellaneousCategory.VARIOUS_ITEMS,
                                itemStackGroupsProduced= new List<ItemStackGroup>()
                                {
                                    new ItemStackGroup
                                    {
                                        stacks = new List<ItemStack>
                                        {
                                            new ItemStack
                                            {
                                                // The output is the same as Age One, 4 of
                                                // _UNSPECIFIED_NATURAL_RESOURCE. The Age Two changes
                                                // come from shorter times and more mineable
                                                // resources, not from a larger stack.
                                                itemTypeId = ItemID._UNSPECIFIED_NATURAL_RESOURCE,
                                                quantity = 4,
                                            },
                                        },
                                    },
                                },

                                itemRequirements = new List<BuildingProductionRequirement>()
                                {
                                    new BuildingProductionRequirement
                                    {
                                        // MINING_L3 replaces MINING_L2 as the category requirement
                                        // for this age.
                                        miscCatTypeId = Game.MiscellaneousCategory.MINING_L3,
                                    },
                                },

                                mineableNaturalResourceInfos = new List<BuildingProductionMountainMineDataMineableNaturalResourceInfo>()
                                {
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        // Age Two cuts STONE in group 0 from 30 to 20, and cuts
                                        // COAL, IRON_ORE and CLAY in group 1 from 45 to 30. It
                                        // also adds group 2 with SALT, QUARTZ and GOLD at 45, the
                                        // time group 1 had in Age One. In both ages, entries that
                                        // share a groupId share a processTime. The entrance and
                                        // track offsets after this list repeat Age One's values
                                        // and refer to the baseOffsets tiles (1, 4), (1, 2) and
                                        // (1, 3).
                                        groupId = 0,
                                        naturalResourceTypeId = NaturalResourceID.STONE,
                                        processTime = 20f,
                                    },
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        groupId = 1,
                                        naturalResourceTypeId = NaturalResourceID.COAL,
                                        processTime = 30f,
                                    },
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        groupId = 1,
                                        naturalResourceTypeId = NaturalResourceID.IRON_ORE,
                                        processTime = 30f,
                                    },
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        groupId = 1,
                                        naturalResourceTypeId = NaturalResourceID.CLAY,
                                        processTime = 30f,
                                    },
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        groupId = 2,
                                        naturalResourceTypeId = NaturalResourceID.SALT,
                                        processTime = 45f,
                                    },
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        groupId = 2,
                                        naturalResourceTypeId = NaturalResourceID.QUARTZ,
                                        processTime = 45f,
                                    },
                                    new BuildingProductionMountainMineDataMineableNaturalResourceInfo
                                    {
                                        groupId = 2,
                                        naturalResourceTypeId = NaturalResourceID.GOLD,
                                        processTime = 45f,
                                    },
                                },

                                entranceTileOffset = new FloorIntVector2(1, 4),
                                externalTrackOffsets = new List<FloorIntVector2>
                                {
                                    new FloorIntVector2(1, 2),
                                    new FloorIntVector2(1, 3),
                                },
                            },
                            new BuildingFuelConsumptionDataInfo
                            {
                                fuelRequirements = new List<BuildingFuelConsumptionRequirement>
                                {
                                    new BuildingFuelConsumptionRequirement
                                    {
                                        // ENERGY_L3 replaces ENERGY_L2 at the same usageRatePerDay
                                        // of 2.
                                        itemTypeId = ItemID.ENERGY_L3,
                                        usageRatePerDay = 2f,
                                    },
                                },
                            },
                        }
                    },
                },

                componentInfos = new List<EntityDataComponentInfo>
                {
                    new BuildingStorageConstructionIncomingDataInfo
                    {
                        // componentInfos sits outside ageComponentsDict, so these six storage
                        // definitions are the same in both ages. Each storage kind has one
                        // StorageOffset that gives a body tile and a height value. Only (-1, 0),
                        // (-1, 1), (1, 0) and (1, 1) are used.
                        storageOffsets = new List<StorageOffset>
                        {
                            new StorageOffset
                            {
                                // Construction incoming storage sits at (-1, 1) with height 3. The
                                // outgoing storage below uses the same tile with height 2.
                                coord = new FloorIntVector2(-1, 1),
                                height = 3,
                            },
                        },
                    },
                    new BuildingStorageConstructionDataInfo
                    {
                        storageOffsets = new List<StorageOffset>
                        {
                            new StorageOffset
                            {
                                // Construction storage sits at (1, 1) with height 10, the largest
                                // height here, and sets slotOffset to 0 explicitly. Production
                                // incoming storage below uses the same tile.
                                coord = new FloorIntVector2(1, 1),
                                height = 10,
                                slotOffset = 0,
                            },
                        },
                    },
                    new BuildingStorageIncomingDataInfo
                    {
                        storageOffsets = new List<StorageOffset>
                        {
                            new StorageOffset
                            {
                                // Incoming storage is the only storage on (-1, 0), one of the body
                                // tiles that sets isPassable to false.
                                coord = new FloorIntVector2(-1, 0),
                                height = 2,
                            },
                        },
                    },
                    new BuildingStorageOutgoingDataInfo
                    {
                        storageOffsets = new List<StorageOffset>
                        {
                            new StorageOffset
                            {
                                // Outgoing storage shares (-1, 1) with construction incoming
                                // storage, with heights 2 and 3 respectively.
                                coord = new FloorIntVector2(-1, 1),
                                height = 2,
                            },
                        },
                    },
                    new BuildingStorageProductionIncomingDataInfo
                    {
                        storageOffsets = new List<StorageOffset>
                        {
                            new StorageOffset
                            {
                                // Production incoming storage shares (1, 1) with construction
                                // storage, and the same coordinate is the mountain miner's home
                                // tile below.
                                coord = new FloorIntVector2(1, 1),
                                height = 2,
                            },
                        },
                    },
                    new BuildingStorageProductionDataInfo
                    {
                        storageOffsets = new List<StorageOffset>
                        {
                            new StorageOffset
                            {
                                // Production storage at (1, 0) is the only storage that sets
                                // heightOffset, at 0.75. (1, 0) is also the construction site's
                                // idle location.
                                coord = new FloorIntVector2(1, 0),
                                height = 2,
                                heightOffset = 0.75f,
                            },
                        },
                    },
                },

                unitPositions = new List<UnitPositionInfo>()
                {
                    new UnitPositionInfo
                    {
                        // The single MOUNTAIN_MINER has its home at (1, 1) and works at (1, 3),
                        // the second requirement tile, with subY 0.4 inside that tile. The two
                        // UTILITY units share home tile (0, 1) and differ only in the sign of
                        // subX, -0.2 and 0.2. Only the two UTILITY entries set isInitial; the
                        // miner does not.
                        unitTypeId = UnitID.MOUNTAIN_MINER,
                        homeLayerOffset = new FloorIntVector2SubLocation
                        {
                            coord = new FloorIntVector2(1, 1),
                            subX = 0f,
                            subY = 0f,
                        },
                        workLayerOffset = new FloorIntVector2SubLocation
                        {
                            coord = new FloorIntVector2(1, 3),
                            subX = 0f,
                            subY = 0.4f,
                        }
                    },
                    new UnitPositionInfo
                    {
                        unitTypeId = UnitID.UTILITY,
                        isInitial = true,
                        homeLayerOffset = new FloorIntVector2SubLocation
                        {
                            coord = new FloorIntVector2(0, 1),
                            subX = -0.2f,
                            subY = 0.2f,
                        },
                    },
                    new UnitPositionInfo
                    {
                        unitTypeId = UnitID.UTILITY,
                        isInitial = true,
                        homeLayerOffset = new FloorIntVector2SubLocation
                        {
                            coord = new FloorIntVector2(0, 1),
                            subX = 0.2f,
                            subY = 0.2f,
                        },
                    },
                },

                constructionSiteIdleLoc = new()
                {
                    coord = new FloorIntVector2(1, 0),
                    subX = 0f,
                    subY = 0f,
                },
                constructionSiteWorkerSubLocs = new()
                {
                    new FloorIntVector2SubLocation
                    {
                        // The construction site uses target-typed new() for the idle location (1,
                        // 0) at sub-offset zero. Its two worker spots share tile (1, 1) with the
                        // same subY of 0.4 and subX of 0.3 and -0.3.
                        coord = new FloorIntVector2(1, 1),
                        subX = 0.3f,
                        subY = 0.4f,
                    },
                    new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(1, 1),
                        subX = -0.3f,
                        subY = 0.4f,
                    },
                },

                isAvailable = true,
            };

            // This is the only point where the finished definition leaves the method. Nothing here
            // reads buildingInfo after adding it to Buildings.buildings.
            Buildings.buildings.Add(buildingInfo);
        }
    }
}
