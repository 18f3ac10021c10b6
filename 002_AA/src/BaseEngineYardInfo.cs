/*
 * Engine yard building info that writes its siding list and supported train types ahead of the
 * base BuildingInfo data, and reads them back in that same order.
 */
using System.Collections.Generic;

public class BaseEngineYardInfo : BuildingInfo
{
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList<EngineYardSidingDataInfo>(this.sidingInfos, buffer, offset);
		offset = DataEncoder.Encode(this.supportedTrainTypes, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// Reads must mirror Serialise exactly, since each value's position follows only from the
		// running offset.
		offset = DataEncoder.DecodeList<EngineYardSidingDataInfo>(out this.sidingInfos, buffer, offset);
		offset = DataEncoder.Decode(out this.supportedTrainTypes, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	public List<EngineYardSidingDataInfo> sidingInfos;
	public List<TrainID> supportedTrainTypes;
}
