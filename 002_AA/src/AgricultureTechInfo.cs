/*
 * Registers the agriculture techs in the shared Techs.techs list when the runtime loads. Each
 * entry has costs, a research time, optional prerequisites and counts of extra sheep and cow
 * fields. PopulateDescription puts those counts into description placeholders after the base
 * substitutions. Serialise and Deserialise write and read the two counts ahead of the base
 * TechInfo data, so both must keep the same order.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class AgricultureTechInfo : TechInfo
{
	/// <summary>
	/// Both counts are left out of JSON output and input, but Serialise below still writes them, so
	/// the binary form carries them even when JSON does not.
	/// </summary>
	[JsonIgnore]
	public int extraSheepFields;

	[JsonIgnore]
	public int extraCowFields;

	/// <summary>
	/// Runs the base substitutions first, then swaps each tag for its count; for example,
	/// extraSheepFields 1 turns "&lt;sheepfields&gt;" into "1". If a tag is missing, the text stays
	/// unchanged.
	/// </summary>
	protected override string PopulateDescription(string description)
	{
		return base.PopulateDescription(description).Replace("<sheepfields>", extraSheepFields.ToString()).Replace("<cowfields>", extraCowFields.ToString());
	}

	/// <summary>
	/// Unity calls this once at load, so Techs.techs holds these entries only from then on; each
	/// extra run would append a second copy of every entry.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		Techs.techs.Add(new AgricultureTechInfo
		{
			typeId = TechID.HUSBANDRY_1,
			category = TechCategory.AGRICULTURE,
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
					quantity = 10
				}
			},
			researchTime = 180f,
			isAvailable = false,
			extraSheepFields = 1,
			extraCowFields = 1
		});
		// Sets neither field count, so both stay at 0 and the description tags read "0".
		Techs.techs.Add(new AgricultureTechInfo
		{
			typeId = TechID.HUSBANDRY_2,
			category = TechCategory.AGRICULTURE,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					// This entry can be researched only after the tech whose numeric id is given
					// here.
					type = Requirement.Type.Tech_Researched,
					targetId = 15
				}
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 20
				}
			},
			researchTime = 180f,
			isAvailable = false
		});
		// Unlike the two HUSBANDRY entries above, this one and the two below set a grid position
		// and connecting lines.
		Techs.techs.Add(new AgricultureTechInfo
		{
			typeId = TechID.AGRICULTURE_1,
			category = TechCategory.AGRICULTURE,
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
					quantity = 15
				}
			},
			researchTime = 240f,
			isAvailable = true,
			extraSheepFields = 1,
			extraCowFields = 1,
			gridPos = new FloorIntVector2(-3, -3),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(-2, -3, 2, 0),
				new TechGridLine(0, -1, 0, 4)
			}
		});
		Techs.techs.Add(new AgricultureTechInfo
		{
			typeId = TechID.BREAD_MAKING_1,
			category = TechCategory.AGRICULTURE,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 110
				}
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 25
				}
			},
			researchTime = 300f,
			isAvailable = true,
			extraSheepFields = 1,
			extraCowFields = 1,
			gridPos = new FloorIntVector2(3, -1),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(0, -1, 2, 0)
			}
		});
		Techs.techs.Add(new AgricultureTechInfo
		{
			typeId = TechID.BEER_MAKING_1,
			category = TechCategory.AGRICULTURE,
			researchBuildingAges = new List<BuildingAge>
			{
				new BuildingAge(BuildingID.Workshop, Age.LEVEL_2)
			},
			requirements = new List<Requirement>
			{
				new Requirement
				{
					type = Requirement.Type.Tech_Researched,
					targetId = 110
				}
			},
			costs = new List<Cost>
			{
				new Cost
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.TOOLS,
					quantity = 25
				}
			},
			researchTime = 360f,
			isAvailable = true,
			extraSheepFields = 1,
			extraCowFields = 1,
			gridPos = new FloorIntVector2(3, -5),
			gridLines = new List<TechGridLine>
			{
				new TechGridLine(0, -5, 2, 0)
			}
		});
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		// Own fields go first and the base data follows; the returned offset points just past
		// everything written.
		offset = DataEncoder.Encode(extraSheepFields, buffer, offset);
		offset = DataEncoder.Encode(extraCowFields, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// Reads in the order Serialise wrote, sheep before cow, then hands the remaining bytes to
		// the base class.
		offset = DataEncoder.Decode(out extraSheepFields, buffer, offset);
		offset = DataEncoder.Decode(out extraCowFields, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
