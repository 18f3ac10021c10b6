/*
 * Spreads a monument's boost to the owner's nearby buildings and roads through
 * BuildingProximityBoostTargetData parts on each target. RefreshTargetEntities collects range
 * origins from the info offsets and tests other buildings by their main tile and roads by any of
 * their tiles, using a circular range. It then removes this source from targets that dropped out
 * and adds it to the current ones. Refreshes run when the monument is created active, finishes
 * construction, starts destruction or is captured, and also on a tick timer. OnDestroy releases
 * every target. The target set and timer are saved as sorted uids and a tick.
 */
using System.Collections.Generic;

/// <summary>
/// A monument's boost to its surroundings: the owner's buildings and roads with a tile within
/// range of one of its range origins (info offsets from its main tile) get a proximity boost
/// target part naming it. The boost grows with the monument's own blessing. Targets are
/// refreshed when the monument stands, when its blessing changes and every little while (new
/// buildings and roads), and released when it goes.
/// </summary>
public class BuildingProximityBoostData : EntityDataComponent, IBuildingEntityDataComponent
{
    /// <summary>
    /// Game ticks between periodic refreshes, which pick up buildings and roads added in range.
    /// </summary>
    const int REFRESH_TICKS = 300;

    /// <summary>
    /// Replaced as a whole by each refresh rather than edited in place.
    /// </summary>
    public HashSet<Entity> targetEntities = new HashSet<Entity>();
    int nextRefreshTick;
    /// <summary>
    /// Target uids from Deserialise; OnPostDeserialise turns them back into entities.
    /// </summary>
    int[] ppTargetUIds = new int[0];

    Building building { get { return entity as Building; } }

    public BuildingProximityBoostData()
    {
        typeId = TypeID.Building_Proximity_Boost;
    }

    public BuildingProximityBoostDataInfo GetInfo()
    {
        return building.GetCompInfo<BuildingProximityBoostDataInfo>(typeId);
    }

    /// <summary>
    /// The boost given to targets: the info's boost, raised by the monument's blessing.
    /// </summary>
    public float GetBoost()
    {
        BuildingProximityBoostDataInfo info = GetInfo();
        // Gives zero unless the monument is ACTIVE, so a site under construction or one being
        // destroyed adds nothing.
        if (info == null || building.state != Building.State.ACTIVE)
            return 0f;
        // Example: an info boost of 0.2 with a blessing boost of 0.5 gives 0.2 × 1.5 = 0.3.
        return info.boost * (1f + building.blessingBoost);
    }

