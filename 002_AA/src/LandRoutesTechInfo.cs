/*
 * Registers two transportation techs, stone land routes and then brick land routes, in the shared
 * Techs.techs list when Unity starts the game. Both are plain TechInfo objects rather than
 * LandRoutesTechInfo. They therefore carry no extra effect value and save through the base
 * TechInfo data alone. The brick tier can be researched only after the stone tier, and it needs a
 * level-2 workshop instead of a level-1 workshop.
 */
using System.Collections.Generic;
using UnityEngine;

public class LandRoutesTechInfo : TechInfo {
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
        // The stone tier has no requirements, so it is open from the start; it costs 20 stone with
        // a researchTime of 240.
        Techs.techs.Add(new TechInfo {
            typeId = TechID.LAND_ROUTES_STONE,
            category = TechCategory.TRANSPORTATION,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.STONE,
                    quantity = 20,
                }
            },
            researchTime = 240,
            isAvailable = true,
            gridPos = new FloorIntVector2(0, 5),
            gridLines = new List<TechGridLine> {
                new TechGridLine(1, 5, 5),
            },
        });

        // It uses the same gridPos as the stone tier and adds a TechGridLine with -6 beside the
        // one with 1, the same pattern the middle tiers of the other chains here follow.
        Techs.techs.Add(new TechInfo {
            typeId = TechID.LAND_ROUTES_BRICK,
            category = TechCategory.TRANSPORTATION,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
            },
            requirements = new List<Requirement> {
                new Requirement {
                    type = Requirement.Type.Tech_Researched,
                    targetId = (int)TechID.LAND_ROUTES_STONE,
                },
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.BRICKS,
                    quantity = 20,
                }
            },
            researchTime = 360,
            isAvailable = true,
            gridPos = new FloorIntVector2(0, 5),
            gridLines = new List<TechGridLine> {
                new TechGridLine(-6, 5, 5),
                new TechGridLine(1, 5, 5),
            },
        });
    }
}
