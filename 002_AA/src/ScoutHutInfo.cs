/*
 * Unity runs the empty OnInit at startup, so Buildings.buildings gains nothing.
 */
using UnityEngine;

public class ScoutHutInfo : BuildingInfo
{
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
	}
}
