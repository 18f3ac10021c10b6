/*
 * Finds rail routes: a breadth-first search over track pieces, where a train that enters a piece
 * by one end leaves it by the other and one-way pieces are only run the allowed way. A route to a
 * station stops at the first platform piece it reaches and then runs on along the platform for as
 * many pieces as the train needs.
 */
using System.Collections.Generic;

public static class TrackPathfinder
{
    /// <summary>
    /// Fills route (start piece first) with the shortest way from startTrack, leaving by either
    /// end, to the station's platform; empty when there is none.
    /// </summary>
    public static void CalculateFloorTileLayerTrackRoute(List<Track> route, Track startTrack, BuildingTrainStationData targetStation, int platformLength)
    {
        route.Clear();
        HashSet<Track> targets = GetPlatformTracks(targetStation);
        List<Track> best = null;
        foreach (FloorIntVector2 exitEnd in new[] { FloorIntVector2.NORTH, FloorIntVector2.SOUTH })
        {
            List<Track> candidate = new List<Track>();
            if (FindRoute(candidate, startTrack, exitEnd, targets, null, platformLength) && (best == null || candidate.Count < best.Count))
                best = candidate;
        }
        if (best != null)
            route.AddRange(best);
    }

    public static HashSet<Track> GetPlatformTracks(BuildingTrainStationData station)
    {
        HashSet<Track> tracks = new HashSet<Track>();
        if (station == null)
            return tracks;
        List<Track> list = new List<Track>();
        station.GetTracks(list);
        tracks.UnionWith(list);
        foreach (BuildingTrainStationPlatform platform in station.platforms)
        {
            list.Clear();
            platform.GetTracks(list);
            tracks.UnionWith(list);
        }
        return tracks;
    }

    static FloorIntVector2 Opposite(FloorIntVector2 end)
    {
        return end == FloorIntVector2.NORTH ? FloorIntVector2.SOUTH : FloorIntVector2.NORTH;
    }

    /// <summary>
    /// Breadth-first search from startTrack leaving by exitEnd to any target piece, never entering
    /// an avoided piece; then on along target pieces until platformLength of them are in the route.
    /// With the start already on a target, the route is the platform run from there.
    /// </summary>
    public static bool FindRoute(List<Track> route, Track startTrack, FloorIntVector2 exitEnd, HashSet<Track> targets, HashSet<Track> avoid, int platformLength)
    {
        route.Clear();
        if (startTrack == null || !startTrack.CanRunTowards(exitEnd))
            return false;
        Dictionary<Track, Track> cameFrom = new Dictionary<Track, Track> { { startTrack, null } };
        Dictionary<Track, FloorIntVector2> exitOf = new Dictionary<Track, FloorIntVector2> { { startTrack, exitEnd } };
        Queue<Track> open = new Queue<Track>();
        open.Enqueue(startTrack);
        Track found = targets.Contains(startTrack) ? startTrack : null;
        while (found == null && open.Count > 0)
        {
            Track current = open.Dequeue();
            Track next = current.GetTrackNeighbourByLocalConnection(exitOf[current]);
            if (next == null || cameFrom.ContainsKey(next) || (avoid != null && avoid.Contains(next)))
                continue;
            FloorIntVector2 nextExit = Opposite(next.GetLocalDirectionOfNeighbour(current));
            if (!next.CanRunTowards(nextExit))
                continue;
            cameFrom[next] = current;
            exitOf[next] = nextExit;
            if (targets.Contains(next))
                found = next;
            else
                open.Enqueue(next);
        }
        if (found == null)
            return false;
        for (Track t = found; t != null; t = cameFrom[t])
            route.Insert(0, t);
        // Run on along the platform.
        int onPlatform = 1;
        Track last = found;
        while (onPlatform < platformLength)
        {
            Track next = last.GetTrackNeighbourByLocalConnection(exitOf[last]);
            if (next == null || !targets.Contains(next) || route.Contains(next) || (avoid != null && avoid.Contains(next)))
                break;
            exitOf[next] = Opposite(next.GetLocalDirectionOfNeighbour(last));
            route.Add(next);
            last = next;
            onPlatform++;
        }
        return true;
    }
}
