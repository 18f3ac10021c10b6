/*
 * Registers a single OPTICS tech with a distance multiplier of 2 at Unity startup and saves that
 * multiplier ahead of the base TechInfo data. The tech is added with isAvailable false and sets no
 * category, requirements, grid position or grid lines. The class does not override
 * PopulateDescription, so the multiplier never reaches the description text.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpticsTechInfo : TechInfo {

    public float distanceMultiplier;

    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
        Techs.techs.Add(new OpticsTechInfo {
            typeId = TechID.OPTICS,
            researchBuildingAges = new List<BuildingAge> {
                new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
            },
            costs = new List<Cost> {
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.GLASS,
                    quantity = 10,
                },
                new Cost {
                    type = Cost.Type.ITEM,
                    itemTypeId = ItemID.LEATHER,
                    quantity = 10,
                }
            },
            researchTime = 10,
            isAvailable = false,
            distanceMultiplier = 2,
        });
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(distanceMultiplier, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    /// <summary>
    /// Reads in the same order Serialise writes, multiplier first, so the base starts at the
    /// correct offset.
    /// </summary>
    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out distanceMultiplier, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
