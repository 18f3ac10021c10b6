/*
 * Registers two mining techs at Unity startup, MINING_1 and MINING_2; the second needs the first
 * and a level-2 workshop. The class carries a process reduction factor that fills the <amount>
 * placeholder as a whole percent. That factor is always written and read ahead of the base
 * TechInfo data. Neither tier in OnInit assigns the factor, so its value comes only from the float
 * default of 0 or from loaded data.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiningTechInfo : TechInfo {

    public float processReductionFactor;

    /// <summary>
    /// Rounds the factor times 100 to the nearest integer; for example, 0.25 would give 25.
    /// </summary>
    protected override string PopulateDescription(string description) {
        return base.PopulateDescription(description).Replace(
            "<amount>", Mathf.RoundToInt(processReductionFactor * 100).ToString()
        );
    }

    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
        // The first tier is open without requirements and costs 20 planks with a researchTime of
        // 150.
        Techs.techs.Add(new MiningTechInfo {
            typeId = TechID.MINING_1,
            category = TechCategory.MINING,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.PLANKS,
                    quantity = 20,
                }
            },
            researchTime = 150,
            isAvailable = true,
            gridPos = new FloorIntVector2(0, 3),
            gridLines = new List<TechGridLine> {
                new TechGridLine(1, 3, 5),
            }
        });
        // It costs 30 tools and 15 stone and keeps only the -6 grid line.
        Techs.techs.Add(new MiningTechInfo {
            typeId = TechID.MINING_2,
            category = TechCategory.MINING,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
            },
            requirements = new List<Requirement> {
                new Requirement{
                    type = Requirement.Type.Tech_Researched,
                    targetId = (int)TechID.MINING_1,
                }
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.TOOLS,
                    quantity = 30,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.STONE,
                    quantity = 15,
                }
            },
            researchTime = 300,
            isAvailable = true,
            gridPos = new FloorIntVector2(0, 3),
            gridLines = new List<TechGridLine> {
                new TechGridLine(-6, 3, 5),
            }
        });
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(processReductionFactor, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    /// <summary>
    /// Unlike MiningSpeedTechInfo, reading has no version check here, so the factor bytes must
    /// always be present ahead of the base data.
    /// </summary>
    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out processReductionFactor, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
