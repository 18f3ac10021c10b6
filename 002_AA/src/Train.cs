/*
 * A train: an engine and its hoppers (separate entities on the track) running a round of stops
 * (stations). Docked at a station, it offers the station's utility units jobs: unloading the items
 * whose hop ends here and loading the items waiting for its next hop. When nothing is left to do
 * (or it has waited its longest) it heads for the next stop: the end car nearer the way leads, and
 * every car follows the same rails. A train blocked by another waits until the way is free. The
 * round's hops are TrackConnections in the stations' transport connections, so items route over
 * them.
 */
using System.Collections.Generic;

/// <summary>
/// The train steps between IDLE, IN_MOTION, BLOCKED and DOCKED, while controlState separately gates
/// CustomUpdate. The engine and hoppers are separate entities that this class creates, orders and
/// destroys.
/// </summary>
public class Train : Entity
{
    /// <summary>
    /// Serialise writes the state as its int value, so the numbers given here must not change.
    /// </summary>
    public enum State
    {
        UNDER_CONSTRUCTION = 0,
        IDLE = 1,
        IN_MOTION = 2,
        DOCKED = 3,
        BLOCKED = 4,
    }

    /// <summary>
    /// DISABLED stops CustomUpdate from doing anything but leaves state as it was, so setting
    /// ACTIVE again picks up where the train left off. Like State, it is saved as its int value.
    /// </summary>
    public enum ControlState
    {
        ACTIVE = 0,
        DISABLED = 1,
    }

    /// <summary>
    /// Turns the seconds in TrainInfo.defaultMaximumDockedLength into ticks: 2.5 seconds gives
    /// CeilToInt(150) = 150 ticks.
    /// </summary>
    public const int TICKS_PER_SECOND = 60;
    /// <summary>
    /// A train stays docked at least this long, so the station's units can take up its jobs.
    /// </summary>
    public const int MIN_DOCKED_TICKS = TICKS_PER_SECOND;

