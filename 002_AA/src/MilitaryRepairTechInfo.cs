/*
 * Defines three military repair techs whose effect is a hit point multiplier, along with the logic
 * to show and save that multiplier. At Unity startup OnInit adds REPAIR_1 to REPAIR_3 to
 * Techs.techs with multipliers 1.2, 1.4 and 1.6. Each tier requires the one before it and a
 * workshop one level higher. PopulateDescription turns the multiplier into a percentage for the
 * <amount> placeholder. Serialise and Deserialise write and read the multiplier ahead of the base
 * TechInfo data.
 */
using System.Collections.Generic;
using UnityEngine;

public class MilitaryRepairTechInfo : TechInfo {

    /// <summary>
    /// The per-tier value is set in OnInit or restored by Deserialise; the description shows only
    /// the part above 1, as a percentage.
    /// </summary>
    public float hitPointMultiplier;

    /// <summary>
    /// The base fills its placeholders first, then &lt;amount&gt; is replaced with the gain over 1
    /// in whole percent. For 1.2f the float subtraction gives about 0.2, times 100 is about 20.0,
    /// and RoundToInt yields 20, so tiny float errors never reach the text.
    /// </summary>
    protected override string PopulateDescription(string description) {
        return base.PopulateDescription(description).Replace(
            "<amount>", Mathf.RoundToInt((hitPointMultiplier - 1) * 100).ToString()
        );
    }

    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
        // The first tier needs no prior tech, only a level-1 workshop, 10 stone and 10 planks.
        Techs.techs.Add(new MilitaryRepairTechInfo {
            typeId = TechID.REPAIR_1,
            category = TechCategory.MILITARY,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.STONE,
                    quantity = 10,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.PLANKS,
                    quantity = 10,
                }
            },
            researchTime = 150,
            isAvailable = true,
            hitPointMultiplier = 1.2f,
            gridPos = new FloorIntVector2(0, -5),
            gridLines = new List<TechGridLine> {
                new TechGridLine(1, -5, 5),
            }
        });
        // The middle tier needs REPAIR_1 and adds tools to its costs, and it carries both the -6
        // and the 1 grid lines.
        Techs.techs.Add(new MilitaryRepairTechInfo {
            typeId = TechID.REPAIR_2,
            category = TechCategory.MILITARY,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
            },
            requirements = new List<Requirement> {
                new Requirement {
                    type = Requirement.Type.Tech_Researched,
                    targetId = (int)TechID.REPAIR_1,
                },
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.PLANKS,
                    quantity = 10,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.IRON,
                    quantity = 10,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.TOOLS,
                    quantity = 20,
                }
            },
            researchTime = 300,
            isAvailable = true,
            hitPointMultiplier = 1.4f,
            gridPos = new FloorIntVector2(0, -5),
            gridLines = new List<TechGridLine> {
                new TechGridLine(-6, -5, 5),
                new TechGridLine(1, -5, 5),
            }
        });
        // The last tier keeps only the -6 grid line, while REPAIR_2 has both -6 and 1.
        Techs.techs.Add(new MilitaryRepairTechInfo {
            typeId = TechID.REPAIR_3,
            category = TechCategory.MILITARY,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
            },
            requirements = new List<Requirement> {
                new Requirement {
                    type = Requirement.Type.Tech_Researched,
                    targetId = (int)TechID.REPAIR_2,
                },
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.BRICKS,
                    quantity = 20,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.STEEL,
                    quantity = 20,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.TOOLS,
                    quantity = 30,
                }
            },
            researchTime = 450,
            isAvailable = true,
            hitPointMultiplier = 1.6f,
            gridPos = new FloorIntVector2(0, -5),
            gridLines = new List<TechGridLine> {
                new TechGridLine(-6, -5, 5),
            }
        });
    }

    /// <summary>
    /// Writes the multiplier before the base fields and returns the offset after all of them;
    /// Deserialise must read in this same order, or every later value would be misaligned.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(hitPointMultiplier, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    /// <summary>
    /// Mirrors Serialise by reading the multiplier first, then handing the advanced offset to the
    /// base so that it starts at the right byte.
    /// </summary>
    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out hitPointMultiplier, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
