/*
 * Two AI tuning integers for a scenario player, written and read in the same order: intelligence,
 * then belligerence.
 */
using UnityEngine;

public class ScenarioPlayerAIConfig : ISerialisable
{
	public int intelligence;
	public int belligerence;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(intelligence, buffer, offset);
		offset = DataEncoder.Encode(belligerence, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out intelligence, buffer, offset);
		offset = DataEncoder.Decode(out belligerence, buffer, offset);
		return offset;
	}
}
