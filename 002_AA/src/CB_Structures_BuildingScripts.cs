using Newtonsoft.Json;
using System.Collections.Generic;
using TypeID = EntityDataComponent.TypeID;

/// <summary>
/// An ISerialisable class that represents a structure allowance specification.
/// Contains structure type id, amount, minimum amount, additional energy, reduction in process time, base coordinate, and continuous requirement.
/// </summary>
public class BuildingStructureAllowanceDataInfo : ISerialisable
{
	/// <summary>
	/// The structure type id that this allowance is for.
	/// </summary>
	public StructureID structureTypeId;
	/// <summary>
	/// The amount of the structure type this allowance provides.
	/// </summary>
	public int amount;
	/// <summary>
	/// The minimum amount required for this allowance.
	/// </summary>
	public int minAmount = -1;
	/// <summary>
	/// Additional energy this allowance provides.
	/// </summary>
	[JsonIgnore]
	public float zzz_additionalEnergy;
	/// <summary>
	/// Reduction in production process time.
	/// </summary>
	public float reductionInProcessTime;
	/// <summary>
	/// Whether this allowance requires continuous maintenance.
	/// </summary>
	public bool doesRequiresContinuous;
	/// <summary>
	/// Base floor coordinate for this allowance.
	/// </summary>
	public FloorIntVector2 baseCoord;

	/// <summary>
	/// Always writes minAmount and doesRequiresContinuous, even though older bundles lack them. The
	/// write order differs from the declaration order: baseCoord goes before
	/// doesRequiresContinuous.
	/// </summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(structureTypeId, buffer, offset);
		offset = DataEncoder.Encode(amount, buffer, offset);
		offset = DataEncoder.Encode(minAmount, buffer, offset);
		// zzz_additionalEnergy is skipped by JSON serialisation but is still carried in the binary
		// bundle.
		offset = DataEncoder.Encode(zzz_additionalEnergy, buffer, offset);
		offset = DataEncoder.Encode(reductionInProcessTime, buffer, offset);
		offset = DataEncoder.EncodeObj(baseCoord, buffer, offset);
		offset = DataEncoder.Encode(doesRequiresContinuous, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out structureTypeId, buffer, offset);
		offset = DataEncoder.Decode(out amount, buffer, offset);
		// The two fields added at version 252 sit at different points in the stream, so each needs
		// its own check. Older bundles keep minAmount at -1 and doesRequiresContinuous false.
		if (Game.instance.currentBundleVersion >= 252)
		{
			offset = DataEncoder.Decode(out minAmount, buffer, offset);
		}
		offset = DataEncoder.Decode(out zzz_additionalEnergy, buffer, offset);
		offset = DataEncoder.Decode(out reductionInProcessTime, buffer, offset);
		offset = DataEncoder.DecodeObj(out baseCoord, buffer, offset);
		if (Game.instance.currentBundleVersion >= 252)
		{
			offset = DataEncoder.Decode(out doesRequiresContinuous, buffer, offset);
		}
		return offset;
	}
}

/// <summary>
/// A subclass of EntityDataComponentInfo that holds structure allowance data for a building.
/// Contains a list of structure allowances that the building provides to connected entities.
/// </summary>
public class BuildingStructuresDataInfo : EntityDataComponentInfo
{
	/// <summary>
	/// List of structure allowances to provide.
	/// </summary>
	public List<BuildingStructureAllowanceDataInfo> structureAllowances = new List<BuildingStructureAllowanceDataInfo>();

	public BuildingStructuresDataInfo()
	{
		typeId = TypeID.Building_Structures;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(structureAllowances, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out structureAllowances, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
