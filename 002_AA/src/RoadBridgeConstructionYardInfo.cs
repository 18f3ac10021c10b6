/*
 * Registers the road-bridge construction yard definition when the game starts, following the same
 * staged fill of one BuildingInfo object used by the other definitions. It sets a 2×2 footprint,
 * an age-0 entry whose construction costs no items but needs one researched tech, a production
 * component tied to road bridges, two storage components that apply in every age, and three unit
 * spots. The finished object is appended to Buildings.buildings last.
 */
using System.Collections.Generic;
using UnityEngine;
using MiscellaneousCategory = Game.MiscellaneousCategory;

public class RoadBridgeConstructionYardInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this private static method once, after the first scene has loaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    private static void OnInit()
    {
        List<BuildingInfo> v = Buildings.buildings;

        // c, d and e all refer to this one object, because BuildingInfo is a class.
        BuildingInfo c = new BuildingInfo
        {
            typeId = BuildingID.RoadBridge_ConstructionDepot,
            category = Building.Category.Road_Bridge_Construction
        };

        BuildingInfo d = c;

        // Occupation
        List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();

        // The footprint covers x = 0..1 and y = 0..1. Only this tile sets heightOccupation (12);
        // the other three keep the BuildingBaseOffset default.
        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(0, 0),
            heightOccupation = 12,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.WEST
            }
        });

        // This is the only tile marked impassable, and it blocks its EAST and SOUTH sides.
        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(1, 0),
            isPassable = false,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.EAST, FloorIntVector2.SOUTH
            }
        });

        // Along with (1,1), this tile makes up the top row, and each blocks NORTH plus its own
        // outer side.
        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(0, 1),
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.WEST, FloorIntVector2.NORTH
            },
        });

        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(1, 1),
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.EAST, FloorIntVector2.NORTH
            },
        });

        d.baseOffsets = baseOffsets;

        // Variations
        {
            BuildingInfo e = c;

            Dictionary<Age, List<EntityDataComponentInfo>> dictionary = new Dictionary<Age, List<EntityDataComponentInfo>>();

            {
                // As in the other definitions, only age 0 is filled in.
                int age = 0;

                List<EntityDataComponentInfo> list = new List<EntityDataComponentInfo>();

                // Building construction
                list.Add(new BuildingConstructionDataInfo
                {
                    time = 15.0f,

                    costs = new List<Cost>
                    {
                    },

                    requirements = new List<Requirement>
                    {
                        new Requirement
                        {
                            // The cost list is empty, so construction depends only on this single
                            // tech requirement, whose targetId is 130.
                            type = Requirement.Type.Tech_Researched,
                            targetId = 130
                        }
                    }
                });

                // Building production
                list.Add(new BuildingProductionRoadBridgeConstructionDepotDataInfo
                {
                    miscCatProduced = MiscellaneousCategory.ROAD_BRIDGES,

                    itemRequirements = new List<BuildingProductionRequirement>
                    {
                        new BuildingProductionRequirement
                        {
                            // The requirement is given as a miscellaneous category, not as a
                            // single item type.
                            miscCatTypeId = MiscellaneousCategory.VARIOUS_ITEMS
                        }
                    }
                });

                // Dictionary.Add throws if age 0 is already present, which cannot happen here
                // because the dictionary is newly made.
                dictionary.Add((Age)age, list);
            }

            e.ageComponentsDict = dictionary;
        }

        // Other
        {
            BuildingInfo e = c;

            List<EntityDataComponentInfo> list = new List<EntityDataComponentInfo>();

            // Storage incoming
            list.Add(new BuildingStorageIncomingDataInfo
            {
                isAllowedRules = true,
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // This is the only storage component in these files that sets
                        // isAllowedRules; it is a height-3 spot on the impassable tile (1,0).
                        coord = new FloorIntVector2(1, 0),
                        height = 3
                    }
                }
            });

            // Storage production incoming
            list.Add(new BuildingStorageProductionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // slotOffset is set explicitly to 0 here and nowhere else in these files.
                        coord = new FloorIntVector2(0, 1),
                        height = 3,
                        slotOffset = 0
                    }
                }
            });

            // Replaces componentInfos on the shared definition.
            e.componentInfos = list;
        }

        // Unit position
        {
            BuildingInfo e = c;
            e.unitPositions = new List<UnitPositionInfo>
            {
                new UnitPositionInfo
                {
                    // The builder's home is on (1,1), shifted by subX -0.3, and no work offset is
                    // given.
                    unitTypeId = UnitID.ROAD_BRIDGE_BUILDER,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(1, 1),
                        subX = -0.3f,
                        subY = 0.0f
                    }
                },

                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0.2f,
                        subY = 0.25f
                    },
                    isInitial = true
                },

                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0.2f,
                        subY = -0.25f
                    },
                    isInitial = true
                }
            };
        }

        // Is available
        d.isAvailable = false;

        // The definition is appended only after all of its fields are set.
        v.Add(d);
    }
}
