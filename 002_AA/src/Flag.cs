/*
 * A flag on the road network: roads (land routes) meet at flags, items wait in the flag's small
 * storage for the carrier of their next road, and a building's entrance flag links it to the
 * network. A flag keeps one outgoing and one incoming transport connection per road, and its own
 * transport rules (which item types it bans or only lets through). Outgoing connections are saved
 * with the flag (incoming ones are the outgoing ones of the other flags); the building is saved as
 * a uid, and roads re-add themselves after loading.
 */
using System;
using System.Collections.Generic;

public class Flag : Entity
{
    public enum TypeID
    {
        FLAG = 0,
    }

    public enum State
    {
        ACTIVE = 0,
        TEMPORARY = 1,
    }

    public TypeID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (TypeID)value; } }

    public State state;
    public Building building { get; private set; }
    public FloorTileLayer layer { get { return occupierData != null ? occupierData.mainBaseLayer : tempOccupierData?.mainBaseLayer; } }
    public List<LandRoute> roads = new List<LandRoute>();
    public List<TransportConnection> outgoingTransportConnections = new List<TransportConnection>();
    public List<TransportConnection> incomingTransportConnections = new List<TransportConnection>();
    public EntityTemporaryOccupierData tempOccupierData;
    public FlagLifetimeStatsData lifetimeStatsData;

    public HashSet<ItemID> bannedFullItemTypeIds = new HashSet<ItemID>();
    public HashSet<ItemID> bannedExceptStorageItemTypeIds = new HashSet<ItemID>();
    public HashSet<ItemID> allowedFullItemTypeIds = new HashSet<ItemID>();
    public HashSet<ItemID> allowedOnlyStorageItemTypeIds = new HashSet<ItemID>();

    public event Action<Flag> onTransportRulesUpdated;

    int ppBuildingUId = -1;

    #region CREATION

    public void OnCreation(Player owner, FloorTileLayer layer)
    {
        SetOwner(owner);
        SetOccupier(FloorTileLayer.OccupierType.HARD, layer, layer.coord, FloorIntVector2.DEFAULT_ROTATION, null, null);
        CreateStorage();
        CreateDataComponent(new FlagLifetimeStatsData());
        state = State.ACTIVE;
        base.OnCreation();
    }

    /// <summary>
    /// A preview flag for a prepared road command.
    /// </summary>
    public void OnTempCreation(int presetUId)
    {
        uid = presetUId;
        state = State.TEMPORARY;
        CreateDataComponent(new EntityTemporaryOccupierData());
        SetOwner(Player.me);
    }

    protected override void AssignDataComponent(EntityDataComponent dataComp)
    {
        base.AssignDataComponent(dataComp);
        if (dataComp.typeId == EntityDataComponent.TypeID.Temp_Occupier)
            tempOccupierData = (EntityTemporaryOccupierData)dataComp;
        else if (dataComp.typeId == EntityDataComponent.TypeID.Flag_Lifetime_Stats)
            lifetimeStatsData = (FlagLifetimeStatsData)dataComp;
    }

    public override void OnPostDeserialise()
    {
        building = ppBuildingUId > -1 ? Game.instance.GetEntityByUId<Building>(ppBuildingUId) : null;
        // Only outgoing connections are saved; each one is also the incoming one of its end flag.
        foreach (TransportConnection connection in outgoingTransportConnections)
        {
            connection.OnPostDeserialise(false);
            connection.GetEndFlag()?.AddTransportConnection(connection, false);
        }
        base.OnPostDeserialise();
    }

    protected override void OnDestroy()
    {
        if (building != null)
            building.RemoveFlag(this);
        base.OnDestroy();
    }

    public void SetBuilding(Building building)
    {
        this.building = building;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("[Flag({0}) {1}]", uid, layer != null ? layer.coord.ToString() : "-");
    }

    #endregion

    #region ROADS

    /// <summary>
    /// Joins a road to the flag. New roads bring their two connections (out of and into this flag);
    /// a road re-added after loading passes null and keeps the connections saved with the flag.
    /// </summary>
    public void AddRoad(LandRoute road, RoadConnection outgoingConnection, RoadConnection incomingConnection)
    {
        if (!roads.Contains(road))
            roads.Add(road);
        if (outgoingConnection != null && !outgoingTransportConnections.Contains(outgoingConnection))
            outgoingTransportConnections.Add(outgoingConnection);
        if (incomingConnection != null && !incomingTransportConnections.Contains(incomingConnection))
            incomingTransportConnections.Add(incomingConnection);
    }

    public void RemoveRoad(LandRoute road)
    {
        roads.Remove(road);
        outgoingTransportConnections.RemoveAll(c => c is RoadConnection rc && rc.road == road);
        incomingTransportConnections.RemoveAll(c => c is RoadConnection rc && rc.road == road);
    }

    public void AddTransportConnection(TransportConnection connection, bool isOutgoing)
    {
        List<TransportConnection> list = isOutgoing ? outgoingTransportConnections : incomingTransportConnections;
        if (!list.Contains(connection))
            list.Add(connection);
    }

    public void RemoveTransportConnection(TransportConnection connection)
    {
        outgoingTransportConnections.Remove(connection);
        incomingTransportConnections.Remove(connection);
    }

    /// <summary>
    /// The outgoing connection that leads to the other flag, or null.
    /// </summary>
    public TransportConnection GetTransportConnection(Flag otherFlag)
    {
        foreach (TransportConnection connection in outgoingTransportConnections)
        {
            if (connection.GetEndFlag() == otherFlag)
                return connection;
        }
        return null;
    }

    /// <summary>
    /// Tells the carrier of the item's next road that an item waits here.
    /// </summary>
    public void AlertCarrierToJob(Item item)
    {
        if (item.nextTransportConnection is RoadConnection roadConnection && roadConnection.road != null && roadConnection.road.unit != null)
            roadConnection.road.unit.ForceCarrierRecheck();
    }

    #endregion

    #region TRANSPORT RULES

    public void SetTransportRules(HashSet<ItemID> bannedFull, HashSet<ItemID> bannedExceptStorage, HashSet<ItemID> allowedFull, HashSet<ItemID> allowedOnlyStorage)
    {
        bannedFullItemTypeIds = new HashSet<ItemID>(bannedFull ?? new HashSet<ItemID>());
        bannedExceptStorageItemTypeIds = new HashSet<ItemID>(bannedExceptStorage ?? new HashSet<ItemID>());
        allowedFullItemTypeIds = new HashSet<ItemID>(allowedFull ?? new HashSet<ItemID>());
        allowedOnlyStorageItemTypeIds = new HashSet<ItemID>(allowedOnlyStorage ?? new HashSet<ItemID>());
        OnTransportRulesChanged();
    }

    /// <summary>
    /// Adds one rule; a new rule for the item replaces any other rule the flag had for it. The
    /// change is announced (and item routes rechecked) when shouldNotify is set.
    /// </summary>
    public void AddTransportRule(ItemID itemTypeId, TransportRuleType ruleType, bool shouldNotify)
    {
        bannedFullItemTypeIds.Remove(itemTypeId);
        bannedExceptStorageItemTypeIds.Remove(itemTypeId);
        allowedFullItemTypeIds.Remove(itemTypeId);
        allowedOnlyStorageItemTypeIds.Remove(itemTypeId);
        switch (ruleType)
        {
            case TransportRuleType.BLACKLIST_FULL: bannedFullItemTypeIds.Add(itemTypeId); break;
            case TransportRuleType.BLACKLIST_EXCEPTSTORAGE: bannedExceptStorageItemTypeIds.Add(itemTypeId); break;
            case TransportRuleType.WHITELIST_FULL: allowedFullItemTypeIds.Add(itemTypeId); break;
            default: allowedOnlyStorageItemTypeIds.Add(itemTypeId); break;
        }
        if (shouldNotify)
            OnTransportRulesChanged();
    }

    public void RemoveTransportRule(ItemID itemTypeId, TransportRuleType ruleType)
    {
        bool removed;
        switch (ruleType)
        {
            case TransportRuleType.BLACKLIST_FULL: removed = bannedFullItemTypeIds.Remove(itemTypeId); break;
            case TransportRuleType.BLACKLIST_EXCEPTSTORAGE: removed = bannedExceptStorageItemTypeIds.Remove(itemTypeId); break;
            case TransportRuleType.WHITELIST_FULL: removed = allowedFullItemTypeIds.Remove(itemTypeId); break;
            default: removed = allowedOnlyStorageItemTypeIds.Remove(itemTypeId); break;
        }
        if (removed)
            OnTransportRulesChanged();
    }

    void OnTransportRulesChanged()
    {
        AddEvent(EntityEvent.Type.FlagHasRule, HasAnyRule() ? 1 : 0);
        onTransportRulesUpdated?.Invoke(this);
        if (ownerData != null && ownerData.owner != null)
            ownerData.owner.RecheckAllItemExports();
    }

    public bool HasAnyRule()
    {
        return bannedFullItemTypeIds.Count > 0 || bannedExceptStorageItemTypeIds.Count > 0 || allowedFullItemTypeIds.Count > 0 || allowedOnlyStorageItemTypeIds.Count > 0;
    }

    public bool HasRuleFor(ItemID itemTypeId)
    {
        return bannedFullItemTypeIds.Contains(itemTypeId) || bannedExceptStorageItemTypeIds.Contains(itemTypeId) || allowedFullItemTypeIds.Contains(itemTypeId) || allowedOnlyStorageItemTypeIds.Contains(itemTypeId);
    }

    /// <summary>
    /// False when the item type may not pass here at all: fully banned, or a whitelist exists that
    /// does not name it.
    /// </summary>
    public bool DoesAcceptItemAtAll(ItemID itemTypeId)
    {
        if (bannedFullItemTypeIds.Contains(itemTypeId))
            return false;
        if (allowedFullItemTypeIds.Count > 0 || allowedOnlyStorageItemTypeIds.Count > 0)
            return allowedFullItemTypeIds.Contains(itemTypeId) || allowedOnlyStorageItemTypeIds.Contains(itemTypeId);
        return true;
    }

    /// <summary>
    /// True when the item type may pass only on its way to a storage building.
    /// </summary>
    public bool IsBannedExceptForStorage(ItemID itemTypeId)
    {
        return bannedExceptStorageItemTypeIds.Contains(itemTypeId) || allowedOnlyStorageItemTypeIds.Contains(itemTypeId);
    }

    #endregion

    #region SERIALISE

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode((int)state, buffer, offset);
        offset = DataEncoder.Encode(building != null ? building.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(bannedFullItemTypeIds, buffer, offset);
        offset = DataEncoder.Encode(bannedExceptStorageItemTypeIds, buffer, offset);
        offset = DataEncoder.Encode(allowedFullItemTypeIds, buffer, offset);
        offset = DataEncoder.Encode(allowedOnlyStorageItemTypeIds, buffer, offset);
        offset = TransportConnection.EncodeList(outgoingTransportConnections, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int stateInt;
        offset = DataEncoder.Decode(out stateInt, buffer, offset);
        state = (State)stateInt;
        offset = DataEncoder.Decode(out ppBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out bannedFullItemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out bannedExceptStorageItemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out allowedFullItemTypeIds, buffer, offset);
        offset = DataEncoder.Decode(out allowedOnlyStorageItemTypeIds, buffer, offset);
        offset = TransportConnection.DecodeList(out outgoingTransportConnections, buffer, offset);
        return base.Deserialise(buffer, offset);
    }

    #endregion
}
