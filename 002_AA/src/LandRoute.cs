/*
 * Models a road or path as an ordered list of tile layers running from flag1 to flag2, owned by a
 * player and optionally served by one carrier unit. SetFlags builds a pair of RoadConnections, one
 * for each direction, and registers them with the owner and both flags. The route then forwards
 * path-cost and blocked-time updates to every connection it holds. The tile-walk helpers return
 * slices of the layer list oriented toward a flag or tile, treating list order as the direction
 * away from flag1. On load, uids and layer references are decoded first; OnPostDeserialise then
 * resolves them, re-registers the route with its owner and flags, and fetches the flags' existing
 * connections instead of building new ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class LandRoute : Entity
{
	public enum RouteType
	{
		Path,
		Road,
		/// <summary>
		/// Marks a route type that is not yet known; loading infers the type from typeId.
		/// </summary>
		_None = 255
	}

	public RouteType routeType = RouteType._None;

	public List<FloorTileLayer> layers = new List<FloorTileLayer>();

	private List<FloorTileLayerRef> ppLayersRefs = new List<FloorTileLayerRef>();

	private List<RoadConnection> roadConnections = new List<RoadConnection>();

	/// <summary>
	/// Cached copy of layers.Count, refreshed whenever layers are added, reset or loaded.
	/// </summary>
	public int layerTileCount;

	private int ppFlag1UId;

	private int ppFlag2UId;

	private int ppUnitUId;

	public bool isTempDraw;

	public LandRouteID typeId;

	public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (LandRouteID)value; } }

	public Flag flag1 { get; private set; }

	public Flag flag2 { get; private set; }

	public Unit unit { get; private set; }

	public LandRouteInfo GetInfo()
	{
		return GetInfo<LandRouteInfo>();
	}

	public void OnCreation(Player owner)
	{
		SetOwner(owner);
		owner.OnAddLandRoute(this, false);
		base.OnCreation();
	}

	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		// Saves before bundle version 1074 have no route type, so it is derived from the road or
		// path type id; any other id leaves it as _None.
		if (routeType == RouteType._None)
		{
			if (typeId == LandRouteID.DIRT_ROAD || typeId == LandRouteID.STONE_ROAD || typeId == LandRouteID.BRICK_ROAD)
			{
				routeType = RouteType.Road;
			}
			else if (typeId == LandRouteID.DIRT_PATH || typeId == LandRouteID.STONE_PATH || typeId == LandRouteID.BRICK_PATH)
			{
				routeType = RouteType.Path;
			}
		}
		ownerData.owner.OnAddLandRoute(this, true);
		if (ppFlag1UId > -1)
		{
			flag1 = Game.instance.GetEntityByUId<Flag>(ppFlag1UId);
		}
		if (ppFlag2UId > -1)
		{
			flag2 = Game.instance.GetEntityByUId<Flag>(ppFlag2UId);
		}
		if (flag1 != null)
		{
			// Connections are passed as null here; the route's own connection list is filled from
			// the flags further down.
			flag1.AddRoad(this, null, null);
		}
		if (flag2 != null)
		{
			flag2.AddRoad(this, null, null);
		}
		if (ppUnitUId > -1)
		{
			unit = Game.instance.GetEntityByUId<Unit>(ppUnitUId);
		}
		for (int i = 0; i < ppLayersRefs.Count; i++)
		{
			// Each saved reference becomes a live layer in saved order, which keeps the
			// flag1-to-flag2 direction.
			FloorTileLayer floorTileLayerByRef = Game.instance.floorData.GetFloorTileLayerByRef(ppLayersRefs[i]);
			layers.Add(floorTileLayerByRef);
		}
		layerTileCount = layers.Count;
		if (flag1 != null && flag2 != null)
		{
			// One connection per direction is collected so that cost and blocked-time updates
			// reach both.
			RoadConnection roadConnection = flag1.GetTransportConnection(flag2) as RoadConnection;
			roadConnections.Add(roadConnection);
			RoadConnection roadConnection2 = flag2.GetTransportConnection(flag1) as RoadConnection;
			roadConnections.Add(roadConnection2);
		}
		else
		{
			Debug.Log("ROAD HAS NO FLAGS! - flag1:" + flag1 + ", flag2:" + flag2);
		}
	}

	protected override void OnDestroy()
	{
		ownerData.owner.OnDestroyLandRoute(this);
		if (flag1 != null)
		{
			flag1.RemoveRoad(this);
		}
		if (flag2 != null)
		{
			flag2.RemoveRoad(this);
		}
		// Each tile layer drops this route before the base teardown runs.
		int i = layers.Count;
		while (i-- > 0)
		{
			layers[i].RemoveRoad(this);
		}
		base.OnDestroy();
	}

	public void Reset()
	{
		typeId = LandRouteID._None;
		layers.Clear();
		layerTileCount = 0;
	}

	public void AddLayer(FloorTileLayer layer)
	{
		layers.Add(layer);
		layerTileCount = layers.Count;
	}

	public void SetFlags(Flag flag1, Flag flag2)
	{
		this.flag1 = flag1;
		this.flag2 = flag2;
		RoadConnection roadConnection = new RoadConnection();
		// Travel distance scales with tile count: a 5-tile route gets 5 * 60 = 300 in each
		// direction.
		int distance = layerTileCount * 60;
		roadConnection.OnCreation(this, flag1, flag2, distance);
		ownerData.owner.OnCreateTransportConnection(roadConnection);
		RoadConnection roadConnection2 = new RoadConnection();
		int distance2 = layerTileCount * 60;
		roadConnection2.OnCreation(this, flag2, flag1, distance2);
		ownerData.owner.OnCreateTransportConnection(roadConnection2);
		// Each flag receives its outgoing connection first and its incoming one second.
		flag1.AddRoad(this, roadConnection, roadConnection2);
		flag2.AddRoad(this, roadConnection2, roadConnection);
		// The owner rechecks item exports only after both directions are registered.
		ownerData.owner.RecheckAllItemExports();
	}

	public void AssignTransportConnection(Flag flag, RoadConnection transportConnection)
	{
		roadConnections.Add(transportConnection);
	}

	public void SetUnit(Unit unit)
	{
		this.unit = unit;
		// The unit is told about this road as well, so the link runs both ways; any proximity
		// boost target data on the route is then recalculated.
		unit.SetRoad(this);
		this.GetDataComponent<BuildingProximityBoostTargetData>(EntityDataComponent.TypeID.Building_Proximity_Boost_Target)?.RecalculateBoost();
	}

	public void GetLayers(List<FloorTileLayer> resultLayers, Flag startFlag)
	{
		// From flag1 the layers come in stored order and from flag2 they come reversed; any other
		// flag adds nothing.
		if (startFlag == flag1)
		{
			foreach (FloorTileLayer layer in layers)
			{
				resultLayers.Add(layer);
			}
			return;
		}
		if (startFlag == flag2)
		{
			int i = layers.Count;
			while (i-- > 0)
			{
				resultLayers.Add(layers[i]);
			}
		}
	}

	public Flag GetOppositeFlag(Flag flag)
	{
		if (flag == flag1)
		{
			return flag2;
		}
		return flag1;
	}

	public FloorTileLayer GetMidPoint()
	{
		// Integer division happens before rounding, so both 7 tiles and 6 tiles give index 3.
		return layers[Mathf.RoundToInt(layerTileCount / 2)];
	}

	public int GetIndexOfTile(FloorTileLayer layer)
	{
		for (int i = 0; i < layerTileCount; i++)
		{
			if (layers[i] == layer)
			{
				return i;
			}
		}
		// Returns -1 when the layer is not on this route.
		return -1;
	}

	public void GetTilesToFlag(List<FloorTileLayer> layerList, Flag flag, FloorTileLayer layer)
	{
		GetTilesToFlag(layerList, flag, GetIndexOfTile(layer), layer);
	}

	public void GetTilesToFlag(List<FloorTileLayer> layerList, Flag flag, int tileIndex, FloorTileLayer currentLayer = null)
	{
		if (flag == flag1)
		{
			// Toward flag1 the walk runs from the tile index down to 0, and toward flag2 up to the
			// end, both including the starting tile; index 2 of 5 toward flag2 gives 2, 3, 4.
			for (int i = tileIndex; i >= 0; i--)
			{
				layerList.Add(layers[i]);
			}
		}
		else if (flag == flag2)
		{
			for (int i = tileIndex; i < layers.Count; i++)
			{
				layerList.Add(layers[i]);
			}
		}
	}

	public void GetTilesToTile(List<FloorTileLayer> resultLayers, FloorTileLayer pos1, FloorTileLayer pos2)
	{
		GetTilesToTile(resultLayers, GetIndexOfTile(pos1), GetIndexOfTile(pos2));
	}

	public void GetTilesToTile(List<FloorTileLayer> resultLayers, int newIndex, int curIndex)
	{
		if (newIndex < curIndex)
		{
			// The current tile is excluded and the target included: going from index 4 to 1 gives
			// 3, 2, 1, and going from 1 to 4 gives 2, 3, 4.
			for (int i = curIndex - 1; i >= newIndex; i--)
			{
				resultLayers.Add(layers[i]);
			}
			return;
		}
		for (int i = curIndex + 1; i <= newIndex; i++)
		{
			resultLayers.Add(layers[i]);
		}
	}

	public void RecordRoadCostToFlag(Flag toFlag, int timeTaken)
	{
		// Records the time taken on every connection the route holds.
		foreach (RoadConnection roadConnection in roadConnections)
		{
			roadConnection.RecordPathCost(timeTaken);
		}
	}

	public void ResetPathCosts()
	{
		foreach (RoadConnection roadConnection in roadConnections)
		{
			roadConnection.ResetPathCost();
		}
	}

	public void UpdateBlockedTime(int ticksBlocked)
	{
		foreach (RoadConnection roadConnection in roadConnections)
		{
			roadConnection.UpdateBlockedCost(ticksBlocked);
		}
	}

	public override string ToString()
	{
		return $"[LandRoute({base.uid}): flag1={((flag1 != null) ? flag1.ToString() : "-")}, flag2={((flag2 != null) ? flag2.ToString() : "")}, carrier={((unit != null) ? unit.ToString() : "-")}, tiles={layers.PrintList()}]";
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(routeType, buffer, offset);
		// Missing flags and a missing carrier are written as -1, which OnPostDeserialise treats as
		// absent.
		offset = DataEncoder.Encode((flag1 != null) ? flag1.uid : (-1), buffer, offset);
		offset = DataEncoder.Encode((flag2 != null) ? flag2.uid : (-1), buffer, offset);
		offset = DataEncoder.Encode((unit != null) ? unit.uid : (-1), buffer, offset);
		List<FloorTileLayerRef> list = new List<FloorTileLayerRef>();
		int i = 0;
		for (int count = layers.Count; i < count; i++)
		{
			// Layers are saved as references and turned back into layers on load.
			list.Add(layers[i].GetRef());
		}
		offset = DataEncoder.EncodeList(list, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// The field order must match Serialise; only the route type depends on the save version.
		if (Game.instance.currentBundleVersion >= 1074)
		{
			offset = DataEncoder.Decode(out routeType, buffer, offset);
		}
		offset = DataEncoder.Decode(out ppFlag1UId, buffer, offset);
		offset = DataEncoder.Decode(out ppFlag2UId, buffer, offset);
		offset = DataEncoder.Decode(out ppUnitUId, buffer, offset);
		ppLayersRefs = new List<FloorTileLayerRef>();
		offset = DataEncoder.DecodeList(out ppLayersRefs, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
