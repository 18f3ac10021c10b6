/*
 * Registers two residential energy generation techs whose process reduction factors are one
 * twelfth and one sixth. Both are added with isAvailable false, no requirements and no grid
 * position, and each costs energy items matching its tier. The factor appears in the description
 * as a rounded percent. It is saved and loaded ahead of the base TechInfo data with no version
 * check.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResidenceProductionTechInfo : TechInfo {

    public float processReductionFactor;

    /// <summary>
    /// Rounding matters here: 1/12 times 100 is about 8.33 and shows as 8, while 1/6 gives about
    /// 16.67 and shows as 17.
    /// </summary>
    protected override string PopulateDescription(string description) {
        return base.PopulateDescription(description).Replace(
            "<amount>", Mathf.RoundToInt(processReductionFactor * 100).ToString()
        );
    }

    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
        Techs.techs.Add(new ResidenceProductionTechInfo {
            typeId = TechID.RESIDENCE_ENERGY_GEN_1,
            category = TechCategory.RESIDENTIAL,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.ENERGY_L1,
                    quantity = 40,
                }
            },
            researchTime = 60,
            processReductionFactor = 1.0f/12,
            isAvailable = false,
        });
        // The second tier doubles the factor of the first and costs 80 of the level-2 energy item
        // instead of 40 of the level-1 one.
        Techs.techs.Add(new ResidenceProductionTechInfo {
            typeId = TechID.RESIDENCE_ENERGY_GEN_2,
            category = TechCategory.RESIDENTIAL,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.ENERGY_L2,
                    quantity = 80,
                }
            },
            researchTime = 300,
            processReductionFactor = 1.0f/6,
            isAvailable = false,
        });
    }

    
    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(processReductionFactor, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out processReductionFactor, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
