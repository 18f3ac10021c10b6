/*
 * One directed hop of the transport network that items are routed over: a road between two flags,
 * a building's link to its flag, a track or a sea route. Subclasses answer where the hop starts and
 * ends, which item types it lets through and what it costs. Lists of connections are saved with a
 * leading byte type id per connection so the right subclass is made when loading (EncodeList), or
 * as ext-serialisable objects (DataEncoder's ext lists, as Item does).
 */
using System;
using System.Collections.Generic;

public abstract class TransportConnection : IExtSerialisable
{
    public enum Type
    {
        ROAD = 0,
        BUILDING_FLAG = 1,
        BUILDING = 2,
        TRACK = 3,
        SEA = 4,
    }

    public int uid = -1;
    public Type type;
    public abstract byte byteTypeId { get; set; }

    static int nextUId;
    static Dictionary<byte, System.Type> classByTypeId;

    public virtual void OnCreation()
    {
        uid = nextUId++;
    }

    /// <summary>
    /// Turns saved uids back into references once every entity is loaded.
    /// </summary>
    public virtual void OnPostDeserialise(bool shouldReport = false)
    {
    }

    public virtual Flag GetStartFlag() { return null; }
    public virtual Flag GetEndFlag() { return null; }
    public virtual Building GetStartBuilding() { return null; }
    public virtual Building GetEndBuilding() { return null; }
    public abstract FloorIntVector2 GetStartCoord();
    public abstract FloorIntVector2 GetEndCoord();

    public virtual void AdjustTrafficCost(int trafficCostChange)
    {
    }

    public virtual bool DoesAcceptAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection) { return true; }
    public virtual bool DoesAcceptAtEnd(ItemID itemTypeId, TransportRuleDirection ruleDirection) { return true; }
    public virtual bool DoesAcceptAtAll(ItemID itemTypeId, TransportRuleDirection ruleDirection) { return DoesAcceptAtStart(itemTypeId, ruleDirection) && DoesAcceptAtEnd(itemTypeId, ruleDirection); }
    public virtual bool IsBannedExceptForStorageAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection) { return false; }
    public virtual bool IsBannedExceptForStorage(ItemID itemTypeId, TransportRuleDirection ruleDirection) { return false; }
    public abstract int GetCost(ItemID itemTypeId);

    public virtual int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(uid, buffer, offset);
        return offset;
    }

    public virtual int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out uid, buffer, offset);
        nextUId = Math.Max(nextUId, uid + 1);
        return offset;
    }

    public static int EncodeList(List<TransportConnection> connections, byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(connections.Count, buffer, offset);
        foreach (TransportConnection connection in connections)
        {
            offset = DataEncoder.Encode(connection.byteTypeId, buffer, offset);
            offset = connection.Serialise(buffer, offset);
        }
        return offset;
    }

    public static int DecodeList(out List<TransportConnection> connections, byte[] buffer, int offset)
    {
        int count;
        offset = DataEncoder.Decode(out count, buffer, offset);
        connections = new List<TransportConnection>(count);
        for (int i = 0; i < count; i++)
        {
            byte connectionTypeId;
            offset = DataEncoder.Decode(out connectionTypeId, buffer, offset);
            TransportConnection connection = Create(connectionTypeId);
            offset = connection.Deserialise(buffer, offset);
            connections.Add(connection);
        }
        return offset;
    }

    /// <summary>
    /// Makes the connection class whose byte type id matches.
    /// </summary>
    public static TransportConnection Create(byte connectionTypeId)
    {
        if (classByTypeId == null)
        {
            classByTypeId = new Dictionary<byte, System.Type>();
            foreach (System.Type t in typeof(TransportConnection).Assembly.GetTypes())
            {
                if (!t.IsAbstract && typeof(TransportConnection).IsAssignableFrom(t) && t.GetConstructor(System.Type.EmptyTypes) != null)
                    classByTypeId[((TransportConnection)Activator.CreateInstance(t)).byteTypeId] = t;
            }
        }
        return (TransportConnection)Activator.CreateInstance(classByTypeId[connectionTypeId]);
    }
}
