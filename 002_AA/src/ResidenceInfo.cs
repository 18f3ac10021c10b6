/*
 * Builds one BuildingInfo describing the residence and appends it to the shared
 * Buildings.buildings list at startup. The definition is a single object initializer that sets out
 * a 2x2 footprint, three upgrade ages (each with its own construction cost and energy production
 * recipe), the storage points, and where units and construction workers stand. ResidenceInfo is
 * never instantiated here and holds no state; it only hosts the static initializer. Whatever reads
 * Buildings.buildings later sees this entry only after the initializer has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This file contains building info for residence.
/// </summary>
public class ResidenceInfo : BuildingInfo
{
    /// <summary>
    /// With no load type given, Unity runs this once after the first scene loads, with no instance
    /// and no caller in the game's own code. Each run appends a fresh entry, and nothing here
    /// checks whether a Residence entry already exists in the list.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        // This takes a reference to the shared static list, not a copy, so the Add at the end
        // mutates Buildings.buildings itself.
        List<BuildingInfo> buildingInfos = Buildings.buildings;

        // Residence
        BuildingInfo residenceInfo = new BuildingInfo
        {
            typeId = BuildingID.Residence,
            category = Building.Category.Residential,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset
                {
                    // The footprint is the four cells (0,0), (0,1), (-1,0) and (-1,1), all 12
                    // high. Each cell lists only outward-facing edges, never edges shared with a
                    // neighbouring cell. Across the whole square, the only outer edge left
                    // unlisted is the south side of (0,0).
                    coord = new FloorIntVector2(0, 0),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST,
                    },
                    heightOccupation = 12,
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(0, 1),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH,
                        FloorIntVector2.EAST,
                    },
                    heightOccupation = 12,
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 0),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.SOUTH,
                        FloorIntVector2.WEST,
                    },
                    heightOccupation = 12,
                },
                new BuildingBaseOffset
                {
                    coord = new FloorIntVector2(-1, 1),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.NORTH,
                        FloorIntVector2.WEST,
                    },
                    heightOccupation = 12,
                },
            },
            ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
            {
                {
                    Age.L1,
                    new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // Each age carries a complete, self-contained component list rather
                            // than adding to the previous one. Build time goes 15, then 60, then
                            // 120 seconds across L1 to L3.
                            time = 15.0f,
                            costs = new List<Cost>
                            {
                                new Cost
                                {
                                    // The L1 build cost is a single item cost, 2 LOGS, with no
                                    // requirement list, so this age has no research prerequisite.
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.LOGS,
                                    quantity = 2
                                }
                            }
                        },
                        new BuildingProductionDataInfo
                        {
                            processTime = 30.0f,
                            additionalTime = 0.0f,
                            itemStackGroupsProduced = new List<ItemStackGroup>
                            {
                                new ItemStackGroup
                                {
                                    // Production is one stack group holding one stack. Every
                                    // 30-second process at this age yields 1 ENERGY_L1;
                                    // additionalTime is zero at every age.
                                    stacks = new List<ItemStack>
                                    {
                                        new ItemStack
                                        {
                                            // The energy item id differs per age (ENERGY_L1, L2,
                                            // L3), while the output quantity stays 1 throughout.
                                            itemTypeId = ItemID.ENERGY_L1,
                                            quantity = 1
                                        }
                                    }
                                }
                            },
                            itemRequirements = new List<BuildingProductionRequirement>
                            {
                                new BuildingProductionRequirement
                                {
                                    // This requirement names a specific item id, while the food
                                    // requirement below it names a category instead. Each
                                    // requirement entry sets one of these two fields and leaves
                                    // the other at its default.
                                    itemTypeId = ItemID.WATER,
                                    amount = 1
                                },
                                new BuildingProductionRequirement
                                {
                                    itemCategory = Item.Category.FOOD_SIMPLE,
                                    amount = 1
                                },
                            },
                            activeDirtyType = EntityDirtyType.ANIMATION,
                        },
                    }
                },
                {
                    Age.L2,
                    new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // The L2 upgrade costs 4 PLANKS plus 4 STONE and takes 60 seconds. It
                            // is the first age to be gated by a research requirement.
                            time = 60.0f,
                            costs = new List<Cost>
                            {
                                new Cost
                                {
                                    // Costs are a list of separate item entries. Adding a material
                                    // means adding another Cost with type ITEM rather than
                                    // changing an existing entry.
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.PLANKS,
                                    quantity = 4
                                },
                                new Cost
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.STONE,
                                    quantity = 4
                                }
                            },
                            requirements = new List<Requirement>
                            {
                                new Requirement
                                {
                                    // A single Tech_Researched requirement keyed by targetId gates
                                    // this age. L3 uses a different targetId further down.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 50
                                }
                            }
                        },
                        new BuildingProductionDataInfo
                        {
                            processTime = 30.0f,
                            additionalTime = 0.0f,
                            itemStackGroupsProduced = new List<ItemStackGroup>
                            {
                                new ItemStackGroup
                                {
                                    // The output shape matches L1 (one group, one stack, quantity
                                    // 1), with only the item id changed to ENERGY_L2.
                                    stacks = new List<ItemStack>
                                    {
                                        new ItemStack
                                        {
                                            // The ALCOHOL requirement below is the only difference
                                            // in inputs from L1, so inputs grow from two entries
                                            // to three.
                                            itemTypeId = ItemID.ENERGY_L2,
                                            quantity = 1
                                        }
                                    }
                                }
                            },
                            itemRequirements = new List<BuildingProductionRequirement>
                            {
                                new BuildingProductionRequirement
                                {
                                    // Water and simple food are repeated verbatim from L1 because
                                    // each age's list stands alone. Removing them here would drop
                                    // them from L2 even though L1 still has them.
                                    itemTypeId = ItemID.WATER,
                                    amount = 1
                                },
                                new BuildingProductionRequirement
                                {
                                    itemCategory = Item.Category.FOOD_SIMPLE,
                                    amount = 1
                                },
                                new BuildingProductionRequirement
                                {
                                    itemCategory = Item.Category.ALCOHOL,
                                    amount = 1
                                },
                            },
                            activeDirtyType = EntityDirtyType.ANIMATION,
                        },
                    }
                },
                {
                    Age.L3,
                    new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // L3 doubles the L2 build time to 120 seconds and doubles each
                            // material to 8, with BRICKS added as a third material.
                            time = 120.0f,
                            costs = new List<Cost>
                            {
                                new Cost
                                {
                                    // The three L3 costs are 8 PLANKS, 8 STONE and 8 BRICKS, so 24
                                    // items in total against 8 at L2 and 2 at L1.
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.PLANKS,
                                    quantity = 8
                                },
                                new Cost
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.STONE,
                                    quantity = 8
                                },
                                new Cost
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.BRICKS,
                                    quantity = 8
                                },
                            },
                            requirements = new List<Requirement>
                            {
                                new Requirement
                                {
                                    // L3 has its own research gate with targetId 51. That is a
                                    // separate requirement from L2's 50, not an extension of it.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = 51
                                }
                            }
                        },
                        new BuildingProductionDataInfo
                        {
                            processTime = 30.0f,
                            additionalTime = 0.0f,
                            itemStackGroupsProduced = new List<ItemStackGroup>
                            {
                                new ItemStackGroup
                                {
                                    // Output is again one group with one stack of quantity 1, now
                                    // ENERGY_L3.
                                    stacks = new List<ItemStack>
                                    {
                                        new ItemStack
                                        {
                                            // Every age has the same 30-second processTime, so an
                                            // upgrade changes which energy item comes out and what
                                            // it consumes, not how often it produces.
                                            itemTypeId = ItemID.ENERGY_L3,
                                            quantity = 1
                                        }
                                    }
                                }
                            },
                            itemRequirements = new List<BuildingProductionRequirement>
                            {
                                new BuildingProductionRequirement
                                {
                                    // L3 needs four inputs per cycle: water, simple food, alcohol
                                    // and luxury food. It keeps all of L2's inputs and adds
                                    // FOOD_LUXURY.
                                    itemTypeId = ItemID.WATER,
                                    amount = 1
                                },
                                new BuildingProductionRequirement
                                {
                                    itemCategory = Item.Category.FOOD_SIMPLE,
                                    amount = 1
                                },
                                new BuildingProductionRequirement
                                {
                                    itemCategory = Item.Category.ALCOHOL,
                                    amount = 1
                                },
                                new BuildingProductionRequirement
                                {
                                    itemCategory = Item.Category.FOOD_LUXURY,
                                    amount = 1
                                },
                            },
                            activeDirtyType = EntityDirtyType.ANIMATION,
                        },
                    }
                },
            },
            componentInfos = new List<EntityDataComponentInfo>
            {
                new BuildingStorageConstructionDataInfo
                {
                    // These storage components sit in componentInfos rather than
                    // ageComponentsDict, so one layout applies at every age. The construction
                    // storage is on cell (-1,1), 12 high, matching the footprint's
                    // heightOccupation.
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Only the construction storage and the outgoing and
                            // production-incoming points set slotOffset, all to 0. The two
                            // incoming points at (0,1) leave it at its default.
                            coord = new FloorIntVector2(-1, 1),
                            height = 12,
                            slotOffset = 0.0f,
                        },
                    },
                },
                new BuildingStorageConstructionIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Construction-incoming storage and ordinary incoming storage both
                            // point at cell (0,1), height 3. Moving one without the other would
                            // split deliveries across two cells.
                            coord = new FloorIntVector2(0, 1),
                            height = 3,
                        },
                    },
                },
                new BuildingStorageIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // This cell, (0,1), is also the one whose north and east edges are
                            // listed as inaccessible in the footprint.
                            coord = new FloorIntVector2(0, 1),
                            height = 3,
                        },
                    },
                },
                new BuildingStorageOutgoingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Outgoing storage is a single shelf slot on cell (-1,0), 1 high,
                            // nudged by centreOffset (0.13, -0.26). It shares the cell with the
                            // production-incoming point below, which sits at height 3 with offset
                            // (0, 0.4).
                            coord = new FloorIntVector2(-1, 0),
                            height = 1,
                            shelfItemSlotCount = 1,
                            slotOffset = 0.0f,
                            centreOffset = new FloorVector2(0.13f, -0.26f),
                        },
                    },
                },
                new BuildingStorageProductionIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Cell (-1,0) hosts outgoing storage, production-incoming storage, the
                            // resident's work position and the construction idle spot. It is the
                            // busiest cell in the footprint.
                            coord = new FloorIntVector2(-1, 0),
                            height = 3,
                            slotOffset = 0.0f,
                            centreOffset = new FloorVector2(0.0f, 0.4f),
                        },
                    },
                },
            },
            unitPositions = new List<UnitPositionInfo>
            {
                new UnitPositionInfo
                {
                    // The resident is not initial and has separate home and work positions: home
                    // on (0,0) at sub (-0.0, 0.4), work on (-1,0) at sub (0, 0.4). The -0.0f
                    // compares equal to 0.0f. The utility unit below is initial and sets only a
                    // home offset, at (0,0) with sub (0.2, 0).
                    unitTypeId = UnitID.RESIDENT,
                    isInitial = false,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = -0.0f,
                        subY = 0.4f,
                    },
                    workLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(-1, 0),
                        subX = 0.0f,
                        subY = 0.4f,
                    },
                },
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0.2f,
                        subY = 0.0f,
                    },
                },
            },
            constructionSiteIdleLoc = new FloorIntVector2SubLocation
            {
                coord = new FloorIntVector2(-1, 0),
                subX = 0.0f,
                subY = 0.0f,
            },
            constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
            {
                new FloorIntVector2SubLocation
                {
                    // The construction site has one idle spot at the centre of (-1,0) and two
                    // worker spots. One worker spot is on (-1,1) shifted +0.2 in x, the other on
                    // (-1,0) shifted (-0.2, -0.4). All of these lie inside the footprint cells.
                    coord = new FloorIntVector2(-1, 1),
                    subX = 0.2f,
                    subY = 0.0f,
                },
                new FloorIntVector2SubLocation
                {
                    coord = new FloorIntVector2(-1, 0),
                    subX = -0.2f,
                    subY = -0.4f,
                },
            },
        };
        // The object initializer has fully finished before this Add runs, so the list never holds
        // a half-built entry. This is the only place the definition becomes visible to the rest of
        // the game.
        buildingInfos.Add(residenceInfo);
    }
}
