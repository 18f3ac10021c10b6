using System.Collections.Generic;

/// <summary>
/// A set of terrain highlights drawn together (e.g. the tiles a sculpt will change). Add sets the
/// overlay on each layer's render; Clear takes the group's overlays off again.
/// </summary>
public class HighlightOverlayGroup
{
    public int priority;

    private readonly Dictionary<FloorTileLayer, TerrainOverlayTypeId> layers = new Dictionary<FloorTileLayer, TerrainOverlayTypeId>();

    public void Add(FloorTileLayer layer, TerrainOverlayTypeId overlayTypeId)
    {
        if (layer == null) return;
        layers[layer] = overlayTypeId;
        GameRender.instance.floorRender.GetFloorTileLayerRender(layer).SetOverlay(overlayTypeId);
    }

    public void Add(IEnumerable<FloorTileLayer> layers, TerrainOverlayTypeId overlayTypeId)
    {
        foreach (FloorTileLayer layer in layers)
        {
            Add(layer, overlayTypeId);
        }
    }

    public void Clear()
    {
        foreach (FloorTileLayer layer in layers.Keys)
        {
            GameRender.instance.floorRender.GetFloorTileLayerRender(layer).ClearOverlay();
        }
        layers.Clear();
    }
}
