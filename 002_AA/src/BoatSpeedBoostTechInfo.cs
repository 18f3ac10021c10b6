/*
 * Describes a boat speed boost that descriptions show as a percentage and that is saved before the
 * base TechInfo data.
 */
using UnityEngine;

public class BoatSpeedBoostTechInfo : TechInfo
{
	public float boostAmount;

	protected override string PopulateDescription(string description)
	{
		return base.PopulateDescription(description).Replace("<amount>", Mathf.RoundToInt(boostAmount * 100f).ToString());
	}

	/// <summary>
	/// Empty, so this load hook adds no BoatSpeedBoostTechInfo entry to Techs.techs.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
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
