using System.Collections.Generic;
using TypeID = EntityDataComponent.TypeID;

/// <summary>
/// A subclass of EntityDataComponentInfo that holds tech research building data.
/// Contains miscellaneous category produced and list of item requirements for tech research.
/// </summary>
public class BuildingTechResearchDataInfo : EntityDataComponentInfo
{
	/// <summary>
	/// The miscellaneous category that this building produces.
	/// </summary>
	public Game.MiscellaneousCategory miscCatProduced = Game.MiscellaneousCategory._NONE;
	/// <summary>
	/// List of item requirements for this tech research building.
	/// </summary>
	public List<BuildingProductionRequirement> itemRequirements = new List<BuildingProductionRequirement>();

	public BuildingTechResearchDataInfo()
	{
		typeId = TypeID.Building_Tech_Research;
	}

	/// <summary>
	/// The category is written before the requirement list, and both come before the base fields.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(miscCatProduced, buffer, offset);
		offset = DataEncoder.EncodeList(itemRequirements, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// Both fields are read without a version check, so every readable bundle must contain them
		// in this order.
		offset = DataEncoder.Decode(out miscCatProduced, buffer, offset);
		offset = DataEncoder.DecodeList(out itemRequirements, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
