/*
 * Holds a port building's settings: provision item lists for colony ships and beach-landing ships,
 * two queue buoy tile offsets, the set of boat types it serves and a boat cap. Serialise writes
 * these fields and then the base component's fields, and Deserialise must read them back in
 * exactly that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BuildingPortDataInfo : EntityDataComponentInfo
{

	public BuildingPortDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Port;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(colonyShipProvisionItems, buffer, offset);
		offset = DataEncoder.EncodeList(beachLandingShipProvisionItems, buffer, offset);
		offset = DataEncoder.Encode(queueBuoyStartOffset, buffer, offset);
		offset = DataEncoder.Encode(queueBuoyCustomSearchOffset, buffer, offset);
		offset = DataEncoder.Encode(supportedBoatTypeHash, buffer, offset);
		offset = DataEncoder.Encode(maxSupportedBoats, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList(out colonyShipProvisionItems, buffer, offset);
		// Bundles older than 1147 hold no beach-landing list, and reading one there would consume
		// the next field's bytes. The list then keeps what it already held, which is an empty list
		// on a new instance.
		if (Game.instance.currentBundleVersion >= 1147)
		{
			offset = DataEncoder.DecodeList(out beachLandingShipProvisionItems, buffer, offset);
		}
		offset = DataEncoder.Decode(out queueBuoyStartOffset, buffer, offset);
		offset = DataEncoder.Decode(out queueBuoyCustomSearchOffset, buffer, offset);
		offset = DataEncoder.Decode(out supportedBoatTypeHash, buffer, offset);
		offset = DataEncoder.Decode(out maxSupportedBoats, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	public List<ItemStack> colonyShipProvisionItems = new List<ItemStack>();
	public List<ItemStack> beachLandingShipProvisionItems = new List<ItemStack>();
	public FloorIntVector2 queueBuoyStartOffset;
	public FloorIntVector2 queueBuoyCustomSearchOffset;
	public int maxSupportedBoats;
	public HashSet<BoatID> supportedBoatTypeHash = new HashSet<BoatID>();
}