    public TrainID typeId;
    /// <summary>
    /// The getter keeps only the low byte of typeId.
    /// </summary>
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (TrainID)value; } }

    /// <summary>
    /// Set by OnCreation or resolved from ppEngineUId after a load. GetCars leaves it out when it
    /// is null.
    /// </summary>
    public TrainEngine engine { get; private set; }
    /// <summary>
    /// The hoppers in order behind the engine. At creation, hopper i is placed on platform piece i.
    /// </summary>
    public List<TrainHopper> hoppers = new List<TrainHopper>();
    public State state { get; private set; }
    public ControlState controlState { get; private set; }
    /// <summary>
    /// The stops visited in list order. After the last stop the round wraps back to the first.
    /// </summary>
    public List<VehicleStop> vehicleStops = new List<VehicleStop>();
    /// <summary>
    /// Rebuilt from vehicleStops whenever the round changes or a game is loaded. Each connection is
    /// also listed with its start and end stations, and RemoveTrackConnections takes it off those
    /// lists.
    /// </summary>
    public List<TrackConnection> trackConnections = new List<TrackConnection>();
    public bool isModifyingVehicleStops { get; private set; }
    /// <summary>
    /// Dock sets this and clears targetStation, and TryHeadTo undocks before setting the target. So
    /// these methods leave at most one of the two set.
    /// </summary>
    public Building dockedStation { get; private set; }
    public Building targetStation { get; private set; }

    /// <summary>
    /// -1 means no current stop. TryAdvanceToNextVehicleStop starts at index + 1, so with 3 stops
    /// and -1 it tries (-1 + 1 + 3) % 3 = 0 first.
    /// </summary>
    int currentVehicleStopIndex = -1;
    /// <summary>
    /// Counter passed by ref to VehicleStop.SetRound. It is saved so new stop uids carry on from
    /// where they were after a load.
    /// </summary>
    int nextVehicleStopUId;
    /// <summary>
    /// Game tick at which Dock ran. CustomUpdate and GetProgress measure the stay from it.
    /// </summary>
    int dockedTick;
    /// <summary>
    /// Set by TryHeadTo. When false, CustomUpdate reverses the car order so the car at the front of
    /// the run moves first.
    /// </summary>
    bool isEngineLeading = true;
    /// <summary>
    /// The piece another train holds. CustomUpdate polls it until it is free.
    /// </summary>
    Track blockedTrack;

    /// <summary>
    /// Uids read by Deserialise and turned into entities in OnPostDeserialise, once all entities
    /// exist. Serialise writes -1 for none.
    /// </summary>
    int ppEngineUId = -1;
    int[] ppHopperUIds = new int[0];
    int ppDockedStationUId = -1;
    int ppTargetStationUId = -1;
    int ppBlockedTrackUId = -1;

    public TrainInfo GetInfo()
    {
        return GetInfo<TrainInfo>();
    }

    public VehicleStop currentVehicleStop
    {
        // Null when the index is -1 or lies past the end, for example after the round has shrunk.
        get { return currentVehicleStopIndex >= 0 && currentVehicleStopIndex < vehicleStops.Count ? vehicleStops[currentVehicleStopIndex] : null; }
    }

    #region CREATION

    /// <summary>
    /// Puts the engine and hoppers on the tracks of a station platform (engine first) and docks
    /// the train there.
    /// </summary>
    public void OnCreation(Player owner, Building station, int platformIndex)
    {
        SetOwner(owner);
        owner.OnAddTrain(this);
        TrainInfo info = GetInfo();
        List<Track> tracks = new List<Track>();
        // The engine takes tracks[0], so the platform must have at least one track piece.
        station.trainStationData.GetPlatform(platformIndex).GetTracks(tracks);
        FloorIntVector2 rotation = station.occupierData.rotation;
        engine = Game.instance.CreateEntity<TrainEngine>((byte)info.engineId);
        engine.OnCreation(this, tracks[0], rotation);
        for (int i = 1; i <= info.amountOfHoppers; i++)
        {
            TrainHopper hopper = Game.instance.CreateEntity<TrainHopper>((byte)info.hopperId);
            hoppers.Add(hopper);
            // Min clamps extra hoppers onto the last piece. With 3 pieces and 4 hoppers, hopper 1
            // stands on piece 1 and hoppers 2, 3 and 4 share piece 2.
            hopper.OnCreation(this, tracks[System.Math.Min(i, tracks.Count - 1)], rotation);
        }
        controlState = ControlState.ACTIVE;
        base.OnCreation();
        // Dock raises an event on the engine, so the cars must be created before it is called.
        Dock(station);
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        // Trains are not saved with their owner's list, so each train adds itself back to it here.
        ownerData.owner.OnAddTrain(this);
        engine = Game.instance.GetEntityByUId<TrainEngine>(ppEngineUId);
        hoppers.Clear();
        foreach (int hopperUId in ppHopperUIds)
        {
            TrainHopper hopper = Game.instance.GetEntityByUId<TrainHopper>(hopperUId);
            // A hopper uid that no longer resolves is dropped, so the hopper list can come back
            // shorter than it was saved.
            if (hopper != null)
                hoppers.Add(hopper);
        }
        dockedStation = Game.instance.GetEntityByUId<Building>(ppDockedStationUId);
        targetStation = Game.instance.GetEntityByUId<Building>(ppTargetStationUId);
        blockedTrack = Game.instance.GetEntityByUId<Track>(ppBlockedTrackUId);
        // The stops resolve their own references first, because RebuildTrackConnections reads
        // their buildings.
        foreach (VehicleStop vehicleStop in vehicleStops)
            vehicleStop.OnPostDeserialise();
        // Track connections are not serialised. Rebuilding them here also lists them with the
        // stations again.
        RebuildTrackConnections();
    }

    protected override void OnDestroy()
    {
        // The connections are taken off the stations first, so nothing routes over this train's
        // hops while it is being torn down.
        RemoveTrackConnections();
        if (dockedStation != null && dockedStation.trainStationData != null)
            dockedStation.trainStationData.OnDockedTrainDestroyed(this);
        dockedStation = null;
        ownerData.owner.OnRemoveTrain(this);
        foreach (TrainEntity car in GetCars())
        {
            // The check on each car skips cars that were already destroyed.
            if (!car.isDestroyed)
                Game.instance.DestroyEntity(car);
        }
        base.OnDestroy();
    }

    /// <summary>
    /// The cars from the engine to the last hopper.
    /// </summary>
    public List<TrainEntity> GetCars()
    {
        // Builds a fresh list on each call, so callers such as TryHeadTo can reverse it without
        // touching the hoppers field.
        List<TrainEntity> cars = new List<TrainEntity>();
        if (engine != null)
            cars.Add(engine);
        cars.AddRange(hoppers);
        return cars;
    }

    #endregion

    #region NAME / STATUS / RENDER

    public bool HasCustomName()
    {
        return customMetaData != null && customMetaData.isCustom;
    }

    /// <summary>
    /// The declaration hides the base method with new rather than overriding it, so a call made
    /// through an Entity reference still runs Entity's version. This one answers with the engine's
    /// render.
    /// </summary>
    public new bool TryGetRender(out EntityRender entityRender)
    {
        entityRender = null;
        return engine != null && engine.TryGetRender(out entityRender);
    }

    public bool IsDocked()
    {
        return state == State.DOCKED && dockedStation != null;
    }

    /// <summary>
    /// On the way: the part of the route done; docked: the part of its longest stay gone by.
    /// </summary>
    public float GetProgress()
    {
        if (state == State.IN_MOTION || state == State.BLOCKED)
            return engine != null ? 1f - engine.trainLocomotorData.GetWholeProgress() : 0f;
        if (IsDocked())
            return UnityEngine.Mathf.Clamp01((Game.instance.gameTick - dockedTick) / (float)GetMaximumDockedTicks());
        return 0f;
    }

    public override string GetStatus()
    {
        // The checks are ordered: under construction comes before paused, and paused comes before
        // blocked and moving.
        if (state == State.UNDER_CONSTRUCTION)
            return "Under construction";
        if (controlState == ControlState.DISABLED)
            return "Paused";
        if (state == State.BLOCKED)
            return "Waiting for the track to clear";
        if (state == State.IN_MOTION && targetStation != null)
            return ReusableData.FormatString("Heading to {0}", targetStation.GetName());
        // "Loading" is shown only when the round has more than one stop, because CustomUpdate
        // never sets off a train whose round has a single stop.
        if (IsDocked())
            return vehicleStops.Count > 1 ? ReusableData.FormatString("Loading at {0}", dockedStation.GetName()) : ReusableData.FormatString("Docked at {0}", dockedStation.GetName());
        return "Idle";
    }

    #endregion

    #region CONTROL

    public bool SetControlState(ControlState newControlState)
    {
        // Returns false when nothing changes. State is left alone; only the engine's start or stop
        // event is raised, and only while the train is in motion.
        if (controlState == newControlState)
            return false;
        controlState = newControlState;
        if (state == State.IN_MOTION)
            engine.AddEvent(controlState == ControlState.ACTIVE ? EntityEvent.Type.TrainStartMoving : EntityEvent.Type.TrainStopMoving);
        return true;
    }

    public void StartModifyingVehicleStops()
    {
        // Only sets the flag. SetVehicleStops and CancelModifyingVehicleStops clear it, and it is
        // saved with the train.
        isModifyingVehicleStops = true;
    }

    public void CancelModifyingVehicleStops()
    {
        isModifyingVehicleStops = false;
    }

    #endregion

    #region VEHICLE STOPS

    /// <summary>
    /// Makes the stations the round, in order, and ends modifying. A station kept from the old round
    /// keeps its stop (uid and rules); an idle train sets off.
    /// </summary>
    public void SetVehicleStops(List<Building> stations)
    {
        // The stop object is kept, not its index, because SetRound may reorder or drop stops.
        VehicleStop current = currentVehicleStop;
        VehicleStop.SetRound(vehicleStops, stations, ref nextVehicleStopUId);
        currentVehicleStopIndex = vehicleStops.IndexOf(current);
        if (currentVehicleStopIndex < 0)
            currentVehicleStopIndex = vehicleStops.FindIndex(stop => stop.building == (targetStation ?? dockedStation));
        isModifyingVehicleStops = false;
        RebuildTrackConnections();
        // A paused idle train does not set off here.
        if (state == State.IDLE && controlState == ControlState.ACTIVE)
            TryAdvanceToNextVehicleStop();
    }

    public VehicleStop FindVehicleStopByUId(int vehicleStopUId)
    {
        // Returns null when no stop has that uid.
        return vehicleStops.Find(vehicleStop => vehicleStop.uid == vehicleStopUId);
    }

    public bool HasRuleFor(ItemID itemTypeId)
    {
        return vehicleStops.Exists(vehicleStop => vehicleStop.HasRuleFor(itemTypeId));
    }

    /// <summary>
    /// Empties the round; a moving train stops where it is.
    /// </summary>
    public void ClearAllVehicleStops()
    {
        vehicleStops.Clear();
        currentVehicleStopIndex = -1;
        RebuildTrackConnections();
        // A docked train stays docked. A moving or blocked train has its cars stopped and becomes
        // IDLE with no target.
        if (state == State.IN_MOTION || state == State.BLOCKED)
        {
            foreach (TrainEntity car in GetCars())
                car.trainLocomotorData.Stop();
            targetStation = null;
            state = State.IDLE;
            engine.AddEvent(EntityEvent.Type.TrainStopMoving);
        }
    }

    void RemoveTrackConnections()
    {
        // Each connection is removed from its start station's outgoing list and station data, and
        // from its end station's incoming list.
        foreach (TrackConnection trackConnection in trackConnections)
        {
            if (trackConnection.startStation != null)
            {
                trackConnection.startStation.outgoingTransportConnections.Remove(trackConnection);
                trackConnection.startStation.trainStationData?.RemoveOutgoingTransportConnection(trackConnection);
            }
            trackConnection.endStation?.incomingTransportConnections.Remove(trackConnection);
        }
        trackConnections.Clear();
    }

    /// <summary>
    /// One connection per hop of the round, from each stop to the next.
    /// </summary>
    void RebuildTrackConnections()
    {
        RemoveTrackConnections();
        int count = vehicleStops.Count;
        // One stop makes no connection. The modulo closes the loop: stops A, B, C give A→B, B→C
        // and C→A, and stops A, B give A→B and B→A.
        for (int i = 0; count > 1 && i < count; i++)
        {
            VehicleStop from = vehicleStops[i];
            Building to = vehicleStops[(i + 1) % count].building;
            // Hops that go from a station to itself are skipped, as are hops with a missing or
            // destroyed end.
            if (from.building == null || to == null || from.building == to || from.building.isDestroyed || to.isDestroyed)
                continue;
            TrackConnection trackConnection = new TrackConnection();
            trackConnection.OnCreation(this, from, to);
            trackConnections.Add(trackConnection);
            from.building.outgoingTransportConnections.Add(trackConnection);
            to.incomingTransportConnections.Add(trackConnection);
            from.building.trainStationData?.AddOutgoingTransportConnection(trackConnection);
        }
        // The owner rechecks item exports after the set of connections changes.
        if (ownerData != null && ownerData.owner != null)
            ownerData.owner.RecheckAllItemExports();
    }

    #endregion

    #region MOVEMENT

    /// <summary>
    /// Sets off for the next stop of the round. False when there is no stop to go to or no way.
    /// </summary>
    public bool TryAdvanceToNextVehicleStop()
    {
        // A train under construction never sets off.
        if (vehicleStops.Count == 0 || state == State.UNDER_CONSTRUCTION)
            return false;
        int count = vehicleStops.Count;
        for (int step = 1; step <= count; step++)
        {
            // The search scans forward from the stop after the current one and wraps; the current
            // stop itself is tried last (step = count).
            int index = (currentVehicleStopIndex + step + count) % count;
            Building station = vehicleStops[index].building;
            // The docked station is skipped only when there are other stops, so a train whose
            // round has one stop can head back to its own station.
            if (station == null || station.isDestroyed || station.trainStationData == null || (station == dockedStation && count > 1))
                continue;
            if (TryHeadTo(station))
            {
                // The index moves only when a route was found. A stop with no way is passed over
                // for this call only.
                currentVehicleStopIndex = index;
                return true;
            }
        }
        return false;
    }

    bool TryHeadTo(Building station)
    {
        List<TrainEntity> cars = GetCars();
        HashSet<Track> targets = TrackPathfinder.GetPlatformTracks(station.trainStationData);
        // One route is tried with the engine as lead car. After the list is reversed, another is
        // tried with the last hopper leading.
        List<Track> engineRoute = FindLeadRoute(cars, targets);
        cars.Reverse();
        List<Track> tailRoute = cars.Count > 1 ? FindLeadRoute(cars, targets) : null;
        cars.Reverse();
        // The shorter route wins, and a tie goes to the engine. Example: 7 pieces against 9
        // pieces, so the engine leads.
        bool engineLeads = engineRoute != null && (tailRoute == null || engineRoute.Count <= tailRoute.Count);
        List<Track> leadRoute = engineLeads ? engineRoute : tailRoute;
        if (leadRoute == null)
            return false;
        Undock();
        targetStation = station;
        // A route of one piece means the lead car already stands on the platform with nothing to
        // run, so the train docks straight away.
        if (leadRoute.Count < 2)
        {
            DockAtStation(station);
            return true;
        }
        isEngineLeading = engineLeads;
        // The list is reversed so it runs lead-first, as SetCarRoutes expects.
        if (!engineLeads)
            cars.Reverse();
        SetCarRoutes(cars, leadRoute, engineLeads);
        state = State.IN_MOTION;
        engine.AddEvent(EntityEvent.Type.TrainStartMoving);
        return true;
    }

    /// <summary>
    /// The route for the first car of the list, leaving its piece by the end away from the car
    /// behind it, without running through the train's own pieces.
    /// </summary>
    static List<Track> FindLeadRoute(List<TrainEntity> cars, HashSet<Track> targets)
    {
        // The lead car's own piece is taken out of the set of avoided pieces so it can be the
        // start. The train's other pieces stay in the set, so the route never runs through the
        // train.
        Track leadTrack = cars[0].trainLocomotorData.currentTrackSubLoc.track;
        HashSet<Track> own = new HashSet<Track>();
        foreach (TrainEntity car in cars)
            own.Add(car.trainLocomotorData.currentTrackSubLoc.track);
        own.Remove(leadTrack);
        List<Track> best = null;
        foreach (FloorIntVector2 exitEnd in new[] { FloorIntVector2.NORTH, FloorIntVector2.SOUTH })
        {
            List<Track> route = new List<Track>();
            // platformLength is the car count, so the route runs on along the platform for one
            // piece per car.
            if (TrackPathfinder.FindRoute(route, leadTrack, exitEnd, targets, own, cars.Count) && (best == null || route.Count < best.Count))
                best = route;
        }
        return best;
    }

    /// <summary>
    /// Each car follows the pieces of the cars ahead of it and then the lead's route, stopping as
    /// many pieces short of its end as it is behind the lead.
    /// </summary>
    static void SetCarRoutes(List<TrainEntity> orderedCars, List<Track> leadRoute, bool isForward)
    {
        // Example: cars on P0 (lead), P1 and P2 with lead route P0, A, B, C give car 0 P0, A, B,
        // C; car 1 P1, P0, A, B; and car 2 P2, P1, P0, A. Each car ends one piece behind the car
        // ahead.
        for (int j = 0; j < orderedCars.Count; j++)
        {
            List<Track> route = new List<Track>();
            for (int k = j; k >= 0; k--)
            {
                Track track = orderedCars[k].trainLocomotorData.currentTrackSubLoc.track;
                // Cars that share a piece, such as hoppers clamped together at creation, add that
                // piece only once.
                if (route.Count == 0 || route[route.Count - 1] != track)
                    route.Add(track);
            }
            for (int k = 1; k < leadRoute.Count; k++)
                route.Add(leadRoute[k]);
            // Min keeps at least one piece. A car left with fewer than two pieces is stopped
            // instead of given a route.
            int drop = System.Math.Min(j, route.Count - 1);
            route.RemoveRange(route.Count - drop, drop);
            if (route.Count >= 2)
                orderedCars[j].trainLocomotorData.SetTrackSequence(route, isForward);
            else
                orderedCars[j].trainLocomotorData.Stop();
        }
    }

    /// <summary>
    /// Moves the cars, lead first, while the train runs; a docked train leaves when its work at the
    /// station is done.
    /// </summary>
    public override void CustomUpdate()
    {
        if (controlState != ControlState.ACTIVE)
            return;
        if (state == State.DOCKED)
        {
            int dockedTicks = Game.instance.gameTick - dockedTick;
            // A train leaves only when all of these hold: its round has more than one stop, it has
            // been docked at least MIN_DOCKED_TICKS, no item is being carried, and either no job
            // is left or its longest stay has passed.
            if (vehicleStops.Count > 1 && dockedTicks >= MIN_DOCKED_TICKS && !HasTransferInProgress() && (FindStationAction() == null || dockedTicks >= GetMaximumDockedTicks()))
                TryAdvanceToNextVehicleStop();
            return;
        }
        // The blocked piece is polled on every tick, so the train resumes even if nothing calls
        // OnTrackOpened.
        if (state == State.BLOCKED && blockedTrack != null && !blockedTrack.IsBlocked(this))
            OnTrackOpened();
        if (state != State.IN_MOTION)
            return;
        // Speed is read once from the engine and passed to every car so they move together.
        float speed = engine.trainLocomotorData.GetSpeed();
        List<TrainEntity> cars = GetCars();
        if (!isEngineLeading)
            cars.Reverse();
        // A car's update may change the state, for example through OnBlocked or DockAtStation. The
        // loop then stops moving the remaining cars for that tick.
        for (int i = 0; i < cars.Count && state == State.IN_MOTION; i++)
        {
            if (cars[i] is TrainEngine trainEngine)
                trainEngine.CustomUpdate(speed);
            else
                ((TrainHopper)cars[i]).CustomUpdate(speed);
        }
    }

    /// <summary>
    /// Waiting for a track piece that another train holds.
    /// </summary>
    public bool isBlocked => state == State.BLOCKED;

    /// <summary>
    /// A car found its next piece taken by another train: the train waits.
    /// </summary>
    public void OnBlocked(Track track)
    {
        // Only a moving train reacts, so several cars reporting the same block still block the
        // train once.
        if (state != State.IN_MOTION)
            return;
        blockedTrack = track;
        state = State.BLOCKED;
        foreach (TrainEntity car in GetCars())
            car.trainLocomotorData.Pause();
        engine.AddEvent(EntityEvent.Type.TrainStopMoving);
        track.QueueBlockedTrain(this);
    }

    public void OnTrackOpened()
    {
        // Has no effect unless the train is blocked.
        if (state != State.BLOCKED)
            return;
        blockedTrack = null;
        state = State.IN_MOTION;
        engine.AddEvent(EntityEvent.Type.TrainStartMoving);
    }

    /// <summary>
    /// Arrived (the engine reports it with null: the station it was heading for).
    /// </summary>
    public void DockAtStation(Building station)
    {
        // Null stands for the target station.
        station = station ?? targetStation;
        foreach (TrainEntity car in GetCars())
            car.trainLocomotorData.Stop();
        engine.AddEvent(EntityEvent.Type.TrainStopMoving);
        // When the station is gone or is no longer a train station, the train becomes IDLE with no
        // target instead of docking.
        if (station == null || station.isDestroyed || station.trainStationData == null)
        {
            state = State.IDLE;
            targetStation = null;
            return;
        }
        Dock(station);
    }

    void Dock(Building station)
    {
        dockedStation = station;
        targetStation = null;
        state = State.DOCKED;
        dockedTick = Game.instance.gameTick;
        // Needs trainStationData to be non-null. DockAtStation checks this first, while OnCreation
        // passes its station straight in.
        station.trainStationData.DockTrain(this);
        engine.AddEvent(EntityEvent.Type.TrainDock);
    }

    void Undock()
    {
        if (dockedStation == null)
            return;
        Building station = dockedStation;
        // The field is cleared before the station is told, so dockedStation is already null when
        // the station handles the undock.
        dockedStation = null;
        station.trainStationData?.UndockTrain(this);
        engine.AddEvent(EntityEvent.Type.TrainUndock);
    }

    int GetMaximumDockedTicks()
    {
        TrainInfo info = GetInfo();
        // A length of 0 or less, or no info, gives int.MaxValue, meaning no time limit.
        return info != null && info.defaultMaximumDockedLength > 0f ? UnityEngine.Mathf.CeilToInt(info.defaultMaximumDockedLength * TICKS_PER_SECOND) : int.MaxValue;
    }

    #endregion

    #region LOAD

    public int GetCapacity()
    {
        int capacity = 0;
        foreach (TrainHopper hopper in hoppers)
            capacity += hopper.storageData != null ? hopper.storageData.capacity : 0;
        return capacity;
    }

    /// <summary>
    /// How full the hoppers are, from 0 to 1.
    /// </summary>
    public float GetAmountFull()
    {
        int capacity = GetCapacity();
        // A train with no capacity reports 0 rather than dividing by zero. Otherwise, 30 stored
        // items out of 120 gives 0.25.
        if (capacity == 0)
            return 0f;
        int stored = 0;
        foreach (TrainHopper hopper in hoppers)
            stored += hopper.storageData != null ? hopper.storageData.storedItemCount : 0;
        return stored / (float)capacity;
    }

    public bool IsFullyLoaded()
    {
        // False when capacity is 0. Hoppers without storage are ignored.
        return GetCapacity() > 0 && !hoppers.Exists(hopper => hopper.storageData != null && hopper.storageData.HasRoom());
    }

    public bool TryAutoAddItem(Item item)
    {
        // The item goes to the first hopper in car order that takes it.
        foreach (TrainHopper hopper in hoppers)
        {
            if (hopper.storageData != null && hopper.storageData.AutoAddItem(item))
                return true;
        }
        return false;
    }

    /// <summary>
    /// An item is being carried into or out of a hopper.
    /// </summary>
    bool HasTransferInProgress()
    {
        List<Item> items = new List<Item>();
        foreach (TrainHopper hopper in hoppers)
        {
            if (hopper.storageData == null)
                continue;
            // Items still on their way into a hopper count as a transfer.
            if (hopper.storageData.GetDestinedItemCount() > 0)
                return true;
            hopper.storageData.GetAllStoredItems(items);
        }
        // Stored items from every hopper are gathered, and the answer is whether a unit is
        // assigned to any of them.
        return items.Exists(item => item.assignedUnit != null);
    }

    /// <summary>
    /// A job for the docked station's idle utility unit, or null.
    /// </summary>
    public TrainStationWorkerAction OnIdleStationUnit(Unit unit)
    {
        // The unit is not used; every idle unit is offered the same next job.
        return FindStationAction();
    }

    TrainStationWorkerAction FindStationAction()
    {
        if (dockedStation == null)
            return null;
        List<Item> items = new List<Item>();
        foreach (TrainHopper hopper in hoppers)
        {
            if (hopper.storageData == null)
                continue;
            items.Clear();
            // Unloading is offered before any loading. Only items with no unit assigned are
            // considered.
            hopper.storageData.GetUnassignedItems(items);
            foreach (Item item in items)
            {
                if (!IsUnloadedHere(item))
                    continue;
                TrainStationWorkerAction.Type actionType = GetUnloadType(item);
                // LOAD here means there is nowhere at the station to put the item, so the item is
                // skipped.
                if (actionType != TrainStationWorkerAction.Type.LOAD)
                    return new TrainStationWorkerAction { type = actionType, item = item, trainHopper = hopper };
            }
        }
        EntityStorageData waiting = dockedStation.transportOutgoingStorageData;
        if (waiting == null)
            return null;
        items.Clear();
        waiting.GetUnassignedItems(items);
        foreach (Item item in items)
        {
            TrackConnection trackConnection = item.nextTransportConnection as TrackConnection;
            // Only items whose next hop is this train leaving the docked station are loaded.
            if (trackConnection == null || trackConnection.train != this || trackConnection.startStation != dockedStation)
                continue;
            foreach (TrainHopper hopper in hoppers)
            {
                // The first block with room, in hopper order.
                StorageBlock block = hopper.storageData != null ? hopper.storageData.storageBlocks.Find(b => b.HasRoom()) : null;
                if (block != null)
                    return new TrainStationWorkerAction { type = TrainStationWorkerAction.Type.LOAD, item = item, trainHopper = hopper, storageBlock = block };
            }
            // Whether a block has room does not depend on the item. So if no hopper had room for
            // the first waiting item, none has room for later items either.
            break;
        }
        return null;
    }

    bool IsUnloadedHere(Item item)
    {
        TrackConnection trackConnection = item.nextTransportConnection as TrackConnection;
        // True when the item's final destination is this station, or when its current hop ends
        // here.
        return item.destinationBuilding == dockedStation || (trackConnection != null && trackConnection.endStation == dockedStation);
    }

    /// <summary>
    /// UNLOAD when the station has a place for the item, UNLOAD_BUFFER when only its buffer has;
    /// LOAD stands for "nowhere".
    /// </summary>
    TrainStationWorkerAction.Type GetUnloadType(Item item)
    {
        // The item's destination storage block belongs to this very station.
        bool isDeliveredHere = item.destinationStorageLocation != null && item.destinationStorageLocation.storageBlock != null && item.destinationStorageLocation.storageBlock.entityStorage.entity == dockedStation;
        // The item's hop after this one is another track hop, so it can wait in the station's
        // outgoing storage.
        bool isOnByTrack = item.nextAfterTransportConnection != null && item.nextAfterTransportConnection.type == TransportConnection.Type.TRACK;
        // The checks run in order: the item's own destination, outgoing storage for an onward
        // track hop, incoming storage, and temporary storage only when the station has no incoming
        // storage.
        if (isDeliveredHere
            || (isOnByTrack && dockedStation.transportOutgoingStorageData != null && dockedStation.transportOutgoingStorageData.HasRoom())
            || (dockedStation.transportIncomingStorageData != null && dockedStation.transportIncomingStorageData.HasRoom())
            || (dockedStation.transportIncomingStorageData == null && dockedStation.temporaryStorageData != null && dockedStation.temporaryStorageData.HasRoom()))
            return TrainStationWorkerAction.Type.UNLOAD;
        // Only when nothing above had room.
        if (dockedStation.transportBufferStorageData != null && dockedStation.transportBufferStorageData.HasRoom())
            return TrainStationWorkerAction.Type.UNLOAD_BUFFER;
        return TrainStationWorkerAction.Type.LOAD;
    }

    #endregion

    public override string ToString()
    {
        return ReusableData.FormatString("[Train({0}) {1} {2}]", uid, typeId, state);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // References are written as uids, with -1 for none. Track connections are not written;
        // OnPostDeserialise rebuilds them.
        int[] hopperUIds = hoppers.ConvertAll(hopper => hopper.uid).ToArray();
        // The field order here must match Deserialise exactly, and the base data comes last in
        // both.
        offset = DataEncoder.Encode((int)state, buffer, offset);
        offset = DataEncoder.Encode((int)controlState, buffer, offset);
        offset = DataEncoder.Encode(engine != null ? engine.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(hopperUIds, buffer, offset);
        offset = DataEncoder.EncodeList(vehicleStops, buffer, offset);
        offset = DataEncoder.Encode(currentVehicleStopIndex, buffer, offset);
        offset = DataEncoder.Encode(nextVehicleStopUId, buffer, offset);
        offset = DataEncoder.Encode(dockedStation != null ? dockedStation.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(targetStation != null ? targetStation.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(blockedTrack != null ? blockedTrack.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(dockedTick, buffer, offset);
        offset = DataEncoder.Encode(isEngineLeading, buffer, offset);
        offset = DataEncoder.Encode(isModifyingVehicleStops, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // Properties cannot be passed as out arguments, so state, controlState and
        // isModifyingVehicleStops are decoded through locals.
        int stateInt, controlStateInt;
        bool isModifying;
        offset = DataEncoder.Decode(out stateInt, buffer, offset);
        offset = DataEncoder.Decode(out controlStateInt, buffer, offset);
        state = (State)stateInt;
        controlState = (ControlState)controlStateInt;
        // References stay as uids in the pp fields until OnPostDeserialise resolves them.
        offset = DataEncoder.Decode(out ppEngineUId, buffer, offset);
        offset = DataEncoder.Decode(out ppHopperUIds, buffer, offset);
        offset = DataEncoder.DecodeList(out vehicleStops, buffer, offset);
        offset = DataEncoder.Decode(out currentVehicleStopIndex, buffer, offset);
        offset = DataEncoder.Decode(out nextVehicleStopUId, buffer, offset);
        offset = DataEncoder.Decode(out ppDockedStationUId, buffer, offset);
        offset = DataEncoder.Decode(out ppTargetStationUId, buffer, offset);
        offset = DataEncoder.Decode(out ppBlockedTrackUId, buffer, offset);
        offset = DataEncoder.Decode(out dockedTick, buffer, offset);
        offset = DataEncoder.Decode(out isEngineLeading, buffer, offset);
        offset = DataEncoder.Decode(out isModifying, buffer, offset);
        isModifyingVehicleStops = isModifying;
        return base.Deserialise(buffer, offset);
    }
}
