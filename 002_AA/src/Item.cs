/*
 * Models a goods item owned by a player as it travels between buildings over roads, flags, sea and
 * rail links. CalculateDestination picks a destination from pathfinder results.
 * SetDestinationBuilding then stores the route, adds traffic cost to its first connection and
 * reserves room at the destination, while RefreshRoute re-routes or re-sources the item and
 * destroys it when nothing is reachable. Arrival handlers append the tiles travelled to
 * journeySoFarLayerRefs for the route overlay and clear the destination once it is reached.
 * Serialise and Deserialise must keep the same field order, and OnPostDeserialise afterwards turns
 * the saved uids into entity references.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public class Item : Entity
{
    /// <summary>
    /// Uids read by Deserialise and turned into entity references in OnPostDeserialise; -1 means
    /// none. For the destination, -2 means a future colony ship port is created instead of looked
    /// up.
    /// </summary>
    int ppSourceBuildingUId = -1;
    int ppCreatorUnitUId = -1;
    int ppDestinationBuildingUId = -1;
    /// <summary>
    /// Uid of the building last reached as a destination, set in OnBuildingArrival and kept after
    /// destinationBuilding is cleared there.
    /// </summary>
    public int destinationArrivalBuildingUId = -1;
    /// <summary>
    /// Uid of the most recent storage building the item arrived at, set in OnBuildingArrival.
    /// </summary>
    public int lastStorageBuildingUId = -1;
    /// <summary>
    /// Only written and read by the save code in this class.
    /// </summary>
    public List<int> zzz_journeyFlagUIds = new List<int>();
    /// <summary>
    /// Tile layers already travelled, appended on each flag and building arrival and drawn as the
    /// travelled part of the route overlay; emptied in OnDestroy.
    /// </summary>
    public List<FloorTileLayerRef> journeySoFarLayerRefs = new List<FloorTileLayerRef>();
    int ppCarryingEntityUId = -1;
    /// <summary>
    /// Remaining route to the destination. While it is non-empty, its first entry carries one unit
    /// of added traffic cost, which ResetDestinationTransportConnections takes back before emptying
    /// the list.
    /// </summary>
    public List<TransportConnection> destinationTransportConnections = new List<TransportConnection>();
    int ppAssignedUnitUId = -1;
    public ItemDemandBase.SourceType demandSourceType = ItemDemandBase.SourceType.None;
    /// <summary>
    /// Set through OnPreDestroy; when false, UnsetDestinationBuilding skips re-demanding the item
    /// from its destination.
    /// </summary>
    bool shouldRedemand = true;
    public PositionChangeMode positionChangeMode = PositionChangeMode._None;
    int ppLastFlagUId = -1;

    public byte benchmarkId;
    /// <summary>
    /// Game tick at which SetDestinationBuilding last switched to a new destination.
    /// </summary>
    public int destinationDeliveryStartTick;
    public int destinationArrivalTick;
    public bool isFinalDestination;
    ItemDemandBase.SourceType zzz_destinationSourceType;
    /// <summary>
    /// Resolved from ppCarryingEntityUId after a load and saved as an entity reference.
    /// </summary>
    public Entity zzz_carryingEntity;
    /// <summary>
    /// Slot reserved at the destination; UnExpectItem cancels it when the destination changes or is
    /// cleared.
    /// </summary>
    public ItemStorageLocation destinationStorageLocation;
    /// <summary>
    /// Slot holding the item now; while it is null, CalculateDestination returns false without
    /// searching.
    /// </summary>
    public ItemStorageLocation currentStorageLocation;
    public int lastCurrentStorageSetTick;
    /// <summary>
    /// Slot the item goes to next. FinaliseDestinationDelivery points it at
    /// destinationStorageLocation, and RefreshRoute clears it.
    /// </summary>
    public ItemStorageLocation nextStorageLocation;
    /// <summary>
    /// Time cost of the stored route, as given by the pathfinder to SetDestinationBuilding.
    /// </summary>
    public int estimatedTicksToDestination;
    public float zzz_estimatedTickToDestination;
    public Unit assignedUnit;
    public TransportConnection previousTransportConnection;
    public TransportConnection nextTransportConnection;
    public TransportConnection nextAfterTransportConnection;
    public ItemDemandBase.Type demandType;
    /// <summary>
    /// Game tick at which the current demand was taken on; UnsetDestinationBuilding re-demands only
    /// when it is above zero.
    /// </summary>
    public int demandTimeMark;
    /// <summary>
    /// Start and end ticks of the current drop or nudge animation, read by GetProgress.
    /// </summary>
    int startedAnimatingTick;
    int completionAnimatingTick;
    /// <summary>
    /// Flag at the far end of the road the item last came in on; passed to both pathfinder calls.
    /// </summary>
    Flag lastFlag;
    FloorTile.FogOfWar prevFogOfWar;
    public ItemID typeId;
    public Category category;

    /// <summary>
    /// Raised from SetDestinationBuilding only when the destination building actually changes.
    /// </summary>
    public event System.Action<Building> onDestinationChanged;
    /// <summary>
    /// Raised at the end of OnFlagArrival, after the journey tiles are recorded.
    /// </summary>
    public event System.Action<Flag> onFlagArrival;
    public event System.Action<Building> onBuildingArrival;


    public enum Category
    {
        _NONE                   = 0,
        WATER                   = 1,
        FOOD_SIMPLE             = 2,
        FOOD_LUXURY             = 3,
        ALCOHOL                 = 4,
        DRINK_2                 = 5,
        GOODS                   = 6,
        FUEL                    = 7,
        RESOURCE                = 8,
        CLOTHING                = 9,
        CLOTHING_WARM           = 10,
        CLOTHING_COLD           = 11,
        MILITARY                = 12,
        CONSTRUCTION            = 13,
        ENERGY                  = 14,
        TERRITORY_CRYSTAL       = 15,
        AGRICULTURE             = 16,
        INDUSTRY                = 17,
        _ALL = 254,
        NON_GAME                = 255,
    }

    /// <summary>
    /// Kind of in-storage move being animated. Drop and Nudge are set when an animation starts and
    /// reset to _None when ProcessAction completes it.
    /// </summary>
    public enum PositionChangeMode
    {
        Nudge = 0,
        Drop = 1,
        _None = 255,
    }

    public Building sourceBuilding { get; private set; }
    public Unit creatorUnit { get; private set; }
    public Building destinationBuilding { get; private set; }

    /// <summary>
    /// Casts ItemID to and from byte, so the base entity can read and write the type as a single
    /// byte.
    /// </summary>
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (ItemID)value; } }

    /// <summary>The type id read through a property, as an int and as a byte (Benchmarking compares them).</summary>
    public int pTypeId0 { get { return (int)typeId; } }
    public byte pTypeId1 { get { return (byte)typeId; } }

    /// <summary>
    /// Registers the item with its owner and records its source building and creator unit before
    /// the base creation step runs.
    /// </summary>
    public void OnCreation(Player owner, Building sourceBuilding, Unit creatorUnit)
    {
        SetOwner(owner);
        owner.OnAddItem(this);

        this.sourceBuilding = sourceBuilding;
        this.creatorUnit = creatorUnit;

        base.OnCreation();
    }

    /// <summary>
    /// Copies the category from the item's ResourceInfo so category demands can match the item;
    /// when that info is missing, it logs an error and leaves category unchanged.
    /// </summary>
    protected override void OnCacheAndListeners()
    {
        base.OnCacheAndListeners();

        ResourceInfo info = GetInfo<ResourceInfo>();
        if (info == null)
        {
            Debug.LogErrorFormat("NULL INFO - id: {0}", uid);
            return;
        }

        category = info.category;
    }
    /// <summary>
    /// Rebuilds runtime links after a load. It re-adds the item to its owner, looks up the saved
    /// uids, and lets transport connections and storage locations restore their own links. A saved
    /// -1 for the source, creator, carrier, destination or last flag leaves that reference unset.
    /// </summary>
    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();

        if (ownerData.owner != null)
        {
            ownerData.owner.OnAddItem(this);
        }

        if (ppSourceBuildingUId > -1)
        {
            sourceBuilding = Game.instance.GetEntityByUId<Building>(ppSourceBuildingUId);
        }

        if (ppCreatorUnitUId > -1)
        {
            creatorUnit = Game.instance.GetEntityByUId<Unit>(ppCreatorUnitUId);
        }

        if (ppCarryingEntityUId > -1)
        {
            zzz_carryingEntity = Game.instance.GetEntityByUId<Entity>(ppCarryingEntityUId);
        }

        if (ppAssignedUnitUId >= -1)
        {
            assignedUnit = Game.instance.GetEntityByUId<Unit>(ppAssignedUnitUId);
        }

        // The -2 marker stands for a future colony ship port, so a new one is created rather than
        // looked up by uid.
        if (ppDestinationBuildingUId == -2)
        {
            destinationBuilding = Building.CreateFutureColonyShipPort();
        }
        else if (ppDestinationBuildingUId > -1)
        {
            destinationBuilding = Game.instance.GetEntityByUId<Building>(ppDestinationBuildingUId);
        }

        foreach (TransportConnection tc in destinationTransportConnections)
        {
            tc.OnPostDeserialise();
        }

        if (nextTransportConnection != null)
        {
            nextTransportConnection.OnPostDeserialise();
        }

        if (nextAfterTransportConnection != null)
        {
            nextAfterTransportConnection.OnPostDeserialise();
        }

        if (previousTransportConnection != null)
        {
            previousTransportConnection.OnPostDeserialise();
        }

        // Storage locations receive this item so they can link back to it.
        if (currentStorageLocation != null)
        {
            currentStorageLocation.OnPostDeserialise(this);
        }

        if (nextStorageLocation != null)
        {
            nextStorageLocation.OnPostDeserialise(this);
        }

        if (destinationStorageLocation != null)
        {
            destinationStorageLocation.OnPostDeserialise(this);
        }

        if (ppLastFlagUId > -1)
        {
            lastFlag = Game.instance.GetEntityByUId<Flag>(ppLastFlagUId);
        }
    }

    /// <summary>
    /// Releases the item's places before base destruction. It removes the item from the storage
    /// holding it, cancels the expected arrival at its next slot, and lets UnsetDestinationBuilding
    /// cancel the destination reservation and possibly re-demand the item.
    /// </summary>
    protected override void OnDestroy()
    {
        if (currentStorageLocation != null)
        {
            currentStorageLocation.storageBlock.entityStorage.RemoveItem(this);
        }

        if(nextStorageLocation != null)
        {
            // When the next slot is in the destination's block, the UnExpectItem call is left to
            // UnsetDestinationBuilding, so that block is not un-expected twice.
            if(destinationStorageLocation == null || nextStorageLocation.storageBlock != destinationStorageLocation.storageBlock)
            {
                nextStorageLocation.storageBlock.UnExpectItem(this, nextStorageLocation);
            }
        }

        UnsetDestinationBuilding();

        journeySoFarLayerRefs.Clear();

        base.OnDestroy();
    }

    /// <summary>
    /// Call this before destroying the item; it decides whether UnsetDestinationBuilding, which
    /// runs during OnDestroy, re-demands the item from its destination.
    /// </summary>
    public void OnPreDestroy(bool shouldRedemand)
    {
        this.shouldRedemand = shouldRedemand;
    }


    public void AssignUnit(Unit unit)
    {
        assignedUnit = unit;
    }

    /// <summary>
    /// Always drops the unit link. With shouldResetUnit, the unit is also sent back to idle, but
    /// only if it is not destroyed and is not carrying an item.
    /// </summary>
    public void UnassignUnit(bool shouldResetUnit = false)
    {
        if (shouldResetUnit && assignedUnit != null && !assignedUnit.isDestroyed && assignedUnit.carryingItem == null)
        {
            assignedUnit.ReturnToIdle(Unit.State.RETURNING_TO_IDLE);
        }

        assignedUnit = null;
    }


    /// <summary>
    /// Clears only the destination and the final flag; reservations and route connections stay,
    /// unlike in ClearDestinationBuilding and UnsetDestinationBuilding.
    /// </summary>
    public void ResetDestination()
    {
        destinationBuilding = null;
        isFinalDestination = false;
    }

    /// <summary>
    /// True when the item has no destination building and is not marked as being at its final
    /// destination.
    /// </summary>
    public bool NeedsDestination()
    {
        return (destinationBuilding == null && !isFinalDestination);
    }

    /// <summary>
    /// Asks the pathfinder for candidate destinations from startFlag or currentBuilding. When
    /// limitedTargetBuildingsHash is given, it keeps only candidates in that set, then takes the
    /// best one by priority and subPriority. Returns true only when SetDestinationBuilding accepted
    /// a new destination, so an unchanged best destination also gives false.
    /// </summary>
    public bool CalculateDestination(Flag startFlag, Building currentBuilding = null, HashSet<Building> limitedTargetBuildingsHash = null)
    {
        if (currentStorageLocation == null)
        {
            return false;
        }

        float timeSpent = 0;
        // The last flag argument tells the pathfinder whether the item sits in a temporary storage
        // block.
        List<RoutePathfinderResult> pathFinderResults = RoutePathfinder.FindDestinationBuilding(this, startFlag, lastFlag, currentBuilding, currentStorageLocation.storageBlock.entityStorage.typeId == EntityDataComponent.TypeID.Building_Storage_Temporary, ref timeSpent);

        if (limitedTargetBuildingsHash != null)
        {
            // Cull any solutions with buildings that do not have a demand hash
            int count = pathFinderResults.Count;
            // Walks from the end, so RemoveAt does not shift entries that are still to be checked.
            while (count-- > 0)
            {
                RoutePathfinderResult pfr = pathFinderResults[count];
                if (!limitedTargetBuildingsHash.Contains(pfr.destinationBuilding))
                {
                    pathFinderResults.RemoveAt(count);
                }
            }
        }
       
        // Sort results by priority/closeness
        pathFinderResults.Sort(
        delegate (RoutePathfinderResult res1, RoutePathfinderResult res2)
        {
            // Higher priority sorts first, and ties go to the lower subPriority. For example,
            // priorities 5 and 3 put the 5 first, and two priority-5 results with subPriority 2
            // and 7 put the 2 first.
            if (res1.priority < res2.priority)
            {
                return 1;
            }
            else if (res1.priority > res2.priority)
            {
                return -1;
            }
            return res1.subPriority.CompareTo(res2.subPriority);
        }
        );

        if (pathFinderResults.Count > 0)
        {

            RoutePathfinderResult bestSolution = pathFinderResults[0];
            Building newDestinationBuilding = bestSolution.destinationBuilding;
            List<TransportConnection> solution = bestSolution.solution;
            int cost = bestSolution.cost;

            // Results with no demand, or with a Storage demand, are not final; any other demand
            // source makes this the item's final destination.
            if (SetDestinationBuilding(
                    newDestinationBuilding,
                    solution,
                    cost,
                    bestSolution.itemDemandBase == null ? ItemDemandBase.Type.None : (ItemDemandBase.Type)bestSolution.itemDemandBase.byteTypeId,
                    bestSolution.itemDemandBase == null ? ItemDemandBase.SourceType.None : bestSolution.itemDemandBase.sourceType,
                    bestSolution.itemDemandBase != null && bestSolution.itemDemandBase.sourceType != ItemDemandBase.SourceType.Storage
                    ))
            {
                // The demand is told it was sourced only after the destination was taken, and it
                // is completed once its remaining amount reaches zero; Storage demands are left
                // untouched.
                if (bestSolution.itemDemandBase != null && bestSolution.itemDemandBase.sourceType != ItemDemandBase.SourceType.Storage)
                {
                    bestSolution.itemDemandBase.OnSourcedItem(this);
                    if (bestSolution.itemDemandBase.amount == 0)
                    {
                        bestSolution.itemDemandBase.Complete();
                    }
                }
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Sets destinationBuilding alone, without a route, a reservation, demand data or the change
    /// event.
    /// </summary>
    public void SetFakeDestinationBuilding(Building fakeDestinationBuilding)
    {
        destinationBuilding = fakeDestinationBuilding;
    }
    /// <summary>
    /// The same bare assignment as SetFakeDestinationBuilding.
    /// </summary>
    public void CarryOverDestinationBuilding(Building newDestinationBuilding)
    {
        destinationBuilding = newDestinationBuilding;
    }

    /// <summary>
    /// Takes back the traffic cost held on the first route connection and empties the route; with
    /// an empty route, traffic is not touched.
    /// </summary>
    void ResetDestinationTransportConnections()
    {
        if (destinationTransportConnections.Count > 0)
        {
            destinationTransportConnections[0].AdjustTrafficCost(-1);
        }
        destinationTransportConnections.Clear();
    }
    /// <summary>
    /// Replaces the stored route and cost on every call. It changes the destination, demand data
    /// and storage reservation only when newDestinationBuilding differs from the current one, and
    /// the return value says whether that happened. A re-route to the same building therefore
    /// returns false but still keeps the new route.
    /// </summary>
    public bool SetDestinationBuilding(Building newDestinationBuilding, List<TransportConnection> connections, int cost, ItemDemandBase.Type demandType, ItemDemandBase.SourceType demandSourceType, bool isFinalDestination)
    {
        ResetDestinationTransportConnections();

        // The connections are copied into the item's own list, so later changes to the caller's
        // list do not reach it.
        foreach (var connection in connections)
        {
            destinationTransportConnections.Add(connection);
        }
        if (destinationTransportConnections.Count > 0)
        {
            destinationTransportConnections[0].AdjustTrafficCost(1);
        }

        estimatedTicksToDestination = cost;

        // The next and next-after connections are overwritten only when the route is long enough;
        // with fewer connections they keep their earlier values.
        if (connections.Count > 0)
        {
            nextTransportConnection = connections[0];
            if (connections.Count > 1)
            {
                nextAfterTransportConnection = connections[1];
            }
        }
        if (destinationBuilding != newDestinationBuilding)
        {
            // The reservation at the old destination is cancelled before switching to the new one.
            if (destinationStorageLocation != null)
            {
                destinationStorageLocation.storageBlock.UnExpectItem(this, destinationStorageLocation);
            }

            destinationBuilding = newDestinationBuilding;
            this.isFinalDestination = isFinalDestination;
            destinationDeliveryStartTick = Game.instance.gameTick;
            this.demandSourceType = demandSourceType;

            // Store the demand time mark so we can know which demand we refer to later
            demandTimeMark = Game.instance.gameTick;
            this.demandType = demandType;

            // Allocate items
            if (ItemDemandBase.SourceType.Construction == demandSourceType || ItemDemandBase.SourceType.Upgrade == demandSourceType)
            {
                // Costs beyond the incoming stock's room wait in the site's construction stock.
                if (destinationBuilding.constructionIncomingStorageData.AllocateItem(this, true) == null)
                    destinationBuilding.constructionStorageData?.AllocateItem(this, true);
            }
            else if (ItemDemandBase.SourceType.Trade == demandSourceType)
            {
                // Trade deliveries reserve room in the destination's incoming storage.
                destinationBuilding.incomingStorageData.AllocateItem(this, true);
            }
            else if (ItemDemandBase.SourceType.Expedition == demandSourceType)
            {
                destinationBuilding.harbourExpeditionStorageData.AllocateItem(this, true);
            }
            else
            {
                // For other sources, the temporary storage takes the reservation when the building
                // has one, otherwise the incoming storage does; with neither, nothing is reserved.
                if (destinationBuilding.temporaryStorageData != null)
                {
                    destinationBuilding.temporaryStorageData.AllocateItem(this, true);
                }
                else if (destinationBuilding.incomingStorageData != null)
                {
                    destinationBuilding.incomingStorageData.AllocateItem(this, true);
                }
            }

            if (onDestinationChanged != null)
            {
                onDestinationChanged(destinationBuilding);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs when a storage block stops being valid for this item. Next and destination slots in
    /// that block are dropped, and the destination is cleared only when its slot was in that block.
    /// The item then tries to move on from where it is stored.
    /// </summary>
    public void OnDestinationInvalidated(StorageBlock storageBlock)
    {
        if (assignedUnit != null)
        {
            assignedUnit.UnsetTargetItem();
        }

        // Clear any cached storage locations
        if (nextStorageLocation != null && nextStorageLocation.storageBlock == storageBlock)
        {
            nextStorageLocation = null;
        }
        if (destinationStorageLocation != null && destinationStorageLocation.storageBlock == storageBlock)
        {
            destinationBuilding = null;
            destinationStorageLocation = null;
            ResetDestinationTransportConnections();
            isFinalDestination = false;
        }

        // Cleared in every case, so the next route calculation must fill it again.
        nextAfterTransportConnection = null;

        if (currentStorageLocation != null)
        {
            if (currentStorageLocation.storageBlock.entityStorage.entity.type == EntityInfo.Type.BUILDING)
            {
                Building building = currentStorageLocation.storageBlock.entityStorage.entity as Building;
                building.OnItemDestinationInvalidated(this);
                
                // With no unit on its way, a non-storage building re-routes the item and queues it
                // for export on success. A storage building keeps the item and only clears its
                // next connections.
                if (assignedUnit == null)
                {
                    // Try and find a new destination.
                    if (!building.IsStorageBuilding())
                    {
                        if (RefreshRoute(null, building, null, building))
                        {
                            building.AddItemToExportQueue(this);
                        }
                        return;
                    }
                    nextTransportConnection = null;
                    nextAfterTransportConnection = null;
                    return;
                }
            }
            else if (currentStorageLocation.storageBlock.entityStorage.entity.type == EntityInfo.Type.FLAG)
            {
                // An item waiting at a flag re-routes from that flag; the flag is also passed as
                // the location if the item has to be destroyed as unroutable.
                RefreshRoute(currentStorageLocation.storageBlock.entityStorage.entity as Flag, null, null, currentStorageLocation.storageBlock.entityStorage.entity as Flag);
            }
        }
    }

    /// <summary>
    /// Like UnsetDestinationBuilding but never re-demands. It cancels the destination reservation,
    /// drops the next slot if it is in the same block, and clears the route.
    /// </summary>
    public void ClearDestinationBuilding()
    {
        destinationBuilding = null;
        if (destinationStorageLocation != null)
        {
            destinationStorageLocation.storageBlock.UnExpectItem(this, destinationStorageLocation);
        }
        if (nextStorageLocation != null && destinationStorageLocation != null && nextStorageLocation.storageBlock == destinationStorageLocation.storageBlock)
        {
            nextStorageLocation = null;
        }
        destinationStorageLocation = null;
        isFinalDestination = false;
        ResetDestinationTransportConnections();
    }

    /// <summary>
    /// Cancels the destination reservation and re-demands one unit from the destination while the
    /// demand is still live, then clears the destination data and the route.
    /// </summary>
    public void UnsetDestinationBuilding()
    {
        if (destinationStorageLocation != null && destinationStorageLocation.storageBlock != null)
        {
            destinationStorageLocation.storageBlock.UnExpectItem(this, destinationStorageLocation);
        }

        // Re-demand item since it could not be delivered
        if (demandTimeMark > 0 &&
            destinationBuilding != null && 
            destinationBuilding.uid >= 0 && 
            !destinationBuilding.isDestroyed && 
            destinationBuilding.state != Building.State.UNDER_DESTRUCTION_1 && 
            destinationBuilding.state != Building.State.DESTRUCTION_COMPLETE &&
            shouldRedemand && 
            demandSourceType != ItemDemandBase.SourceType.None &&
            !destinationBuilding.isBeingCaptured)
        {
            // ReDemand the item only if the demanding building has not been destroyed, and the time mark is still valid for that building.
            if(demandType == ItemDemandBase.Type.Item_Type)
            {
                // Re-demands one item of the same type, or of the same category below, with the
                // original demand source; for other demand types, only the urgency update runs.
                destinationBuilding.ownerData.owner.DemandItem(destinationBuilding, typeId, 1, demandSourceType);
            }
            else if (demandType == ItemDemandBase.Type.Item_Category)
            {
                destinationBuilding.ownerData.owner.DemandCategoryItem(destinationBuilding, category, 1, demandSourceType);
            }
            destinationBuilding.UpdateItemDemandsUrgency();
        }
        // This check reads destinationStorageLocation before it is set to null below, so the order
        // of these steps matters.
        if (nextStorageLocation != null && destinationStorageLocation != null && nextStorageLocation.storageBlock == destinationStorageLocation.storageBlock)
        {
            nextStorageLocation = null;
        }
        destinationBuilding = null;
        destinationStorageLocation = null;
        isFinalDestination = false;
        ResetDestinationTransportConnections();
    }

    /// <summary>
    /// Takes a destination from a sourced demand. SetDestinationBuilding gets a fixed demand type,
    /// and then the caller's type, the source and the current tick overwrite the demand fields even
    /// when the destination did not change.
    /// </summary>
    public void OnDemandSourced(ItemDemandBase.Type type, ItemDemand itemDemand, List<TransportConnection> connections, int cost, bool isFinalDestination)
    {
        SetDestinationBuilding(itemDemand.sourcingBuilding, connections, cost, ItemDemandBase.Type.Item_Type, itemDemand.sourceType, isFinalDestination);
        demandType = type;
        demandSourceType = itemDemand.sourceType;
        demandTimeMark = Game.instance.gameTick;

    }

    /// <summary>
    /// Category version of OnDemandSourced, with the same order of overwrites.
    /// </summary>
    public void OnCategoryDemandSourced(ItemDemandBase.Type type, ItemCategoryDemand itemCategoryDemand, List<TransportConnection> connections, int cost, bool isFinalDestination)
    {
        SetDestinationBuilding(itemCategoryDemand.sourcingBuilding, connections, cost, ItemDemandBase.Type.Item_Category, itemCategoryDemand.sourceType, isFinalDestination);
        demandType = type;
        demandSourceType = itemCategoryDemand.sourceType;
        demandTimeMark = Game.instance.gameTick;
    }

    /// <summary>
    /// Points the next slot at the destination slot; RefreshRoute calls this when the next hop
    /// enters the destination building.
    /// </summary>
    public void FinaliseDestinationDelivery()
    {
        nextStorageLocation = destinationStorageLocation;
    }


    /// <summary>
    /// Appends the tiles that led to currentFlag, either along the road or out of the building the
    /// item left, then raises onFlagArrival. lastFlag is reset first, so it stays null unless the
    /// item arrived over a road.
    /// </summary>
    public void OnFlagArrival(Flag currentFlag, LandRoute fromRoad, Building fromBuilding)
    {
        // Record the amount of routes covered
        lastFlag = null;
        if (fromRoad != null)
        {
            lastFlag = fromRoad.GetOppositeFlag(currentFlag);

            List<FloorTileLayer> tileLayers = ReusableData.GetLayerList();
            fromRoad.GetLayers(tileLayers, currentFlag);

            // Layers are added from the end of the list back to the start. With 5 layers and an
            // empty journey, indices 4 to 0 are added; once the journey has entries the loop
            // starts at 3, so index 4 is left out.
            int count = tileLayers.Count - 1;
            if (journeySoFarLayerRefs.Count > 0)
            {
                // Because we need to temporarily store the first tile using the transport method it came with in, we remove the last tile
                count--;
            }

            for (int i = count; i >= 0; i--)
            {
                journeySoFarLayerRefs.Add(tileLayers[i].GetRef());
            }
            // The pooled list is handed back once its layers are copied as refs.
            ReusableData.Release(tileLayers);
        }
        else if(fromBuilding != null)
        {
            List<FloorTileLayer> tileLayers = ReusableData.GetLayerList();

            // Get entrance layer of fromBuilding
            FloorTileLayer layer = null;
            // The walk starts at the pier loading tile, or the first platform loading tile, when
            // the building has one and is not being deconstructed; otherwise it starts at the
            // building's main base tile.
            if(fromBuilding.pierData != null && !fromBuilding.IsUnderDeconstruction())
            {
                layer = fromBuilding.pierData.GetVisualPierLoadingLayer();
            }
            else if(fromBuilding.trainStationData != null && !fromBuilding.IsUnderDeconstruction())
            {
                layer = fromBuilding.trainStationData.GetVisualPlatformLoadingLayer(0);
            }
            else
            {
                layer = fromBuilding.occupierData.mainBaseLayer;
            }

            FloorTileLayerPathfinder.CalculateFloorTileLayerRouteOverLandRoutes(tileLayers, layer, currentFlag.layer, null);

            for (int i = 0; i < tileLayers.Count; i++)
            {
                journeySoFarLayerRefs.Add(tileLayers[i].GetRef());
            }
            ReusableData.Release(tileLayers);
        }

        if (onFlagArrival != null)
        {
            onFlagArrival(currentFlag);
        }
    }

    /// <summary>
    /// Clears the route once the item reaches the destination's flag and forces the destination's
    /// utility idle check; destinationBuilding must be set here.
    /// </summary>
    public void OnDestinationBuildingFlagArrival()
    {
        ResetDestinationTransportConnections();
        destinationBuilding.ForceUtilityIdleCheck();
    }

    /// <summary>
    /// Records the last leg into this building from previousTransportConnection. If this building
    /// is the destination, it then logs the arrival and clears the destination and route, and
    /// finally raises onBuildingArrival.
    /// </summary>
    public void OnBuildingArrival(Building building)
    {
        if(building.typeId.IsStorageBuilding())
        {
            lastStorageBuildingUId = building.uid;
        }
        {
            // Get entrance layer of this building to complete our journey
            if(previousTransportConnection != null)
            {
                FloorTileLayer layerFrom = null;
                FloorTileLayer layerTo = null;
                Track trackFrom = null;
                Entity currentStoragedEntity = currentStorageLocation == null ? null : currentStorageLocation.storageBlock.entityStorage.entity;
                bool isSea = false;
                bool isRail = false;

                // A leg from a building starts at its pier docking tile for sea, its platform
                // track for rail, its pier loading tile for a harbour, and otherwise at its main
                // base; with no start building, it starts at the start flag's base tile.
                Building buildingFrom = previousTransportConnection.GetStartBuilding();
                if(buildingFrom != null)
                {
                    if(previousTransportConnection.type == TransportConnection.Type.SEA)
                    {
                        isSea = true;
                        layerFrom = buildingFrom.pierData.GetVisualDockingLayer();
                    }
                    else if(previousTransportConnection.type == TransportConnection.Type.TRACK)
                    {
                        isRail = true;
                        trackFrom = buildingFrom.trainStationData.GetPlatformDockingLayerTrack();
                    }
                    else if (buildingFrom.typeId.IsHarbour())
                    {
                        layerFrom = buildingFrom.pierData.GetVisualPierLoadingLayer();
                    }
                    else
                    {
                        layerFrom = buildingFrom.occupierData.mainBaseLayer;
                    }
                }
                else if(previousTransportConnection.GetStartFlag() != null)
                {
                    layerFrom = previousTransportConnection.GetStartFlag().occupierData.mainBaseLayer;
                }


                // The leg's end is known only when the item is now stored in a building. A sea leg
                // ends at the pier docking tile; other legs end at the pier or first platform
                // loading tile, or at the main base.
                if (currentStoragedEntity != null && currentStoragedEntity.type == EntityInfo.Type.BUILDING)
                {
                    Building storageBuilding = currentStoragedEntity as Building;
                    if (storageBuilding.pierData != null && !storageBuilding.IsUnderDeconstruction())
                    {
                        if (isSea)
                        {
                            layerTo = storageBuilding.pierData.GetVisualDockingLayer();
                        }
                        else
                        {
                            layerTo = storageBuilding.pierData.GetVisualPierLoadingLayer();
                        }
                    }
                    else if (storageBuilding.trainStationData != null && !storageBuilding.IsUnderDeconstruction())
                    {
                        layerTo = storageBuilding.trainStationData.GetVisualPlatformLoadingLayer(0);
                    }
                    else
                    {
                        layerTo = currentStoragedEntity.occupierData.mainBaseLayer;
                    }
                }

                if((layerFrom != null && layerTo != null) || trackFrom != null)
                {
                    List<FloorTileLayer> tileLayers = ReusableData.GetLayerList();
                    if(isSea)
                    {
                        FloorTileLayerPathfinder.CalculateFloorTileLayerHarbourSeaRoute(layerFrom, layerTo, FloorData.defaultBoatHeight, tileLayers);
                    }
                    else if(isRail)
                    {
                        List<Track> tracks = ReusableData.GetTrackList();
                        List<FloorTileLayer> trackLayers = ReusableData.GetLayerList();
                        // Rail legs append each track's direction layers straight into the
                        // journey, passing each track the one before it. tileLayers stays empty,
                        // so the loop below adds nothing.
                        TrackPathfinder.CalculateFloorTileLayerTrackRoute(tracks, trackFrom, (currentStoragedEntity as Building).trainStationData, 3);
                        Track lastTrack = null;
                        foreach (var track in tracks)
                        {
                            trackLayers.Clear();
                            track.GetTrackDirectionLayers(lastTrack, trackLayers);
                            foreach (var layer in trackLayers)
                            {
                                journeySoFarLayerRefs.Add(layer.GetRef());
                            }
                            lastTrack = track;
                        }
                        ReusableData.Release(tracks);
                        ReusableData.Release(trackLayers);
                    }
                    else
                    {
                        FloorTileLayerPathfinder.CalculateFloorTileLayerRouteOverLandRoutes(tileLayers, layerFrom, layerTo, null);
                    }
                    if (tileLayers.Count > 0)
                    {
                        // First tile entry uses method to reach this tile from the previous.
                        for (int i = 1; i < tileLayers.Count; ++i)
                        {
                            // For a route of 6 tiles, this adds indices 1 to 5.
                            journeySoFarLayerRefs.Add(tileLayers[i].GetRef());
                        }
                    }
                    ReusableData.Release(tileLayers);
                }
            }
        }

        // Only the building, the next connections and the route are cleared here;
        // destinationStorageLocation is left as it is.
        if (destinationBuilding == building)
        {
            destinationArrivalTick = Game.instance.gameTick;
            destinationArrivalBuildingUId = destinationBuilding.uid;
            nextTransportConnection = null;
            nextAfterTransportConnection = null;
            destinationBuilding = null;
            ResetDestinationTransportConnections();

            building.buildingLifetimeStatsData.RecordItemArrival(this);
        }

        if (onBuildingArrival != null)
        {
            onBuildingArrival(building);
        }
    }

    /// <summary>
    /// Re-plans the route from a flag or a building. If the current destination cannot be reached,
    /// the destination is unset, which may re-demand the item, and a new one is sought; if that
    /// also fails, the game destroys the item and false is returned. On success, it cancels an old
    /// boat or train hopper expectation, clears the next slot and wakes whatever must carry the
    /// first hop.
    /// </summary>
    public bool RefreshRoute(Flag flag, Building building, Unit carryingUnit = null, Entity location = null)
    {
        ItemStorageLocation oldNextStorageLocation = nextStorageLocation;
        if (!CalculateRouteToDestination(flag, building))
        {
            // A unit assigned to this item that now targets another item is released and sent back
            // to idle.
            if (assignedUnit != null && assignedUnit.targetItem != this)
            {
                UnassignUnit(true);
            }

            // If we have no destination, or cannot route to one, re-source new demand
            Building existingDid = destinationBuilding;
            // The destination was captured just above because this call sets it to null, and the
            // destroy calls below still need it.
            UnsetDestinationBuilding();
            if (CalculateDestination(flag, building))
            {
                if (!CalculateRouteToDestination(flag, building))
                {
                    Game.instance.DestroyUnroutableItem(ownerData.owner, this, existingDid, location);
                    return false;
                }
            }
            else
            {
                // Destroy item is destination is not reachable from here...
                Game.instance.DestroyUnroutableItem(ownerData.owner, this, existingDid, location);
                return false;
            }

        }


        // Only expectations on boats and train hoppers are cancelled here; other kinds of storage
        // are left alone.
        if (oldNextStorageLocation != null && oldNextStorageLocation.storageBlock != null)
        {
            // Remove from vehicle expectoms
            if (oldNextStorageLocation.storageBlock.entityStorage.entity.type == EntityInfo.Type.BOAT)
            {
                oldNextStorageLocation.storageBlock.UnExpectItem(this, oldNextStorageLocation);
            }
            else if (oldNextStorageLocation.storageBlock.entityStorage.entity.type == EntityInfo.Type.TRAIN_HOPPER)
            {
                oldNextStorageLocation.storageBlock.UnExpectItem(this, oldNextStorageLocation);
            }
        }
        nextStorageLocation = null;

        // nextTransportConnection is set whenever route calculation succeeded, because success
        // needs at least one connection.
        switch (nextTransportConnection.type)
        {
            case TransportConnection.Type.ROAD:

                // On a road hop, the carrying unit is told of the reroute; otherwise the flag
                // alerts a carrier, and with no flag the road's own unit rechecks.
                if (carryingUnit != null)
                {
                    carryingUnit.OnCarryingItemRerouted(this, flag);
                }
                else if (flag != null)
                {
                    flag.AlertCarrierToJob(this);
                }
                else
                {
                    (nextTransportConnection as RoadConnection).road.unit.ForceCarrierRecheck();
                }
                break;



            case TransportConnection.Type.BUILDING_FLAG:

                // On a building-flag hop, leaving a flag makes the end building next and leaving a
                // building makes the start building next. That building finalises delivery if it
                // is the destination, and it gets an idle check.
                if (flag != null)
                {
                    Building b = (nextTransportConnection as BuildingFlagConnection).endBuilding;
                    if (b != null)
                    {
                        if (b == destinationBuilding)
                        {
                            FinaliseDestinationDelivery();
                        }
                        b.ForceUtilityIdleCheck();
                    }
                }
                else if (building != null)
                {
                    Building b = (nextTransportConnection as BuildingFlagConnection).startBuilding;
                    if (b != null)
                    {
                        if (b == destinationBuilding)
                        {
                            FinaliseDestinationDelivery();
                        }
                        b.ForceUtilityIdleCheck();
                    }
                }
                break;

            default:

                // For any other hop type, only the building the item is leaving gets the
                // destination check and the idle check.
                if (building != null)
                {
                    if (building == destinationBuilding)
                    {
                        FinaliseDestinationDelivery();
                    }
                    building.ForceUtilityIdleCheck();
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Clears both next connections first, so a failed lookup leaves them null. It succeeds only
    /// with a destination and a non-empty route, which it stores through SetDestinationBuilding
    /// with the same destination; that call refreshes the route but returns false.
    /// </summary>
    bool CalculateRouteToDestination(Flag flag, Building building)
    {
        nextTransportConnection = null;
        nextAfterTransportConnection = null;

        if (destinationBuilding != null)
        {
            int timeCost = 0;
            List<TransportConnection> transportConnections = RoutePathfinder.FindTransportRouteToBuilding(flag, lastFlag, building, destinationBuilding, ref timeCost, typeId, demandSourceType, uid == 33866);
            if (transportConnections.Count > 0)
            {
                SetDestinationBuilding(destinationBuilding, transportConnections, timeCost, demandType, demandSourceType, isFinalDestination);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts the drop animation. It queues the dropped event, marks the position dirty and
    /// schedules ITEM_DROP_WITHIN_STORAGE, whose tick becomes the completion tick; ProcessAction
    /// later calls OnCompleteDropWithinStorage.
    /// </summary>
    public void DropWithinStorageLocation()
    {
        AddItemDroppedWithinStorageEvent(currentStorageLocation);
        positionChangeMode = PositionChangeMode.Drop;
        SetDirty(EntityDirtyType.POSITION);
        CreateTimestampData();
        completionAnimatingTick = timestampData.MarkNextTimestamp(TimestampAction.ITEM_DROP_WITHIN_STORAGE, 0.5f);
        startedAnimatingTick = Game.instance.gameTick;
    }
    /// <summary>
    /// Ends the drop by clearing the mode and reporting the item as added to its storage slot.
    /// </summary>
    void OnCompleteDropWithinStorage()
    {
        positionChangeMode = PositionChangeMode._None;
        AddItemAddedToStorageEvent(currentStorageLocation);
    }

    /// <summary>
    /// Starts the nudge animation; its length grows with the shelf level of the current slot.
    /// </summary>
    public void MoveWithinStorageLocation()
    {
        int level = currentStorageLocation.GetShelfLevel();
        AddItemNudgedWithinStorageEvent(currentStorageLocation, currentStorageLocation);
        positionChangeMode = PositionChangeMode.Nudge;
        SetDirty(EntityDirtyType.POSITION);
        CreateTimestampData();
        // Shelf level 1 uses 0.5, level 2 uses 0.7, and any other level uses 0.3.
        switch (level)
        {
            default:
                completionAnimatingTick = timestampData.MarkNextTimestamp(TimestampAction.ITEM_NUDGE_WITHIN_STORAGE, 0.3f);
                break;
            case 1:
                completionAnimatingTick = timestampData.MarkNextTimestamp(TimestampAction.ITEM_NUDGE_WITHIN_STORAGE, 0.5f);
                break;
            case 2:
                completionAnimatingTick = timestampData.MarkNextTimestamp(TimestampAction.ITEM_NUDGE_WITHIN_STORAGE, 0.7f);
                break;
        }

        startedAnimatingTick = Game.instance.gameTick;
    }
    /// <summary>
    /// Ends the nudge the same way the drop ends.
    /// </summary>
    void OnCompleteMoveWithinStorage()
    {
        positionChangeMode = PositionChangeMode._None;
        AddItemAddedToStorageEvent(currentStorageLocation);
    }

    /// <summary>
    /// Fraction of the current animation that has elapsed. With start tick 100, completion 140 and
    /// game tick 120, (120-100)/(140-100) gives 0.5. The result is not clamped.
    /// </summary>
    public float GetProgress()
    {
        return (float) (Game.instance.gameTick - startedAnimatingTick) / (float) (completionAnimatingTick - startedAnimatingTick);
    }

    /// <summary>
    /// Item-specific timestamp actions are handled only when the base class did not handle the
    /// action.
    /// </summary>
    public override bool ProcessAction(int action)
    {
        if (!base.ProcessAction(action))
        {
            switch ((TimestampAction)action)
            {
                case TimestampAction.ITEM_NUDGE_WITHIN_STORAGE:
                    OnCompleteMoveWithinStorage();
                    return true;
                case TimestampAction.ITEM_DROP_WITHIN_STORAGE:
                    OnCompleteDropWithinStorage();
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clears the route overlay, draws journeySoFarLayerRefs as the travelled route, then builds
    /// and draws the route still to go and returns that overlay's id.
    /// </summary>
    public int RefreshRouteOverlay()
    {
        GameRender.instance.floorRender.routeOverlayRenderManager.Clear();
        List<FloorTileLayerDirectionsItem> tileLayerDirectionsItems = ReusableData.GetFloorTileLayerDirectionsItemList();
        FloorTileLayer.ConvertListToDirections(journeySoFarLayerRefs, tileLayerDirectionsItems);
        GameRender.instance.floorRender.routeOverlayRenderManager.DrawOverlay(RouteOverlayRender.Type.ITEM_ROUTE_SO_FAR, tileLayerDirectionsItems, 1.0f);
        tileLayerDirectionsItems.Clear();

        List<FloorTileLayer> layers = ReusableData.GetLayerList();

        Flag deliveryDestination = null;
        // With no route left and the item at a flag, that flag is the delivery end. With one
        // connection and nothing travelled yet, the walk from the source building to the
        // destination goes into layers first, and the connections are appended after it.
        if (destinationTransportConnections.Count == 0 && currentStorageLocation != null && currentStorageLocation.storageBlock.entityStorage.entity.type == EntityInfo.Type.FLAG)
        {
            deliveryDestination = currentStorageLocation.storageBlock.entityStorage.entity as Flag;
        }
        else if (destinationTransportConnections.Count == 1 && journeySoFarLayerRefs.Count == 0 && destinationBuilding != null)
        {
            // HANDLE SPECIAL OVERLAY CASE - STILL NEED TO ROUTE CARRIER TO THIS BUILDING...
            FloorTileLayerPathfinder.CalculateFloorTileLayerRouteOverLandRoutes(layers, sourceBuilding.occupierData.mainBaseLayer, destinationBuilding.occupierData.mainBaseLayer, null);
        }
        // Turns the remaining connections into tile layers added to layers, ending at the
        // destination building or the delivery flag.
        FloorTileLayer.ConvertTransportConnectionsToLayers(destinationTransportConnections, destinationBuilding, deliveryDestination, layers);
        FloorTileLayer.ConvertListToDirections(layers, tileLayerDirectionsItems);
        int id = GameRender.instance.floorRender.routeOverlayRenderManager.DrawOverlay(RouteOverlayRender.Type.ITEM_ROUTE_TO_GO, tileLayerDirectionsItems, 1.0f);
        ReusableData.Release(layers);
        ReusableData.Release(tileLayerDirectionsItems);
        return id;
    }


    public override string ToString()
    {
        return ReusableData.FormatString("Item[{0}]:{1}, destinationArrivalTick:{2}", typeId, uid, destinationArrivalTick);
    }


    /// <summary>
    /// Writes the fields in a fixed order that Deserialise reads back the same way, with entity
    /// references written as uids (-1 for none), and appends the base class fields last.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(destinationBuilding != null ? destinationBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(destinationDeliveryStartTick, buffer, offset);
        offset = DataEncoder.Encode(isFinalDestination, buffer, offset);
        offset = DataEncoder.Encode(zzz_destinationSourceType, buffer, offset);
        offset = DataEncoder.EncodeEntity(zzz_carryingEntity, buffer, offset);
        offset = DataEncoder.EncodeObj(destinationStorageLocation, buffer, offset);
        // A slot without a block is logged and reported, but it is still written.
        if (currentStorageLocation != null && currentStorageLocation.storageBlock == null)
        {
            Debug.Log("Item["+ uid + "] - currentStorageLocation storageBlock is null!");
            BugReportManager.QueueRegisterBug(null, false, "");
        }
        offset = DataEncoder.EncodeObj(currentStorageLocation, buffer, offset);
        offset = DataEncoder.EncodeObj(nextStorageLocation, buffer, offset);
        offset = DataEncoder.Encode(estimatedTicksToDestination, buffer, offset);
        offset = DataEncoder.Encode(zzz_estimatedTickToDestination, buffer, offset);
        offset = DataEncoder.Encode((IExtSerialisable)nextTransportConnection, buffer, offset);
        offset = DataEncoder.Encode((IExtSerialisable)nextAfterTransportConnection, buffer, offset);
        offset = DataEncoder.Encode((IExtSerialisable)previousTransportConnection, buffer, offset);
        offset = DataEncoder.Encode(sourceBuilding != null ? sourceBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(creatorUnit != null ? creatorUnit.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(demandType, buffer, offset);
        offset = DataEncoder.Encode(demandSourceType, buffer, offset);
        offset = DataEncoder.Encode(demandTimeMark, buffer, offset);
        offset = DataEncoder.Encode(zzz_journeyFlagUIds, buffer, offset);
        offset = DataEncoder.EncodeExtList(destinationTransportConnections, buffer, offset);
        offset = DataEncoder.EncodeList(journeySoFarLayerRefs, buffer, offset);
        offset = DataEncoder.Encode(startedAnimatingTick, buffer, offset);
        offset = DataEncoder.Encode(completionAnimatingTick, buffer, offset);
        offset = DataEncoder.Encode(positionChangeMode, buffer, offset);
        offset = DataEncoder.EncodeEntity(assignedUnit, buffer, offset);
        offset = DataEncoder.Encode(destinationArrivalTick, buffer, offset);
        offset = DataEncoder.Encode(destinationArrivalBuildingUId, buffer, offset);
        offset = DataEncoder.Encode(lastStorageBuildingUId, buffer, offset);
        offset = DataEncoder.EncodeEntity(lastFlag, buffer, offset);
        offset = DataEncoder.Encode(lastCurrentStorageSetTick, buffer, offset);
        return base.Serialise(buffer, offset);
    }


    /// <summary>
    /// Reads the fields in Serialise's order. Fields read under a version check are read only when
    /// the loaded bundle version is at least the number checked; otherwise they keep their initial
    /// values. Entity links are read as uids into the pp fields and resolved in OnPostDeserialise.
    /// </summary>
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppDestinationBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out destinationDeliveryStartTick, buffer, offset);
        offset = DataEncoder.Decode(out isFinalDestination, buffer, offset);
        offset = DataEncoder.Decode(out zzz_destinationSourceType, buffer, offset);
        if (Game.instance.currentBundleVersion >= 241)
        {
            // Read as a uid and turned into zzz_carryingEntity after loading.
            offset = DataEncoder.DecodeEntity(out ppCarryingEntityUId, buffer, offset);
        }
        offset = DataEncoder.DecodeObj(out destinationStorageLocation, buffer, offset);
        offset = DataEncoder.DecodeObj(out currentStorageLocation, buffer, offset);
        offset = DataEncoder.DecodeObj(out nextStorageLocation, buffer, offset);
        if (Game.instance.currentBundleVersion >= 329)
        {
            offset = DataEncoder.Decode(out estimatedTicksToDestination, buffer, offset);
        }
        offset = DataEncoder.Decode(out zzz_estimatedTickToDestination, buffer, offset);
        offset = DataEncoder.Decode(out nextTransportConnection, buffer, offset);
        offset = DataEncoder.Decode(out nextAfterTransportConnection, buffer, offset);
        if (Game.instance.currentBundleVersion >= 631)
        {
            offset = DataEncoder.Decode(out previousTransportConnection, buffer, offset);
        }
        offset = DataEncoder.Decode(out ppSourceBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out ppCreatorUnitUId, buffer, offset);
        offset = DataEncoder.Decode(out demandType, buffer, offset);
        offset = DataEncoder.Decode(out demandSourceType, buffer, offset);
        offset = DataEncoder.Decode(out demandTimeMark, buffer, offset);
        if (Game.instance.currentBundleVersion >= 193)
        {
            offset = DataEncoder.Decode(out zzz_journeyFlagUIds, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 327)
        {
            offset = DataEncoder.DecodeExtList(out destinationTransportConnections, buffer, offset);
            offset = DataEncoder.DecodeList(out journeySoFarLayerRefs, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 331)
        {
            offset = DataEncoder.Decode(out startedAnimatingTick, buffer, offset);
            offset = DataEncoder.Decode(out completionAnimatingTick, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 356)
        {
            offset = DataEncoder.Decode(out positionChangeMode, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 435)
        {
            offset = DataEncoder.DecodeEntity(out ppAssignedUnitUId, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 474)
        {
            offset = DataEncoder.Decode(out destinationArrivalTick, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 475)
        {
            offset = DataEncoder.Decode(out destinationArrivalBuildingUId, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 634)
        {
            offset = DataEncoder.Decode(out lastStorageBuildingUId, buffer, offset);
        }
        if(Game.instance.currentBundleVersion >= 949)
        {
            offset = DataEncoder.DecodeEntity(out ppLastFlagUId, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 985)
        {
            offset = DataEncoder.Decode(out lastCurrentStorageSetTick, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
