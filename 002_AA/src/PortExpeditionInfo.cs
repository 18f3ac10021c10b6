/*
 * Maps port expedition ids to the building each expedition targets. PortExpeditionInfo holds one
 * building id. PortExpeditionsInfo keys those entries through PortExpeditionTypeComparer and
 * encodes the whole dictionary in one call.
 */
using System.Collections.Generic;

public class PortExpeditionInfo : ISerialisable {
	public BuildingID targetBuildingId;

	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.targetBuildingId, buffer, offset);
	
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.targetBuildingId, buffer, offset);
	
		return offset;
	}
}

public class PortExpeditionsInfo : ISerialisable {
	public Dictionary<PortExpeditionId, PortExpeditionInfo> expeditionDict = new Dictionary<PortExpeditionId, PortExpeditionInfo>(PortExpeditionTypeComparer.instance);

	/// <summary>
	/// Uses Dictionary.Add, so a second call on the same instance throws on the duplicate
	/// ColonyShipHarbour key. A Deserialise call replaces the dictionary.
	/// </summary>
	public void Init() {
		this.expeditionDict.Add(PortExpeditionId.ColonyShipHarbour, new PortExpeditionInfo() { targetBuildingId = BuildingID.Harbour });
		this.expeditionDict.Add(PortExpeditionId.ColonyShipLargeHarbour, new PortExpeditionInfo() { targetBuildingId = BuildingID.Harbour_Large });
	}

	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.expeditionDict, buffer, offset);
	
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.expeditionDict, buffer, offset);
	
		return offset;
	}
}
