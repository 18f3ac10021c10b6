/*
 * Manages who may fish at one water spot: one boat at a time is either heading there
 * (expectedBoat) or docked (activeBoat), and the others wait at queueing locations around the
 * spot. Boats reach a free location through AddBoatToAvailableQueueingLocation, get a timestamp in
 * OnBoatArrivedToQueue, and RecheckQueue sends the earliest-stamped waiting boat once the spot is
 * free again. Docking, undocking and destroy handlers keep the three slots consistent and re-run
 * the queue. Saved boats are stored as entity uids in the pp fields and only turned back into
 * entities in OnPostDeserialise, after all entities exist.
 */
using System;
using System.Collections.Generic;

public class WaterContentFishProviderData : EntityDataComponent {
    public WaterContentFishProviderDataInfo.LocationType locationType;
    /// <summary>
    /// The docked boat; it is set by OnBoatDock and cleared by undocking or by its destruction.
    /// </summary>
    public Entity activeBoat;
    /// <summary>
    /// Uid read from the save; -1 means nothing to resolve.
    /// </summary>
    int ppActiveBoatUId = -1;
    /// <summary>
    /// A boat already sent to the spot but not yet docked; while it or activeBoat is set,
    /// RecheckQueue sends no one.
    /// </summary>
    public Entity expectedBoat;
    int ppExpectedBoatUId = -1;
    /// <summary>
    /// Older queue storage; after loading, its boats are moved into queueingLocations and the queue
    /// is emptied.
    /// </summary>
    public Queue<Entity> zzz_queuedBoats;
    Queue<int> ppQueuedBoatUIds;
    /// <summary>
    /// Resolved from the save on load; no method shown here reads it.
    /// </summary>
    public List<Entity> zzz_expectedBoats;
    int[] ppExpectedBoatUIds;
    /// <summary>
    /// Lazily built waiting spots; a location is free when its boat is null.
    /// </summary>
    public List<WaterContentFishProviderQueueingLocation> queueingLocations;

    /// <summary>
    /// Eight candidate offsets around the spot: the four cardinal directions at distance 3 and the
    /// four diagonals at (±2, ±2).
    /// </summary>
    List<FloorIntVector2> queueingLocationOffsets = new List<FloorIntVector2>() {
        new FloorIntVector2(0, 3),
        new FloorIntVector2(2, 2),
        new FloorIntVector2(3, 0),
        new FloorIntVector2(2, -2),
        new FloorIntVector2(0, -3),
        new FloorIntVector2(-2, -2),
        new FloorIntVector2(-3, 0),
        new FloorIntVector2(-2, 2),
    };
    /// <summary>
    /// Scratch list shared by the queue queries so they avoid allocating; its contents are only
    /// valid until the next such call.
    /// </summary>
    List<WaterContentFishProviderQueueingLocation> tempQueuingLocations = new List<WaterContentFishProviderQueueingLocation>();

    /// <summary>
    /// Boat height passed to the sea-route check; it is set in OnPostDeserialise and before the
    /// locations are built.
    /// </summary>
    int ccBoatHeight;

    public WaterContentFishProviderDataInfo GetInfo() {
        return GetInfo<WaterContentFishProviderDataInfo>();
    }

    public WaterContentFishProviderData() {
        zzz_queuedBoats = new Queue<Entity>();
        zzz_expectedBoats = new List<Entity>();
        queueingLocations = new List<WaterContentFishProviderQueueingLocation>();
        typeId = TypeID.WaterContent_Fish_Provider;
    }

    public override void OnCreation(Entity entity) {
        // Copies the location type from this component's static info into per-entity data.
        locationType = this.GetInfo<WaterContentFishProviderDataInfo>().locationType;
        base.OnCreation(entity);
    }

