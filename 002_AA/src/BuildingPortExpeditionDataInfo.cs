/*
 * Lists the expedition ids a port can send; Serialise and Deserialise handle that list ahead of
 * the base component's fields, in matching order.
 */
using System.Collections.Generic;

[System.Serializable]
public class BuildingPortExpeditionDataInfo : EntityDataComponentInfo
{

	public BuildingPortExpeditionDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Port_Expedition;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(supportedExpeditionIds, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out supportedExpeditionIds, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	/// <summary>
	/// This field has no initializer, so it stays null until Deserialise fills it or a caller sets
	/// it.
	/// </summary>
	public List<PortExpeditionId> supportedExpeditionIds;
}
