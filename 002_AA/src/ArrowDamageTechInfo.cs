/*
 * Registers three arrow damage techs at load, chained so each later tier requires the one before.
 * Each stores a damage multiplier that the description shows as the percentage above 1. The
 * multiplier is written and read back before the base TechInfo data.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowDamageTechInfo : TechInfo
{
	/// <summary>
	/// At 1 the description shows 0; the later tiers use 1.5 and 2.
	/// </summary>
	public float damageMultiplier;

	protected override string PopulateDescription(string description)
	{
		// Subtracts the baseline of 1 before scaling, so 1.5 becomes 50 and 2 becomes 100; a
		// multiplier below 1 would give a negative number.
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt((damageMultiplier - 1f) * 100f).ToString());
	}

	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// This first tier keeps the multiplier at 1, so its description amount reads 0.
		Techs.techs.Add(new ArrowDamageTechInfo
		{
			typeId = TechID.ARROWS_1,
			category = TechCategory.MILITARY,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.LOGS,
					quantity = 20
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.STONE,
					quantity = 10
				}
			},
			researchTime = 150f,
			isAvailable = true,
			damageMultiplier = 1f,
			gridPos = new FloorIntVector2(-4, 5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-3, 5, 3, 0)
			}
		});
		Techs.techs.Add(new ArrowDamageTechInfo
		{
			typeId = TechID.ARROWS_2,
			category = TechCategory.MILITARY,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 20
				}
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.LOGS,
					quantity = 30
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 10
				}
			},
			researchTime = 300f,
			isAvailable = true,
			damageMultiplier = 1.5f,
			gridPos = new FloorIntVector2(0, 5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(1, 5, 3, 0)
			}
		});
		// The last tier sets a grid position but no gridLines, unlike the two before it.
		Techs.techs.Add(new ArrowDamageTechInfo
		{
			typeId = TechID.ARROWS_3,
			category = TechCategory.MILITARY,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 21
				}
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.LOGS,
					quantity = 50
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 20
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
		// Field order must match Deserialise, which reads the multiplier first and then passes the
		// advanced offset to the base.
		offset = DataEncoder.Encode(damageMultiplier, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out damageMultiplier, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