    public override void OnPostDeserialise(Entity entity) {
        base.OnPostDeserialise(entity);
        // Each saved boat is re-subscribed to its destroy handler so that losing it later still
        // frees the spot.
        if (ppActiveBoatUId > -1) {
            activeBoat = Game.instance.GetEntityByUId<Entity>(ppActiveBoatUId);
            if (activeBoat != null)
                activeBoat.onDestroyed += ActiveBoatOnonDestroyed;
        }
        if (ppExpectedBoatUId > -1) {
            expectedBoat = Game.instance.GetEntityByUId<Entity>(ppExpectedBoatUId);
            if (expectedBoat != null)
                expectedBoat.onDestroyed += ExpectedBoatOnonDestroyed;
        }
        // Boats from the older queue are placed into the nearest free queueing locations, one
        // after another, then the older queue is cleared.
        if (ppQueuedBoatUIds != null) {
            foreach (var queuedBoatUId in ppQueuedBoatUIds) {
                var queuedBoat = Game.instance.GetEntityByUId<Entity>(queuedBoatUId);
                if (queuedBoat != null)
                    zzz_queuedBoats.Enqueue(queuedBoat);
            }
            foreach (var boat in zzz_queuedBoats) {
                // These boats were already waiting, so they keep their place ahead of later arrivals.
                var loc = AddBoatToAvailableQueueingLocation(boat as FishingBoat);
                if (loc != null)
                    loc.startedQueueingTick = 0;
            }
            zzz_queuedBoats.Clear();
        }
        // Unknown uids are dropped silently, so the list can come out shorter than what was saved.
        if (ppExpectedBoatUIds != null) {
            foreach (var expectedBoatUId in ppExpectedBoatUIds) {
                var expectedBoat = Game.instance.GetEntityByUId<Entity>(expectedBoatUId);
                if (expectedBoat != null)
                    zzz_expectedBoats.Add(expectedBoat);
            }
        }

        // Each location resolves its own saved boat uid.
        foreach (var queueingLocation in queueingLocations) {
            queueingLocation.OnPostDeserialise();
            if (queueingLocation.boat != null) {
                queueingLocation.boat.onDestroyed -= QueueingLocationBoatOnonDestroyed;
                queueingLocation.boat.onDestroyed += QueueingLocationBoatOnonDestroyed;
            }
        }

        // Read from the fishing boat type's info, so every spot checks routes with the same
        // height.
        ccBoatHeight = BoatID.Fishing_Boat.ToInfo().height;
    }

    /// <summary>
    /// Unsubscribes, clears the slot and lets the next waiting boat go.
    /// </summary>
    private void ActiveBoatOnonDestroyed(Entity obj) {
        obj.onDestroyed -= ActiveBoatOnonDestroyed;
        activeBoat = null;
        RecheckQueue();
    }

    private void ExpectedBoatOnonDestroyed(Entity obj) {
        obj.onDestroyed -= ExpectedBoatOnonDestroyed;
        expectedBoat = null;
        RecheckQueue();
    }

    /// <summary>
    /// Free only when no boat is docked, none is on its way and no queueing location is occupied.
    /// </summary>
    public bool IsFreeToFish() {
        if (activeBoat != null)
            return false;
        if (expectedBoat != null)
            return false;
        return !HasAnyQueueingBoats();
    }

    bool HasAnyQueueingBoats() {
        foreach (var loc in queueingLocations)
            if (loc.boat != null) return true;
        return false;
    }

