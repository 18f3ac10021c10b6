using System.Collections.Generic;

/// <summary>
/// One grid overlay drawn over a set of tiles (e.g. the hovered coord).
/// </summary>
public class GridOverlayRender
{
    public enum Type
    {
        CoordOverlay
    }

    public Type type;
    public List<FloorIntVector2> coords = new List<FloorIntVector2>();
    public bool isLarge;
    public int outlineMode;
}
