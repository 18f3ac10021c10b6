/*
 * A boat that carries items on a round of ports (its vehicle stops). Docked at a port it offers
 * the port's utility units jobs: unloading the items whose hop ends there and loading those
 * waiting for its next hop; when nothing is left (or it has waited its longest) it sails for the
 * next port, unless it is steered by hand or paused. The round's hops are SeaConnections in the
 * ports' transport connections, so items route over them. A transport boat can also be made the
 * colony ship of a port's expedition to found a new harbour.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A docked boat leaves its port only through CustomUpdate and TryAdvanceToNextVehicleStop, and a
/// boat at sea docks only through ReachDestination; the SeaConnections it publishes are never saved
/// but rebuilt from vehicleStops.
/// </summary>
public class TransportBoat : Boat
{
    /// <summary>
    /// DISABLED halts a boat in motion and keeps CustomUpdate from sending a docked boat on;
    /// switching back to ACTIVE lets an undocked automatic boat resume its round.
    /// </summary>
    public enum ControlState
    {
        ACTIVE = 0,
        DISABLED = 1,
    }

    public const int TICKS_PER_SECOND = 60;
    /// <summary>
    /// A docked boat stays at least one second (60 ticks) before CustomUpdate can send it on, even
    /// when there is nothing to transfer.
    /// </summary>
    public const int MIN_DOCKED_TICKS = TICKS_PER_SECOND;

    public ControlState controlState { get; private set; }
    public List<VehicleStop> vehicleStops = new List<VehicleStop>();
    public List<SeaConnection> seaConnections = new List<SeaConnection>();
    /// <summary>
    /// Set by StartModifyingVehicleStops, cleared by CancelModifyingVehicleStops or
    /// SetVehicleStops; it is saved with the boat.
    /// </summary>
    public bool isModifyingVehicleStops { get; private set; }
    /// <summary>
    /// TryHeadTo undocks before it sets a new target, and ReachDestination clears the target before
    /// it sets the docked port, so after either call at most one of the two is set.
    /// </summary>
    public Building dockedPort { get; private set; }
    public Building targetPort { get; private set; }
    /// <summary>
    /// The port whose expedition this boat sails as the colony ship for, or null.
    /// </summary>
    public Building colonyShipBasePort { get; private set; }

    /// <summary>
    /// Raised with true when the boat becomes a colony ship and with false when it stops being one;
    /// CancelNewHarbour raises nothing if there was no base port.
    /// </summary>
    public event Action<bool> onChangeColonyShipState;

    /// <summary>
    /// Index into vehicleStops of the stop being sailed for or lain at; -1 means none, and
    /// currentVehicleStop returns null for any index outside the list.
    /// </summary>
    int currentVehicleStopIndex = -1;
    /// <summary>
    /// Passed by ref to VehicleStop.SetRound so that new stops get fresh uids; it is saved, so uids
    /// stay distinct after a load.
    /// </summary>
    int nextVehicleStopUId;
    /// <summary>
    /// Game tick of the last docking; CustomUpdate measures the time spent docked from it.
    /// </summary>
    int dockedTick;
    /// <summary>
    /// Uids read by Deserialise (-1 for none), turned into references in OnPostDeserialise.
    /// </summary>
    int ppDockedPortUId = -1;
    int ppTargetPortUId = -1;
    int ppColonyShipBasePortUId = -1;

    public VehicleStop currentVehicleStop
    {
        get { return currentVehicleStopIndex >= 0 && currentVehicleStopIndex < vehicleStops.Count ? vehicleStops[currentVehicleStopIndex] : null; }
    }

    public bool isColonyShip
    {
        get { return colonyShipBasePort != null; }
    }

    /// <summary>
    /// Ports and stops are resolved before RebuildSeaConnections, which reads each stop's building
    /// to recreate the hops that were not saved.
    /// </summary>
    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        dockedPort = Game.instance.GetEntityByUId<Building>(ppDockedPortUId);
        targetPort = Game.instance.GetEntityByUId<Building>(ppTargetPortUId);
        colonyShipBasePort = Game.instance.GetEntityByUId<Building>(ppColonyShipBasePortUId);
        foreach (VehicleStop vehicleStop in vehicleStops)
            vehicleStop.OnPostDeserialise();
        RebuildSeaConnections();
    }

    protected override void OnDestroy()
    {
        // Hops are taken out of the ports' connection lists first, so no item is routed over this
        // boat once it is gone; then the berth reservation and the dock are released.
        RemoveSeaConnections();
        if (targetPort != null && targetPort.pierData != null)
            targetPort.pierData.UnexpectBoat(this);
        if (dockedPort != null && dockedPort.pierData != null)
            dockedPort.pierData.UndockBoat(this);
        base.OnDestroy();
    }

    #region CONTROL

    /// <summary>
    /// Returns false when the state is unchanged. Disabling stops only a boat in motion; a docked
    /// boat stays docked.
    /// </summary>
    public bool SetControlState(ControlState newControlState)
    {
        if (controlState == newControlState)
            return false;
        controlState = newControlState;
        if (controlState == ControlState.DISABLED && state == State.IN_MOTION)
        {
            boatLocomotorData.Stop();
            CancelTargetPort();
            SetState(State.IDLE);
        }
        else if (controlState == ControlState.ACTIVE && dockedPort == null && navigationType == NavigationType.AUTOMATIC)
        {
            TryAdvanceToNextVehicleStop(null);
        }
        return true;
    }

    public void StartModifyingVehicleStops()
    {
        isModifyingVehicleStops = true;
    }

    public void CancelModifyingVehicleStops()
    {
        isModifyingVehicleStops = false;
    }

    /// <summary>
    /// The boat becomes the colony ship of the base port's expedition; its round is dropped.
    /// </summary>
    public void AssignNewHarbourToColonyShip(Building basePort)
    {
        // Clearing the round also rebuilds the sea connections, so the boat offers no hops while
        // it is a colony ship.
        ClearAllVehicleStops();
        colonyShipBasePort = basePort;
        onChangeColonyShipState?.Invoke(true);
    }

    public void CancelNewHarbour()
    {
        if (colonyShipBasePort == null)
            return;
        colonyShipBasePort = null;
        onChangeColonyShipState?.Invoke(false);
    }

    /// <summary>
    /// Leaves the expedition: the boat is no colony ship any more and sails its round again.
    /// </summary>
    public void CancelExpedition()
    {
        CancelNewHarbour();
        SetNavigationType(NavigationType.AUTOMATIC);
    }

    #endregion

    #region VEHICLE STOPS

    /// <summary>
    /// Makes the ports the round, in order, and ends modifying. A port kept from the old round keeps
    /// its stop (uid and rules); an idle boat sailing automatically sets off.
    /// </summary>
    public void SetVehicleStops(List<Building> ports)
    {
        // Keeps the boat's place in the new round: the same stop object if SetRound kept it, else
        // the stop for the target or docked port, else -1, from which the next advance starts at
        // index 0.
        VehicleStop current = currentVehicleStop;
        VehicleStop.SetRound(vehicleStops, ports, ref nextVehicleStopUId);
        currentVehicleStopIndex = vehicleStops.IndexOf(current);
        if (currentVehicleStopIndex < 0)
            currentVehicleStopIndex = vehicleStops.FindIndex(stop => stop.building == (targetPort ?? dockedPort));
        isModifyingVehicleStops = false;
        RebuildSeaConnections();
        // Only an idle, undocked, active, automatically navigated boat that is no colony ship sets
        // off at once.
        if (state == State.IDLE && dockedPort == null && controlState == ControlState.ACTIVE && navigationType == NavigationType.AUTOMATIC && !isColonyShip)
            TryAdvanceToNextVehicleStop(null);
    }

    /// <summary>
    /// Returns null when no stop has that uid.
    /// </summary>
    public VehicleStop FindVehicleStopByUId(int vehicleStopUId)
    {
        return vehicleStops.Find(vehicleStop => vehicleStop.uid == vehicleStopUId);
    }

    public bool HasRuleFor(ItemID itemTypeId)
    {
        return vehicleStops.Exists(vehicleStop => vehicleStop.HasRuleFor(itemTypeId));
    }

    public void ClearAllVehicleStops()
    {
        vehicleStops.Clear();
        currentVehicleStopIndex = -1;
        RebuildSeaConnections();
    }

    /// <summary>
    /// Ports are null-checked because a stop's building can be missing.
    /// </summary>
    void RemoveSeaConnections()
    {
        foreach (SeaConnection seaConnection in seaConnections)
        {
            seaConnection.startPort?.outgoingTransportConnections.Remove(seaConnection);
            seaConnection.endPort?.incomingTransportConnections.Remove(seaConnection);
        }
        seaConnections.Clear();
    }

    /// <summary>
    /// Hop i runs from stop i to stop i+1 and the last wraps to the first: stops A, B, C give A→B,
    /// B→C, C→A; A, B give A→B and B→A; a single stop gives none. Hops with a missing or destroyed
    /// port, or between two stops at the same port, are skipped. The owner then rechecks item
    /// exports because the routes changed.
    /// </summary>
    void RebuildSeaConnections()
    {
        RemoveSeaConnections();
        int count = vehicleStops.Count;
        for (int i = 0; count > 1 && i < count; i++)
        {
            VehicleStop from = vehicleStops[i];
            Building to = vehicleStops[(i + 1) % count].building;
            if (from.building == null || to == null || from.building == to || from.building.isDestroyed || to.isDestroyed)
                continue;
            SeaConnection seaConnection = new SeaConnection();
            seaConnection.OnCreation(this, from, to);
            seaConnections.Add(seaConnection);
            from.building.outgoingTransportConnections.Add(seaConnection);
            to.incomingTransportConnections.Add(seaConnection);
        }
        if (ownerData != null && ownerData.owner != null)
            ownerData.owner.RecheckAllItemExports();
    }

    #endregion

    #region SAILING

    /// <summary>
    /// Sails for the given port, or for the next stop of the round when it is null. False when
    /// there is nowhere to go or no berth or sea route.
    /// </summary>
    public bool TryAdvanceToNextVehicleStop(Building port)
    {
        // A boat still under construction cannot sail.
        if (state == State.UNDER_CONSTRUCTION)
            return false;
        if (port != null)
        {
            // A port that is not on the round is still sailed to, but then the stop index stays as
            // it was.
            int index = vehicleStops.FindIndex(vehicleStop => vehicleStop.building == port);
            if (!TryHeadTo(port))
                return false;
            if (index >= 0)
                currentVehicleStopIndex = index;
            return true;
        }
        int count = vehicleStops.Count;
        for (int step = 1; step <= count; step++)
        {
            // Tries each stop once, starting after the current one and wrapping; adding count
            // keeps the index non-negative. With 3 stops and index 2 the order is 0, 1, 2; with
            // index -1 it is also 0, 1, 2. An empty round returns false.
            int index = (currentVehicleStopIndex + step + count) % count;
            Building stopPort = vehicleStops[index].building;
            // The docked port is skipped when the round has other stops.
            if (stopPort == null || stopPort.isDestroyed || stopPort.pierData == null || (stopPort == dockedPort && count > 1))
                continue;
            if (TryHeadTo(stopPort))
            {
                currentVehicleStopIndex = index;
                return true;
            }
        }
        return false;
    }

    bool TryHeadTo(Building port)
    {
        if (port == dockedPort)
            return false;
        // The old reservation is dropped before a new one is made, and the new berth is reserved
        // before undocking, so a full port leaves the boat where it is.
        CancelTargetPort();
        if (!port.pierData.ExpectBoat(this))
            return false;
        UndockFromPort();
        targetPort = port;
        // Already on the docking layer, the boat docks at once without navigating.
        if (boatLocomotorData.currentLayer == targetMainDockingLayer)
        {
            ReachDestination();
            return true;
        }
        if (TryNavigateTo(targetMainDockingLayer))
            return true;
        // If no sea route is found the reservation is released; by then the boat has already
        // undocked.
        CancelTargetPort();
        return false;
    }

    void CancelTargetPort()
    {
        if (targetPort != null && targetPort.pierData != null)
            targetPort.pierData.UnexpectBoat(this);
        targetPort = null;
    }

    public override void ReachDestination()
    {
        base.ReachDestination();
        // If the target port vanished on the way, the boat stops without docking.
        if (targetPort == null || targetPort.isDestroyed || targetPort.pierData == null)
        {
            targetPort = null;
            return;
        }
        Building port = targetPort;
        targetPort = null;
        port.pierData.DockBoat(this);
        dockedPort = port;
        dockedTick = Game.instance.gameTick;
        Dock(port);
        // Records the docking tick for this port in the base class's per-port dictionary.
        entityLastDockTickDict[port] = dockedTick;
        AddEvent(EntityEvent.Type.BoatDockAtPort);
        port.ForceUtilityIdleCheck();
    }

    void UndockFromPort()
    {
        if (dockedPort == null)
            return;
        Building port = dockedPort;
        // The docked port is cleared before the pier is told.
        dockedPort = null;
        port.pierData?.UndockBoat(this);
        Undock();
    }

    public override void CustomUpdate()
    {
        base.CustomUpdate();
        // Automatic departure needs a docked, active, automatically navigated boat whose round has
        // at least two stops.
        if (dockedPort == null || controlState != ControlState.ACTIVE || navigationType != NavigationType.AUTOMATIC || vehicleStops.Count < 2)
            return;
        int dockedTicks = Game.instance.gameTick - dockedTick;
        // Leaves after the minimum stay, with no transfer under way, once there is no more work or
        // the maximum stay is over; e.g. with a 30 s maximum it leaves at 1800 ticks even if items
        // still wait, but not mid-transfer.
        if (dockedTicks >= MIN_DOCKED_TICKS && !HasTransferInProgress() && (FindPortAction() == null || dockedTicks >= GetMaximumDockedTicks()))
            TryAdvanceToNextVehicleStop(null);
    }

    int GetMaximumDockedTicks()
    {
        AA.BoatInfo info = GetInfo();
        // Seconds times 60; e.g. 30 gives 1800 ticks. A missing info or a length of 0 or less
        // means no limit.
        return info != null && info.defaultMaximumDockedLength > 0 ? info.defaultMaximumDockedLength * TICKS_PER_SECOND : int.MaxValue;
    }

    #endregion

    #region LOAD

    /// <summary>
    /// True while items are still on their way into the boat's storage or any stored item is
    /// assigned to a unit.
    /// </summary>
    bool HasTransferInProgress()
    {
        if (storageData == null)
            return false;
        if (storageData.GetDestinedItemCount() > 0)
            return true;
        List<Item> items = new List<Item>();
        storageData.GetAllStoredItems(items);
        return items.Exists(item => item.assignedUnit != null);
    }

    /// <summary>
    /// Only units of the port the boat lies at get work from it.
    /// </summary>
    public override PortWorkerAction OnIdlePortUnit(Building port, Unit unit)
    {
        return port == dockedPort ? FindPortAction() : null;
    }

    /// <summary>
    /// Gives one job per call, unloading before loading. An item is unloaded if this port is its
    /// destination or its next sea hop ends here; an item is loaded only if there is a storage
    /// block with room and its next hop is one of this boat's hops starting here. Null means
    /// nothing is left, which CustomUpdate reads as free to leave.
    /// </summary>
    PortWorkerAction FindPortAction()
    {
        if (dockedPort == null || storageData == null)
            return null;
        List<Item> items = new List<Item>();
        storageData.GetUnassignedItems(items);
        foreach (Item item in items)
        {
            SeaConnection seaConnection = item.nextTransportConnection as SeaConnection;
            if (item.destinationBuilding == dockedPort || (seaConnection != null && seaConnection.endPort == dockedPort))
                return new PortWorkerAction { type = PortWorkerAction.Type.UNLOAD, item = item, boat = this };
        }
        if (dockedPort.transportOutgoingStorageData == null)
            return null;
        StorageBlock block = storageData.storageBlocks.Find(b => b.HasRoom());
        if (block == null)
            return null;
        items.Clear();
        dockedPort.transportOutgoingStorageData.GetUnassignedItems(items);
        foreach (Item item in items)
        {
            SeaConnection seaConnection = item.nextTransportConnection as SeaConnection;
            if (seaConnection != null && seaConnection.boat == this && seaConnection.startPort == dockedPort)
                return new PortWorkerAction { type = PortWorkerAction.Type.LOAD, item = item, boat = this, storageBlock = block };
        }
        return null;
    }

    #endregion

    public override int Serialise(byte[] buffer, int offset)
    {
        // The field order must match Deserialise exactly, with the base fields after this class's;
        // ports are written as uids, -1 for none.
        offset = DataEncoder.Encode((int)controlState, buffer, offset);
        offset = DataEncoder.EncodeList(vehicleStops, buffer, offset);
        offset = DataEncoder.Encode(currentVehicleStopIndex, buffer, offset);
        offset = DataEncoder.Encode(nextVehicleStopUId, buffer, offset);
        offset = DataEncoder.Encode(isModifyingVehicleStops, buffer, offset);
        offset = DataEncoder.Encode(dockedPort != null ? dockedPort.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(targetPort != null ? targetPort.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(colonyShipBasePort != null ? colonyShipBasePort.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(dockedTick, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int controlStateInt;
        bool isModifying;
        offset = DataEncoder.Decode(out controlStateInt, buffer, offset);
        controlState = (ControlState)controlStateInt;
        offset = DataEncoder.DecodeList(out vehicleStops, buffer, offset);
        offset = DataEncoder.Decode(out currentVehicleStopIndex, buffer, offset);
        offset = DataEncoder.Decode(out nextVehicleStopUId, buffer, offset);
        offset = DataEncoder.Decode(out isModifying, buffer, offset);
        isModifyingVehicleStops = isModifying;
        // Ports are kept as uids here and resolved in OnPostDeserialise, as they may not be loaded
        // yet.
        offset = DataEncoder.Decode(out ppDockedPortUId, buffer, offset);
        offset = DataEncoder.Decode(out ppTargetPortUId, buffer, offset);
        offset = DataEncoder.Decode(out ppColonyShipBasePortUId, buffer, offset);
        offset = DataEncoder.Decode(out dockedTick, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
