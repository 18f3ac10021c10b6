/*
 * Registers two printing techs at load, with the second requiring the first by numeric id. Each
 * has a fraction that descriptions show as a percentage reduction of processing. Only that
 * fraction is written ahead of the base TechInfo data, and it is read back only for bundle version
 * 248 and above.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingProductionSpeedTechInfo : TechInfo
{
	/// <summary>
	/// Set only for the second tier, to Printing_Press; Serialise and Deserialise do not include
	/// it.
	/// </summary>
	public BuildingID buildingTypeId;

	public float processReductionFactor;

	protected override string PopulateDescription(string description)
	{
		// A factor of 0.5 shows as 50; the first tier leaves the factor at 0, so its description
		// reads 0.
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt(processReductionFactor * 100f).ToString());
	}

	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		Techs.techs.Add(new BuildingProductionSpeedTechInfo
		{
			typeId = TechID.PRINTING_1a,
			category = TechCategory.SCIENTIFIC,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 30
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.PAPER,
					quantity = 30
				}
			},
			researchTime = 300f,
			isAvailable = true,
			gridPos = new FloorIntVector2(0, -5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(1, -5, 5, 0)
			}
		});
		Techs.techs.Add(new BuildingProductionSpeedTechInfo
		{
			typeId = TechID.PRINTING_2a,
			category = TechCategory.SCIENTIFIC,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 102
				}
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 40
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.BOOKS,
					quantity = 20
				}
			},
			researchTime = 360f,
			isAvailable = true,
			processReductionFactor = 0.5f,
			buildingTypeId = BuildingID.Printing_Press,
			gridPos = new FloorIntVector2(0, -5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, -5, 5, 0)
			}
		});
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(processReductionFactor, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// Below bundle version 248 the factor is not read and keeps its current value, while the
		// base still reads from the same offset.
		if (Game.instance.currentBundleVersion >= 248)
		{
			offset = DataEncoder.Decode(out processReductionFactor, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}
