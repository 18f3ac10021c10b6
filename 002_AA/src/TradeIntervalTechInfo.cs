/*
 * Tech kind that shortens the trade visit interval by a whole-number percentage and registers two
 * levels at load. The percentage is written and read ahead of the base fields, with no version
 * check.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradeIntervalTechInfo : TechInfo
{
	public int intervalReductionPercentage;

	protected override string PopulateDescription(string description)
	{
		// The int passes through rounding unchanged, so level 2 with a value of 50 puts "50" in
		// place of "<amount>".
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt(intervalReductionPercentage).ToString());
	}

	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Level 1 cuts the interval by 20 percent for 40 ENERGY_L1. Level 2 cuts it by 50 percent
		// for 100 ENERGY_L2 and takes 840 research time. Both stay unavailable, so they drop out
		// of availableTechs.
		Techs.techs.Add (new TradeIntervalTechInfo ()
			{
				typeId = TechID.TRADE_VISIT_INTERVAL_1,
				category = TechCategory.TRADE,
				researchBuildingAges = new List<BuildingAge>
				{
					new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
				},
				requirements = new List<Requirement>
				{
					new Requirement
					{
						type = Requirement.Type.Tech_Researched,
						targetId = 85,
					}
				},
				costs = new List<Cost> {
					new Cost
					{
						type = Cost.Type.ITEM,
						itemTypeId = ItemID.ENERGY_L1,
						quantity = 40
					},
				},
				researchTime = 480f,
				intervalReductionPercentage = 20,
				isAvailable = false
			});
		Techs.techs.Add (new TradeIntervalTechInfo ()
			{
				typeId = TechID.TRADE_VISIT_INTERVAL_2,
				category = TechCategory.TRADE,
				researchBuildingAges = new List<BuildingAge>
				{
					new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
				},
				requirements = new List<Requirement>
				{
					new Requirement
					{
						type = Requirement.Type.Tech_Researched,
						targetId = 90,
					}
				},
				costs = new List<Cost> {
					new Cost
					{
						type = Cost.Type.ITEM,
						itemTypeId = ItemID.ENERGY_L2,
						quantity = 100
					},
				},
				researchTime = 840f,
				intervalReductionPercentage = 50,
				isAvailable = false
			});
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(intervalReductionPercentage, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// Read without a version check, so every bundle must contain this int before the base
		// data.
		offset = DataEncoder.Decode(out intervalReductionPercentage, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
