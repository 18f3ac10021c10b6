/*
 * Lists which natural resources a collector may produce, each with its own requirements, and
 * writes or reads the list through DataEncoder into a byte buffer at a running offset.
 */
using System.Collections.Generic;

public class ResourceCollectorProductionAbilitiesDataInfo : EntityDataComponentInfo
{
	public List<ResourceCollectorProductionAbility> abilities;

	public ResourceCollectorProductionAbilitiesDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Resource_Collector_Production_Abilities;
	}

	/// <summary>
	/// Own fields go before base data, and Deserialise reads them in the same order; changing
	/// either side misaligns every later field.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(abilities, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out abilities, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}

public class ResourceCollectorProductionAbility : ISerialisable
{
	public NaturalResourceID naturalResourceTypeId;

	public List<Requirement> requirements = new List<Requirement>();

	/// <summary>
	/// Writes the resource id, then the requirements, and Deserialise must match that order.
	/// </summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(naturalResourceTypeId, buffer, offset);
		offset = DataEncoder.EncodeList(requirements, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out naturalResourceTypeId, buffer, offset);
		offset = DataEncoder.DecodeList(out requirements, buffer, offset);
		return offset;
	}
}