    /// <summary>
    /// Returns the free queueing location closest to fromCoord, or null when every location is
    /// taken or none is reachable.
    /// </summary>
    public WaterContentFishProviderQueueingLocation GetAvailableQueueingLocation(FloorIntVector2 fromCoord) {
        // Locations are built once, on first use: an offset counts only if it has a top water
        // layer and a sea route from the spot's base layer exists for a boat of ccBoatHeight. If
        // no offset qualifies, the list stays empty and the build is tried again on the next call.
        if (queueingLocations.Count == 0) {
            ccBoatHeight = BoatID.Fishing_Boat.ToInfo().height;
            var sourceFloorLayer = entity.occupierData.mainBaseLayer;
            var cachedLayerList = ReusableData.GetLayerList();
            foreach (var checkingOffset in queueingLocationOffsets) {
                var checkingCoord = sourceFloorLayer.coord + checkingOffset;
                var layer = Game.instance.floorData.GetTopWaterLayer(checkingCoord);
                if (layer != null) {
                    // The route result is written into the pooled list; a non-empty list is taken
                    // to mean the offset can be reached.
                    FloorTileLayerPathfinder.CalculateFloorTileLayerSeaRoute(sourceFloorLayer, layer, FloorIntVector2.NORTH, ccBoatHeight, null, cachedLayerList);
                    if (cachedLayerList.Count > 0)
                        queueingLocations.Add(new WaterContentFishProviderQueueingLocation { coord = checkingCoord });
                }
            }
            // Returns the pooled list taken from ReusableData above.
            ReusableData.Release(cachedLayerList);
        }

        // Only locations without a boat are candidates.
        tempQueuingLocations.Clear();
        foreach (var loc in queueingLocations) {
            if (loc.boat == null)
                tempQueuingLocations.Add(loc);
        }

        // Orders the candidates nearest first using the cheap distance metric, so index 0 is the
        // closest free location.
        tempQueuingLocations.Sort((loc1, loc2) =>
        {
            var dist1 = FloorIntVector2.VeryCheapDistance(fromCoord, loc1.coord);
            var dist2 = FloorIntVector2.VeryCheapDistance(fromCoord, loc2.coord);
            return dist1.CompareTo(dist2);
        });


        return tempQueuingLocations.Count > 0 ? tempQueuingLocations[0] : null;
    }

