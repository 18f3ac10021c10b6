/*
 * Registers two boat building techs in the transportation category at Unity startup, as plain
 * TechInfo objects rather than SeafaringTechInfo. The first tier needs COMPASS and the second
 * needs MAGNET, so neither tier requires the other. The class's own overrides only pass through to
 * the base, so the description and save data are the same as for TechInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeafaringTechInfo : TechInfo {

    /// <summary>
    /// Returns the base result unchanged and replaces no placeholder of its own.
    /// </summary>
    protected override string PopulateDescription(string description) {
        return base.PopulateDescription(description);
    }

    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
        // This entry is a base TechInfo, so SeafaringTechInfo's overrides are not used for it; it
        // costs 10 planks and needs a level-1 workshop.
        Techs.techs.Add(new TechInfo {
            typeId = TechID.BOAT_BUILDING_1,
            category = TechCategory.TRANSPORTATION,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
            },
            requirements = new List<Requirement> {
                new Requirement{
                    type = Requirement.Type.Tech_Researched,
                    targetId = (int)TechID.COMPASS,
                }
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.PLANKS,
                    quantity = 10,
                }
            },
            researchTime = 150,
            isAvailable = true,
            gridPos = new FloorIntVector2(0, 0),
            gridLines = new List<TechGridLine> {
                new TechGridLine(1, 0, 5),
            }
        });
        // Requires MAGNET rather than BOAT_BUILDING_1, costs 20 planks and 20 iron, needs a
        // level-2 workshop, and keeps only the -6 grid line.
        Techs.techs.Add(new TechInfo {
            typeId = TechID.BOAT_BUILDING_2,
            category = TechCategory.TRANSPORTATION,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
            },
            requirements = new List<Requirement> {
                new Requirement{
                    type = Requirement.Type.Tech_Researched,
                    targetId = (int)TechID.MAGNET,
                }
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.PLANKS,
                    quantity = 20,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.IRON,
                    quantity = 20,
                }
            },
            researchTime = 240,
            isAvailable = true,
            gridPos = new FloorIntVector2(0, 0),
            gridLines = new List<TechGridLine> {
                new TechGridLine(-6, 0, 5),
            }
        });
    }

    /// <summary>
    /// Writes nothing before the base data, so the byte layout matches plain TechInfo.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset) {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        return base.Deserialise(buffer, offset);
    }
}
