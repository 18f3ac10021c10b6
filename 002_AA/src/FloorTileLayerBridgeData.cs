/*
 * Links a floor tile layer to a Bridge entity in save data by unique id. Deserialise reads the id
 * only when the current bundle version is at least 513, and OnPostDeserialise resolves it to the
 * entity; an id left at -1 leaves bridge unset.
 */
using UnityEngine;

public class FloorTileLayerBridgeData : FloorTileLayerDataComponent {
	
	public Bridge bridge;
	private int ppBridgeUId = -1;
	
	public FloorTileLayerBridgeData () : base () {
		typeId = TypeID.BRIDGE;
	}
	
	public override void OnPostDeserialise(FloorTileLayer floorTileLayer) {
		if (ppBridgeUId > -1) {
			bridge = Game.instance.GetEntityByUId<Bridge>(ppBridgeUId);
		}
		base.OnPostDeserialise(floorTileLayer);
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeEntity<Bridge>(bridge, buffer, offset);
		return offset;
	}
	
	public override int Deserialise(byte[] buffer, int offset)
	{
		if (Game.instance.currentBundleVersion >= 513) {
			offset = DataEncoder.DecodeEntity(out ppBridgeUId, buffer, offset);
		}
		return offset;
	}
}
