using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The terrain's render: one FloorTileLayerRender per layer, made on first use; changed layers are
/// queued and refreshed once per frame. World position of a layer: the tile's centre, height
/// scaled by 0.1 (FloorVector3.ToWorldVector3).
/// </summary>
public class FloorRender : MonoBehaviour
{
    /// <summary>
    /// What the pointer's ray hit.
    /// </summary>
    public enum CursorLayerHitType
    {
        NONE,
        TERRAIN,
        WATER
    }

    public HighlightOverlayRenderManager highlightOverlayRenderManager = new HighlightOverlayRenderManager();
    public GridOverlayRenderManager gridOverlayRenderManager = new GridOverlayRenderManager();
    public RouteOverlayRenderManager routeOverlayRenderManager = new RouteOverlayRenderManager();

    private readonly Dictionary<FloorTileLayer, FloorTileLayerRender> layerRenders = new Dictionary<FloorTileLayer, FloorTileLayerRender>();
    private readonly HashSet<(FloorTileLayer layer, FloorTileLayerRender.RefreshTypes type)> changedLayers = new HashSet<(FloorTileLayer, FloorTileLayerRender.RefreshTypes)>();
    private readonly List<(FloorTileLayer layer, FloorTileLayerRender.RefreshTypes type)> refreshing = new List<(FloorTileLayer, FloorTileLayerRender.RefreshTypes)>();

    public FloorTileLayerRender GetFloorTileLayerRender(FloorTileLayer layer)
    {
        if (!layerRenders.TryGetValue(layer, out FloorTileLayerRender render))
        {
            render = FloorTileLayerRender.Create(layer);
            layerRenders[layer] = render;
        }
        return render;
    }

    public void SetFloorTileLayerChanged(FloorTileLayer layer, FloorTileLayerRender.RefreshTypes type)
    {
        changedLayers.Add((layer, type));
    }

    void LateUpdate()
    {
        if (changedLayers.Count == 0) return;

        refreshing.AddRange(changedLayers);
        changedLayers.Clear();
        foreach (var change in refreshing)
        {
            FloorTileLayerRender render = GetFloorTileLayerRender(change.layer);
            Color ownerColour = render.ownerColour;
            render.Refresh(change.type);
            // A tile won by a player (its first layer's colour turned to the new owner's) plays the gain effect.
            Player owner = change.layer.parentTile.owner;
            if (change.type == FloorTileLayerRender.RefreshTypes.OWNER && owner != null && render.ownerColour != ownerColour && change.layer == change.layer.parentTile.layers[0])
                PlayTerritoryGain(change.layer, owner);
        }
        refreshing.Clear();
    }

    void PlayTerritoryGain(FloorTileLayer layer, Player owner)
    {
        TerritoryGainTileEffectRender effect = ResourceSingleton<AssetPoolManager>.Instance.Get<TerritoryGainTileEffectRender>();
        effect.Activate();
        SetGroundLocationDirect(effect.transform, layer);
        effect.Init(owner);
        effect.TriggerSound(owner);
        effect.AutoPlayAndDestroy();
    }

    /// <summary>
    /// height: in floor units; below zero, the layer's average height.
    /// </summary>
    public Vector3 GetGroundLocation(FloorTileLayer layer, float height = -1)
    {
        FloorVector3 position = layer.coord.ToWorldFloorVector3FromCoord();
        position.y = height < 0 ? layer.avgLayerHeight : height;
        return position.ToWorldVector3();
    }

    public void SetGroundLocationDirect(Transform tfm, FloorTileLayer layer, float height = -1)
    {
        tfm.position = GetGroundLocation(layer, height);
    }

    /// <summary>
    /// Puts tfm on the drawn ground straight below worldPos, as a ray cast down from rayHeight would
    /// find it: the tile's land layer, or its top water layer when isWaterHit and there is water.
    /// Nothing moves when the point is off the map or the ground is above the ray's start.
    /// </summary>
    public void SetGroundLocationRaycast(Vector3 worldPos, Transform tfm, float rayHeight, bool isWaterHit)
    {
        FloorIntVector2 coord = new FloorIntVector2(Mathf.FloorToInt(worldPos.x), Mathf.FloorToInt(worldPos.z));
        FloorTileLayer layer = isWaterHit ? Game.instance.floorData.GetTopWaterLayer(coord) : null;
        if (layer == null)
        {
            layer = Game.instance.floorData.GetLandLayer(coord);
        }
        if (layer == null)
        {
            return;
        }
        float height = GetLayerHeight(worldPos, layer);
        if (height <= rayHeight)
        {
            tfm.position = new Vector3(worldPos.x, height, worldPos.z);
        }
    }

    /// <summary>
    /// World height of the layer's drawn surface under worldPos: its four corner heights
    /// (0 top left, 1 top right, 2 bottom left, 3 bottom right; top is +z) blended by position.
    /// </summary>
    public static float GetLayerHeight(Vector3 worldPos, FloorTileLayer layer)
    {
        int[] h = layer.renderUpperHeightData;
        float fx = Mathf.Clamp01(worldPos.x - layer.coord.x);
        float fz = Mathf.Clamp01(worldPos.z - layer.coord.y);
        float top = Mathf.Lerp(h[0], h[1], fx);
        float bottom = Mathf.Lerp(h[2], h[3], fx);
        return Mathf.Lerp(bottom, top, fz) * 0.1f;
    }

    public static Vector3 GetLayerNormal(Vector3 worldPos, FloorTileLayer layer)
    {
        int[] h = layer.renderUpperHeightData;
        float fx = Mathf.Clamp01(worldPos.x - layer.coord.x);
        float fz = Mathf.Clamp01(worldPos.z - layer.coord.y);
        float slopeX = Mathf.Lerp(h[3] - h[2], h[1] - h[0], fz) * 0.1f;
        float slopeZ = Mathf.Lerp(h[0] - h[2], h[1] - h[3], fx) * 0.1f;
        return new Vector3(-slopeX, 1f, -slopeZ).normalized;
    }

    /// <summary>
    /// Puts tfm on the layer's surface, keeping its x and z.
    /// </summary>
    public static void SetLayerHeight(Transform tfm, FloorTileLayer layer)
    {
        Vector3 position = tfm.position;
        position.y = GetLayerHeight(position, layer);
        tfm.position = position;
    }
}
