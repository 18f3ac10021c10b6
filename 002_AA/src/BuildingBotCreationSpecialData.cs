/*
 * A special unit builder that accepts one unit type, holds one prepared unit and defers further
 * demands. If a demand arrives while no BUILDING_DEPLOY_UNIT_SPECIAL timestamp is pending, the
 * held unit is assigned at once and a creation cycle starts. Otherwise the demand is queued with
 * its worker building. Each finished cycle marks the held unit printed, then either deploys it to
 * the next queued demand, which restarts the timer, or stops the cycle. On load the held unit is
 * found by its saved UId or, without one, by searching loaded units for a queued soldier.
 */
using System.Collections.Generic;

public class BuildingBotCreationSpecialData : EntityDataComponent
{
	private Unit queuedUnit;

	private FloorTileLayer creationLayer;

	private FloorTileLayerRef ppCreationLayerRef;

	private float creationDuration;

	public Queue<UnitDeferredDeployment> queuedUnitDeployments = new Queue<UnitDeferredDeployment>();

	public int startedUnitDeployTick = -1;

	/// <summary>
	/// -1 means no held-unit UId was loaded; it is read only from bundles at version 251 or later.
	/// </summary>
	private int ppQueuedUnitUId = -1;

	public BuildingBotCreationSpecialData()
	{
		typeId = TypeID.Building_Bot_Creation_Special;
	}

	public override void OnCreation(Entity entity)
	{
		creationLayer = (entity as Building).occupierData.GetAdditionalLayerByOffset(GetInfo<BuildingBotCreationSpecialDataInfo>().buildingOffset);
		creationDuration = GetInfo<BuildingBotCreationSpecialDataInfo>().creationDuration;
		base.OnCreation(entity);
		// The first cycle is scheduled with a duration of 1 rather than creationDuration.
		entity.timestampData.MarkNextTimestamp(TimestampAction.BUILDING_DEPLOY_UNIT_SPECIAL, 1);
	}

	public override void OnPostDeserialise(Entity entity)
	{
		foreach (UnitDeferredDeployment queuedUnitDeployment in queuedUnitDeployments)
		{
			queuedUnitDeployment.OnPostDeserialise();
		}
		if (ppQueuedUnitUId > -1)
		{
			queuedUnit = Game.instance.GetEntityByUId<Unit>(ppQueuedUnitUId);
		}
		else
		{
			List<Unit> allLoadedUnits = Game.instance.allLoadedUnits;
			int num = allLoadedUnits.Count;
			// Scans from the end of the loaded list and takes the first SOLDIER in QUEUED state it
			// meets.
			while (num-- > 0)
			{
				if (allLoadedUnits[num].typeId == UnitID.SOLDIER)
				{
					if (allLoadedUnits[num].state == Unit.State.QUEUED)
					{
						queuedUnit = allLoadedUnits[num];
						break;
					}
				}
			}
		}
		if (ppCreationLayerRef != null)
		{
			creationLayer = ppCreationLayerRef.GetLayer();
		}
		else
		{
			// Here creationDuration is also taken from info, but only when no layer reference was
			// loaded.
			creationLayer = (entity as Building).occupierData.GetAdditionalLayerByOffset(GetInfo<BuildingBotCreationSpecialDataInfo>().buildingOffset);
			creationDuration = GetInfo<BuildingBotCreationSpecialDataInfo>().creationDuration;
		}
		base.OnPostDeserialise(entity);
	}

	public bool CanCreateUnit(UnitID unitTypeId)
	{
		// Any other unit type is refused, and CreateAndDeployUnit then returns false with no
		// effect.
		return GetInfo<BuildingBotCreationSpecialDataInfo>().restrictedUnitTypeId == unitTypeId;
	}

	private void QueueInitialUnit()
	{
	}

	private void StartCreationProcess()
	{
		// Replacing, rather than marking, overwrites any pending deploy timestamp with a full
		// creationDuration.
		entity.timestampData.ReplaceNextTimestamp(TimestampAction.BUILDING_DEPLOY_UNIT_SPECIAL, creationDuration);
		startedUnitDeployTick = Game.instance.gameTick;
		Building building = entity as Building;
		building.UpdateBotCreationDirtyState();
		building.AddEvent(EntityEvent.Type.BuildingBotCreationSpecialStarted);
	}

