using System.Collections.Generic;

/// <summary>
/// Keeps the route overlays being drawn, each under the id DrawOverlay returns. The callers'
/// direction items are copied, so they may be released afterwards.
/// </summary>
public class RouteOverlayRenderManager
{
    private readonly Dictionary<int, RouteOverlayRender> overlays = new Dictionary<int, RouteOverlayRender>();
    private int nextId = 1;

    public IEnumerable<RouteOverlayRender> activeOverlays
    {
        get { return overlays.Values; }
    }

    public int DrawOverlay(RouteOverlayRender.Type type, List<FloorTileLayerDirectionsItem> items, float alpha)
    {
        RouteOverlayRender overlay = new RouteOverlayRender { type = type, alpha = alpha };
        foreach (FloorTileLayerDirectionsItem item in items)
        {
            overlay.layers.Add(item.layer);
            overlay.entryDirs.Add(new List<FloorIntVector2>(item.entryDirs));
            overlay.exitDirs.Add(new List<FloorIntVector2>(item.exitDirs));
        }
        overlays[nextId] = overlay;
        return nextId++;
    }

    public void ClearById(int id)
    {
        overlays.Remove(id);
    }

    public void Clear()
    {
        overlays.Clear();
    }
}
