/*
 * Fishing boat production data with a single boat type id, stored before the shared production
 * fields. The full stream is therefore the boat id, then the production fields, then the base
 * component's fields.
 */
using System;

[Serializable]
public class BuildingProductionFishingBoatDataInfo : BuildingProductionDataInfo
{

	public BuildingProductionFishingBoatDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Production_Fishing_Boat;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(boatTypeId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out boatTypeId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	public BoatID boatTypeId;
}
