/*
 * Holds small data records for track layout and train positions on tracks, each of which writes
 * its fields into a byte buffer at an offset and returns the advanced offset. Deserialise reads
 * the same fields in the same order. References to other entities are stored as uids, with -1 for
 * none. Those uids are kept in fields and turned back into objects in OnPostDeserialise through
 * Game.instance.GetEntityByUId. TrackProposal is plain data with no binary form.
 */
using System.Collections.Generic;

public class TrackBaseOffset : ISerialisable
{
    [Newtonsoft.Json.JsonIgnore]
    public List<Requirement> zzz_requirements = new List<Requirement>();
    public FloorIntVector2 coord;
    /// <summary>
    /// Starts with four entries, but Deserialise replaces the array with whatever was decoded, so
    /// its length follows the saved data.
    /// </summary>
    public int[] heightChanges = new int[4];

    public override string ToString()
    {
        return ReusableData.FormatString("[TrackBaseOffset, coord: {0}", coord);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        // The write order (coord, requirements, heightChanges) differs from declaration order, and
        // Deserialise must read in exactly this order.
        offset = coord.Serialise(buffer, offset);
        offset = DataEncoder.EncodeList<Requirement>(zzz_requirements, buffer, offset);
        offset = DataEncoder.Encode(heightChanges, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        // coord is reset before decoding, so Deserialise does not depend on a prior value.
        coord = new FloorIntVector2();
        offset = coord.Deserialise(buffer, offset);
        offset = DataEncoder.DecodeList<Requirement>(out zzz_requirements, buffer, offset);
        offset = DataEncoder.Decode(out heightChanges, buffer, offset);
        return offset;
    }
}

/// <summary>
/// Describes a candidate track piece: its type, rotation, connection point, height and mode
/// choices. Every mode field except landMode starts at _NONE.
/// </summary>
public class TrackProposal
{
    public TrackID trackTypeId;
    public FloorIntVector2 worldRotation;
    public FloorIntVector2 localConnectionPoint;
    public TrackDirectionMode directionMode = TrackDirectionMode._NONE;
    public FloorIntVector2 direction;
    public int heightChange;
    public TrackElevationMode elevationMode = TrackElevationMode._NONE;
    public int height;
    public TrackStepMode stepMode = TrackStepMode._NONE;
    public TrackSpecialMode specialMode = TrackSpecialMode._NONE;
    public TrackLandMode landMode;
    public BridgeID bridgeTypeId = BridgeID._NONE;
    public FloorTileLayer layer;

    public override string ToString()
    {
        // Only the type, connection point and modes are printed; rotation, direction, heights,
        // bridge type and layer are left out.
        return ReusableData.FormatString<string, string, string, string, string, string, string>(
            "[TrackOrientation, trackTypeId:{0}, localConnectionPoint:{1}, directionMode:{2}, elevationMode:{3}, stepMode:{4}, specialMode:{5}, landMode:{6}",
            trackTypeId.ToString(),
            localConnectionPoint.ToString(),
            directionMode.ToString(),
            elevationMode.ToString(),
            stepMode.ToString(),
            specialMode.ToString(),
            landMode.ToString()
        );
    }
}

public class TrackDirection : ISerialisable
{
    public FloorIntVector2 direction;
    public FloorIntVector2 offset;

    public override string ToString()
    {
        return "[TrackDirection, direction:" + direction.ToString() + ", coord:" + offset.ToString() + "]";
    }

    public int Serialise(byte[] buffer, int offset)
    {
        // this.offset is the field, while the bare offset is the buffer position parameter. The
        // field is written before direction, and Deserialise reads them in that order.
        offset = DataEncoder.EncodeObj(this.offset, buffer, offset);
        offset = DataEncoder.EncodeRotation(direction, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeObj(out this.offset, buffer, offset);
        offset = DataEncoder.DecodeRotation(out direction, buffer, offset);
        return offset;
    }
}


public class TrackPlatformNeighbourData : EntityDataComponent
{
    /// <summary>
    /// Being a set, it holds each platform layer at most once, so AddTrainPlatform ignores repeats
    /// and RemoveTrainPlatform ignores layers that are not present.
    /// </summary>
    public HashSet<TrainPlatformLayer> platforms = new HashSet<TrainPlatformLayer>();

    /// <summary>
    /// Holds the decoded uids between Deserialise and OnPostDeserialise, when the platform objects
    /// are looked up.
    /// </summary>
    private int[] ppPlatformUIds;

    public TrackPlatformNeighbourData()
    {
        typeId = TypeID.Track_Platform_Neighbours;
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);

        // The loop counts down from the end. Order does not matter because results go into a set.
        int i = ppPlatformUIds.Length;
        while (i-- > 0)
        {
            platforms.Add(Game.instance.GetEntityByUId<TrainPlatformLayer>(ppPlatformUIds[i]));
        }
    }

    public void AddTrainPlatform(TrainPlatformLayer platformLayer)
    {
        platforms.Add(platformLayer);
    }

    public void RemoveTrainPlatform(TrainPlatformLayer platformLayer)
    {
        platforms.Remove(platformLayer);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Platforms are saved as a uid array filled in set enumeration order. That order carries
        // no meaning, since loading rebuilds a set.
        int[] platformUIds = new int[platforms.Count];

        int i = 0;
        foreach (TrainPlatformLayer layer in platforms)
        {
            platformUIds[i] = layer.uid;
            i++;
        }
        offset = DataEncoder.Encode(platformUIds, buffer, offset);

        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppPlatformUIds, buffer, offset);
        return offset;
    }
}


/// <summary>
/// Poolable record of a position on a track: the track, the direction it was entered from and a
/// target progress value.
/// </summary>
public class TrackSubLocation : ObjectCacheItem, ISerialisable
{
    public Track track;
    public FloorIntVector2 entryDirection = FloorIntVector2.DEFAULT_ROTATION;
    public float targetProgress;
    /// <summary>
    /// -1 means no track. This matches the -1 that Serialise writes when track is null.
    /// </summary>
    private int ppTrackUId = -1;

    public void OnPostDeserialise()
    {
        // A negative uid leaves track as it is, so a sub-location saved without a track loads with
        // none.
        if (ppTrackUId > -1)
        {
            track = Game.instance.GetEntityByUId<Track>(ppTrackUId);
        }
        ReusableData.SetTrackSubLocationPool(this);
    }

    /// <summary>
    /// Resets every field before returning to the base release, so an instance reused from the pool
    /// keeps nothing from its previous use.
    /// </summary>
    public override void Release()
    {
        track = null;
        ppTrackUId = -1;
        entryDirection = FloorIntVector2.DEFAULT_ROTATION;
        targetProgress = 0;
        base.Release();
    }

    public override string ToString()
    {
        return ReusableData.FormatString("TrackSub[{0}, entry:{1}, targetProgress:{2}]", track, entryDirection, targetProgress);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(track != null ? track.uid : -1, buffer, offset);
        offset = DataEncoder.EncodeRotation(entryDirection, buffer, offset);
        offset = DataEncoder.Encode(targetProgress, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppTrackUId, buffer, offset);
        offset = DataEncoder.DecodeRotation(out entryDirection, buffer, offset);
        offset = DataEncoder.Decode(out targetProgress, buffer, offset);
        return offset;
    }
}
