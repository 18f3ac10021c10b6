/*
 * One flora type a forestry building may plant, with a nullable list of requirements; both are
 * written and read in that order, and the list may stay null.
 */
using System.Collections.Generic;

public class BuildingProductionForestryDataPlantableFloraSpec : ISerialisable
{
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(floraTypeId, buffer, offset);
		offset = DataEncoder.EncodeNullableList<Requirement>(requirements, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out floraTypeId, buffer, offset);
		offset = DataEncoder.DecodeNullableList<Requirement>(out requirements, buffer, offset);
		return offset;
	}

	public FloraID floraTypeId;
	public List<Requirement> requirements;
}
