/*
 * Declares three mining speed techs whose effect is a process reduction factor of 0.1, 0.25 and
 * 0.5. At Unity startup OnInit registers them in Techs.techs as a chain, where each tier requires
 * the one before it and a higher workshop level. The factor fills the <amount> placeholder as a
 * whole percent and is always saved before the base TechInfo data. On load it is read only when
 * the game's current bundle version is 248 or higher.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiningSpeedTechInfo : TechInfo {

    /// <summary>
    /// The fraction shown as a whole percent in the description; it is 0 until set in OnInit or
    /// read back by Deserialise.
    /// </summary>
    public float processReductionFactor;

    /// <summary>
    /// 0.25 becomes 25 and 0.5 becomes 50; 0.1f times 100 is only approximately 10, and RoundToInt
    /// turns it into exactly 10.
    /// </summary>
    protected override string PopulateDescription(string description) {
        return base.PopulateDescription(description).Replace(
            "<amount>", Mathf.RoundToInt(processReductionFactor * 100).ToString()
        );
    }

    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
        // The entry tier has no prerequisites and needs only a level-1 workshop and 20 stone.
        Techs.techs.Add(new MiningSpeedTechInfo {
            typeId = TechID.MINING_SPEED_1,
            category = TechCategory.MINING,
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
            gridPos = new FloorIntVector2(0, -3),
            gridLines = new List<TechGridLine> {
                new TechGridLine(1, -3, 5),
            }
        });
        // The second tier needs MINING_SPEED_1 and a level-2 workshop, and it costs 20 tools.
        Techs.techs.Add(new MiningSpeedTechInfo {
            typeId = TechID.MINING_SPEED_2,
            category = TechCategory.MINING,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
            },
            requirements = new List<Requirement> {
                new Requirement{
                    type = Requirement.Type.Tech_Researched,
                    targetId = (int)TechID.MINING_SPEED_1,
                }
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.TOOLS,
                    quantity = 20,
                }
            },
            researchTime = 300,
            isAvailable = true,
            processReductionFactor = 0.25f,
            gridPos = new FloorIntVector2(0, -3),
            gridLines = new List<TechGridLine> {
                new TechGridLine(-6, -3, 5),
                new TechGridLine(1, -3, 5),
            }
        });
        // The third tier is the costliest in this chain: 30 each of steel, tools and books, with a
        // researchTime of 450.
        Techs.techs.Add(new MiningSpeedTechInfo {
            typeId = TechID.MINING_SPEED_3,
            category = TechCategory.MINING,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
            },
            requirements = new List<Requirement> {
                new Requirement{
                    type = Requirement.Type.Tech_Researched,
                    targetId = (int)TechID.MINING_SPEED_2,
                }
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.STEEL,
                    quantity = 30,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.TOOLS,
                    quantity = 30,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.BOOKS,
                    quantity = 30,
                }
            },
            researchTime = 450,
            isAvailable = true,
            processReductionFactor = 0.5f,
            gridPos = new FloorIntVector2(0, -3),
            gridLines = new List<TechGridLine> {
                new TechGridLine(-6, -3, 5),
            }
        });
    }

    /// <summary>
    /// Writes the factor whatever version is loaded; the base data follows at the returned offset.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(processReductionFactor, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    /// <summary>
    /// When currentBundleVersion is below 248, no bytes are read for the factor, it keeps the value
    /// it already had, and the base reads from the unchanged offset. At 248 or above the factor is
    /// read first, which matches the order Serialise writes.
    /// </summary>
    public override int Deserialise(byte[] buffer, int offset) {
        if (Game.instance.currentBundleVersion >= 248) {
            offset = DataEncoder.Decode(out processReductionFactor, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
