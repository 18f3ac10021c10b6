/*
 * Counts registered items per type and keeps a rolling list of arrival records. Both are written
 * ahead of the base data and read back in the same order.
 */
using System.Collections.Generic;

/// <summary>
/// What a building has made (items registered per type) and which items arrived lately, on top of
/// the creation tick. Only arrivals within the last RecentArrivalTicks are kept.
/// </summary>
public class BuildingLifetimeStatsData : EntityLifetimeStatsData
{
    /// <summary>
    /// Window for arrival records, in game ticks; a record more than this many ticks older than the
    /// latest arrival is dropped.
    /// </summary>
    public const int RecentArrivalTicks = 36000;

    public Dictionary<ItemID, int> itemStats = new Dictionary<ItemID, int>(new ItemIDComparer());
    public List<BuildingItemArrivalRecord> recentItemArrivals = new List<BuildingItemArrivalRecord>();

    public BuildingLifetimeStatsData()
    {
        typeId = TypeID.Building_Lifetime_Stats;
    }

    public void RegisterItem(Item item)
    {
        // A type not yet in the dictionary reads as 0, so its first registration stores 1.
        itemStats.TryGetValue(item.typeId, out int count);
        itemStats[item.typeId] = count + 1;
    }

    public void RecordItemArrival(Item item)
    {
        int tick = Game.instance.gameTick;
        // The journey list is copied, so later changes to the item's journey do not reach the
        // record.
        recentItemArrivals.Add(new BuildingItemArrivalRecord { itemTypeId = item.typeId, tick = tick, journeyLayerRefs = new List<FloorTileLayerRef>(item.journeySoFarLayerRefs) });
        // Pruning happens only when an item arrives. Example: an arrival at tick 40000 drops
        // records with a tick below 4000; with no further arrivals, old records stay.
        recentItemArrivals.RemoveAll(r => r.tick < tick - RecentArrivalTicks);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(itemStats, buffer, offset);
        offset = DataEncoder.EncodeList(recentItemArrivals, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out itemStats, buffer, offset);
        offset = DataEncoder.DecodeList(out recentItemArrivals, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
