/*
 * An ice entity that occupies one layer as a soft occupier with the default rotation. It has no
 * fields of its own, so its serialisation passes straight through to the base class.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class Ice : Entity
{
    public IceID typeId;

	public override byte byteTypeId 
	{
		get { return (byte)typeId; } 
		set { typeId = (IceID)value; } 
	}
	
	public virtual void OnCreation (FloorTileLayer layer)
	{
		SetOccupier (FloorTileLayer.OccupierType.SOFT, layer, layer.coord, FloorIntVector2.DEFAULT_ROTATION, null, null);

		base.OnCreation();
	}

	public override int Serialise (byte[] buffer, int offset)
	{
		return base.Serialise (buffer, offset);
	}
	
	public override int Deserialise (byte[] buffer, int offset)
	{
		return base.Deserialise (buffer, offset);
	}
}
