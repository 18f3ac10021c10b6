/*
 * Building info subtype whose save and load pass the buffer and offset straight to BuildingInfo,
 * adding nothing.
 */
using UnityEngine;

public class BarracksInfo : BuildingInfo
{
	public override int Serialise(byte[] buffer, int offset)
	{
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		return base.Deserialise(buffer, offset);
	}

	[RuntimeInitializeOnLoadMethod]
	static void OnInit()
	{
	}
}
