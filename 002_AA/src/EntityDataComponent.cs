/*
 * Base type for per-entity data parts: each part carries a TypeID that identifies it, a link to
 * its owning entity, and lifecycle hooks the entity calls (creation, post-creation, cache setup,
 * post-load, destroy, lose). Subclasses write their own fields first and then call base.Serialise,
 * so the type id ends up last in each part's record, and Deserialise must mirror that. GetInfo
 * finds the matching static info on the entity's EntityInfo by type id and caches it.
 */
using System;
using UnityEngine;

public class EntityDataComponent : IExtSerialisable, ISerialisable
{
    /// <summary>
    /// Set by OnCreation; null until then, which ToString reports as "null".
    /// </summary>
    public Entity entity;
    public TypeID typeId;

    /// <summary>
    /// Narrow form of typeId; the enum is int-based, so only values up to 255 survive the cast
    /// intact, and all listed values are below that.
    /// </summary>
    public byte byteTypeId
    {
        get
        {
            return (byte)typeId;
        }
        set
        {
            typeId = (TypeID)value;
        }
    }

    /// <summary>
    /// Cache for GetInfo; filled on the first lookup that finds a match.
    /// </summary>
    EntityDataComponentInfo _info;
    public T GetInfo<T>() where T : EntityDataComponentInfo
    {
        // Picks the first component info whose typeId matches; if none matches, the cache stays
        // null and the search runs again on the next call. The cast throws if the info found is
        // not of type T.
        if (_info == null)
            _info = entity.GetInfo<EntityInfo>().componentInfos.Find((_comp) => { return _comp.typeId == typeId; });
        return (T)_info;
    }

    /// <summary>
    /// These numbers are written to saves and used to match infos, so existing values must not
    /// change; gaps between them are never used.
    /// </summary>
    public enum TypeID : int
    {
        LOG = 0,
        Owner = 1,
        Custom_Meta = 2,
        Storage = 3,
        Occupier = 4,
        Timestamp = 5,
        Locomotor = 6,
        Energy_Consumption = 7,
        Direct_Locomotor = 8,
        Lifetime_Stats = 9,
        Temp_Occupier = 10,
        Building_Boatyard_Docks = 15,
        Building_Storage_Transport_Buffer = 16,
        Building_Storage_Harbour_Expedition = 17,
        Building_Storage_Transport_Outgoing = 18,
        Building_Storage_Transport_Incoming = 19,
        Building_Structures = 20,
        Building_Production = 21,
        Building_Active_Needs = 22,
        Building_Lifetime_Stats = 23,
        Building_Storage = 24,
        Building_Storage_Incoming = 25,
        Building_Storage_Outgoing = 26,
        Building_Acreage = 27,
        Building_Tech_Research = 28,
        Building_Construction = 29,
        Building_Fuel_Consumption = 30,
        Building_Military = 31,
        Building_Port_Expedition = 32,
        Building_Pier = 33,
        Building_Storage_Special = 34,
        Building_Trade_Terminal = 35,
        Building_Priority_Layers = 36,
        Building_Storage_Production = 37,
        Building_Storage_Construction = 38,
        Building_Storage_Temporary = 39,
        Building_Storage_Production_Incoming = 40,
        Building_Proximity_Boost = 41,
        Building_Storage_Construction_Incoming = 42,
        Building_Priority_Entities = 43,
        Building_Resource_Collector_Production_Abilities = 44,
        Building_Storage_Trade_Ship_Sale = 45,
        Building_Storage_Trade_Ship_Purchase = 46,
        Building_Bot_Creation = 47,
        Building_Bot_Creation_Special = 48,
        Building_Proximity_Boost_Target = 49,
        Train_Locomotor = 50,
        Boat_Locomotor = 51,
        Building_Deconstruction = 52,
        Building_Port = 53,
        Building_Train_Station = 54,
        Building_Allied_Trade_Terminal = 55,
        Building_Storage_Allied_Resource_Exchange_Incoming = 56,
        Building_Storage_Allied_Resource_Exchange_Outgoing = 57,
        Track_Platform_Neighbours = 60,
        FishingBoat_Catch = 65,
        WaterContent_Fish_Provider = 70,
        Building_Storage_Road_Bridge_Construction_Yard = 71,
        Unit_Lifetime_Stats = 100,
        Flag_Lifetime_Stats = 105,
        Building_Production_Lumberjack = 110,
        Building_Production_Resource_Collector = 111,
        Building_Production_Fishing_Hut = 112,
        Building_Production_Forestry = 113,
        Building_Production_Mountain_Mine = 114,
        Building_Production_Tree_Farm = 115,
        Building_Production_Plantable_Farm = 116,
        Building_Production_Road_Improver = 117,
        Building_Production_Vegetable_Farm = 118,
        Building_Production_Cocoa_Farm = 119,
        Building_Production_Blessing_Bestower = 120,
        Building_Blessing_Receiver = 121,
        Building_Production_Fishing_Boat = 122,
        Building_Production_Road_Bridge_Construction_Depot = 123,
        Building_Proximity_Limits = 124,
    }

    public EntityDataComponent() {
    }

    /// <summary>
    /// Subclasses call this to link the owner; any override that reads entity must call base first.
    /// </summary>
    public virtual void OnCreation(Entity entity) {
        this.entity = entity;
    }

    public virtual void OnPostCreation() {
    }

    public virtual void OnCacheAndListeners() {
    }

    /// <summary>
    /// Empty here; subclasses resolve saved uids into references in this hook.
    /// </summary>
    public virtual void OnPostDeserialise(Entity entity) {
    }

    public virtual void OnDestroy() {
    }

    public virtual void OnLose() {
    }

    /// <summary>
    /// Shows the runtime type and the owner's uid.
    /// </summary>
    public override string ToString() {
        return ReusableData.FormatString<Type, string>("{0} [{1}]", GetType(), entity != null ? entity.uid.ToString() : "null");
    }

    /// <summary>
    /// The base call comes last in subclasses, so the type id is the final value of each component
    /// record.
    /// </summary>
    public virtual int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(typeId, buffer, offset);

        return offset;
    }

    /// <summary>
    /// Reads back the type id at the same position Serialise wrote it.
    /// </summary>
    public virtual int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out typeId, buffer, offset);

        return offset;
    }
}
