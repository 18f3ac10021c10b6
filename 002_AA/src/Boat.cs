/*
 * A player-owned ship that is built at a boat yard, sails routes of floor tile layers, docks at
 * ports, and carries worker units and optional storage. It reveals fog of war around itself
 * whenever its locomotor enters a new layer. Creation registers it with its owner and adds storage
 * only when the boat's info defines a storage component. It then creates the locomotor and
 * timestamp data. Construction runs through OnStartConstruction, OnCompleteConstruction and
 * OnFinaliseConstruction, which sets IDLE. Saved references are kept as uids and layer refs in pp
 * fields, and OnPostDeserialise resolves them after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
public class Boat : Entity
{
	/// <summary>
	/// Raised from OnFinaliseConstruction after the state becomes IDLE.
	/// </summary>
	public event Action onConstructionComplete;

	/// <summary>
	/// Passes the port and true on docking, or null and false on undocking.
	/// </summary>
	public event Action<Building, bool> onDockedStateChanged;

	public override byte byteTypeId
	{
		get
		{
			return (byte)this.typeId;
		}
		set
		{
			this.typeId = (BoatID)value;
		}
	}

	public AA.BoatInfo GetInfo()
	{
		return base.GetInfo<AA.BoatInfo>();
	}

	public virtual void OnCreation(Player owner, FloorTileLayer layer, FloorIntVector2 direction, Boat.State initialState = Boat.State.UNDER_CONSTRUCTION)
	{
		this.state = initialState;
		this.SetOwner(owner);
		owner.OnAddBoat(this);
		bool flag = this.GetInfo().GetCompInfo<EntityStorageDataInfo>(EntityDataComponent.TypeID.Storage) != null;
		if (flag)
		{
			this.CreateStorage();
		}
		this.CreateBoatLocomotor(layer, direction);
		this.CreateTimestampData();
		base.OnCreation();
	}

	/// <summary>
	/// References can only be resolved once every entity is loaded. Worker units and port entities
	/// that cannot be found are dropped rather than stored as nulls.
	/// </summary>
	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		this.ownerData.owner.OnAddBoat(this);
		this.workerUnits.Clear();
		for (int i = 0; i < this.ppWorkerUnitUIds.Length; i++)
		{
			Unit unitRef = Game.instance.GetEntityByUId<Unit>(this.ppWorkerUnitUIds[i]);
			bool flag = unitRef != null;
			if (flag)
			{
				this.workerUnits.Add(unitRef);
			}
		}
		int count = this.ppTargetPierDockingLayers.Count;
		for (int i = 0; i < count; i++)
		{
			this.targetPierDockingLayers.Add(this.ppTargetPierDockingLayers[i].GetLayer());
		}
		bool flag2 = this.ppConstructionBoatYardUId != -1;
		if (flag2)
		{
			this.constructionBoatYard = Game.instance.GetEntityByUId<Building>(this.ppConstructionBoatYardUId);
		}
		bool flag3 = this.ppTargetMainDockingLayerRef != null;
		if (flag3)
		{
			this.targetMainDockingLayer = this.ppTargetMainDockingLayerRef.GetLayer();
		}
		bool flag4 = this.ppPortLastDockTickDict != null;
		if (flag4)
		{
			foreach (KeyValuePair<int, int> pair in this.ppPortLastDockTickDict)
			{
				Entity portRef = Game.instance.GetEntityByUId<Entity>(pair.Key);
				bool flag5 = portRef != null;
				if (flag5)
				{
					this.entityLastDockTickDict[portRef] = pair.Value;
				}
			}
		}
		// Re-applies the loaded state so the dirty flags and the state-change event match it.
		this.SetState(this.state);
	}

	/// <summary>
	/// Worker units are destroyed together with the boat, and the handlers added in
	/// AssignDataComponent are removed here.
	/// </summary>
	protected override void OnDestroy()
	{
		this.ownerData.owner.OnRemoveBoat(this);
		int i = this.workerUnits.Count;
		while (i-- > 0)
		{
			Game.instance.DestroyUnit(this.workerUnits[i]);
		}
		this.workerUnits.Clear();
		bool flag = this.storageData != null;
		if (flag)
		{
			this.storageData.onAddItem -= this.StorageData_onAddItem;
			this.storageData.onRemoveItem -= this.StorageData_onRemoveItem;
		}
		this.boatLocomotorData.onNewLayer -= this.Locomotor_onNewLayer;
		base.OnDestroy();
	}

	/// <summary>
	/// Item and worker renders are created only when the base render succeeds, and the result
	/// matches the base result.
	/// </summary>
	public override bool CreateRender()
	{
		bool result;
		bool flag = base.CreateRender();
		if (flag)
		{
			ReusableData.tempItems.Clear();
			bool flag2 = this.storageData != null;
			if (flag2)
			{
				this.storageData.GetAllStoredItems(ReusableData.tempItems);
				int i = ReusableData.tempItems.Count;
				while (i-- > 0)
				{
					ReusableData.tempItems[i].CreateRender();
				}
			}
			foreach (Unit unit in this.workerUnits)
			{
				bool flag3 = unit != null;
				if (flag3)
				{
					unit.CreateRender();
				}
			}
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public override void DestroyRender()
	{
		base.DestroyRender();
		bool flag = this.storageData != null;
		if (flag)
		{
			ReusableData.tempItems.Clear();
			this.storageData.GetAllStoredItems(ReusableData.tempItems);
			int i = ReusableData.tempItems.Count;
			while (i-- > 0)
			{
				ReusableData.tempItems[i].DestroyRender();
			}
		}
	}

	private void CreateBoatLocomotor(FloorTileLayer layer, FloorIntVector2 direction)
	{
		this.CreateDataComponent(new BoatLocomotorData());
		this.boatLocomotorData.OnCustomCreation(layer, direction);
	}

	protected override void AssignDataComponent(EntityDataComponent dataComp)
	{
		base.AssignDataComponent(dataComp);
		switch (dataComp.typeId)
		{
		case EntityDataComponent.TypeID.Storage:
			this.storageData.onAddItem += this.StorageData_onAddItem;
			this.storageData.onRemoveItem += this.StorageData_onRemoveItem;
			break;
		// The locomotor reference is cached here, and its new-layer event triggers fog-of-war
		// updates.
		case EntityDataComponent.TypeID.Boat_Locomotor:
			this.boatLocomotorData = (BoatLocomotorData)dataComp;
			this.boatLocomotorData.onNewLayer += this.Locomotor_onNewLayer;
			break;
		}
	}

	private void Locomotor_onNewLayer(FloorTileLayer obj)
	{
		this.UpdateFogOfWar();
	}

	/// <summary>
	/// Records which yard and dock are building the boat; both values are saved and restored.
	/// </summary>
	public virtual void OnStartConstruction(BoatYardDock boatYardDock)
	{
		this.constructionBoatYard = boatYardDock.parentBuilding;
		this.constructionBoatYardDockIndex = boatYardDock.dockIndex;
		this.AddEvent(EntityEvent.Type.BoatConstructionStarted, 0);
	}

	public void OnCompleteConstruction()
	{
		this.AddEvent(EntityEvent.Type.BoatConstructionCompleted, 0);
	}

	public virtual void OnFinaliseConstruction()
	{
		this.SetState(Boat.State.IDLE);
		this.ownerData.owner.AddNotification(new Notification2BoatConstructionComplete { boat = this }, this.uid, FloorIntVector2.ZERO);
		bool flag = this.onConstructionComplete != null;
		if (flag)
		{
			this.onConstructionComplete();
		}
	}

	public void SetNavigationType(Boat.NavigationType navType)
	{
		this.navigationType = navType;
	}

	/// <summary>
	/// IDLE clears the dirty flags, IN_MOTION marks the position dirty, and UNDER_CONSTRUCTION
	/// changes neither. Every call adds a StateChange event, even when the state is unchanged.
	/// </summary>
	public void SetState(Boat.State newState)
	{
		this.state = newState;
		Boat.State state = this.state;
		if (state != Boat.State.IDLE)
		{
			if (state == Boat.State.IN_MOTION)
			{
				this.SetDirty(EntityDirtyType.POSITION);
			}
		}
		else
		{
			this.ClearDirty();
		}
		this.AddEvent(EntityEvent.Type.StateChange, 0);
	}

	public override void ReachDestination()
	{
		this.SetState(Boat.State.IDLE);
	}

	/// <summary>
	/// The layers are copied into the existing list, so later changes to the caller's list do not
	/// affect the boat.
	/// </summary>
	public void SetTargetPierDockingLayers(FloorTileLayer mainDockingLayer, FloorIntVector2 mainDockingRotation, List<FloorTileLayer> layers)
	{
		this.targetMainDockingLayer = mainDockingLayer;
		this.targetMainDockingRotation = mainDockingRotation;
		this.targetPierDockingLayers.Clear();
		foreach (FloorTileLayer layer in layers)
		{
			this.targetPierDockingLayers.Add(layer);
		}
	}

	/// <summary>
	/// Uses targetMainDockingLayer, so SetTargetPierDockingLayers must be called first.
	/// </summary>
	public void SetInstantlyToTargetPier(FloorIntVector2 direction)
	{
		this.boatLocomotorData.SetInstantlyToLayer(this.targetMainDockingLayer, direction);
	}

	/// <summary>
	/// The locomotor is told about docking before listeners are notified.
	/// </summary>
	protected void Dock(Building dockedPort)
	{
		this.boatLocomotorData.OnDock();
		bool flag = this.onDockedStateChanged != null;
		if (flag)
		{
			this.onDockedStateChanged(dockedPort, true);
		}
	}

	public virtual void Undock()
	{
		bool flag = this.onDockedStateChanged != null;
		if (flag)
		{
			this.onDockedStateChanged(null, false);
		}
	}

	/// <summary>
	/// Returns false when the boat is already on the target layer or when no sea route is found;
	/// otherwise it starts moving and returns true. The route is calculated for the boat's current
	/// direction and its height from the boat info.
	/// </summary>
	public bool TryNavigateTo(FloorTileLayer targetFloorTileLayer)
	{
		bool result;
		bool flag = this.boatLocomotorData.currentLayer == targetFloorTileLayer;
		if (flag)
		{
			result = false;
		}
		else
		{
			// The shared route buffer is cleared so that no layers from an earlier call remain.
			this.tempRoute.Clear();
			FloorTileLayerPathfinder.CalculateFloorTileLayerSeaRoute(this.boatLocomotorData.currentLayer, targetFloorTileLayer, this.boatLocomotorData.direction, this.GetInfo().height, null, this.tempRoute);
			bool flag2 = this.tempRoute.Count > 0;
			if (flag2)
			{
				this.ManuallyNavigateTo(this.tempRoute);
			}
			result = (this.tempRoute.Count > 0);
		}
		return result;
	}

	protected virtual void ManuallyNavigateTo(List<FloorTileLayer> route)
	{
		this.SetState(Boat.State.IN_MOTION);
		this.boatLocomotorData.SetFloorTileLayerSequence(route, null, false);
	}

	public void SetNavigateTo(List<FloorTileLayer> route)
	{
		this.SetState(Boat.State.IN_MOTION);
		this.boatLocomotorData.SetFloorTileLayerSequence(route, null, false);
	}

	/// <summary>
	/// Scans a square of side 2d+1 around the current layer, where d is 6 plus the terrain's
	/// default fog distance, and keeps only tiles that pass the cheap distance check. With a
	/// default distance of 4, d is 10 and 441 coordinates are checked.
	/// </summary>
	public void UpdateFogOfWar()
	{
		int boatConstructionRange = 6;
		this.affectedTiles.Clear();
		int distToCheck = boatConstructionRange + Game.instance.codex.terrainInfo.defaultFogOfWarDistance;
		int i;
		for (i = -distToCheck; i <= distToCheck; i++)
		{
			int j;
			for (j = -distToCheck; j <= distToCheck; j++)
			{
				FloorIntVector2 tileCoord = this.boatLocomotorData.currentLayer.coord + new FloorIntVector2(i, j);
				FloorTile tile = Game.instance.floorData.GetFloorTile(tileCoord);
				bool flag = tile != null;
				if (flag)
				{
					bool flag2 = FloorIntVector2.CheapDistanceCheck(this.boatLocomotorData.currentLayer.coord, tileCoord, distToCheck);
					if (flag2)
					{
						// Tiles for which UpdateFogOfWar returns true are collected, so
						// OnPostUpdateFogOfWar runs only after every tile in range has been
						// updated.
						bool flag3 = tile.UpdateFogOfWar(this.ownerData.owner, FloorTile.FogOfWar.VISIBLE, false);
						if (flag3)
						{
							this.affectedTiles.Add(tile);
						}
					}
				}
			}
		}
		i = this.affectedTiles.Count;
		while (i-- > 0)
		{
			this.affectedTiles[i].OnPostUpdateFogOfWar(this.ownerData.owner);
		}
		this.affectedTiles.Clear();
	}

	/// <summary>
	/// Reports each item added to storage as a boat event, along with the item's current storage
	/// location.
	/// </summary>
	protected virtual void StorageData_onAddItem(EntityStorageData storageData, Item item)
	{
		this.AddBoatItemAddedToStorageEvent(item, item.currentStorageLocation);
	}

	protected virtual void StorageData_onRemoveItem(EntityStorageData storageData, Item item, bool wasFull)
	{
	}

	/// <summary>
	/// A plain boat gives idle port units no action; subclasses can override this.
	/// </summary>
	public virtual PortWorkerAction OnIdlePortUnit(Building port, Unit unit)
	{
		return null;
	}

	/// <summary>
	/// Unless the boat has a custom name, its name is rebuilt from the localised format using the
	/// unit's short name and the current name. The unit is rendered only if the boat's tile is
	/// explored for the local player.
	/// </summary>
	public void AddWorkerUnit(Unit unit)
	{
		this.workerUnits.Add(unit);
		bool flag = !this.HasCustomName();
		if (flag)
		{
			this.SetName(ReusableData.FormatString(LocalizationManager.GetTranslation("EntityNameFormat", true, 0, true, false, null, null), unit.GetShortName(), base.GetName()), false);
		}
		bool flag2 = this.boatLocomotorData.currentLayer.parentTile.GetFogOfWar(Player.me) > FloorTile.FogOfWar.UNEXPLORED;
		if (flag2)
		{
			unit.CreateRender();
		}
	}

	/// <summary>
	/// Returns the unit's index in workerUnits, or 0 when the unit is absent, which cannot be told
	/// apart from the first slot.
	/// </summary>
	public int GetWorkerUnitSlot(Unit unit)
	{
		int i = this.workerUnits.Count;
		while (i-- > 0)
		{
			bool flag = this.workerUnits[i] == unit;
			if (flag)
			{
				return i;
			}
		}
		return 0;
	}

	public void RemoveWorkerUnit(Unit unit)
	{
		this.workerUnits.Remove(unit);
	}

	public override void CustomUpdate()
	{
		this.boatLocomotorData.CustomUpdate();
	}

	public override string ToString()
	{
		return ReusableData.FormatString("[Boat({0}) state:{1}]", this.uid, this.state.ToString());
	}

	/// <summary>
	/// The write order must match Deserialise exactly. Worker units are written as a uid array, and
	/// the main docking layer as a ref, or null when it is unset.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode((byte)this.state, buffer, offset);
		offset = DataEncoder.Encode((byte)this.navigationType, buffer, offset);
		offset = DataEncoder.EncodeObj(this.storageData, buffer, offset);
		offset = DataEncoder.EncodeEntity(this.constructionBoatYard, buffer, offset);
		offset = DataEncoder.Encode(this.constructionBoatYardDockIndex, buffer, offset);
		List<int> workerUnitUIds = new List<int>();
		int i = 0;
		int count = this.workerUnits.Count;
		while (i < count)
		{
			workerUnitUIds.Add(this.workerUnits[i].uid);
			i++;
		}
		offset = DataEncoder.Encode(workerUnitUIds.ToArray(), buffer, offset);
		offset = DataEncoder.EncodeObj((this.targetMainDockingLayer != null) ? this.targetMainDockingLayer.GetRef() : null, buffer, offset);
		offset = DataEncoder.Encode(this.targetMainDockingRotation, buffer, offset);
		offset = DataEncoder.Encode(this.targetPierDockingLayers, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_lastDockTick, buffer, offset);
		offset = DataEncoder.EncodeEntityIntDict(this.entityLastDockTickDict, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		byte stateTemp;
		offset = DataEncoder.Decode(out stateTemp, buffer, offset);
		this.state = (Boat.State)stateTemp;
		byte navTypeTemp;
		offset = DataEncoder.Decode(out navTypeTemp, buffer, offset);
		this.navigationType = (Boat.NavigationType)navTypeTemp;
		// Older bundles store the storage data inline and always present it, while newer ones
		// encode it as an object that may be absent. The later fields are read only from the
		// bundle version that introduced them.
		bool flag = Game.instance.currentBundleVersion <= 1300;
		if (flag)
		{
			this.storageData = new EntityStorageData();
			offset = this.storageData.Deserialise(buffer, offset);
		}
		else
		{
			offset = DataEncoder.DecodeObj<EntityStorageData>(out this.storageData, buffer, offset);
		}
		bool flag2 = Game.instance.currentBundleVersion >= 207;
		if (flag2)
		{
			offset = DataEncoder.DecodeEntity(out this.ppConstructionBoatYardUId, buffer, offset);
			offset = DataEncoder.Decode(out this.constructionBoatYardDockIndex, buffer, offset);
		}
		offset = DataEncoder.Decode(out this.ppWorkerUnitUIds, buffer, offset);
		bool flag3 = Game.instance.currentBundleVersion >= 267;
		if (flag3)
		{
			offset = DataEncoder.DecodeObj<FloorTileLayerRef>(out this.ppTargetMainDockingLayerRef, buffer, offset);
			offset = DataEncoder.Decode(out this.targetMainDockingRotation, buffer, offset);
		}
		offset = DataEncoder.Decode(out this.ppTargetPierDockingLayers, buffer, offset);
		bool flag4 = Game.instance.currentBundleVersion >= 328;
		if (flag4)
		{
			offset = DataEncoder.Decode(out this.zzz_lastDockTick, buffer, offset);
		}
		bool flag5 = Game.instance.currentBundleVersion >= 1472;
		if (flag5)
		{
			offset = DataEncoder.DecodeEntityIntDict(out this.ppPortLastDockTickDict, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}

	/// <summary>
	/// Worker units belong to the boat and are destroyed with it.
	/// </summary>
	public List<Unit> workerUnits = new List<Unit>();

	public List<FloorTileLayer> targetPierDockingLayers = new List<FloorTileLayer>();

	/// <summary>
	/// Saved pier layer refs, which OnPostDeserialise turns into targetPierDockingLayers.
	/// </summary>
	private List<FloorTileLayerRef> ppTargetPierDockingLayers = new List<FloorTileLayerRef>();

	private int ppConstructionBoatYardUId = -1;

	public BoatLocomotorData boatLocomotorData;

	public Boat.State state { get; protected set; }

	public Boat.NavigationType navigationType { get; protected set; }

	private int[] ppWorkerUnitUIds;

	protected FloorTileLayer targetMainDockingLayer;

	private FloorTileLayerRef ppTargetMainDockingLayerRef;

	protected FloorIntVector2 targetMainDockingRotation;

	/// <summary>
	/// Still saved and loaded alongside the per-port dictionary.
	/// </summary>
	protected int zzz_lastDockTick = -1;

	/// <summary>
	/// Last dock tick for each port entity, rebuilt from ppPortLastDockTickDict after loading.
	/// </summary>
	protected Dictionary<Entity, int> entityLastDockTickDict = new Dictionary<Entity, int>();

	private Dictionary<int, int> ppPortLastDockTickDict = new Dictionary<int, int>();

	public Building constructionBoatYard;

	private int constructionBoatYardDockIndex;

	/// <summary>
	/// Route buffer shared across TryNavigateTo calls.
	/// </summary>
	private List<FloorTileLayer> tempRoute = new List<FloorTileLayer>();

	/// <summary>
	/// Scratch list for UpdateFogOfWar, cleared before and after each use.
	/// </summary>
	private List<FloorTile> affectedTiles = new List<FloorTile>();

	public BoatID typeId;

	public enum State
	{
		UNDER_CONSTRUCTION,
		IDLE,
		IN_MOTION
	}

	public enum NavigationType
	{
		AUTOMATIC,
		MANUAL
	}
}
