/*
 * One tile of a train station's platform. Straight track pieces running past it on a side tile
 * are its platform tracks: they record the platform (TrackPlatformNeighbourData), which is how
 * stations and trains find where to dock.
 */
using System.Collections.Generic;

public class TrainPlatformLayer : Structure
{
    public override void OnCreation(Player owner, Building parentBuilding, FloorTileLayer mainBaseLayer, FloorIntVector2 rotation)
    {
        base.OnCreation(owner, parentBuilding, mainBaseLayer, rotation);
        List<Track> tracks = new List<Track>();
        GetAdjacentTracks(tracks, false);
        foreach (Track track in tracks)
        {
            if (IsAlongside(track))
                track.AddTrainPlatform(this);
        }
    }

    protected override void OnDestroy()
    {
        List<Track> tracks = new List<Track>();
        GetAdjacentTracks(tracks, true);
        foreach (Track track in tracks)
            track.platformNeighbourData.RemoveTrainPlatform(this);
        base.OnDestroy();
    }

    /// <summary>
    /// A straight piece on a side tile whose rails run past the platform (not towards it).
    /// </summary>
    bool IsAlongside(Track track)
    {
        if (track.GetInfo() == null || track.GetInfo().IsCurve())
            return false;
        FloorIntVector2 toTrack = track.occupierData.mainBaseCoord - occupierData.mainBaseLayer.coord;
        FloorIntVector2 along = FloorIntVector2.Rotate(FloorIntVector2.NORTH, track.occupierData.rotation.ToRotationInt());
        return toTrack.x * along.x + toTrack.y * along.y == 0;
    }

    /// <summary>
    /// Appends the track pieces on the four side tiles; with onlyPlatformTracks just those that
    /// recorded this platform.
    /// </summary>
    public void GetAdjacentTracks(List<Track> tracks, bool onlyPlatformTracks)
    {
        foreach (FloorIntVector2 direction in FloorIntVector2.directions)
        {
            FloorTile tile = Game.instance.floorData.GetFloorTile(occupierData.mainBaseLayer.coord + direction);
            if (tile == null)
                continue;
            foreach (FloorTileLayer layer in tile.layers)
            {
                Track track;
                if (!layer.HasOccupier(out track) || tracks.Contains(track))
                    continue;
                if (!onlyPlatformTracks || (track.platformNeighbourData != null && track.platformNeighbourData.platforms.Contains(this)))
                    tracks.Add(track);
            }
        }
    }
}
