/*
 * Registers three cannonball damage techs at load, all researched at the third workshop age and
 * chained by numeric tech ids. Each has a damage multiplier that descriptions show as the
 * percentage above 1. The multiplier is saved and loaded before the base TechInfo data, in
 * matching order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CannonballDamageTechInfo : TechInfo
{
	public float damageMultiplier;

	protected override string PopulateDescription(string description)
	{
		// Removes the baseline of 1 first: 1.5 gives 50, 2 gives 100, and the first tier's 1 gives
		// 0.
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt((damageMultiplier - 1f) * 100f).ToString());
	}

	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// This first tier keeps a multiplier of 1, so its effect shows as 0 percent; its grid
		// position and line repeat the values the first arrow damage tier uses.
		Techs.techs.Add(new CannonballDamageTechInfo
		{
			typeId = TechID.CANNONBALL_DAMAGE_1,
			category = TechCategory.MILITARY,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.IRON,
					quantity = 10
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 20
				}
			},
			researchTime = 300f,
			isAvailable = true,
			damageMultiplier = 1f,
			gridPos = new FloorIntVector2(-4, 5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-3, 5, 3, 0)
			}
		});
		Techs.techs.Add(new CannonballDamageTechInfo
		{
			typeId = TechID.CANNONBALL_DAMAGE_2,
			category = TechCategory.MILITARY,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 25
				}
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.IRON,
					quantity = 10
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 20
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
			damageMultiplier = 1.5f,
			gridPos = new FloorIntVector2(0, 5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(1, 5, 3, 0)
			}
		});
		// The last tier sets a grid position but no gridLines.
		Techs.techs.Add(new CannonballDamageTechInfo
		{
			typeId = TechID.CANNONBALL_DAMAGE_3,
			category = TechCategory.MILITARY,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 26
				}
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.BOOKS,
					quantity = 30
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 20
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.GOLD,
					quantity = 10
				}
			},
			researchTime = 450f,
			isAvailable = true,
			damageMultiplier = 2f,
			gridPos = new FloorIntVector2(4, 5)
		});
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		// Write order here and read order in Deserialise must stay the same, since each call
		// returns the offset the next one starts from.
		offset = DataEncoder.Encode(damageMultiplier, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// This read has no bundle version check, so every saved stream must carry the multiplier.
		offset = DataEncoder.Decode(out damageMultiplier, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
