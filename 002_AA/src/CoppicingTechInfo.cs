/*
 * Registers three coppicing tiers in the agriculture category, each with a growth-speed bonus. The
 * bonus goes 0.15, 0.3 and 0.5, and the Workshop level rises from 1 to 3. The tiers share grid
 * position (0, 4), and each later tier lists the previous one by id as researched. The bonus is
 * serialised ahead of the base TechInfo data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CoppicingTechInfo : TechInfo
{
	/// <summary>
	/// Bonus stored as a fraction, where 0.15 means 15 percent. Unlike the multiplier classes, it
	/// is not offset by 1.
	/// </summary>
	public float growthSpeedBonus = 0f;
	
	/// <summary>
	/// Multiplies the fraction straight by 100, so 0.15 becomes about 15.0000006 and RoundToInt
	/// gives 15; 0.3 shows 30 and 0.5 shows 50.
	/// </summary>
	protected override string PopulateDescription(string description)
	{
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt((float)growthSpeedBonus * 100).ToString());
	}
	
	/// <summary>
	/// Runs once at Unity load and appends the three tiers in order, using 150, 300 and 600 seconds
	/// of research time.
	/// </summary>
	[RuntimeInitializeOnLoadMethodAttribute]
	private static void OnInit()
	{
		List<TechInfo> techs = Techs.techs;
		TechID type = TechID.COPPICING_1;
		TechCategory villageTechCategory = TechCategory.AGRICULTURE;
		techs.Add(new CoppicingTechInfo
		{
			typeId = type,
			category = villageTechCategory,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_1)
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.LOGS,
					quantity = 10
				}
		},
			researchTime = 150f,
			growthSpeedBonus = 0.15f,
			isAvailable = true,
			gridPos = new FloorIntVector2(0, 4),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(1, 4, 5, 0),
			},
		});
		List<TechInfo> techs2 = Techs.techs;
		TechID type2 = TechID.COPPICING_2;
		TechCategory villageTechCategory2 = TechCategory.AGRICULTURE;
		// Second tier lists the tech with id 0 as researched and costs 15 logs and 15 tools.
		techs2.Add(new CoppicingTechInfo
		{
			typeId = type2,
			category = villageTechCategory2,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 0
				}
		},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.LOGS,
					quantity = 15
				},
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 15
				}
		},
			researchTime = 300f,
			growthSpeedBonus = 0.3f,
			isAvailable = true,
			gridPos = new FloorIntVector2(0, 4),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, 4, 5, 0),
				new TechGridLine(1, 4, 5, 0),
			},
		});
		List<TechInfo> techs3 = Techs.techs;
		TechID type3 = TechID.COPPICING_3;
		TechCategory villageTechCategory3 = TechCategory.AGRICULTURE;
		techs3.Add(new CoppicingTechInfo
		{
			typeId = type3,
			category = villageTechCategory3,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 1
				}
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
					itemTypeId = ItemID.TOOLS,
					quantity = 30
				}
		},
			researchTime = 600f,
			growthSpeedBonus = 0.5f,
			isAvailable = true,
			gridPos = new FloorIntVector2(0, 4),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, 4, 5, 0),
			},
		});
	}
	
	/// <summary>
	/// Writes the bonus first, so Deserialise has to decode it first before the base fields.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(growthSpeedBonus, buffer, offset);
		return base.Serialise(buffer, offset);
	}
	
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out growthSpeedBonus, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
