/*
 * A tunnel through high ground: a row of segments on the land layers of its tiles, between a base
 * and a ceiling height, running the way from its first tile to its second. Removing it removes its
 * segments.
 */
using System.Collections.Generic;

public class Tunnel : Entity
{
    public TunnelID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (TunnelID)value; } }

    public List<TunnelSegment> segments = new List<TunnelSegment>();
    public int baseHeight;
    public int ceilingHeight;

    /// <summary>
    /// Segment uids read on load; OnPostDeserialise drops any it cannot find.
    /// </summary>
    int[] ppSegmentUIds = new int[0];

    public void OnCreation(Player owner, List<FloorIntVector2> coords, int baseHeight, int ceilingHeight)
    {
        this.baseHeight = baseHeight;
        this.ceilingHeight = ceilingHeight;
        SetOwner(owner);
        // All segments share one rotation, the normalised step from the first to the second coord,
        // e.g. (3,5) to (3,6) gives (0,1); a single coord takes the default rotation.
        FloorIntVector2 rotation = coords.Count > 1 ? FloorIntVector2.Normalise(coords[1] - coords[0]) : FloorIntVector2.DEFAULT_ROTATION;
        foreach (FloorIntVector2 coord in coords)
        {
            FloorTileLayer layer = Game.instance.floorData.GetLandLayer(coord);
            // Coords without a land layer get no segment, so there can be fewer segments than
            // coords.
            if (layer == null)
                continue;
            TunnelSegment segment = Game.instance.CreateEntity<TunnelSegment>((byte)TunnelSegmentID.Default);
            segment.OnCreation(this, layer, rotation);
            segments.Add(segment);
        }
        base.OnCreation();
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        // Cleared first so that a repeated call does not add the segments twice.
        segments.Clear();
        foreach (int segmentUId in ppSegmentUIds)
        {
            TunnelSegment segment = Game.instance.GetEntityByUId<TunnelSegment>(segmentUId);
            if (segment != null)
                segments.Add(segment);
        }
    }

    protected override void OnDestroy()
    {
        foreach (TunnelSegment segment in segments)
        {
            // Segments already destroyed elsewhere are not destroyed a second time.
            if (!segment.isDestroyed)
                Game.instance.DestroyEntity(segment);
        }
        segments.Clear();
        base.OnDestroy();
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Segments are saved as an array of uids, in list order, ahead of the heights.
        offset = DataEncoder.Encode(segments.ConvertAll(segment => segment.uid).ToArray(), buffer, offset);
        offset = DataEncoder.Encode(baseHeight, buffer, offset);
        offset = DataEncoder.Encode(ceilingHeight, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppSegmentUIds, buffer, offset);
        offset = DataEncoder.Decode(out baseHeight, buffer, offset);
        offset = DataEncoder.Decode(out ceilingHeight, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
