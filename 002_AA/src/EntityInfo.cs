/*
 * The base record shared by every entity kind: an id, a category and a list of component settings,
 * plus name lookups and mapping from a class to its category. Subclasses override byteTypeId to
 * expose their own id enum. They write their own fields before calling the base Serialise, which
 * appends uid, category and the component list. Deserialise reads in the same order.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class EntityInfo : IExtSerialisable
{
	/// <summary>
	/// Left out of JSON, but uid and type are both still part of the binary format.
	/// </summary>
	[JsonIgnore]
	public int uid;
	[JsonIgnore]
	public EntityInfo.Type type;

	/// <summary>
	/// GetCompInfo searches this list in order and returns the first entry whose type id matches.
	/// </summary>
	public List<EntityDataComponentInfo> componentInfos = new List<EntityDataComponentInfo>();

	/// <summary>
	/// Zero in the base class, and the setter throws the value away. Subclasses map it to their own
	/// id enum, and the Lexicon lookups below combine it with type.
	/// </summary>
	public virtual byte byteTypeId { get { return 0; } set { } }

	public string GetName()
	{
		return Lexicon.GetName(type, byteTypeId);
	}

	public string GetPluralName()
	{
		return Lexicon.GetPluralName(type, byteTypeId);
	}

	public string GetDescription()
	{
		return Lexicon.GetDescription(type, byteTypeId);
	}

	/// <summary>
	/// Returns null when no entry has that id. If an entry matches but is not a T, the cast throws
	/// InvalidCastException.
	/// </summary>
	public T GetCompInfo<T>(EntityDataComponent.TypeID typeId) where T : EntityDataComponentInfo
	{
		return (T)componentInfos.Find((EntityDataComponentInfo _info) => { return _info.typeId == typeId; });
	}

	/// <summary>
	/// Values count up from 0 in declaration order and are encoded into save data. Inserting a
	/// member anywhere before _NONE shifts the values after it. _NONE is fixed at 255, which still
	/// fits in a byte.
	/// </summary>
	public enum Type
	{
		ANIMAL,
		BOAT,
		BUILDING,
		FLAG,
		FLORA,
		RESOURCE,
		UNIT,
		LAND_ROUTE,
		STRUCTURE,
		TRAIN,
		TRAIN_ENGINE,
		TRAIN_HOPPER,
		PROJECTILE,
		NATURAL_RESOURCE,
		UTILITY,
		BRIDGE,
		TRACK,
		CLIFF,
		WATER_CONTENT,
		ICE,
		ROAD_BRIDGE,
		ROAD_BRIDGE_SEGMENT,
		TUNNEL,
		TUNNEL_SEGMENT,
		_NONE = 255,
	};

	/// <summary>
	/// Each test is exact equality, so the order does not matter. A subclass of a listed class, or
	/// a null argument, returns _NONE.
	/// </summary>
	public static EntityInfo.Type GetEntityType(System.Type t)
	{
		if (t == typeof(Animal))
			return EntityInfo.Type.ANIMAL;
		else if (t == typeof(Boat))
			return EntityInfo.Type.BOAT;
		else if (t == typeof(Bridge))
			return EntityInfo.Type.BRIDGE;
		else if (t == typeof(Building))
			return EntityInfo.Type.BUILDING;
		else if (t == typeof(Cliff))
			return EntityInfo.Type.CLIFF;
		else if (t == typeof(WaterContent))
			return EntityInfo.Type.WATER_CONTENT;
		else if (t == typeof(Flag))
			return EntityInfo.Type.FLAG;
		else if (t == typeof(Flora))
			return EntityInfo.Type.FLORA;
		else if (t == typeof(Ice))
			return EntityInfo.Type.ICE;
		else if (t == typeof(Item))
			return EntityInfo.Type.RESOURCE;
		else if (t == typeof(NaturalResource))
			return EntityInfo.Type.NATURAL_RESOURCE;
		else if (t == typeof(Unit))
			return EntityInfo.Type.UNIT;
		else if (t == typeof(LandRoute))
			return EntityInfo.Type.LAND_ROUTE;
		else if (t == typeof(RoadBridge))
			return EntityInfo.Type.ROAD_BRIDGE;
		else if (t == typeof(RoadBridgeSegment))
			return EntityInfo.Type.ROAD_BRIDGE_SEGMENT;
		else if (t == typeof(Structure))
			return EntityInfo.Type.STRUCTURE;
		else if (t == typeof(Track))
			return EntityInfo.Type.TRACK;
		else if (t == typeof(Train))
			return EntityInfo.Type.TRAIN;
		else if (t == typeof(TrainEngine))
			return EntityInfo.Type.TRAIN_ENGINE;
		else if (t == typeof(TrainHopper))
			return EntityInfo.Type.TRAIN_HOPPER;
		else if (t == typeof(Projectile))
			return EntityInfo.Type.PROJECTILE;
		else if (t == typeof(Tunnel))
			return EntityInfo.Type.TUNNEL;
		else if (t == typeof(TunnelSegment))
			return EntityInfo.Type.TUNNEL_SEGMENT;
		else if (t == typeof(Utility))
			return EntityInfo.Type.UTILITY;

		return EntityInfo.Type._NONE;
	}

	/// <summary>
	/// "is" also matches subclasses, so if a class derives from more than one listed type, the
	/// first one in this order wins. A null entity matches nothing and returns _NONE.
	/// </summary>
	public static EntityInfo.Type GetEntityType(Entity entity)
	{
		if (entity is Animal)
			return EntityInfo.Type.ANIMAL;
		else if (entity is Boat)
			return EntityInfo.Type.BOAT;
		else if (entity is Bridge)
			return EntityInfo.Type.BRIDGE;
		else if (entity is Building)
			return EntityInfo.Type.BUILDING;
		else if (entity is Cliff)
			return EntityInfo.Type.CLIFF;
		else if (entity is WaterContent)
			return EntityInfo.Type.WATER_CONTENT;
		else if (entity is Flag)
			return EntityInfo.Type.FLAG;
		else if (entity is Flora)
			return EntityInfo.Type.FLORA;
		else if (entity is Ice)
			return EntityInfo.Type.ICE;
		else if (entity is Item)
			return EntityInfo.Type.RESOURCE;
		else if (entity is NaturalResource)
			return EntityInfo.Type.NATURAL_RESOURCE;
		else if (entity is Unit)
			return EntityInfo.Type.UNIT;
		else if (entity is LandRoute)
			return EntityInfo.Type.LAND_ROUTE;
		else if (entity is RoadBridge)
			return EntityInfo.Type.ROAD_BRIDGE;
		else if (entity is RoadBridgeSegment)
			return EntityInfo.Type.ROAD_BRIDGE_SEGMENT;
		else if (entity is Structure)
			return EntityInfo.Type.STRUCTURE;
		else if (entity is Track)
			return EntityInfo.Type.TRACK;
		else if (entity is Train)
			return EntityInfo.Type.TRAIN;
		else if (entity is TrainEngine)
			return EntityInfo.Type.TRAIN_ENGINE;
		else if (entity is TrainHopper)
			return EntityInfo.Type.TRAIN_HOPPER;
		else if (entity is Projectile)
			return EntityInfo.Type.PROJECTILE;
		else if (entity is Tunnel)
			return EntityInfo.Type.TUNNEL;
		else if (entity is TunnelSegment)
			return EntityInfo.Type.TUNNEL_SEGMENT;
		else if (entity is Utility)
			return EntityInfo.Type.UTILITY;

		return EntityInfo.Type._NONE;
	}

	/// <summary>
	/// Writes uid, then category, then the component list. The returned offset is where the next
	/// field or record begins.
	/// </summary>
	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(uid, buffer, offset);
		offset = DataEncoder.Encode(type, buffer, offset);

		offset = DataEncoder.EncodeExtList(componentInfos, buffer, offset);

		return offset;
	}

	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out uid, buffer, offset);
		offset = DataEncoder.Decode(out type, buffer, offset);

		// The out parameter replaces the list created by the field initialiser.
		offset = DataEncoder.DecodeExtList(out componentInfos, buffer, offset);

		return offset;
	}
}
