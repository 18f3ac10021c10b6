/*
 * Each call to DrawOverlay files a new overlay under the next id, with its own list of coords. The
 * form that takes entries reduces them to their coords and goes through the same path. ClearById
 * drops one overlay.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps the grid overlays being drawn, each under the id DrawOverlay returns.
/// </summary>
public class GridOverlayRenderManager
{
    private readonly Dictionary<int, GridOverlayRender> overlays = new Dictionary<int, GridOverlayRender>();
    private int nextId = 1;

    public IEnumerable<GridOverlayRender> activeOverlays
    {
        get { return overlays.Values; }
    }

    public int DrawOverlay(GridOverlayRender.Type type, IEnumerable<FloorIntVector2> coords, bool isLarge = false, int outlineMode = 0)
    {
        GridOverlayRender overlay = new GridOverlayRender { type = type, isLarge = isLarge, outlineMode = outlineMode };
        overlay.coords.AddRange(coords);
        overlays[nextId] = overlay;
        // Returns the id just used and then advances it: the first call returns 1 and leaves
        // nextId at 2.
        return nextId++;
    }

    public int DrawOverlay(GridOverlayRender.Type type, List<PlayerFixedOverlayCoordEntry> entries, bool isLarge = false, int outlineMode = 0)
    {
        List<FloorIntVector2> coords = new List<FloorIntVector2>(entries.Count);
        foreach (PlayerFixedOverlayCoordEntry entry in entries)
        {
            coords.Add(entry.coord);
        }
        return DrawOverlay(type, coords, isLarge, outlineMode);
    }

    public void ClearById(int id)
    {
        // An unknown or already cleared id is ignored, because Remove just returns false.
        overlays.Remove(id);
    }
}
