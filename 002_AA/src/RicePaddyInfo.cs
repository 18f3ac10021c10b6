/*
 * Builds one BuildingInfo for the rice paddy and appends it to the shared Buildings.buildings list
 * when the game starts. Unity calls the private static hook once the first scene has loaded. The
 * hook fills in a single object in stages: the type and category, then the 3×3 ground footprint,
 * then a per-age component dictionary holding construction cost and production, then storage
 * components that apply in every age, and finally the unit spots. Only after all of that is the
 * object added to the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from BuildingInfo but is never instantiated in this code; it only hosts the static
/// registration hook, and the object it registers is a plain BuildingInfo.
/// </summary>
public class RicePaddyInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this parameterless private static method once, after the first scene finishes
    /// loading; nothing in this code calls it directly.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    private static void OnInit()
    {
        // Holds a reference to the shared list; the new definition reaches it only through the Add
        // at the end of the method.
        List<BuildingInfo> v = Buildings.buildings;

        // BuildingInfo is a class, so c, d and every e below all name this same object, and each
        // assignment through any of them changes this one definition.
        BuildingInfo c = new BuildingInfo
        {
            typeId = BuildingID.Rice_Paddy,
            category = Building.Category.Food_Production1
        };

        BuildingInfo d = c;

        // Occupation
        List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();

        // The footprint spans x = -1..1 and y = 0..2, which gives nine tiles, and every tile
        // occupies height 12.
        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(0, 0),
            heightOccupation = 12
        });

        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(0, 1),
            heightOccupation = 12
        });

        // This is the only tile that sets sidesToAdjust, and it lists just NORTH, on the top row
        // of the centre column.
        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(0, 2),
            heightOccupation = 12,
            sidesToAdjust = new List<FloorIntVector2> { FloorIntVector2.NORTH }
        });

        // The tiles at x = 1 block EAST and the tiles at x = -1 block WEST. Edge rows add SOUTH (y
        // = 0) or NORTH (y = 2), except where the listed sides below show otherwise.
        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(1, 0),
            heightOccupation = 12,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.EAST, FloorIntVector2.SOUTH, FloorIntVector2.NORTH
            },
        });

        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(1, 1),
            heightOccupation = 12,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.EAST, FloorIntVector2.NORTH, FloorIntVector2.SOUTH
            },
        });

        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(1, 2),
            heightOccupation = 12,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.EAST, FloorIntVector2.NORTH
            },
        });

        // Only the two west corners, (-1,0) and (-1,2), set isPassable explicitly; every other
        // tile keeps the BuildingBaseOffset default.
        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(-1, 0),
            heightOccupation = 12,
            isPassable = false,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.WEST, FloorIntVector2.SOUTH
            },
        });

        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(-1, 1),
            heightOccupation = 12,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.WEST
            },
        });

        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(-1, 2),
            heightOccupation = 12,
            isPassable = false,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.WEST, FloorIntVector2.NORTH
            },
        });

        // Assigned through d, but this is the same object as c.
        d.baseOffsets = baseOffsets;

        // Variations
        {
            BuildingInfo e = c;

            // Maps each Age to the components used in that era. Dictionary.Add throws if the same
            // age is added twice.
            Dictionary<Age, List<EntityDataComponentInfo>> dictionary = new Dictionary<Age, List<EntityDataComponentInfo>>();

            {
                // Only age 0 gets an entry, which is cast to Game.Age when it is added at the end
                // of this block.
                int age = 0;

                List<EntityDataComponentInfo> list = new List<EntityDataComponentInfo>();

                // Building construction
                list.Add(new BuildingConstructionDataInfo
                {
                    time = 15.0f,

                    costs = new List<Cost>
                    {
                        new Cost
                        {
                            // Building the paddy costs 2 LOGS and takes 15 time units, with no
                            // research requirement listed.
                            type = Cost.Type.ITEM,
                            itemTypeId = ItemID.LOGS,
                            quantity = 2,
                        }
                    },
                });

                // Building production
                list.Add(new BuildingProductionDataInfo
                {
                    itemStackGroupsProduced = new List<ItemStackGroup>
                    {
                        new ItemStackGroup
                        {
                            id = 0,
                            stacks = new List<ItemStack>
                            {
                                new ItemStack
                                {
                                    itemTypeId = ItemID.MEAT,
                                    quantity = 1
                                }
                            }
                        }
                    },
                    processTime = 37.5f,
                    minProcessTime = 7.5f,
                    defaultProductionBalance = 0,

                    itemRequirements = new List<BuildingProductionRequirement>
                    {
                        new BuildingProductionRequirement
                        {
                            animalTypeId = AnimalID.SHEEP
                        }
                    }
                });


                // Building structures
                list.Add(new BuildingStructuresDataInfo
                {
                    structureAllowances = new List<BuildingStructureAllowanceDataInfo>
                    {
                        new BuildingStructureAllowanceDataInfo
                        {
                            // Allows up to 20 Rice_Paddy_Field structures, with a minimum of 10,
                            // which is half the allowance.
                            structureTypeId = StructureID.Rice_Paddy_Field,
                            amount = 20,
                            minAmount = 10,
                            reductionInProcessTime = 1.0f,
                            doesRequiresContinuous = true
                        }
                    }
                });

                dictionary.Add((Age)age, list);
            }

            // Replaces any existing age dictionary on the shared definition with the one built
            // here.
            e.ageComponentsDict = dictionary;
        }

        // Other
        {
            BuildingInfo e = c;

            // Unlike the age dictionary, these components go into componentInfos and are not keyed
            // by age.
            List<EntityDataComponentInfo> list = new List<EntityDataComponentInfo>();

            // Storage construction incoming
            list.Add(new BuildingStorageConstructionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // Tile (-1,0) is also one of the outgoing storage spots below, the one
                        // restricted to WOOL.
                        coord = new FloorIntVector2(-1, 0),
                        height = 3
                    }
                }
            });

            // Storage construction
            list.Add(new BuildingStorageConstructionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // Tile (1,0) holds this height-20 construction store and also the height-1
                        // production store added below.
                        coord = new FloorIntVector2(1, 0),
                        height = 20
                    }
                }
            });

            // Storage outgoing
            list.Add(new BuildingStorageOutgoingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // Each outgoing spot accepts only its restrictedItemTypeId, so the two
                        // west corners each hold a single item type at height 2.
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
            });

            // Storage production
            list.Add(new BuildingStorageProductionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        coord = new FloorIntVector2(1, 0),
                        height = 1
                    }
                }
            });

            // Replaces componentInfos on the same definition.
            e.componentInfos = list;
        }

        // Unit position
        {
            BuildingInfo e = c;
            // The worker's home is on (1,1) and its work spot is on the neighbouring tile (1,0).
            // The UTILITY unit sits at the centre of (-1,1) and is the only entry marked
            // isInitial.
            e.unitPositions = new List<UnitPositionInfo>
            {
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.DEFAULT_WORKER,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(1, 1),
                        subX = -0.2f,
                        subY = 0.0f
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
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(-1, 1),
                        subX = 0.0f,
                        subY = 0.0f
                    },
                    isInitial = true
                }
            };
        }

        // Is available
        d.isAvailable = false;

        // The definition is appended only after every field above has been set, so the shared list
        // never holds a partly built entry from this method.
        v.Add(d);
    }
}
