/*
 * Registers one astronomy tech at load with a speed improvement fraction that descriptions show as
 * a percentage. On save, that fraction is written ahead of the base TechInfo data.
 */
using System.Collections.Generic;
using UnityEngine;

public class AstronomyTechInfo : TechInfo
{
	public float speedImprovement;

	protected override string PopulateDescription(string description)
	{
		// A fraction of 0.3 shows as 30.
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt(speedImprovement * 100f).ToString());
	}

	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		Techs.techs.Add(new AstronomyTechInfo
		{
			typeId = TechID.ASTRONOMY,
			category = TechCategory.SCIENTIFIC,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.BOOKS,
					quantity = 40
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.GLASS,
					quantity = 40
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 40
				}
			},
			researchTime = 450f,
			speedImprovement = 0.3f,
			isAvailable = false
		});
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(speedImprovement, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// When the bundle version is below 195, the stream holds no speedImprovement bytes, so the
		// read is skipped. The field keeps its current value, and the base reads from the
		// unchanged offset.
		if (Game.instance.currentBundleVersion >= 195)
		{
			offset = DataEncoder.Decode(out speedImprovement, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}
