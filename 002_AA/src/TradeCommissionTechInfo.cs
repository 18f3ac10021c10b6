/*
 * Tech kind that lowers trade commission by a fraction, shown as a percentage in its description,
 * and registers two levels at load. Its own value is written ahead of the base fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradeCommissionTechInfo : TechInfo
{
	public float commissionReduction;

	public int zzz_commissionReduction;

	/// <summary>
	/// With commissionReduction at 0.1, 0.1 × 100 rounds to 10, so "&lt;amount&gt;" becomes "10".
	/// </summary>
	protected override string PopulateDescription(string description)
	{
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt(commissionReduction * 100).ToString());
	}
	
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Both levels are marked unavailable, so Techs.Get leaves them out of availableTechs and
		// Export omits them.
		Techs.techs.Add (new TradeCommissionTechInfo ()
		{
			typeId = TechID.TRADE_COMMISSION_1,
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
			commissionReduction = 0.1f,
			isAvailable = false
		});
		Techs.techs.Add (new TradeCommissionTechInfo ()
			{
				typeId = TechID.TRADE_COMMISSION_2,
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
						targetId = 95,
					}
				},
				costs = new List<Cost> {
					new Cost
					{
						type = Cost.Type.ITEM,
						itemTypeId = ItemID.ENERGY_L2,
						quantity = 100
					},
					new Cost
					{
						type = Cost.Type.ITEM,
						itemTypeId = ItemID.BOOKS,
						quantity = 40
					},
				},
				researchTime = 840f,
				commissionReduction = 0.1f,
				isAvailable = false
			});
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		// Always writes the float, so the output pairs with the 215-and-later branch of
		// Deserialise.
		offset = DataEncoder.Encode(commissionReduction, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// From version 215 the value is read as a float. Older bundles hold an int in this place,
		// which goes into zzz_commissionReduction and leaves commissionReduction unchanged.
		if (Game.instance.currentBundleVersion >= 215)
		{
			offset = DataEncoder.Decode(out commissionReduction, buffer, offset);
		}
		else
		{
			offset = DataEncoder.Decode(out zzz_commissionReduction, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}
