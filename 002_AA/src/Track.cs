/*
 * A piece of rail on one or more floor layers. A piece runs from its SOUTH end (at its main cell)
 * to its NORTH end; at each end it joins at most one neighbouring piece. Trains move along pieces
 * by progress (0 at the SOUTH end, 1 at the NORTH end) and occupy the pieces they are on; a piece
 * is blocked for a train while another train occupies it (or its signal block). A one-way piece
 * only lets trains run towards the given end. Neighbours are saved as uids per end.
 */
using System.Collections.Generic;
using UnityEngine;

public class Track : Entity
{
    public TrackID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (TrackID)value; } }

    public int startHeight;
    public TrackLandMode landMode;
    /// <summary>
    /// The neighbouring piece at each local end (NORTH or SOUTH).
    /// </summary>
    public Dictionary<FloorIntVector2, Track> neighbourTrackLocalConnections = new Dictionary<FloorIntVector2, Track>();
    public TrackPlatformNeighbourData platformNeighbourData;
    public TrainSignalBlock trainSignalBlock { get; private set; }
    /// <summary>
    /// The local end trains must run towards, or ZERO for both ways.
    /// </summary>
    public FloorIntVector2 oneWayDirection = FloorIntVector2.ZERO;

    readonly HashSet<TrainEntity> occupyingTrainEntities = new HashSet<TrainEntity>();
    Dictionary<FloorIntVector2, int> ppNeighbourUIds = new Dictionary<FloorIntVector2, int>();
    int ppTrainSignalBlockUId = -1;

    public TrackInfo GetInfo()
    {
        return TrackInfo.Get(typeId);
    }

    #region CREATION

    /// <summary>
    /// Lays the piece on its layers (the given ones, as on a bridge, or the land layers under its
    /// cells) and joins it to the piece it was built from and to any other piece at its ends.
    /// </summary>
    public void OnCreation(Player owner, FloorTileLayer baseLayer, FloorIntVector2 rotation, int height, TrackLandMode landMode, Track sourceTrack, List<FloorTileLayer> additionalBaseLayers)
    {
        startHeight = height;
        this.landMode = landMode;
        SetOwner(owner);
        if (additionalBaseLayers == null)
        {
            additionalBaseLayers = new List<FloorTileLayer>();
            foreach (TrackBaseOffset baseOffset in GetInfo().baseOffsets)
            {
                if (baseOffset.coord == FloorIntVector2.ZERO)
                    continue;
                FloorTileLayer layer = Game.instance.floorData.GetLandLayer(baseLayer.coord + FloorIntVector2.Rotate(baseOffset.coord, rotation.ToRotationInt()));
                if (layer != null)
                    additionalBaseLayers.Add(layer);
            }
        }
        SetOccupier(FloorTileLayer.OccupierType.HARD, baseLayer, baseLayer.coord, rotation, additionalBaseLayers, null);
        if (sourceTrack != null)
            AddTrackNeighbour(sourceTrack, true);
        CheckForOtherTrackNeighbour();
        base.OnCreation();
    }

    protected override void AssignDataComponent(EntityDataComponent dataComp)
    {
        base.AssignDataComponent(dataComp);
        if (dataComp.typeId == EntityDataComponent.TypeID.Track_Platform_Neighbours)
            platformNeighbourData = (TrackPlatformNeighbourData)dataComp;
    }

    public override void OnPostDeserialise()
    {
        neighbourTrackLocalConnections.Clear();
        foreach (KeyValuePair<FloorIntVector2, int> pair in ppNeighbourUIds)
        {
            Track neighbour = Game.instance.GetEntityByUId<Track>(pair.Value);
            if (neighbour != null)
                neighbourTrackLocalConnections[pair.Key] = neighbour;
        }
        if (ppTrainSignalBlockUId > -1 && ownerData != null && ownerData.owner != null)
            trainSignalBlock = ownerData.owner.GetTrainSignalBlock(ppTrainSignalBlockUId);
        base.OnPostDeserialise();
    }

    protected override void OnDestroy()
    {
        foreach (Track neighbour in new List<Track>(neighbourTrackLocalConnections.Values))
            neighbour.RemoveTrackNeighbour(this);
        neighbourTrackLocalConnections.Clear();
        base.OnDestroy();
    }

    #endregion

    #region NEIGHBOURS

    /// <summary>
    /// The cell just past a local end, in world coordinates.
    /// </summary>
    public FloorIntVector2 GetEndNeighbourCoord(FloorIntVector2 localEnd)
    {
        FloorIntVector2 local = localEnd == FloorIntVector2.NORTH ? GetInfo().endOffset : FloorIntVector2.SOUTH;
        return occupierData.mainBaseCoord + FloorIntVector2.Rotate(local, occupierData.rotation.ToRotationInt());
    }

    public bool OccupiesCoord(FloorIntVector2 coord)
    {
        if (occupierData.mainBaseLayer != null && occupierData.mainBaseLayer.coord == coord)
            return true;
        foreach (FloorTileLayer layer in occupierData.additionalBaseLayers)
        {
            if (layer.coord == coord)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The local end of this piece that leads into the other piece, or ZERO when they do not meet.
    /// </summary>
    FloorIntVector2 FindJoiningEnd(Track other)
    {
        if (other.OccupiesCoord(GetEndNeighbourCoord(FloorIntVector2.NORTH)))
            return FloorIntVector2.NORTH;
        if (other.OccupiesCoord(GetEndNeighbourCoord(FloorIntVector2.SOUTH)))
            return FloorIntVector2.SOUTH;
        return FloorIntVector2.ZERO;
    }

    /// <summary>
    /// Joins the other piece at the end that leads into it (and, when mutual, joins this piece to
    /// it as well).
    /// </summary>
    public void AddTrackNeighbour(Track other, bool isMutual)
    {
        if (other == null || other == this)
            return;
        FloorIntVector2 end = FindJoiningEnd(other);
        if (end == FloorIntVector2.ZERO || neighbourTrackLocalConnections.ContainsKey(end))
            return;
        neighbourTrackLocalConnections[end] = other;
        if (isMutual)
            other.AddTrackNeighbour(this, false);
    }

    public void RemoveTrackNeighbour(Track other)
    {
        FloorIntVector2 end = GetLocalDirectionOfNeighbour(other);
        if (end != FloorIntVector2.ZERO)
            neighbourTrackLocalConnections.Remove(end);
    }

    /// <summary>
    /// Joins any piece lying past a free end whose own end leads back here.
    /// </summary>
    public void CheckForOtherTrackNeighbour()
    {
        foreach (FloorIntVector2 end in new[] { FloorIntVector2.NORTH, FloorIntVector2.SOUTH })
        {
            if (neighbourTrackLocalConnections.ContainsKey(end))
                continue;
            FloorTile tile = Game.instance.floorData.GetFloorTile(GetEndNeighbourCoord(end));
            if (tile == null)
                continue;
            foreach (FloorTileLayer layer in tile.layers)
            {
                Track other;
                if (layer.HasOccupier(out other) && other != this && other.FindJoiningEnd(this) != FloorIntVector2.ZERO)
                {
                    AddTrackNeighbour(other, true);
                    break;
                }
            }
        }
    }

    public void GetTrackNeighbours(List<Track> tracks)
    {
        foreach (Track neighbour in neighbourTrackLocalConnections.Values)
            tracks.Add(neighbour);
    }

    public Track GetTrackNeighbourByLocalConnection(FloorIntVector2 localConnection)
    {
        Track neighbour;
        return neighbourTrackLocalConnections.TryGetValue(localConnection, out neighbour) ? neighbour : null;
    }

    /// <summary>
    /// NORTH or SOUTH: the end the neighbouring piece is joined at (ZERO when it is not a
    /// neighbour).
    /// </summary>
    public FloorIntVector2 GetLocalDirectionOfNeighbour(Track neighbour)
    {
        foreach (KeyValuePair<FloorIntVector2, Track> pair in neighbourTrackLocalConnections)
        {
            if (pair.Value == neighbour)
                return pair.Key;
        }
        return FindJoiningEnd(neighbour);
    }

    /// <summary>
    /// Appends this piece's layers in the order a train coming from lastTrack crosses them.
    /// </summary>
    public void GetTrackDirectionLayers(Track lastTrack, List<FloorTileLayer> layers)
    {
        List<FloorTileLayer> ordered = new List<FloorTileLayer>();
        foreach (TrackBaseOffset baseOffset in GetInfo().baseOffsets)
        {
            FloorIntVector2 coord = occupierData.mainBaseCoord + FloorIntVector2.Rotate(baseOffset.coord, occupierData.rotation.ToRotationInt());
            if (occupierData.mainBaseLayer.coord == coord)
                ordered.Add(occupierData.mainBaseLayer);
            else
                ordered.Add(occupierData.additionalBaseLayers.Find(layer => layer.coord == coord));
        }
        ordered.RemoveAll(layer => layer == null);
        if (lastTrack != null && GetLocalDirectionOfNeighbour(lastTrack) == FloorIntVector2.NORTH)
            ordered.Reverse();
        layers.AddRange(ordered);
    }

    public void SetOneWayDirection(FloorIntVector2 localDirection)
    {
        oneWayDirection = localDirection;
    }

    /// <summary>
    /// Whether a train may run through this piece towards the given local end.
    /// </summary>
    public bool CanRunTowards(FloorIntVector2 localEnd)
    {
        return oneWayDirection == FloorIntVector2.ZERO || oneWayDirection == localEnd;
    }

    /// <summary>
    /// Records a station platform beside this piece.
    /// </summary>
    public void AddTrainPlatform(TrainPlatformLayer platformLayer)
    {
        if (platformNeighbourData == null)
            CreateDataComponent(new TrackPlatformNeighbourData());
        platformNeighbourData.AddTrainPlatform(platformLayer);
    }

    #endregion

    #region TRAINS

    public void SetTrainSignalBlock(TrainSignalBlock trainSignalBlock)
    {
        this.trainSignalBlock = trainSignalBlock;
        foreach (TrainEntity trainEntity in occupyingTrainEntities)
            trainSignalBlock?.AddOccupyingTrainEntity(trainEntity);
    }

    public void AddOccupyingTrainEntity(TrainEntity trainEntity)
    {
        occupyingTrainEntities.Add(trainEntity);
        trainSignalBlock?.AddOccupyingTrainEntity(trainEntity);
    }

    public void RemoveOccupyingTrainEntity(TrainEntity trainEntity)
    {
        if (occupyingTrainEntities.Remove(trainEntity))
            trainSignalBlock?.RemoveOccupyingTrainEntity(trainEntity);
    }

    /// <summary>
    /// Why the piece can't be removed now, in words (as a refused placement reads).
    /// </summary>
    public string GetNoRemoveReason()
    {
        CanRemove(out ValidityResultType resultType);
        return Lexicon.GetBuildingPlacementValidityResultType(resultType);
    }

    /// <summary>
    /// Blocked while a car of another train is on the piece or in its signal block.
    /// </summary>
    public bool IsBlocked(Train train)
    {
        if (trainSignalBlock != null && trainSignalBlock.IsBlocked(train))
            return true;
        foreach (TrainEntity trainEntity in occupyingTrainEntities)
        {
            if (trainEntity.parentTrain != train)
                return true;
        }
        return false;
    }

    /// <summary>
    /// A blocked train waits on the piece's signal block (when it has one) for it to open.
    /// </summary>
    public void QueueBlockedTrain(Train train)
    {
        trainSignalBlock?.QueueBlockedTrain(train);
    }

    #endregion

    #region RENDER GEOMETRY

    /// <summary>
    /// World x/z of the point a fraction of the way from the SOUTH end to the NORTH end.
    /// </summary>
    public FloorVector2 GetProgressPosition(FloorIntVector2 entryDirection, float progress)
    {
        float x, y, hx, hy;
        GetInfo().GetLocalPoint(Mathf.Clamp01(progress), out x, out y, out hx, out hy);
        RotateLocal(x, y, out float worldX, out float worldY);
        return new FloorVector2(occupierData.mainBaseCoord.x + 0.5f + worldX, occupierData.mainBaseCoord.y + 0.5f + worldY);
    }

    /// <summary>
    /// Turns a point of the piece's frame by the piece's rotation (clockwise quarter turns).
    /// </summary>
    void RotateLocal(float x, float y, out float worldX, out float worldY)
    {
        int turns = occupierData.rotation.ToRotationInt();
        worldX = x;
        worldY = y;
        for (int i = 0; i < turns; i++)
        {
            float oldX = worldX;
            worldX = worldY;
            worldY = -oldX;
        }
    }

    /// <summary>
    /// Height (in height units) at a fraction of the way from the SOUTH end.
    /// </summary>
    public float GetProgressHeight(FloorIntVector2 entryDirection, float progress)
    {
        return startHeight + GetInfo().endHeightChange * Mathf.Clamp01(progress);
    }

    /// <summary>
    /// Pitch in degrees for a car running the way it entered: nose up (negative) when climbing.
    /// </summary>
    public float GetProgressPitch(FloorIntVector2 entryDirection, bool isMovingForwards, float progress)
    {
        TrackInfo info = GetInfo();
        float climb = Mathf.Atan2(info.endHeightChange * 0.1f, info.trackLength) * Mathf.Rad2Deg;
        return entryDirection == FloorIntVector2.SOUTH ? -climb : climb;
    }

    /// <summary>
    /// Yaw in degrees of the way a car runs (from the end it entered by).
    /// </summary>
    public float GetProgressRotation(FloorIntVector2 entryDirection, bool isMovingForwards, float progress)
    {
        float x, y, hx, hy;
        GetInfo().GetLocalPoint(Mathf.Clamp01(progress), out x, out y, out hx, out hy);
        RotateLocal(hx, hy, out float worldHx, out float worldHy);
        if (entryDirection != FloorIntVector2.SOUTH)
        {
            worldHx = -worldHx;
            worldHy = -worldHy;
        }
        return Mathf.Atan2(worldHx, worldHy) * Mathf.Rad2Deg;
    }

    #endregion

    public override string ToString()
    {
        return ReusableData.FormatString("[Track({0}) {1} {2}]", uid, typeId, occupierData != null && occupierData.mainBaseLayer != null ? occupierData.mainBaseLayer.coord.ToString() : "-");
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        Dictionary<FloorIntVector2, int> neighbourUIds = new Dictionary<FloorIntVector2, int>();
        foreach (KeyValuePair<FloorIntVector2, Track> pair in neighbourTrackLocalConnections)
            neighbourUIds[pair.Key] = pair.Value.uid;
        offset = DataEncoder.Encode(startHeight, buffer, offset);
        offset = DataEncoder.Encode(landMode, buffer, offset);
        offset = DataEncoder.Encode(oneWayDirection, buffer, offset);
        offset = DataEncoder.Encode(neighbourUIds, buffer, offset);
        offset = DataEncoder.Encode(trainSignalBlock != null ? trainSignalBlock.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out startHeight, buffer, offset);
        offset = DataEncoder.Decode(out landMode, buffer, offset);
        offset = DataEncoder.Decode(out oneWayDirection, buffer, offset);
        offset = DataEncoder.Decode(out ppNeighbourUIds, buffer, offset);
        offset = DataEncoder.Decode(out ppTrainSignalBlockUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
