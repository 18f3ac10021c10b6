/*
 * Gives unit types their timing settings: pick-up, drop-off, three utility drop-off steps and a
 * blocked-check interval. These are written ahead of the base entity data. Deserialise reads the
 * last four only from bundles at version 436 or later.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class UnitIDComparer : IEqualityComparer<UnitID> {
	public static UnitIDComparer instance = new UnitIDComparer();
	public bool Equals(UnitID x, UnitID y) => x == y;
	public int GetHashCode(UnitID x) => (int)x;
}
public class UnitInfo : EntityInfo
{
	/// <summary>
	/// JsonIgnore drops the byte form from JSON, leaving typeId as the one ID written there.
	/// </summary>
	[JsonIgnore]public override byte byteTypeId { get => (byte)typeId; set => typeId = (UnitID)value; }
	public float pickUpTime = 1f;
	public float dropOffTime = 1f;
	public float utilityDropOff2Time = 0.7f;
	public float utilityDropOff1Time = 0.5f;
	public float utilityDropOff0Time = 0.3f;
	public float blockedCheckInterval = 5f;
	public UnitID typeId;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(pickUpTime, buffer, offset);
		offset = DataEncoder.Encode(dropOffTime, buffer, offset);
		offset = DataEncoder.Encode(utilityDropOff2Time, buffer, offset);
		offset = DataEncoder.Encode(utilityDropOff1Time, buffer, offset);
		offset = DataEncoder.Encode(utilityDropOff0Time, buffer, offset);
		offset = DataEncoder.Encode(blockedCheckInterval, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out pickUpTime, buffer, offset);
		offset = DataEncoder.Decode(out dropOffTime, buffer, offset);
		// The four later timings are gated as one block and must stay in the order Serialise
		// writes them.
		if (Game.instance.currentBundleVersion >= 436)
		{
			offset = DataEncoder.Decode(out utilityDropOff2Time, buffer, offset);
			offset = DataEncoder.Decode(out utilityDropOff1Time, buffer, offset);
			offset = DataEncoder.Decode(out utilityDropOff0Time, buffer, offset);
			offset = DataEncoder.Decode(out blockedCheckInterval, buffer, offset);
		}
		else
		{
			// Older data gets the same utility drop-off times as the field initializers, so a
			// reused instance does not keep values from an earlier read.
			utilityDropOff2Time = 0.7f;
			utilityDropOff1Time = 0.5f;
			utilityDropOff0Time = 0.3f;
		}

		return base.Deserialise(buffer, offset);
	}
}
