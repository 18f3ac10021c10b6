/*
 * Boatyard production component that owns the building's docks and one shared production state.
 * Docks are built from component info on creation, restored from saved docks after load, or
 * adopted from an older layout through OnBackwardsCompabitilityCreation. A utility unit fetches an
 * item for a dock only while production is IDLE and the production storage is empty. A worker then
 * goes to work while that storage holds items. The first dock that accepts the finished processing
 * puts production back to IDLE and prompts the next utility check. Dock state and selection
 * changes are passed on as events without arguments.
 */
using System.Collections.Generic;

public class BuildingBoatyardDocksData : EntityDataComponent, IBuildingEntityDataComponent, ISerialisable
{
	public enum ProductionState
	{
		IDLE,
		WORKING
	}

	private ProductionState productionState;

	/// <summary>
	/// Cached dock count used by OnCompleteWorkerProcessing; it is refreshed wherever the dock list
	/// is rebuilt and set to 0 on destroy.
	/// </summary>
	private int ccNumDocks;

	private Building building;

	public List<BoatYardDock> docks = new List<BoatYardDock>();

	public event System.Action onDockChangeState;
	public event System.Action onDockChangeSelection;

	public BuildingBoatyardDocksData()
	{
		typeId = TypeID.Building_Boatyard_Docks;
	}

	public BuildingBoatyardDocksDataInfo GetInfo()
	{
		return building.GetInfo().GetCompInfo<BuildingBoatyardDocksDataInfo>(TypeID.Building_Boatyard_Docks);
	}

	public override void OnCreation(Entity entity)
	{
		building = entity as Building;
		List<BoatYardDockDataInfo> dockInfos = GetInfo<BuildingBoatyardDocksDataInfo>().dockInfos;
		for (int i = 0; i < dockInfos.Count; i++)
		{
			BoatYardDock boatYardDock = new BoatYardDock();
			boatYardDock.OnCreation(building, i);
			docks.Add(boatYardDock);
		}
		ccNumDocks = docks.Count;
		// Docking layers are prepared from the first dock's layers only.
		building.pierData.PrepopulateDockingLayers(docks[0].dockLayers);
		base.OnCreation(entity);
	}

	public void OnBackwardsCompabitilityCreation(Entity entity, ProductionState productionState, List<BoatYardDock> oldDocks)
	{
		building = entity as Building;
		this.productionState = productionState;
		docks.Clear();
		for (int i = 0; i < oldDocks.Count; i++)
		{
			BoatYardDock boatYardDock = oldDocks[i];
			boatYardDock.OnPostDeserialise(building, i);
			docks.Add(boatYardDock);
		}
		ccNumDocks = docks.Count;
		building.pierData.PrepopulateDockingLayers(docks[0].dockLayers);
	}

	public override void OnPostDeserialise(Entity entity)
	{
		base.OnPostDeserialise(entity);
		building = entity as Building;
		for (int i = 0; i < docks.Count; i++)
		{
			docks[i].OnPostDeserialise(entity as Building, i);
		}
		ccNumDocks = docks.Count;
	}

	public override void OnDestroy()
	{
		for (int i = 0; i < docks.Count; i++)
		{
			docks[i].OnDestroy();
		}
		docks.Clear();
		ccNumDocks = 0;
		base.OnDestroy();
	}

	public void OnConstructionComplete()
	{
	}

	public void OnDestructionStart()
	{
	}

	public void OnDestructionComplete()
	{
	}

	public void OnCaptured()
	{
	}

	public void OnCancelConstruction()
	{
		productionState = ProductionState.IDLE;
	}

	public void OnDockStateChanged(BoatYardDock dock)
	{
		if (this.onDockChangeState != null)
		{
			this.onDockChangeState();
		}
	}

	public void OnDockSelectionChanged(BoatYardDock dock)
	{
		if (this.onDockChangeSelection != null)
		{
			this.onDockChangeSelection();
		}
	}

	public bool OnIdleUtilityUnit(Unit unit)
	{
		int count = docks.Count;
		ReusableData.tempItems.Clear();
		building.incomingStorageData.GetAllStoredItems(ReusableData.tempItems);
		// Walks the incoming items from last to first and tries each dock in order. The first
		// match sends the unit to fetch that item and returns, so at most one item is fetched per
		// idle check.
		for (int num = ReusableData.tempItems.Count - 1; num >= 0; num--)
		{
			Item item = ReusableData.tempItems[num];
			for (int i = 0; i < count; i++)
			{
				if (docks[i].DoesNeedItem(item) && productionState == ProductionState.IDLE && building.productionIncomingStorageData.storedItemCount == 0)
				{
					building.productionIncomingStorageData.AllocateItem(item);
					unit.FetchItem(item);
					unit.SetSleeping(sleep: false);
					return true;
				}
			}
		}
		return false;
	}

	public bool OnIdleWorkerUnit(Unit unit)
	{
		// Any state other than the zero value counts as handled, so the worker is left alone.
		if (unit.state != 0)
		{
			return true;
		}
		if (building.productionIncomingStorageData.storedItemCount > 0)
		{
			// Setting WORKING here stops OnIdleUtilityUnit from fetching another item until
			// processing completes.
			productionState = ProductionState.WORKING;
			unit.HeadToWork();
			return true;
		}
		return false;
	}

	public void OnWorkerUnitReachWork(Unit unit)
	{
		// Every worker arrival is handled by the first dock.
		docks[0].OnWorkerUnitReachWork(unit);
	}

	public void OnCompleteWorkerProcessing(Unit unit)
	{
		// Docks are asked in order; the first that reports completion ends processing, and the
		// rest are not asked.
		for (int i = 0; i < ccNumDocks; i++)
		{
			if (docks[i].OnCompleteWorkerProcessing(unit))
			{
				productionState = ProductionState.IDLE;
				unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
				building.ForceUtilityIdleCheck();
				break;
			}
		}
	}

	public void CustomUpdate()
	{
		for (int num = docks.Count - 1; num >= 0; num--)
		{
			docks[num].CustomUpdate();
		}
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(docks, buffer, offset);
		offset = DataEncoder.Encode(productionState, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// Only the dock list and state come from the buffer; building references are restored
		// afterwards in OnPostDeserialise.
		offset = DataEncoder.DecodeList(out docks, buffer, offset);
		offset = DataEncoder.Decode(out productionState, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
