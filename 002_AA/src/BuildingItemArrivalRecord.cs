/*
 * Holds a single arrival for BuildingLifetimeStatsData's recent list. It is written as item type,
 * tick, then the journey layer refs, and Deserialise reads them back in that same order.
 */
using System.Collections.Generic;

/// <summary>
/// One item's arrival at a building: its type, the tick, and the layers it travelled over.
/// </summary>
public class BuildingItemArrivalRecord : ISerialisable
{
    public ItemID itemTypeId;
    public int tick;
    public List<FloorTileLayerRef> journeyLayerRefs = new List<FloorTileLayerRef>();

    public int Serialise(byte[] buffer, int offset)
    {
        // The item type is written to the buffer as an int and cast back to ItemID when read.
        offset = DataEncoder.Encode((int)itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(tick, buffer, offset);
        offset = DataEncoder.EncodeList(journeyLayerRefs, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        int itemTypeInt;
        offset = DataEncoder.Decode(out itemTypeInt, buffer, offset);
        itemTypeId = (ItemID)itemTypeInt;
        offset = DataEncoder.Decode(out tick, buffer, offset);
        offset = DataEncoder.DecodeList(out journeyLayerRefs, buffer, offset);
        return offset;
    }
}
