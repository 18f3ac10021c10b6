/*
 * Tech kind that grants extra trade ports and registers three levels at load, each adding one
 * port. The port count is written and read ahead of the base TechInfo fields, with no version
 * check.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradePortsTechInfo : TechInfo
{
	public int additionalPorts;

	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Level 1 has an empty cost list and keeps TechInfo's empty requirements list, so it costs
		// no items and needs nothing first.
		Techs.techs.Add (new TradePortsTechInfo ()
			{
				typeId = TechID.TRADE_PORTS_1,
				category = TechCategory.TRADE,
				researchBuildingAges = new List<BuildingAge>
				{
					new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
				},
				costs = new List<Cost> {
				},
				researchTime = 480f,
				additionalPorts = 1,
				isAvailable = false
			});
		// Level 2 needs a researched tech with target id 85 and a Trade_Reputation requirement
		// with target id 1. Level 3 raises these to 86 and 2 and doubles the ENERGY_L2 cost to
		// 200.
		Techs.techs.Add (new TradePortsTechInfo ()
			{
				typeId = TechID.TRADE_PORTS_2,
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
						targetId = 85,
					},
					new Requirement
					{
						type = Requirement.Type.Trade_Reputation,
						targetId = 1,
					}
				},
				costs = new List<Cost> {
					new Cost
					{
						type = Cost.Type.ITEM,
						itemTypeId = ItemID.ENERGY_L2,
						quantity = 100
					}
				},
				researchTime = 780f,
				additionalPorts = 1,
				isAvailable = false
			});
		Techs.techs.Add (new TradePortsTechInfo ()
			{
				typeId = TechID.TRADE_PORTS_3,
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
						targetId = 86,
					},
					new Requirement
					{
						type = Requirement.Type.Trade_Reputation,
						targetId = 2,
					}
				},
				costs = new List<Cost> {
					new Cost
					{
						type = Cost.Type.ITEM,
						itemTypeId = ItemID.ENERGY_L2,
						quantity = 200
					},
				},
				researchTime = 780f,
				additionalPorts = 1,
				isAvailable = false
			});
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(additionalPorts, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	/// <summary>
	/// Must mirror Serialise: the int first, then the base fields. There is no PopulateDescription
	/// override, so descriptions come from Lexicon unchanged.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out additionalPorts, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
