/*
 * Bundles a scenario's terrain: floor data, flora, fish, cliffs, natural resources, ice and an
 * entity uid counter. Serialise writes them in fixed order and Deserialise reads the same order,
 * skipping lists that older bundles lack. Versions here come from
 * Game.instance.currentBundleVersion, not SaveGame's deserialise version. floorData must be
 * assigned before either call, since both start with it.
 */
using System.Collections.Generic;

public class ScenarioTerrainData : ISerialisable
{
	public FloorData floorData;

	public List<Flora> floras = new List<Flora>();

	public List<WaterContent> fishes = new List<WaterContent>();

	public List<Cliff> cliffs = new List<Cliff>();

	public List<NaturalResource> naturalResources = new List<NaturalResource>();

	public List<Ice> ices = new List<Ice>();

	public int currentEntityUId;

	public void OnCreation()
	{
	}

	public void OnPostDeserialise()
	{
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = floorData.Serialise(buffer, offset);
		offset = DataEncoder.EncodeExtList(floras, buffer, offset);
		offset = DataEncoder.EncodeExtList(fishes, buffer, offset);
		offset = DataEncoder.EncodeExtList(cliffs, buffer, offset);
		offset = DataEncoder.EncodeExtList(naturalResources, buffer, offset);
		offset = DataEncoder.EncodeExtList(ices, buffer, offset);
		offset = DataEncoder.Encode(currentEntityUId, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = floorData.Deserialise(buffer, offset);
		// Older bundles, or data flagged by isWeird1164CustomScenarioBug, are read with the
		// flora-specific decoder instead of the generic one.
		if (Game.instance.currentBundleVersion < 1053 || SaveGameManager.isWeird1164CustomScenarioBug)
		{
			offset = DataEncoder.DecodeExtListFlora(out floras, buffer, offset);
		}
		else
		{
			offset = DataEncoder.DecodeExtList(out floras, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 129)
		{
			offset = DataEncoder.DecodeExtList(out fishes, buffer, offset);
		}
		offset = DataEncoder.DecodeExtList(out cliffs, buffer, offset);
		offset = DataEncoder.DecodeExtList(out naturalResources, buffer, offset);
		if (Game.instance.currentBundleVersion >= 653)
		{
			offset = DataEncoder.DecodeExtList(out ices, buffer, offset);
		}
		offset = DataEncoder.Decode(out currentEntityUId, buffer, offset);
		return offset;
	}
}
