/*
 * Holds a list of victory condition infos and serialises it with the Ext list encoder, the same
 * one scenario metadata uses for its victory conditions.
 */
using System.Collections.Generic;

public class ScenarioVictoryConditionGroup : ISerialisable
{
	public List<ScenarioVictoryConditionInfo> victoryConditionInfos = new List<ScenarioVictoryConditionInfo>();

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeExtList(victoryConditionInfos, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeExtList(out victoryConditionInfos, buffer, offset);
		return offset;
	}
}