	private void StopCreationProcess()
	{
		entity.timestampData.RemoveNextTimestamp(TimestampAction.BUILDING_DEPLOY_UNIT_SPECIAL);
		startedUnitDeployTick = -1;
		Building building = entity as Building;
		building.UpdateBotCreationDirtyState();
		building.AddEvent(EntityEvent.Type.BuildingBotCreationSpecialCompleted);
	}

	public bool CreateAndDeployUnit(UnitDemand unitDemand)
	{
		if (!CanCreateUnit(unitDemand.unitTypeId))
		{
			return false;
		}
		// No pending timestamp means the builder is idle, so the demand is served at once instead
		// of being queued.
		if (!entity.timestampData.HasActionTimestamp(TimestampAction.BUILDING_DEPLOY_UNIT_SPECIAL))
		{
			DeployUnit(queuedUnit, unitDemand.sourcingEntity as Building);
		}
		else
		{
			queuedUnitDeployments.Enqueue(new UnitDeferredDeployment
			{
				workerBuilding = (unitDemand.sourcingEntity as Building),
				flag = (entity as Building).flag
			});
		}
		return true;
	}

	public void OnBotCreationComplete()
	{
		if (queuedUnit == null)
		{
			QueueInitialUnit();
		}
		queuedUnit.OnPrintingCompleted();
		if (queuedUnitDeployments.Count > 0)
		{
			UnitDeferredDeployment unitDeferredDeployment = queuedUnitDeployments.Dequeue();
			DeployUnit(queuedUnit, unitDeferredDeployment.workerBuilding);
		}
		else
		{
			StopCreationProcess();
		}
	}

	private void DeployUnit(Unit unit, Building workerBuilding)
	{
		// A missing or destroyed worker building leaves the unit unassigned, but a new creation
		// cycle still starts.
		if (workerBuilding != null && !workerBuilding.isDestroyed)
		{
			workerBuilding.AssignUnit(unit);
			// Only a unit whose workplace is another building sets out, and it first heads to this
			// building's flag.
			if (unit.workerBuilding != entity as Building)
			{
				unit.SetState(Unit.State.WORKER_ASSIGNING);
				unit.FindRouteToFlag((entity as Building).flag);
			}
		}
		StartCreationProcess();
	}

	public float GetBotCreationUnitProgress()
	{
		if ((entity as Building).timestampData.actionTimestampDict.TryGetValue(TimestampAction.BUILDING_DEPLOY_UNIT_SPECIAL, out var value))
		{
			// Same end-tick fraction as the other builder: start 100, end 140, now 120 gives 0.5.
			return (float)(Game.instance.gameTick - startedUnitDeployTick) / (float)(value - startedUnitDeployTick);
		}
		return 0f;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(startedUnitDeployTick, buffer, offset);
		offset = DataEncoder.Encode(queuedUnitDeployments, buffer, offset);
		offset = DataEncoder.EncodeObj(creationLayer.GetRef(), buffer, offset);
		offset = DataEncoder.Encode(creationDuration, buffer, offset);
		// Stores the held unit's UId, or -1 when there is none.
		offset = DataEncoder.Encode((queuedUnit != null) ? queuedUnit.uid : (-1), buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out startedUnitDeployTick, buffer, offset);
		offset = DataEncoder.Decode(out queuedUnitDeployments, buffer, offset);
		// For bundles older than 251, ppQueuedUnitUId stays -1, so OnPostDeserialise falls back to
		// searching for a queued soldier.
		if (Game.instance.currentBundleVersion >= 251)
		{
			offset = DataEncoder.DecodeObj(out ppCreationLayerRef, buffer, offset);
			offset = DataEncoder.Decode(out creationDuration, buffer, offset);
			offset = DataEncoder.Decode(out ppQueuedUnitUId, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}
