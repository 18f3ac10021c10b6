/*
 * Runs a pier's single fishing boat through a repeating cycle: create it when construction
 * completes, send it to fishing water, take its catch when it docks, and turn that catch into
 * items once a timed unload ends. The boat is chosen as the priority water content if one is set,
 * otherwise the nearest water content the pathfinder finds. A catch is taken off the boat only if
 * the whole catch fits in outgoing storage. It is then held in activeUnloadingResourceStacks until
 * ProcessUnloadComplete creates the items and sends the boat out again. The boat's own crew does
 * the work, so the usual worker-unit hooks are left empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingProductionFishingBoatData : BuildingProductionData
{
    /// <summary>
    /// Set only when a route to the water was found, and cleared by CancelProduction.
    /// </summary>
    public WaterContent targetWaterContent;
    public FishingBoat boat;
    
    /// <summary>
    /// Catch taken off the boat and waiting for ProcessUnloadComplete; it is saved, so a game
    /// loaded mid-unload still creates these items.
    /// </summary>
    public List<ItemStack> activeUnloadingResourceStacks = new List<ItemStack>();

    /// <summary>
    /// Reused route buffer that the pathfinder calls fill; the priority branch clears it before
    /// each search.
    /// </summary>
    private List<FloorTileLayer> route = new List<FloorTileLayer>();
    private FloorTileLayerSubLocation routeExtraSub;
    /// <summary>
    /// Entity references are loaded as UIds and turned into entities only in OnPostDeserialise; -1
    /// means nothing to resolve.
    /// </summary>
    int ppTargetWaterContentUId = -1;

    int ppBoatUId = -1;
    /// <summary>
    /// Both ticks are set together in TryUnloadBoat and give the unload window that
    /// GetUnloadProgress measures.
    /// </summary>
    int startedUnloadingTick;
    int completeUnloadingTick;
    
    public BuildingProductionFishingBoatData()
    {
        typeId = TypeID.Building_Production_Fishing_Boat;
    }

    public override BuildingProductionDataInfo GetInfo()
    {
        // The component info depends on the building's current age.
        return building.GetInfo().GetAgeCompInfo<BuildingProductionFishingBoatDataInfo>(building.age, TypeID.Building_Production_Fishing_Boat);
    }

    T GetInfo<T>() where T : BuildingProductionDataInfo
    {
        return GetInfo() as T;
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);

        if (ppTargetWaterContentUId > -1)
        {
            targetWaterContent = Game.instance.GetEntityByUId<WaterContent>(ppTargetWaterContentUId);
        }

        if (ppBoatUId > -1)
        {
            boat = Game.instance.GetEntityByUId<FishingBoat>(ppBoatUId);
        }
    }

    public override void OnDestroy()
    {
        OnLose();
        base.OnDestroy();
    }

    public override void OnLose()
    {
        base.OnLose();

        if (boat != null)
        {
            Game.instance.DestroyBoat(boat);
        }

        boat = null;
    }

    public override void OnCacheAndListeners()
    {
        base.OnCacheAndListeners();
        
        // The reroute handler is attached only for buildings that carry priority data.
        if (building.priorityEntitiesData != null)
        {
            building.priorityEntitiesData.onChangeEntities += PriorityEntitiesDataOnonChangeEntities;
        }
    }

    /// <summary>
    /// Reroutes only a boat still travelling to its water. A boat that is fishing, docked or
    /// unloading keeps going and picks up the new priority on its next trip. A boat already queued
    /// at a water content first leaves that queue, so the old fish provider stops counting it.
    /// </summary>
    void PriorityEntitiesDataOnonChangeEntities(int obj)
    {
        if (boat == null)
        {
            return;
        }

        if (boat.IsFishing())
        {
            return;
        }

        // if boat is already heading to another area, make him head to new one if the position is another
        if (boat.targetMode == FishingBoat.TargetMode.WaterContent_PreQueue || boat.targetMode == FishingBoat.TargetMode.WaterContent_Queue)
        {
            if (boat.targetMode == FishingBoat.TargetMode.WaterContent_Queue)
            {
                boat.targetWaterContent.fishProviderData.OnBoatLeftQueue(boat);
            }

            CalculateRouteToFishingSpot();
        }
    }

    /// <summary>
    /// Every idle-unit callback retries the unload, so a catch held back for lack of storage room
    /// gets another attempt.
    /// </summary>
    public override bool OnIdleUnit(Unit unit)
    {
        TryUnloadBoat();
        return base.OnIdleUnit(unit);
    }

    public override void OnConstructionComplete()
    {
        base.OnConstructionComplete();

        BuildingPierData pierData = entity.GetDataComponent<BuildingPierData>(TypeID.Building_Pier);

        // The docking-layer list is borrowed from ReusableData and returned right away, because
        // only the single dockingLayer output is used.
        List<FloorTileLayer> dockingLocs = ReusableData.GetLayerList();
        FloorTileLayer dockingLayer;
        FloorIntVector2 extraOffset;
        BuildingPierDataDockingLocation dockingLocationUsed;
        pierData.FindDockingLayersForBoat(out dockingLayer, out extraOffset, out dockingLocationUsed, dockingLocs);
        ReusableData.Release(dockingLocs);

        // The boat starts idle on the found docking layer, facing the direction of the pier's
        // first docking location.
        boat = Game.instance.CreateBoat(BoatID.Fishing_Boat, dockingLayer, pierData.dockingLocations[0].direction, building.ownerData.owner, Boat.State.IDLE) as FishingBoat;

        boat.SetParentBuilding(building);
        // The boat's own worker unit becomes the building's worker and is marked as arrived, so no
        // worker walks in from outside.
        building.AssignUnit(boat.workerUnits[0]);
        building.hasWorkerUnitArrived = true;

        // The new boat is sent to fish straight away.
        OnIdleBoat();
    }

    void OnIdleBoat()
    {
        // set fishing zone and go
        CalculateRouteToFishingSpot();
    }

    void CalculateRouteToFishingSpot()
    {
        // The boat's height is passed to both searches so the route leaves it enough room.
        int boatHeightOcupationNeeded = boat.GetInfo().height;

        // see if player has priority zone, else get near available
        Entity priorityEntity;
        // A priority entity is cast to WaterContent, and the route runs from the boat's current
        // layer and heading to that water's main base layer. The boat is undocked and sent only
        // when a route exists. Otherwise it stays where it is and nothing here tries again.
        if (building.priorityEntitiesData != null && building.priorityEntitiesData.TryGetCurrentPriorityEntity(out priorityEntity))
        {
            WaterContent targetCoast = priorityEntity as WaterContent;
            EntityOccupierData targetCoastOccupierData = targetCoast.GetDataComponent<EntityOccupierData>(TypeID.Occupier);
                    
            route.Clear();
            FloorTileLayerPathfinder.CalculateFloorTileLayerSeaRoute(boat.boatLocomotorData.currentLayer, targetCoastOccupierData.mainBaseLayer, boat.boatLocomotorData.direction, boatHeightOcupationNeeded, null, route);
            if (route.Count > 0)
            {
                targetWaterContent = targetCoast;
                building.pierData.UndockBoat(boat);
                boat.HeadToWaterContentPreQueue(targetWaterContent, route);
            }
            else
            {
                Debug.LogFormat("Can't find route to designated fishing spot");
            }
        }
        else
        {
            WaterContent outTargetWaterContent = null;
            // The nearest-water search fills both the target and the route by ref.
            FloorTileLayerPathfinder.CalculateNearestWaterContent(building.ownerData.owner, boat.boatLocomotorData.currentLayer, 8000, boatHeightOcupationNeeded, ref outTargetWaterContent, ref route);
            if (route.Count > 0)
            {
                targetWaterContent = outTargetWaterContent;
                building.pierData.UndockBoat(boat);
                boat.HeadToWaterContentPreQueue(targetWaterContent, route);
            }
            else
            {
                Debug.LogFormat("Can't find any designated fishing spot");
            }
        }
    }

    public void OnBoatDockAtHarbour()
    {
        // The boat is docked before the unload attempt, because TryUnloadBoat acts only on boats
        // in dockedBoats.
        building.pierData.DockBoat(boat, false);
        TryUnloadBoat();
    }

    void TryUnloadBoat()
    {
        if (boat == null || !building.pierData.dockedBoats.Contains(boat))
        {
            return;
        }

        List<ItemStack> catchResources = boat.GetCatchResourceStacks();

        // An empty catch leaves the boat as it is, with no unload started.
        if (catchResources.Count <= 0)
        {
            return;
        }

        // check if storage has space
        ItemStackGroup catchResourcesGroup = new ItemStackGroup();
        foreach (var catchResource in catchResources)
        {
            ItemStackGroup stackGroup = catchResourcesGroup;
            if (stackGroup.stacks == null)
            {
                stackGroup.stacks = new List<ItemStack>();
            }
            catchResourcesGroup.stacks.Add(catchResource);
        }

        if (!building.outgoingStorageData.HasRoom(catchResourcesGroup))
        {
            // Without room, the catch stays on the boat and the worker units are set idle without
            // marking them dirty.
            for (int i = 0; i < building.workerUnits.Count; i++)
            {
                building.workerUnits[i].SetStateNoDirty(Unit.State.IDLE);
            }
            return;
        }

        // The stacks are moved into this list before the boat's catch is cleared, so the catch
        // survives until ProcessUnloadComplete.
        activeUnloadingResourceStacks.Clear();
        foreach (ItemStack stack in catchResources)
        {
            activeUnloadingResourceStacks.Add(stack);
        }

        // notify boat
        boat.ClearCatchResources();

        startedUnloadingTick = Game.instance.gameTick;
        // The completion tick comes from the building's timestamp data. The boat gets both ticks
        // so it can play the unload over the same window.
        completeUnloadingTick = building.timestampData.MarkNextTimestamp(TimestampAction.FISHING_STATION_UNLOAD, 600);
        boat.StartUnload(startedUnloadingTick, completeUnloadingTick);

        // The dirty and animation flags stay set for the whole unload; ProcessUnloadComplete
        // removes them.
        Game.instance.CustomAddDirtyEntity(building);
        building.SetDirty(EntityDirtyType.ANIMATION);                
        entity.AddEvent(EntityEvent.Type.BuildingStartProcessing);
    }

    public float GetUnloadProgress()
    {
        // The float cast avoids integer division. For example, a start of 1000, a completion of
        // 1600 and a current tick of 1300 give 300/600 = 0.5.
        return (Game.instance.gameTick - startedUnloadingTick)/((float)(completeUnloadingTick - startedUnloadingTick));
    }

    public void ProcessUnloadComplete()
    {
        // Counts created items per item type, so production is recorded once per type rather than
        // once per item.
        List<ItemStack> units = ReusableData.GetItemStackList();
        foreach (var resourceStack in activeUnloadingResourceStacks)
        {
            // Each unit of a stack's quantity becomes its own item. Two FISH stacks of 3 and 2
            // give five items and one tally entry of FISH with quantity 5.
            for (int i = 0; i < resourceStack.quantity; i++)
            {
                Item resource = Game.instance.CreateItem(resourceStack.itemTypeId, building.ownerData.owner, building);
                ItemStack unitStack = units.Find(stack => stack.itemTypeId == resource.typeId);
                if (unitStack == null)
                {
                    unitStack = new ItemStack
                    {
                        itemTypeId = resource.typeId,
                        quantity = 1
                    };
                    units.Add(unitStack);
                }
                else
                {
                    unitStack.quantity++;
                }
                // Every item goes into production storage, but it is reserved for outgoing storage
                // only while HasRoom is true at that moment.
                building.productionStorageData.AllocateItem(resource,true);
                building.productionStorageData.AddItem(resource,true);
                if (building.outgoingStorageData.HasRoom())
                {
                    building.outgoingStorageData.AllocateItem(resource,true);
                }
            }
        }

        foreach (var unitStack in units)
        {
            RecordItemProductionComplete(unitStack.itemTypeId, unitStack.quantity);
        }
        ReusableData.Release(units);

        activeUnloadingResourceStacks.Clear();

        Game.instance.CustomRemoveDirtyEntity(building);
        building.UnsetDirty(EntityDirtyType.ANIMATION);                
        entity.AddEvent(EntityEvent.Type.BuildingCompleteProcessing);

        // Moving to the next priority entry means the boat's next trip, started below, goes to the
        // following priority zone.
        if (building.priorityEntitiesData != null)
        {
            building.priorityEntitiesData.AdvancePriorityIndex();
        }

        // done with boat
        boat.CompleteUnload();

        OnIdleBoat();
    }

    /// <summary>
    /// The boat's crew never walks home, so this does nothing.
    /// </summary>
    protected override void SendUnitHome(Unit unit)
    {
    }

    public override void StartDeconstruction()
    {
        base.StartDeconstruction();

        // Deconstruction removes the boat at once, as OnLose does.
        if (boat != null)
        {
            Game.instance.DestroyBoat(boat);
        }
        boat = null;
    }

    protected override void CancelProduction()
    {
        base.CancelProduction();

        if (targetWaterContent != null)
        {
            targetWaterContent = null;
        }
    }

    /// <summary>
    /// The boat and its crew do the production work, so the usual worker cancel, head-out and
    /// send-to-work steps do nothing here.
    /// </summary>
    protected override void CancelProductionWorkers()
    {
    }

    protected override bool TryWorkerUnitHeadToProduction(Unit unit)
    {
        return true;
    }

    protected override void SendUnitToWork(Unit unit)
    {
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The write order must match Deserialise exactly: target, unloading stacks, boat, both
        // ticks, then the base data.
        offset = DataEncoder.EncodeEntity(targetWaterContent, buffer, offset);
        offset = DataEncoder.EncodeList(activeUnloadingResourceStacks, buffer, offset);
        offset = DataEncoder.EncodeEntity(boat, buffer, offset);
        offset = DataEncoder.Encode(startedUnloadingTick, buffer, offset);
        offset = DataEncoder.Encode(completeUnloadingTick, buffer, offset);
        
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // Entities are read back as UIds into the pp fields, because the live entities are looked
        // up later in OnPostDeserialise.
        offset = DataEncoder.DecodeEntity(out ppTargetWaterContentUId, buffer, offset);
        offset = DataEncoder.DecodeList(out activeUnloadingResourceStacks, buffer, offset);
        offset = DataEncoder.DecodeEntity(out ppBoatUId, buffer, offset);
        offset = DataEncoder.Decode(out startedUnloadingTick, buffer, offset);
        offset = DataEncoder.Decode(out completeUnloadingTick, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
