/*
 * Declares three research speed techs in the scientific category, with process reduction factors
 * 0.1, 0.25 and 0.5. At Unity startup OnInit adds them to Techs.techs, and each tier requires the
 * previous one and a workshop one level higher. The factor fills the <amount> placeholder as a
 * whole percent. Serialise and Deserialise keep the factor in front of the base TechInfo data.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResearchSpeedTechInfo : TechInfo {

    public float processReductionFactor;

    /// <summary>
    /// The base placeholders are filled first, then &lt;amount&gt; gets the factor times 100,
    /// rounded, so 0.25 shows as 25 and 0.5 as 50.
    /// </summary>
    protected override string PopulateDescription(string description) {
        return base.PopulateDescription(description).Replace(
            "<amount>", Mathf.RoundToInt(processReductionFactor * 100).ToString()
        );
    }

    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
        // The entry tier is open without prerequisites, costs 20 stone, and sits at gridPos (0,
        // 5), the same position the later tiers use.
        Techs.techs.Add(new ResearchSpeedTechInfo {
            typeId = TechID.RESEARCH_SPEED_1,
            category = TechCategory.SCIENTIFIC,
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
            researchTime = 180,
            isAvailable = true,
            processReductionFactor = 0.1f,
            gridPos = new FloorIntVector2(0, 5),
            gridLines = new List<TechGridLine> {
                new TechGridLine(1, 5, 5),
            }
        });
        // Needs RESEARCH_SPEED_1 and carries both the -6 and the 1 grid lines, as the middle tiers
        // elsewhere here do.
        Techs.techs.Add(new ResearchSpeedTechInfo {
            typeId = TechID.RESEARCH_SPEED_2,
            category = TechCategory.SCIENTIFIC,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
            },
            requirements = new List<Requirement> {
                new Requirement{
                    type = Requirement.Type.Tech_Researched,
                    targetId = (int)TechID.RESEARCH_SPEED_1,
                }
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.TOOLS,
                    quantity = 30,
                }
            },
            researchTime = 300,
            isAvailable = true,
            processReductionFactor = 0.25f,
            gridPos = new FloorIntVector2(0, 5),
            gridLines = new List<TechGridLine> {
                new TechGridLine(-6, 5, 5),
                new TechGridLine(1, 5, 5),
            }
        });
        // The final tier costs 40 tools and 20 books, needs RESEARCH_SPEED_2 and a level-3
        // workshop, and keeps only the -6 line.
        Techs.techs.Add(new ResearchSpeedTechInfo {
            typeId = TechID.RESEARCH_SPEED_3,
            category = TechCategory.SCIENTIFIC,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
            },
            requirements = new List<Requirement> {
                new Requirement{
                    type = Requirement.Type.Tech_Researched,
                    targetId = (int)TechID.RESEARCH_SPEED_2,
                }
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.TOOLS,
                    quantity = 40,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.BOOKS,
                    quantity = 20,
                }
            },
            researchTime = 450,
            isAvailable = true,
            processReductionFactor = 0.5f,
            gridPos = new FloorIntVector2(0, 5),
            gridLines = new List<TechGridLine> {
                new TechGridLine(-6, 5, 5),
            }
        });
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(processReductionFactor, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    /// <summary>
    /// Reads the factor with no version check, unlike MiningSpeedTechInfo, so saved data must
    /// always contain it before the base fields.
    /// </summary>
    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out processReductionFactor, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
