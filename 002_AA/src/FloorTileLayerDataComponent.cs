/*
 * Base class for the typed data blocks attached to a floor tile layer. Each subclass sets typeId,
 * which byteTypeId exposes as one byte, and overrides Serialise and Deserialise. Both take a start
 * offset and return the offset just past their bytes so calls can chain; the defaults write
 * nothing. The lifecycle hooks store the owning layer.
 */
using UnityEngine;

public class FloorTileLayerDataComponent : IExtSerialisable {
	public enum TypeID {
		FISH_STOCK = 0,
		RESERVED_OCCUPIER = 1,
		BIOME = 2,
		RESOURCE_SUPPLY = 3,
		BRIDGE = 4,
		ACCESSIBILITY = 5,
		SUB_HEIGHT = 6,
		LAND_ROUTE = 7,
		ROAD_BRIDGE = 8
	}
	
	public TypeID typeId;
	
	public virtual byte byteTypeId {
		get { return (byte)typeId; }
		set { typeId = (TypeID)value; }
	}
	
	protected FloorTileLayer layer;

	public virtual void OnCreation(FloorTileLayer floorTileLayer) {
		layer = floorTileLayer;
	}

	public virtual void OnInit(FloorTileLayer floorTileLayer) {
		layer = floorTileLayer;
	}
	
	public virtual void OnPostDeserialise(FloorTileLayer floorTileLayer) {
		layer = floorTileLayer;
	}

	public virtual void OnDestroy() {
	}

	public virtual int Serialise(byte[] buffer, int offset)
	{
		return offset;
	}
	
	public virtual int Deserialise(byte[] buffer, int offset)
	{
		return offset;
	}
}
