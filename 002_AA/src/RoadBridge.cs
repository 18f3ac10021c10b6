/*
 * A road bridge over water or a gap: a row of segments, each on a deck layer raised to its height.
 * It is built segment by segment from the materials its construction depot gathers; until every
 * segment is built the bridge is under construction. Removing it removes its segments and decks.
 */
using System.Collections.Generic;

public class RoadBridge : Entity
{
    public RoadBridgeID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (RoadBridgeID)value; } }

    public List<RoadBridgeSegment> segments = new List<RoadBridgeSegment>();
    public Building constructionDepot { get; private set; }
    public bool isAutoConstruction;
    public int completedSegmentCount;

    int[] ppSegmentUIds = new int[0];
    int ppConstructionDepotUId = -1;

    public RoadBridgeInfo GetInfo()
    {
        return GetInfo<RoadBridgeInfo>();
    }

    public bool IsComplete()
    {
        return completedSegmentCount >= segments.Count;
    }

    /// <summary>
    /// Raises a deck layer on each tile of the results, at its height, with a segment on it.
    /// </summary>
    public void OnCreation(Player owner, FloorIntVector2 direction, List<RoadBridgeSegmentLayerResult> segmentLayerResults, bool isAutoConstruction)
    {
        this.isAutoConstruction = isAutoConstruction;
        SetOwner(owner);
        foreach (RoadBridgeSegmentLayerResult result in segmentLayerResults)
        {
            FloorTile tile = Game.instance.floorData.GetFloorTile(result.coord);
            if (tile == null)
                continue;
            FloorTileLayer deck = tile.AddNonSeaLayer(FloorTileLayer.Type.ROAD_BRIDGE, result.height, tile.GetLandLayer());
            RoadBridgeSegment segment = Game.instance.CreateEntity<RoadBridgeSegment>((byte)RoadBridgeSegmentID.Default);
            segment.OnCreation(this, deck, direction);
            segments.Add(segment);
        }
        base.OnCreation();
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        segments.Clear();
        foreach (int segmentUId in ppSegmentUIds)
        {
            RoadBridgeSegment segment = Game.instance.GetEntityByUId<RoadBridgeSegment>(segmentUId);
            if (segment != null)
                segments.Add(segment);
        }
        constructionDepot = Game.instance.GetEntityByUId<Building>(ppConstructionDepotUId);
    }

    protected override void OnDestroy()
    {
        foreach (RoadBridgeSegment segment in segments)
        {
            FloorTileLayer deck = segment.occupierData != null ? segment.occupierData.mainBaseLayer : null;
            if (!segment.isDestroyed)
                Game.instance.DestroyEntity(segment);
            if (deck != null && deck.parentTile.layers.Contains(deck))
                deck.parentTile.RemoveLayer(deck);
        }
        segments.Clear();
        constructionDepot = null;
        base.OnDestroy();
    }

    /// <summary>
    /// The segment in the middle of the bridge (it carries the bridge's overlay), or null.
    /// </summary>
    public RoadBridgeSegment GetMiddleSegment()
    {
        return segments.Count > 0 ? segments[segments.Count / 2] : null;
    }

    public void SetConstructionDepot(Building depot)
    {
        constructionDepot = depot;
    }

    public void UnsetConstructionDepot()
    {
        constructionDepot = null;
    }

    /// <summary>
    /// The share of segments built, from 0 to 1.
    /// </summary>
    public float GetConstructionProgress()
    {
        return segments.Count == 0 ? 1f : UnityEngine.Mathf.Clamp01(completedSegmentCount / (float)segments.Count);
    }

    /// <summary>
    /// The next segment is built. Returns true when that completed the bridge.
    /// </summary>
    public bool CompleteSegment()
    {
        if (IsComplete())
            return false;
        completedSegmentCount++;
        if (!IsComplete())
            return false;
        constructionDepot = null;
        RoadBridgeSegment middle = GetMiddleSegment();
        ownerData.owner.AddNotification(new Notification2RoadBridgeCompleted(), uid, middle != null ? middle.occupierData.mainBaseLayer.coord : FloorIntVector2.ZERO);
        return true;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(segments.ConvertAll(segment => segment.uid).ToArray(), buffer, offset);
        offset = DataEncoder.Encode(constructionDepot != null ? constructionDepot.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(isAutoConstruction, buffer, offset);
        offset = DataEncoder.Encode(completedSegmentCount, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppSegmentUIds, buffer, offset);
        offset = DataEncoder.Decode(out ppConstructionDepotUId, buffer, offset);
        offset = DataEncoder.Decode(out isAutoConstruction, buffer, offset);
        offset = DataEncoder.Decode(out completedSegmentCount, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
