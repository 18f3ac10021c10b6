/*
 * Builds units at a building one at a time and sends each where it was demanded.
 * CreateAndDeployUnit creates the unit immediately in QUEUED state, binds it to the demanding
 * building or land route, and queues it. The building's BUILDING_UNIT_PRINT_COMPLETE timestamp
 * times only the head of the queue. OnPrintingComplete finalises the head unit, drops queued
 * entries whose source has gone, and restarts the timer for the next entry or reports that
 * creation has finished. startedUnitDeployTick and the timestamp together give the progress
 * fraction. After load, the creation layer is restored from a saved reference.
 */
using System.Collections.Generic;

public class BuildingBotCreationData : EntityDataComponent
{
	public FloorTileLayer creationLayer;

	/// <summary>
	/// Saved layer reference, resolved into creationLayer by OnPostDeserialise.
	/// </summary>
	private FloorTileLayerRef ppCreationLayerRef;

	private float creationDuration;

	public Queue<UnitDeployment> queuedDeployUnits = new Queue<UnitDeployment>();

	/// <summary>
	/// -1 means no unit is being printed.
	/// </summary>
	public int startedUnitDeployTick = -1;

	public BuildingBotCreationData()
	{
		typeId = TypeID.Building_Bot_Creation;
	}

	public override void OnCreation(Entity entity)
	{
		creationLayer = (entity as Building).occupierData.GetAdditionalLayerByOffset(GetInfo<BuildingBotCreationDataInfo>().floorCoord);
		creationDuration = GetInfo<BuildingBotCreationDataInfo>().creationDuration;
		base.OnCreation(entity);
	}

	public override void OnPostDeserialise(Entity entity)
	{
		foreach (UnitDeployment queuedDeployUnit in queuedDeployUnits)
		{
			queuedDeployUnit.OnPostDeserialise();
		}
		if (ppCreationLayerRef != null)
		{
			creationLayer = ppCreationLayerRef.GetLayer();
		}
		// Bundles older than 251 hold no layer reference or duration, so both are taken from the
		// component info here.
		if (creationLayer == null)
		{
			creationLayer = (entity as Building).occupierData.GetAdditionalLayerByOffset(GetInfo<BuildingBotCreationDataInfo>().floorCoord);
			creationDuration = GetInfo<BuildingBotCreationDataInfo>().creationDuration;
		}
		base.OnPostDeserialise(entity);
	}

	public override void OnDestroy()
	{
		foreach (UnitDeployment queuedDeployUnit in queuedDeployUnits)
		{
			Game.instance.DestroyUnit(queuedDeployUnit.unit);
		}
		queuedDeployUnits.Clear();
		base.OnDestroy();
	}

	public void CreateAndDeployUnit(UnitDemand unitDemand, Flag startFlag)
	{
		Unit unit = Game.instance.CreateUnit(unitDemand.unitTypeId, creationLayer, unitDemand.player, entity as Building, unitDemand.buildingUnitId);
		if (unitDemand.sourcingEntity.type == EntityInfo.Type.BUILDING)
		{
			(unitDemand.sourcingEntity as Building).AssignUnit(unit);
		}
		else if (unitDemand.sourcingEntity.type == EntityInfo.Type.LAND_ROUTE)
		{
			(unitDemand.sourcingEntity as LandRoute).SetUnit(unit);
		}
		unit.sourceDemand = unitDemand;
		unit.SetState(Unit.State.QUEUED);
		unit.SetPrintingBuilding(entity as Building);
		queuedDeployUnits.Enqueue(new UnitDeployment
		{
			unit = unit,
			flag = startFlag,
			sourcingEntity = unitDemand.sourcingEntity,
			buildingUnitUId = unitDemand.buildingUnitId
		});
		Building building = entity as Building;
		// The timer starts only when none is running. Later units wait in the queue and are timed
		// one after another by OnPrintingComplete.
		if (!building.timestampData.HasActionTimestamp(TimestampAction.BUILDING_UNIT_PRINT_COMPLETE))
		{
			building.timestampData.MarkNextTimestamp(TimestampAction.BUILDING_UNIT_PRINT_COMPLETE, creationDuration);
			startedUnitDeployTick = Game.instance.gameTick;
			building.UpdateBotCreationDirtyState();
			building.AddEvent(EntityEvent.Type.BuildingBotCreationStarted);
			// Only the head of the queue gets the visibility event with argument 1; later units
			// get it without that argument.
			queuedDeployUnits.Peek().unit.AddEvent(EntityEvent.Type.EntityToggleVisibility, 1);
		}
		else
		{
			unit.AddEvent(EntityEvent.Type.EntityToggleVisibility);
		}
	}

