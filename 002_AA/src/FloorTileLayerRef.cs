/*
 * Identifies a floor tile layer by tile coordinate and layer id; GetLayer looks that layer up in
 * the game's floor data.
 */
using UnityEngine;

public class FloorTileLayerRef : ISerialisable {
	public FloorIntVector2 coord;
	public int layerId;
	
	public FloorTileLayerRef () {
		coord = new FloorIntVector2();
	}
	
	public FloorTileLayerRef (FloorIntVector2 coord, int layerId) {
		this.coord = coord;
		this.layerId = layerId;
	}
	
	public FloorTileLayer GetLayer() {
		return Game.instance.floorData.GetFloorTileLayerByRef(this);
	}
	
	public override string ToString () {
		return coord.ToString () + ", id:" + layerId.ToString ();
	}
	
	/// <summary>
	/// The same instance or two nulls match through Equals(a, b); a single null fails; otherwise
	/// coord and layerId must both match.
	/// </summary>
	public static bool operator == (FloorTileLayerRef a, FloorTileLayerRef b) {
		if (Equals(a, b)) {
			return true;
		}
		if ((object)a == null || (object)b == null) {
			return false;
		}
		return a.coord.x == b.coord.x && a.coord.y == b.coord.y && a.layerId == b.layerId;
	}
	
	public static bool operator != (FloorTileLayerRef a, FloorTileLayerRef b) {
		return !(a == b);
	}
	
	public int Serialise(byte[] buffer, int offset)
	{
		offset = coord.Serialise(buffer, offset);
		// layerId goes out as one byte and comes back through DecodeByte, so only ids from 0 to
		// 255 round-trip unchanged.
		offset = DataEncoder.Encode((byte)layerId, buffer, offset);
		return offset;
	}
	
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = coord.Deserialise(buffer, offset);
		offset = DataEncoder.DecodeByte(out layerId, buffer, offset);
		return offset;
	}
}
