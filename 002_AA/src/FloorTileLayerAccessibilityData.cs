/*
 * Holds the accessibility part of a floor tile layer's save data: a set of neighbour directions
 * and a passable flag. Serialise writes both from this component's own fields in a fixed order
 * that Deserialise reads back in the same order, and OnPostDeserialise then copies only the
 * passable flag onto the layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorTileLayerAccessibilityData : FloorTileLayerDataComponent {
	
	public HashSet<FloorIntVector2> bannedNeighbourDirectionHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
	
	public bool isPassable = true;
	
	public FloorTileLayerAccessibilityData () : base () {
		typeId = TypeID.ACCESSIBILITY;
	}
	

	public override void OnPostDeserialise(FloorTileLayer layer) {
		base.OnPostDeserialise(layer);

		layer.isPassable = isPassable;
	}


	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode<FloorIntVector2>(bannedNeighbourDirectionHash, buffer, offset);
		offset = DataEncoder.Encode(isPassable, buffer, offset);
		return offset;
	}
	
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode<FloorIntVector2>(out bannedNeighbourDirectionHash, buffer, offset);
		offset = DataEncoder.Decode(out isPassable, buffer, offset);
		return offset;
	}
}