    /// <summary>
    /// Gives a 1-based position among the occupied locations, ordered by the tick each boat started
    /// queueing, or 0 if the boat holds none. For example, with ticks 50, 20 and 80, the boat
    /// stamped 50 sorts second and gets 2.
    /// </summary>
    public int GetQueueingIndex(FishingBoat fishingBoat) {
        tempQueuingLocations.Clear();
        foreach (var loc in queueingLocations) {
            if (loc.boat != null)
                tempQueuingLocations.Add(loc);
        }

        tempQueuingLocations.Sort((loc1, loc2) => loc1.startedQueueingTick.CompareTo(loc2.startedQueueingTick));
        if (tempQueuingLocations.Count > 0) {
            for (int i = 0; i < tempQueuingLocations.Count; i++) {
                if (tempQueuingLocations[i].boat == fishingBoat) {
                    return i + 1;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Claims the free location nearest the boat's current layer and subscribes to the boat's
    /// destruction, which clears that claim.
    /// </summary>
    public WaterContentFishProviderQueueingLocation AddBoatToAvailableQueueingLocation(FishingBoat boat) {
        // Returns null and claims nothing when no free location exists.
        var loc = GetAvailableQueueingLocation(boat.boatLocomotorData.currentLayer.coord);
        if (loc == null)
            return null;
        loc.boat = boat;
        // Until it arrives, the boat sorts after every boat already waiting.
        loc.startedQueueingTick = int.MaxValue;
        boat.onDestroyed += QueueingLocationBoatOnonDestroyed;
        return loc;
    }

    /// <summary>
    /// Clears every location held by the destroyed boat; it does not trigger RecheckQueue.
    /// </summary>
    private void QueueingLocationBoatOnonDestroyed(Entity boat) {
        foreach (var loc in queueingLocations) {
            if (loc.boat == boat)
                loc.boat = null;
        }
    }

    /// <summary>
    /// The arrival tick, not the time of assignment, fixes the boat's place in the queue; only the
    /// first matching location is stamped.
    /// </summary>
    public void OnBoatArrivedToQueue(FishingBoat boat) {
        foreach (var loc in queueingLocations) {
            if (loc.boat == boat) {
                loc.startedQueueingTick = Game.instance.gameTick;
                break;
            }
        }

        // If the spot is already free, the queue moves on at once.
        RecheckQueue();
    }

    /// <summary>
    /// Frees every location held by this boat without touching the spot slots or the queue order.
    /// </summary>
    public void OnBoatLeftQueue(Boat boat) {
        foreach (var loc in queueingLocations) {
            if (loc.boat == boat)
                loc.boat = null;
        }
    }

    /// <summary>
    /// Makes the boat the expected one and tells it to head to fish; the event lets listeners react
    /// to the change in fishing state.
    /// </summary>
    public void OnBoatGoToSpot(FishingBoat boat) {
        expectedBoat = boat;
        boat.onDestroyed += ExpectedBoatOnonDestroyed;
        boat.HeadToFish();
        entity.AddEvent(EntityEvent.Type.WaterContentActiveFishingChanged, 0);
    }

    /// <summary>
    /// Moves the boat from expected to active; the handler for the previous expected boat is
    /// removed before clearing it, so its later destruction no longer affects this spot.
    /// </summary>
    public void OnBoatDock(FishingBoat boat) {
        activeBoat = boat;
        boat.onDestroyed += ActiveBoatOnonDestroyed;
        if (expectedBoat != null)
            expectedBoat.onDestroyed -= ExpectedBoatOnonDestroyed;
        expectedBoat = null;
        entity.AddEvent(EntityEvent.Type.WaterContentActiveFishingChanged, 0);
    }

    /// <summary>
    /// Empties the active slot and calls RecheckQueue, so the next waiting boat is sent at once.
    /// </summary>
    public void OnBoatUndock(FishingBoat boat) {
        boat.onDestroyed -= ActiveBoatOnonDestroyed;
        activeBoat = null;
        entity.AddEvent(EntityEvent.Type.WaterContentActiveFishingChanged, 0);
        RecheckQueue();
    }

    /// <summary>
    /// Does nothing while a boat is docked or on its way; otherwise the occupied location with the
    /// smallest start tick gives up its boat. The queue destroy handler is swapped for the
    /// expected-boat handler inside OnBoatGoToSpot.
    /// </summary>
    void RecheckQueue() {
        if (activeBoat != null || expectedBoat != null)
            return;

        tempQueuingLocations.Clear();
        foreach (var loc in queueingLocations) {
            if (loc.boat != null)
                tempQueuingLocations.Add(loc);
        }

        tempQueuingLocations.Sort((loc1, loc2) => loc1.startedQueueingTick.CompareTo(loc2.startedQueueingTick));
        if (tempQueuingLocations.Count > 0) {
            var boat = tempQueuingLocations[0].boat;
            boat.onDestroyed -= QueueingLocationBoatOnonDestroyed;
            tempQueuingLocations[0].boat = null;
            OnBoatGoToSpot(boat);
        }
    }

    /// <summary>
    /// Field order here must match Deserialise: location type, active boat, both older collections,
    /// expected boat, then the queueing locations.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(locationType, buffer, offset);
        offset = DataEncoder.EncodeEntity(activeBoat, buffer, offset);
        offset = DataEncoder.EncodeEntities(zzz_queuedBoats, buffer, offset);
        offset = DataEncoder.EncodeEntities(zzz_expectedBoats, buffer, offset);
        offset = DataEncoder.EncodeEntity(expectedBoat, buffer, offset);
        offset = DataEncoder.EncodeList(queueingLocations, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out locationType, buffer, offset);
        offset = DataEncoder.DecodeEntity(out ppActiveBoatUId, buffer, offset);
        offset = DataEncoder.DecodeEntities(out ppQueuedBoatUIds, buffer, offset);
        offset = DataEncoder.DecodeEntities(out ppExpectedBoatUIds, buffer, offset);
        // Saves before 1449 hold neither the expected boat nor the locations, so ppExpectedBoatUId
        // stays -1 and queueingLocations keeps the empty list from the constructor.
        if (Game.instance.currentBundleVersion >= 1449) {
            offset = DataEncoder.DecodeEntity(out ppExpectedBoatUId, buffer, offset);
            offset = DataEncoder.DecodeList(out queueingLocations, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