    bool IsInRange(List<FloorIntVector2> origins, int range, FloorIntVector2 coord)
    {
        foreach (FloorIntVector2 origin in origins)
        {
            int dx = coord.x - origin.x, dy = coord.y - origin.y;
            // Compares squared distances, so the edge is included and no square root is needed.
            // Example with range 3 from (0,0): (2,2) gives 8 ≤ 9 and is in range; (3,1) gives 10
            // and is out.
            if (dx * dx + dy * dy <= range * range)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the entities in range again; those that left lose this source, new ones gain it, and
    /// all of them recalculate their boost.
    /// </summary>
    public void RefreshTargetEntities()
    {
        BuildingProximityBoostDataInfo info = GetInfo();
        HashSet<Entity> newTargets = new HashSet<Entity>();
        Player owner = building.ownerData.owner;
        if (info != null && building.state == Building.State.ACTIVE && owner != null)
        {
            List<FloorIntVector2> origins = new List<FloorIntVector2>();
            FloorIntVector2 main = building.occupierData.mainBaseLayer.coord;
            // With no offsets the main tile is the only origin.
            if (info.rangeOffsets.Count == 0)
                origins.Add(main);
            foreach (FloorIntVector2 offset in info.rangeOffsets)
            {
                FloorTileLayer layer = building.occupierData.GetAdditionalLayerByOffset(offset);
                // Uses the building's own layer at that offset when there is one, otherwise the
                // main tile shifted by the offset.
                origins.Add(layer != null ? layer.coord : main + offset);
            }
            foreach (Building other in owner.buildings)
            {
                // A building counts only by its main tile, while a road counts if any one of its
                // layers is in range.
                if (other != building && !other.isDestroyed && other.occupierData != null && IsInRange(origins, info.range, other.occupierData.mainBaseLayer.coord))
                    newTargets.Add(other);
            }
            foreach (LandRoute road in owner.landRoutes)
            {
                if (!road.isDestroyed && road.layers.Exists(l => IsInRange(origins, info.range, l.coord)))
                    newTargets.Add(road);
            }
        }
        // Sources are removed from lost targets before new ones are added. Each removal and
        // addition recalculates that target's boost.
        foreach (Entity old in targetEntities)
        {
            if (!newTargets.Contains(old))
                old.GetDataComponent<BuildingProximityBoostTargetData>(TypeID.Building_Proximity_Boost_Target)?.RemoveSource(building);
        }
        foreach (Entity target in newTargets)
        {
            BuildingProximityBoostTargetData targetData = target.GetDataComponent<BuildingProximityBoostTargetData>(TypeID.Building_Proximity_Boost_Target);
            // Targets get their boost part the first time any monument reaches them.
            if (targetData == null)
                targetData = (BuildingProximityBoostTargetData)target.CreateDataComponent(new BuildingProximityBoostTargetData());
            // Also called for targets already held, so a changed blessing or state reaches them
            // through the recalculation.
            targetData.AddSource(building);
        }
        targetEntities = newTargets;
        // Every refresh, whatever triggered it, restarts the periodic timer.
        nextRefreshTick = Game.instance.gameTick + REFRESH_TICKS;
    }

    public override void OnPostCreation()
    {
        base.OnPostCreation();
        // A monument that still has to be built gets its targets from OnConstructionComplete
        // instead.
        if (building.state == Building.State.ACTIVE)
            RefreshTargetEntities();
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        // Only the local set is rebuilt here; each target's part reloads its own source list, so
        // no AddSource calls are made.
        targetEntities.Clear();
        foreach (int targetUId in ppTargetUIds)
        {
            Entity target = Game.instance.GetEntityByUId<Entity>(targetUId);
            if (target != null)
                targetEntities.Add(target);
        }
    }

    public override void OnDestroy()
    {
        foreach (Entity target in targetEntities)
            target.GetDataComponent<BuildingProximityBoostTargetData>(TypeID.Building_Proximity_Boost_Target)?.RemoveSource(building);
        targetEntities.Clear();
        base.OnDestroy();
    }

    #region IBuildingEntityDataComponent

    public void OnConstructionComplete()
    {
        RefreshTargetEntities();
    }

    public void CustomUpdate()
    {
        // Only ACTIVE monuments refresh on the timer.
        if (building.state == Building.State.ACTIVE && Game.instance.gameTick >= nextRefreshTick)
            RefreshTargetEntities();
    }

    public void OnDestructionStart()
    {
        // If the building is no longer ACTIVE here, the refresh finds no targets and releases
        // every current one.
        RefreshTargetEntities();
    }

    public void OnCaptured()
    {
        // The owner's lists decide the targets, so a capture moves the boost to the new owner's
        // buildings and roads.
        RefreshTargetEntities();
    }

    public void OnDestructionComplete()
    {
    }

    public void OnCancelConstruction()
    {
    }

    public bool OnIdleUtilityUnit(Unit unit)
    {
        return false;
    }

    public bool OnIdleWorkerUnit(Unit unit)
    {
        return false;
    }

    public void OnWorkerUnitReachWork(Unit unit)
    {
    }

    public void OnCompleteWorkerProcessing(Unit unit)
    {
    }

    #endregion

    public override int Serialise(byte[] buffer, int offset)
    {
        List<int> uids = new List<int>();
        foreach (Entity target in targetEntities)
            uids.Add(target.uid);
        // Sorting the uids makes the saved bytes independent of the hash set's order.
        uids.Sort();
        offset = DataEncoder.Encode(uids.ToArray(), buffer, offset);
        // The tick is saved so the refresh schedule carries on after loading.
        offset = DataEncoder.Encode(nextRefreshTick, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppTargetUIds, buffer, offset);
        offset = DataEncoder.Decode(out nextRefreshTick, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
