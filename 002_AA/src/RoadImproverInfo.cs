/*
 * Registers the road improver definition at startup and is the only one of these definitions with
 * two eras. Age 0 builds from planks and stone and works with stone roads, while age 1 costs more
 * and uses bricks and brick roads. The method fills a single BuildingInfo in stages: the 2×3
 * footprint, the per-age construction and production dictionary, five era-independent components
 * (four storage roles and priority layers), unit spots, and construction-site positions. It then
 * appends the object to Buildings.buildings. Every stage writes through an alias of the same
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using MiscellaneousCategory = Game.MiscellaneousCategory;

public class RoadImproverInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this private static method once, after the first scene has loaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    private static void OnInit()
    {
        List<BuildingInfo> v = Buildings.buildings;

        // c, d and e are the same instance. This method finishes with v.Add(c) instead of d, which
        // is the same object.
        BuildingInfo c = new BuildingInfo
        {
            typeId = BuildingID.Road_Layer,
            category = Building.Category.Transport
        };

        BuildingInfo d = c;

        // Occupation
        List<BuildingBaseOffset> baseOffsets = new List<BuildingBaseOffset>();

        // The footprint spans x = -1..0 and y = 0..2, which gives six tiles.
        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(0, 0),
            heightOccupation = 12
        });

        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(-1, 0),
            heightOccupation = 12,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.SOUTH, FloorIntVector2.WEST
            }
        });

        // Only EAST is blocked here, so this middle-right tile stays open on its other three
        // sides.
        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(0, 1),
            heightOccupation = 12,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.EAST
            }
        });

        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(-1, 1),
            heightOccupation = 12,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.WEST
            }
        });

        // This tile is the only one occupying height 16; all the others occupy 12. It also hosts
        // three of the storage roles below.
        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(0, 2),
            heightOccupation = 16,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.NORTH, FloorIntVector2.EAST
            }
        });

        baseOffsets.Add(new BuildingBaseOffset
        {
            coord = new FloorIntVector2(-1, 2),
            heightOccupation = 12,
            inaccessibleDirections = new List<FloorIntVector2>
            {
                FloorIntVector2.NORTH, FloorIntVector2.WEST
            }
        });

        d.baseOffsets = baseOffsets;

        // Variations
        {
            BuildingInfo e = c;

            // Holds two entries, age 0 (stone) and age 1 (brick). Adding the same age twice would
            // make Dictionary.Add throw.
            Dictionary<Age, List<EntityDataComponentInfo>> dictionary = new Dictionary<Age, List<EntityDataComponentInfo>>();

            {
                int age = 0;

                List<EntityDataComponentInfo> list = new List<EntityDataComponentInfo>();

                // Building construction
                list.Add(new BuildingConstructionDataInfo
                {
                    time = 60.0f,

                    costs = new List<Cost>
                    {
                        new Cost
                        {
                            // Age 0 construction takes 60 time units and costs 4 PLANKS plus 4
                            // STONE.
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
                            // Both listed techs, 50 and 75, are required.
                            type = Requirement.Type.Tech_Researched,
                            targetId = 50
                        },

                        new Requirement
                        {
                            type = Requirement.Type.Tech_Researched,
                            targetId = 75
                        }
                    }
                });

                // Building production
                list.Add(new BuildingProductionRoadImproverDataInfo
                {
                    roadTypeId = LandRouteID.STONE_ROAD,
                    pathTypeId = LandRouteID.STONE_PATH,

                    processTime = 10.0f,
                    additionalTime = 10.0f,

                    miscCatProduced = MiscellaneousCategory.ROAD_IMPROVEMENT_STONE,

                    itemRequirements = new List<BuildingProductionRequirement>
                    {
                        new BuildingProductionRequirement
                        {
                            // Each production cycle lists one STONE as its requirement.
                            itemTypeId = ItemID.STONE,
                            amount = 1
                        }
                    },

                    workValuePerItems = 6,
                    workValueForRoad = 3,
                    workValueForPath = 2
                });

                dictionary.Add((Age)age, list);
            }

            {
                // Age 1 triples the build time (60 to 180) and doubles the planks (4 to 8). It
                // swaps STONE for BRICKS, bumps each required tech id by one, and keeps
                // processTime and additionalTime at 10.
                int age = 1;

                List<EntityDataComponentInfo> list = new List<EntityDataComponentInfo>();

                // Building construction
                list.Add(new BuildingConstructionDataInfo
                {
                    time = 180.0f,

                    costs = new List<Cost>
                    {
                        new Cost
                        {
                            // The age 1 cost is 8 PLANKS plus 4 BRICKS.
                            type = Cost.Type.ITEM,
                            itemTypeId = ItemID.PLANKS,
                            quantity = 8
                        },

                        new Cost
                        {
                            type = Cost.Type.ITEM,
                            itemTypeId = ItemID.BRICKS,
                            quantity = 4
                        }
                    },

                    requirements = new List<Requirement>
                    {
                        new Requirement
                        {
                            type = Requirement.Type.Tech_Researched,
                            targetId = 51
                        },

                        new Requirement
                        {
                            type = Requirement.Type.Tech_Researched,
                            targetId = 76
                        }
                    }
                });

                // Building production
                list.Add(new BuildingProductionRoadImproverDataInfo
                {
                    roadTypeId = LandRouteID.BRICK_ROAD,
                    pathTypeId = LandRouteID.BRICK_PATH,

                    processTime = 10.0f,
                    additionalTime = 10.0f,

                    miscCatProduced = MiscellaneousCategory.ROAD_IMPROVEMENT_BRICK,

                    itemRequirements = new List<BuildingProductionRequirement>
                    {
                        new BuildingProductionRequirement
                        {
                            // Brick production needs one BRICKS per requirement, mirroring the
                            // STONE entry in age 0.
                            itemTypeId = ItemID.BRICKS,
                            amount = 1
                        }
                    },

                    workValuePerItems = 6,
                    workValueForRoad = 3,
                    workValueForPath = 2
                });

                dictionary.Add((Age)age, list);
            }

            // Replaces any age dictionary on the shared definition.
            e.ageComponentsDict = dictionary;
        }

        // Other
        {
            BuildingInfo e = c;

            List<EntityDataComponentInfo> list = new List<EntityDataComponentInfo>();

            // Storage construction incoming
            list.Add(new BuildingStorageConstructionIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // This is the only storage spot on tile (-1,1), and its height is 3.
                        coord = new FloorIntVector2(-1, 1),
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
                        // Construction storage, production-incoming storage and production storage
                        // all sit on (0,2) at height 80.
                        coord = new FloorIntVector2(0, 2),
                        height = 80,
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
                        coord = new FloorIntVector2(0, 2),
                        height = 80,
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
                        coord = new FloorIntVector2(0, 2),
                        height = 80,
                    }
                }
            });

            // Storage incoming
            list.Add(new BuildingStorageIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset
                    {
                        // General incoming storage is placed on the separate tile (-1,0), also at
                        // height 80.
                        coord = new FloorIntVector2(-1, 0),
                        height = 80,
                    }
                }
            });

            // Building priority layers
            list.Add(new BuildingPriorityLayersDataInfo());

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
                    // The ROAD_LAYER unit's home is the centre of (0,1), and no work offset is
                    // given.
                    unitTypeId = UnitID.ROAD_LAYER,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 1),
                        subX = 0.0f,
                        subY = 0.0f
                    }
                },

                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    homeLayerOffset = new FloorIntVector2SubLocation
                    {
                        coord = new FloorIntVector2(0, 0),
                        subX = -0.25f,
                        subY = 0.0f
                    },
                    isInitial = true
                }
            };
        }

        // Among these three definitions, only the road improver sets a construction-site idle
        // spot; here it is tile (0,0) shifted by subY -0.3.
        c.constructionSiteIdleLoc = new FloorIntVector2SubLocation
        {
          coord = new FloorIntVector2(0, 0),
          subX = 0.0f,
          subY = -0.3f
        };

        // The single worker sub-location is on (0,1) at subY 0.2, which is the same tile as the
        // ROAD_LAYER home but offset from its centre.
        c.constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
        {
            new FloorIntVector2SubLocation
            {
                coord = new FloorIntVector2(0, 1),
                subX = 0.0f,
                subY = 0.2f
            }
        };

        // Appends c, the same object the earlier stages filled through d and e.
        v.Add(c);
    }
}
