/*
 * Groups scenario players into one team and serialises them as a single list; OnPostDeserialise
 * forwards the post-load step to each player so it can restore its start marker.
 */
using System.Collections.Generic;

public class ScenarioTeam : ISerialisable
{
	public List<ScenarioPlayer> players = new List<ScenarioPlayer>();


	public void OnPostDeserialise()
	{
		if (players != null)
		{
			foreach (var item in players)
			{
				item.OnPostDeserialise();
			}
		}
	}

	public override string ToString()
	{
		return ReusableData.FormatString("ScenarioTeam - players: {0}", players.Count);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(players, buffer, offset);

		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out players, buffer, offset);

		return offset;
	}
}
