/*
 * Registers two engineering tiers in the scientific category, each carrying a vehicle-speed
 * multiplier of 1.2 or 1.4. They need Workshop level 2 and 3 and share grid position (0, 0). On
 * load, the multiplier is read only when the game's current bundle version is at least 390.
 * Otherwise it is skipped and the base TechInfo fields are read straight away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EngineeringTechInfo : TechInfo
{
	/// <summary>
	/// Factor where 1 means no change. It has no initializer, so a new instance holds 0 until it is
	/// set.
	/// </summary>
	public float vehicleSpeedIncreaseMultiplier;
	
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(vehicleSpeedIncreaseMultiplier, buffer, offset);
		return base.Serialise(buffer, offset);
	}
	
	/// <summary>
	/// Serialise always writes the multiplier, but data with a bundle version below 390 has no
	/// multiplier bytes. Reading it there would consume the base fields' bytes. When the check
	/// fails, the field keeps its current value.
	/// </summary>
	public override int Deserialise(byte[] buffer, int offset)
	{
		if (Game.instance.currentBundleVersion >= 390)
		{
			offset = DataEncoder.Decode(out vehicleSpeedIncreaseMultiplier, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
	
	protected override string PopulateDescription(string description)
	{
		// Shows only the part above 1 as a percentage: 1.2 gives 20 and 1.4 gives 40.
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt((float)(vehicleSpeedIncreaseMultiplier - 1) * 100).ToString());
	}
	
	[RuntimeInitializeOnLoadMethodAttribute]
	private static void OnInit()
	{
		List<TechInfo> techs = Techs.techs;
		TechID type = TechID.ENGINEERING_1;
		TechCategory villageTechCategory = TechCategory.SCIENTIFIC;
		techs.Add(new EngineeringTechInfo
		{
			typeId = type,
			category = villageTechCategory,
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
				}
		},
			researchTime = 300f,
			vehicleSpeedIncreaseMultiplier = 1.2f,
			isAvailable = true,
			gridPos = new FloorIntVector2(0, 0),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(1, 0, 5, 0)
			}
		});
		List<TechInfo> techs2 = Techs.techs;
		TechID type2 = TechID.ENGINEERING_2;
		TechCategory villageTechCategory2 = TechCategory.SCIENTIFIC;
		// Second tier lists the tech with id 71 as researched and doubles the first tier's
		// research cost in tools.
		techs2.Add(new EngineeringTechInfo
		{
			typeId = type2,
			category = villageTechCategory2,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_3)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 71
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
					quantity = 40
				}
		},
			researchTime = 450f,
			vehicleSpeedIncreaseMultiplier = 1.4f,
			isAvailable = true,
			gridPos = new FloorIntVector2(0, 0),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-6, 0, 5, 0)
			}
		});
	}
}
