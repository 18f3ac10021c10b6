/*
 * Links a floor tile layer to a RoadBridge entity in save data. Deserialise stores only the
 * entity's unique id, and OnPostDeserialise resolves it to the entity; an id of -1 leaves
 * roadBridge unset.
 */
using UnityEngine;

public class FloorTileLayerRoadBridgeData : FloorTileLayerDataComponent {
	
	public RoadBridge roadBridge;
	private int ppBridgeUId = -1;
	
	public FloorTileLayerRoadBridgeData () : base () {
		typeId = TypeID.ROAD_BRIDGE;
	}
	
	public override void OnPostDeserialise(FloorTileLayer floorTileLayer) {
		if (ppBridgeUId > -1) {
			roadBridge = Game.instance.GetEntityByUId<RoadBridge>(ppBridgeUId);
		}
		base.OnPostDeserialise(floorTileLayer);
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntity<RoadBridge>(roadBridge, buffer, offset);
		return offset;
	}
	
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeEntity(out ppBridgeUId, buffer, offset);
		return offset;
	}
}
