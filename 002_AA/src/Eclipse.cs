/*
 * Registers two building definitions in the game's shared building list when Unity starts the
 * runtime. Each of the two classes holds one static hook that builds a whole BuildingInfo in a
 * single object initializer and appends it to Buildings.buildings. Settings that change with the
 * building's age (construction cost, production, fuel) live in ageComponentsDict keyed by Age.
 * Footprint, storage spots and unit positions sit outside that dictionary, so they are the same
 * for every age. All coordinates are tile offsets from the building's (0,0) tile, and
 * sub-locations add fractional offsets inside a tile. The two hooks share only that list and never
 * call each other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

#region Mod Info
/// <summary>
/// Serves only as the home of the static hook below. Nothing here creates an instance of this
/// class; the hook builds a plain BuildingInfo instead.
/// </summary>
public class LumberjackHutInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this parameterless static method once when the runtime loads, with no instance,
    /// so it must stay static. With the attribute's default setting, the call comes after the first
    /// scene has loaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        //Use this function to define all the building's properties that you would in the editor
        var buildings = Buildings.buildings;

        // Every field is set inside one object initializer, so the definition is complete before
        // it reaches the shared list. Any field not named here keeps the value BuildingInfo gives
        // it by default.
        BuildingInfo lumberjackHut = new BuildingInfo()
        {
            typeId = BuildingID.Lumberjack_Hut,
            category = Building.Category.Resource_Collection,

            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset(){
                    // The footprint is a 2x3 block: x runs from -1 to 0 and y from 0 to 2, six
                    // tiles in all. Outer edges are closed through inaccessibleDirections: EAST on
                    // the x=0 column, WEST on the x=-1 column, NORTH on the y=2 row and SOUTH on
                    // (-1,0). That leaves the south side of (0,0) as the only outer edge not
                    // listed. Only (0,2) sets heightOccupation, at 23.
                    coord = new FloorIntVector2(0, 0),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.EAST}},

                new BuildingBaseOffset(){
                    coord = new FloorIntVector2(0, 1),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.EAST}},

                new BuildingBaseOffset(){
                    coord = new FloorIntVector2(0, 2),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.NORTH, FloorIntVector2.EAST},
                    heightOccupation = 23,
                    isPassable = false},

                new BuildingBaseOffset(){
                    coord = new FloorIntVector2(-1, 0),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.WEST, FloorIntVector2.SOUTH},
                    isPassable = false},

                new BuildingBaseOffset(){
                    coord = new FloorIntVector2(-1, 1),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.WEST},
                    isPassable = false},

                new BuildingBaseOffset(){
                    coord = new FloorIntVector2(-1, 2),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.NORTH, FloorIntVector2.WEST},
                    isPassable = false},
            },

            ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>()
            {
                { Age.A, new List<EntityDataComponentInfo>
                    {

                        new BuildingConstructionDataInfo {
                            // Age A is the cheapest tier: 2 logs and 5 seconds. It is the only
                            // tier with no requirements list, so no research gates it, and the
                            // only one that sets energyCost, to 0.
                            time = 5f,
                            costs = new List<Cost>
                            {
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.LOGS, quantity = 2 }
                            },
                            energyCost = 0
                        },


                        new BuildingProductionLumberjackDataInfo()
                        {
                            processTime = 7.5f,
                            additionalTime = 7.5f,

                            itemStackGroupsProduced = new List<ItemStackGroup>
                            {
                                new ItemStackGroup
                                {
                                    // Each age has its own output group. Only the log quantity and
                                    // the timings change between tiers.
                                    stacks = new List<ItemStack>
                                    {
                                        new ItemStack()
                                        {
                                            // Counting processTime alone, log output rises with
                                            // age: Age A gives 1 log per 7.5 s (about 0.13 per
                                            // second), Age B 2 per 8.5 s (about 0.24), Age C 3 per
                                            // 9 s (about 0.33). Adding additionalTime to each
                                            // cycle gives totals of 15, 16.7 and 18 seconds.
                                            itemTypeId = ItemID.LOGS,
                                            quantity = 1
                                        },
                                    }
                                }
                            },

                            //just wood, can cut down any tree-categorised entity.
                            itemRequirements = new List<BuildingProductionRequirement>
                            {
                                new BuildingProductionRequirement
                                {
                                    // This requirement matches a miscellaneous category rather
                                    // than a single item id. It sets no amount, unlike the
                                    // workshop's item requirements, which set amount = 1. Radius
                                    // 50 and clearance mode are the same in all three tiers.
                                    miscCatTypeId = Game.MiscellaneousCategory.TREES
                                }
                            },
                            radius = 50,
                            isClearanceModeAvailable = true,
                        },

                        new BuildingFuelConsumptionDataInfo()
                        {
                            fuelRequirements = new List<BuildingFuelConsumptionRequirement>()
                            {
                                new BuildingFuelConsumptionRequirement
                                {
                                    // Each tier names its own energy item (L1, L2, L3) at the same
                                    // rate of 1 per day. Changing a tier's fuel means editing that
                                    // tier's entry only.
                                    itemTypeId = ItemID.ENERGY_L1,
                                    usageRatePerDay = 1f,
                                },
                            },
                        }
                    }
                },
                { Age.B, new List<EntityDataComponentInfo>
                {
                        new BuildingConstructionDataInfo {
                            // Age B costs 6 stone and 6 planks (12 items) and takes 60 seconds,
                            // twelve times Age A's 5 seconds.
                            time = 60f,
                            costs = new List<Cost>
                            {
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 6 },
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 6 }
                            },
                            requirements = new List<Requirement>()
                            {
                                new Requirement
                                {
                                    // targetId stores the integer value of the TechID enum
                                    // through a cast. The workshop's only tier uses the same
                                    // Ax_Technique requirement, so that one research unlocks both
                                    // this tier and the workshop.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = (int)TechID.Ax_Technique,
                                }
                            }
                        },


                        new BuildingProductionLumberjackDataInfo()
                        {
                            processTime = 8.5f,
                            additionalTime = 8.2f,

                            itemStackGroupsProduced = new List<ItemStackGroup>
                            {
                                new ItemStackGroup
                                {
                                    // Age B yields 2 logs per cycle. Its timings are 8.5 s plus
                                    // 8.2 s, so the two values are not equal as they are in Ages A
                                    // and C.
                                    stacks = new List<ItemStack>
                                    {
                                        new ItemStack()
                                        {
                                            // A quantity of 2 here against processTime 8.5 gives
                                            // the 0.24 logs per second in the comparison above.
                                            itemTypeId = ItemID.LOGS,
                                            quantity = 2
                                        },
                                    }
                                }
                            },

                            //just wood, can cut down any tree-categorised entity.
                            itemRequirements = new List<BuildingProductionRequirement>
                            {
                                new BuildingProductionRequirement
                                {
                                    // The same tree-category requirement is repeated in every
                                    // tier, because each age's list is a separate object. Editing
                                    // one tier's copy does not change the others.
                                    miscCatTypeId = Game.MiscellaneousCategory.TREES
                                }
                            },
                            radius = 50,
                            isClearanceModeAvailable = true,
                        },

                        new BuildingFuelConsumptionDataInfo()
                        {
                            fuelRequirements = new List<BuildingFuelConsumptionRequirement>()
                            {
                                new BuildingFuelConsumptionRequirement
                                {
                                    // Age B switches fuel to ENERGY_L2 and keeps the usage rate at
                                    // 1 per day.
                                    itemTypeId = ItemID.ENERGY_L2,
                                    usageRatePerDay = 1f,
                                },
                            },
                        }
                }
                },
                { Age.C, new List<EntityDataComponentInfo>
                {
                        new BuildingConstructionDataInfo {
                            // Age C is the most expensive tier: 8 stone, 8 bricks and 8 planks (24
                            // items) over 120 seconds. That is double Age B's item count and
                            // double its time.
                            time = 120f,
                            costs = new List<Cost>
                            {
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 8 },
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.BRICKS, quantity = 8 },
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 8 }
                            },
                            requirements = new List<Requirement>()
                            {
                                new Requirement
                                {
                                    // Age C is gated by Crosscut_Saw rather than Ax_Technique,
                                    // again stored as the enum's integer value.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = (int)TechID.Crosscut_Saw,
                                }
                            }
                        },


                        new BuildingProductionLumberjackDataInfo()
                        {
                            processTime = 9f,
                            additionalTime = 9f,

                            itemStackGroupsProduced = new List<ItemStackGroup>
                            {
                                new ItemStackGroup
                                {
                                    // Age C's output group yields the most logs per cycle of the
                                    // three tiers.
                                    stacks = new List<ItemStack>
                                    {
                                        new ItemStack()
                                        {
                                            // Three logs over 9 s plus 9 s gives 18 seconds per
                                            // cycle, or 6 seconds per log counting both times.
                                            itemTypeId = ItemID.LOGS,
                                            quantity = 3
                                        },
                                    }
                                }
                            },

                            //just wood, can cut down any tree-categorised entity.
                            itemRequirements = new List<BuildingProductionRequirement>
                            {
                                new BuildingProductionRequirement
                                {
                                    // Same tree-category requirement as the earlier tiers, again
                                    // held in a separate list.
                                    miscCatTypeId = Game.MiscellaneousCategory.TREES
                                }
                            },
                            radius = 50,
                            isClearanceModeAvailable = true,
                        },

                        new BuildingFuelConsumptionDataInfo()
                        {
                            fuelRequirements = new List<BuildingFuelConsumptionRequirement>()
                            {
                                new BuildingFuelConsumptionRequirement
                                {
                                    // Age C uses ENERGY_L3 at the same rate of 1 per day.
                                    itemTypeId = ItemID.ENERGY_L3,
                                    usageRatePerDay = 1f,
                                },
                            },
                        }
                }
                },

            },



            componentInfos = new List<EntityDataComponentInfo>
            {
                new BuildingPriorityLayersDataInfo(),

                new BuildingStorageConstructionDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Construction storage sits on (0,2), the impassable tile with
                            // heightOccupation 23, at height 10. The production storage below uses
                            // the same tile at height 3, and both set slotOffset to 0.
                            coord = new FloorIntVector2(0, 2),
                            height = 10,
                            slotOffset = 0f,
                        }
                    }
                },
                new BuildingStorageConstructionIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Construction deliveries come in at (-1,1). The outgoing storage
                            // below also uses (-1,1), so both share that impassable tile.
                            coord = new FloorIntVector2(-1, 1),
                            height = 3,
                        }
                    }
                },
                new BuildingStorageIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // General incoming storage sits on (-1,0), the corner tile closed on
                            // its west and south sides.
                            coord = new FloorIntVector2(-1, 0),
                            height = 3,
                        }
                    }
                },
                new BuildingStorageOutgoingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Outgoing goods sit on (-1,1), the same tile and height as the
                            // construction incoming spot.
                            coord = new FloorIntVector2(-1, 1),
                            height = 3,
                        }
                    }
                },
                new BuildingStorageProductionIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Production input is held on (0,1). Both units and the construction
                            // site also use that tile.
                            coord = new FloorIntVector2(0, 1),
                            height = 3,
                        },
                    }
                },
                new BuildingStorageProductionDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Production output goes to (0,2), the same tile as construction
                            // storage, at a lower height of 3.
                            coord = new FloorIntVector2(0, 2),
                            height = 3,
                            slotOffset = 0f,
                        }
                    }
                },

            },

            unitPositions = new List<UnitPositionInfo>
            {
                new UnitPositionInfo { unitTypeId = UnitID.LUMBERJACK,
                homeLayerOffset = new FloorIntVector2SubLocation()
                {
                    coord = new FloorIntVector2(0, 1),
                    subX = 0f,
                    subY = 0f,
                }},    //Positions to spawn the units

                new UnitPositionInfo { unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                homeLayerOffset = new FloorIntVector2SubLocation()
                {
                    coord = new FloorIntVector2(0, 1),
                    subX = -0.4f,
                    subY = -0.3f,
                }},    //Positions to spawn the units

            },

            constructionSiteIdleLoc = new FloorIntVector2SubLocation(){
                    coord = new FloorIntVector2(0, 1),
                    subX = 0,
                    subY = 0,
                },
            constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>()
            {
                new FloorIntVector2SubLocation()
                {
                    // Two construction workers stand at mirrored spots on (0,1): x = +0.3 and
                    // -0.3, both at y = 0.4. The idle spot above is the centre of the same tile.
                    coord = new FloorIntVector2(0, 1),
                    subX = 0.3f,
                    subY = 0.4f,
                },

                new FloorIntVector2SubLocation()
                {
                    coord = new FloorIntVector2(0, 1),
                    subX = -0.3f,
                    subY = 0.4f,
                }
            },

        };

        // List.Add appends the definition without checking for an entry with the same typeId.
        buildings.Add(lumberjackHut);
    }
}
/// <summary>
/// Like the hut's class, this class only hosts a static hook that builds and registers a plain
/// BuildingInfo.
/// </summary>
public class MetalsmithInfo : BuildingInfo
{
    /// <summary>
    /// Unity runs this hook at startup just like the hut's. The two hooks do not depend on each
    /// other's output.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        //Use this function to define all the building's properties that you would in the editor
        var buildings = Buildings.buildings;

        // The workshop definition is typed as Blacksmith in the Item_Production category. It
        // defines a single age tier.
        BuildingInfo smithy = new BuildingInfo()
        {
            typeId = BuildingID.Blacksmith,
            category = Building.Category.Item_Production,

            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset(){
                    // The footprint is a 3x3 block: x from -1 to 1 and y from 0 to 2. Rows y=0 and
                    // y=1 occupy height 12 and row y=2 occupies 16. (0,0), (0,1) and the x=1
                    // column leave isPassable unset, while (-1,0), (1,0) and (0,2) set it to
                    // false. (0,0) lists no inaccessible directions, so its south side is the only
                    // outer edge left open.
                    coord = new FloorIntVector2(0, 0),
                    heightOccupation = 12},

                new BuildingBaseOffset(){
                    coord = new FloorIntVector2(-1, 0),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.WEST, FloorIntVector2.SOUTH},
                    heightOccupation = 12,
                    isPassable = false},

                new BuildingBaseOffset(){  //In here to keep the collision type the same across the rest of the base
                    coord = new FloorIntVector2(1, 0),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.NORTH, FloorIntVector2.EAST, FloorIntVector2.SOUTH},
                    heightOccupation = 12,
                    isPassable = false},



                new BuildingBaseOffset(){
                    coord = new FloorIntVector2(0, 1),
                    heightOccupation = 12},

                new BuildingBaseOffset(){
                    coord = new FloorIntVector2(-1, 1),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.WEST},
                    heightOccupation = 12},

                new BuildingBaseOffset(){   //In here to keep the collision type the same across the rest of the base
                    coord = new FloorIntVector2(1, 1),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.EAST},
                    heightOccupation = 12},




                new BuildingBaseOffset(){
                    coord = new FloorIntVector2(0, 2),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.NORTH, FloorIntVector2.EAST, FloorIntVector2.SOUTH},
                    heightOccupation = 16,
                    isPassable = false},

                new BuildingBaseOffset(){
                    coord = new FloorIntVector2(-1, 2),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.NORTH, FloorIntVector2.WEST},
                    heightOccupation = 16},

                new BuildingBaseOffset(){   //In here to keep the collision type the same across the rest of the base
                    coord = new FloorIntVector2(1, 2),
                    inaccessibleDirections = new List<FloorIntVector2>(){FloorIntVector2.NORTH, FloorIntVector2.EAST},
                    heightOccupation = 16},
            },

            ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>()
            {
                { Age.A, new List<EntityDataComponentInfo>
                    {

                        new BuildingConstructionDataInfo {
                            // Age A is the only key in this building's ageComponentsDict. Its
                            // construction takes 120 seconds and costs 10 planks and 10 stone (20
                            // items).
                            time = 120f,
                            costs = new List<Cost>
                            {
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 10 },
                                new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 10 },
                            },
                            requirements = new List<Requirement>()
                            {

                                new Requirement
                                {
                                    // This is the same research the hut's Age B needs, stored as
                                    // the enum's integer value.
                                    type = Requirement.Type.Tech_Researched,
                                    targetId = (int)TechID.Ax_Technique,
                                }
                            }
                        },

                        new BuildingProductionDataInfo
                        {
                            processTime = 13f,
                            displayProcessTime = 15f,

                            itemStackGroupsProduced = new List<ItemStackGroup>
                            {
                                new ItemStackGroup
                                {
                                    // Each cycle outputs a single group with one stack.
                                    stacks = new List<ItemStack>
                                    {
                                        new ItemStack
                                        {
                                            // One tool per cycle. processTime is 13 while
                                            // displayProcessTime is 15, so code reading either
                                            // field sees a different number.
                                            itemTypeId = ItemID.TOOLS,
                                            quantity = 1
                                        },
                                    }
                                }
                            },
                            itemRequirements = new List<BuildingProductionRequirement>
                            {
                                new BuildingProductionRequirement
                                {
                                    // Each cycle consumes 1 iron and 1 plank to make 1 tool. For
                                    // example, 5 cycles use 5 iron and 5 planks, give 5 tools, and
                                    // take 65 seconds of processTime.
                                    amount = 1,
                                    itemTypeId = ItemID.IRON
                                },
                                new BuildingProductionRequirement
                                {
                                    amount = 1,
                                    itemTypeId = ItemID.PLANKS
                                },

                            }
                        },
                        new BuildingFuelConsumptionDataInfo()
                        {
                            fuelRequirements = new List<BuildingFuelConsumptionRequirement>()
                            {
                                new BuildingFuelConsumptionRequirement
                                {
                                    // Fuel is chosen by itemCategory FUEL rather than by a single
                                    // itemTypeId, unlike the hut's tiers. It is used at 1 per day.
                                    itemCategory = Item.Category.FUEL,
                                    usageRatePerDay = 1f,
                                },
                            },
                        }
                    }
                },
            },
            componentInfos = new List<EntityDataComponentInfo>
            {
                new BuildingStorageConstructionIncomingDataInfo
                {
                    // Construction deliveries land on (1,0) at height 3. The outgoing storage
                    // below uses the same tile at height 2.
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            coord = new FloorIntVector2(1, 0),
                            height = 3,
                        },
                    }
                },
                new BuildingStorageConstructionDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Construction storage is on the centre tile (0,1) at height 10. That
                            // tile lists no inaccessible directions and leaves isPassable unset.
                            coord = new FloorIntVector2(0, 1),
                            height = 10,
                        }
                    }
                },
                new BuildingStorageIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // General incoming storage sits on the corner tile (-1,0), which is
                            // closed on its west and south sides.
                            coord = new FloorIntVector2(-1, 0),
                            height = 3,
                        },
                    }
                },
                new BuildingStorageOutgoingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Outgoing goods share tile (1,0) with construction deliveries, one
                            // unit of height lower.
                            coord = new FloorIntVector2(1, 0),
                            height = 2,
                        },
                    }
                },
                new BuildingStorageProductionIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Production input sits on (-1,2) at height 1. Its centreOffset moves
                            // the spot 0.4 along x, toward (0,2).
                            coord = new FloorIntVector2(-1, 2),
                            height = 1,
                            slotOffset = 0,
                            centreOffset = new FloorVector2(0.4f, 0),
                        },
                    }
                },
                new BuildingStorageProductionDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Tools are stored on (1,1). The smith's work spot, set in
                            // unitPositions below, is on the same tile, 0.4 toward -x.
                            coord = new FloorIntVector2(1, 1),
                            height = 1,
                        }
                    }
                },

            },

            unitPositions = new List<UnitPositionInfo>
            {
                new UnitPositionInfo { unitTypeId = UnitID.BLACKSMITH,
                homeLayerOffset = new FloorIntVector2SubLocation()
                {
                    coord = new FloorIntVector2(0, 1),
                    subX = 0f,
                    subY = 0f,
                },
                workLayerOffset = new FloorIntVector2SubLocation()
                {
                    coord = new FloorIntVector2(1, 1),
                    subX = -0.4f,
                    subY = 0f,
                    rotationY = 290,    //this controls the facing the direction of the unit when they work at a location
                },},

                new UnitPositionInfo { unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                homeLayerOffset = new FloorIntVector2SubLocation()
                {
                    coord = new FloorIntVector2(0, 0),
                    subX = -0.2f,
                    subY = 0f,
                }},

                new UnitPositionInfo { unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                homeLayerOffset = new FloorIntVector2SubLocation()
                {
                    coord = new FloorIntVector2(0, 0),
                    subX = 0f,
                    subY = 0.3f,
                }},

            },



        };

        // Appends the workshop to the same shared list the hut's hook adds to, again without
        // checking for a duplicate typeId.
        buildings.Add(smithy);
    }
}
#endregion