	public void OnPrintingComplete()
	{
		if (queuedDeployUnits.Count <= 0)
		{
			return;
		}
		UnitDeployment unitDeployment = queuedDeployUnits.Dequeue();
		FinalisePrintedUnit(unitDeployment);
		Building building = entity as Building;
		bool flag = false;
		// Entries whose sourcing entity is null or destroyed are dequeued without being finalised,
		// and the loop moves to the next one.
		while (!flag && queuedDeployUnits.Count > 0)
		{
			UnitDeployment unitDeployment2 = queuedDeployUnits.Peek();
			if (unitDeployment2.sourcingEntity == null || unitDeployment2.sourcingEntity.isDestroyed)
			{
				queuedDeployUnits.Dequeue();
				continue;
			}
			flag = true;
			building.timestampData.MarkNextTimestamp(TimestampAction.BUILDING_UNIT_PRINT_COMPLETE, creationDuration);
			startedUnitDeployTick = Game.instance.gameTick;
			building.UpdateBotCreationDirtyState();
			building.AddEvent(EntityEvent.Type.BuildingBotCreationStarted);
			if (unitDeployment2.unit != null)
			{
				unitDeployment2.unit.AddEvent(EntityEvent.Type.EntityToggleVisibility, 1);
			}
		}
		// The queue emptied without a valid next entry, so the tick is reset and completion is
		// announced.
		if (!flag)
		{
			startedUnitDeployTick = -1;
			building.UpdateBotCreationDirtyState();
			building.AddEvent(EntityEvent.Type.BuildingBotCreationCompleted);
		}
	}

	/// <summary>
	/// Routes the finished unit. A worker for another building heads to the given flag, or else
	/// takes a land route to its workplace. A worker of this building goes straight to idle. A
	/// carrier with a land route heads to that route's flag1. A unit with neither is only marked as
	/// printed.
	/// </summary>
	private void FinalisePrintedUnit(UnitDeployment unitDeployment)
	{
		if (unitDeployment.unit == null)
		{
			return;
		}
		unitDeployment.unit.OnPrintingCompleted();
		if (unitDeployment.unit.workerBuilding != null)
		{
			if (unitDeployment.unit.workerBuilding != entity as Building)
			{
				unitDeployment.unit.SetState(Unit.State.WORKER_ASSIGNING);
				if (unitDeployment.flag != null)
				{
					unitDeployment.unit.FindRouteToFlag(unitDeployment.flag);
				}
				else
				{
					unitDeployment.unit.FindLandRouteToBuilding(unitDeployment.unit.workerBuilding, unitDeployment.unit.GetWorkerHomeSubLoc().layer);
				}
			}
			else
			{
				unitDeployment.unit.ReturnToIdle(Unit.State.WORKER_ASSIGNING);
			}
		}
		else if (unitDeployment.unit.landRoute != null)
		{
			unitDeployment.unit.SetState(Unit.State.CARRIER_ASSIGNING);
			unitDeployment.unit.FindRouteToFlag(unitDeployment.unit.landRoute.flag1);
		}
	}

	public float GetBotCreationProgress()
	{
		if ((entity as Building).timestampData.actionTimestampDict.TryGetValue(TimestampAction.BUILDING_UNIT_PRINT_COMPLETE, out var value))
		{
			// The timestamp value is the end tick. Example: start tick 100, end tick 140, now 120
			// gives 20 / 40 = 0.5.
			return (float)(Game.instance.gameTick - startedUnitDeployTick) / (float)(value - startedUnitDeployTick);
		}
		return 0f;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(startedUnitDeployTick, buffer, offset);
		offset = DataEncoder.Encode(queuedDeployUnits, buffer, offset);
		offset = DataEncoder.EncodeObj(creationLayer.GetRef(), buffer, offset);
		offset = DataEncoder.Encode(creationDuration, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out startedUnitDeployTick, buffer, offset);
		offset = DataEncoder.Decode(out queuedDeployUnits, buffer, offset);
		// For bundles older than 251, ppCreationLayerRef stays null and OnPostDeserialise falls
		// back to the component info.
		if (Game.instance.currentBundleVersion >= 251)
		{
			offset = DataEncoder.DecodeObj(out ppCreationLayerRef, buffer, offset);
			offset = DataEncoder.Decode(out creationDuration, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}
