/*
 * Holds summary data for a scenario (bundle version, player count, DLC need, victory conditions
 * and their description strings) and converts it to and from a Base64 string. EncodeToStr
 * serialises into a fixed buffer and Base64-encodes only the written bytes; DecodeFromStr turns
 * the string back into bytes and deserialises from the start. Deserialise reads the bundle version
 * first and stores it in SaveGame and ScenarioVictoryConditionInfo, so the nested reads that
 * follow can skip fields older data lacks.
 */
using System;
using System.Collections.Generic;


public class ScenarioGameMetadata : ISerialisable
{
	public int bundleVersion;
	public int playerCount;
	public bool needsDLC1;

	public List<ScenarioVictoryConditionInfo> victoryConditions = new List<ScenarioVictoryConditionInfo>();

	public class VictoryConditionStr : ISerialisable
	{
		public ScenarioVictoryConditionInfo victoryConditionInfo;

		// victory condition group output is different depending on language
		public string description = "";

		public int Serialise(byte[] buffer, int offset)
		{
			offset = DataEncoder.Encode(victoryConditionInfo, buffer, offset);
			offset = DataEncoder.Encode(description, buffer, offset);
			return offset;
		}

		public int Deserialise(byte[] buffer, int offset)
		{
			offset = DataEncoder.Decode(out victoryConditionInfo, buffer, offset);
			offset = DataEncoder.Decode(out description, buffer, offset);
			return offset;
		}
	}

	public List<VictoryConditionStr> victoryConditionStrs = new List<VictoryConditionStr>();

	public string EncodeToStr()
	{
		// The serialised metadata has to fit in this 4096-byte buffer.
		var buffer = new byte[4096];
		int length = SerialiseUtils.GetSerialisation(this, buffer);
		return Convert.ToBase64String(buffer, 0, length);
	}

	public void DecodeFromStr(string data)
	{
		var buffer = Convert.FromBase64String(data);
		// The returned offset is not used; the whole string is one metadata record.
		Deserialise(buffer, 0);
	}

	public override string ToString()
	{
		return ReusableData.FormatString("ScenarioGameMetadata - bundleVersion: {0}, victoryConditionStrs: {1}", bundleVersion, victoryConditionStrs.PrintList());
	}

	public int Serialise(byte[] buffer, int offset)
	{
		// Write order must match Deserialise exactly; later fields such as needsDLC1 go last, so
		// older data simply ends before them.
		offset = DataEncoder.Encode(bundleVersion, buffer, offset);
		offset = DataEncoder.Encode(playerCount, buffer, offset);
		offset = DataEncoder.EncodeExtList(victoryConditions, buffer, offset);
		offset = DataEncoder.EncodeList(victoryConditionStrs, buffer, offset);
		offset = DataEncoder.Encode(needsDLC1, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out bundleVersion, buffer, offset);
		// Set before any nested decode so victory condition reads follow the version this metadata
		// was written with; this replaces the shared static value for later reads too.
		SaveGame.currentDeserialiseBundleVersion = bundleVersion;
		ScenarioVictoryConditionInfo.currentDeserialiseBundleVersion = bundleVersion;
		offset = DataEncoder.Decode(out playerCount, buffer, offset);

		offset = DataEncoder.DecodeExtList(out victoryConditions, buffer, offset);

		// been lucky until now with no out of sync errors from vc groups, added version guard for safety
		if (bundleVersion >= 1103)
		{
			offset = DataEncoder.DecodeList(out victoryConditionStrs, buffer, offset);
		}

		// Older data leaves needsDLC1 false.
		if (bundleVersion >= 1424)
		{
			offset = DataEncoder.Decode(out needsDLC1, buffer, offset);
		}

		return offset;
	}
}
