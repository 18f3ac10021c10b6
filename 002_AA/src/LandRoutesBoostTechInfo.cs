/*
 * Holds a land-route boost fraction that is formatted as a percentage and saved ahead of the base
 * TechInfo data. OnInit is empty, so this class registers no entries in Techs.techs.
 */
using System;
using UnityEngine;

public class LandRoutesBoostTechInfo : TechInfo
{
	public float boostAmount;
	
	protected override string PopulateDescription(string description)
	{
		// A boostAmount of 0.25 would show as 25, since the fraction is multiplied by 100 and
		// rounded.
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt((float)boostAmount * 100).ToString());
	}
	
	[RuntimeInitializeOnLoadMethodAttribute]
	private static void OnInit()
	{
	}
	
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(boostAmount, buffer, offset);
		return base.Serialise(buffer, offset);
	}
	
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out boostAmount, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
