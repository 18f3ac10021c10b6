using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays paths: a first click fixes the start tile, the route then follows the pointer (straight
/// along x, then along y) as a prepared preview, and a second click orders it and starts the next
/// stretch from its end. SetAutoStart fixes the start before the mode is entered (Control-click on
/// an existing route). Cancel drops the stretch being laid.
/// </summary>
public class InputPathState : InputBaseState
{
    public LandRouteID routeTypeId = LandRouteID.DIRT_PATH;

    private FloorTileLayer startLayer;
    private FloorTileLayer autoStartLayer;
    private UserCommand previewCommand;
    private readonly List<FloorTileLayer> routeLayers = new List<FloorTileLayer>();

    public InputPathState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    /// <summary>
    /// The next Enter starts the route on this layer without a click.
    /// </summary>
    public void SetAutoStart(FloorTileLayer layer)
    {
        autoStartLayer = layer;
    }

    public void SetRouteType(LandRouteID routeTypeId)
    {
        this.routeTypeId = routeTypeId;
        RefreshPreview();
    }

    protected virtual UserCommand CreateCommand(List<FloorTileLayer> layers)
    {
        return new CreatePathUserCommand(routeTypeId, layers);
    }

    public override void Enter()
    {
        startLayer = autoStartLayer;
        autoStartLayer = null;
    }

    public override void Exit()
    {
        ClearPreview();
        startLayer = null;
        base.Exit();
    }

    public override void UnInitGame()
    {
        // The game's layers are gone, so the preview is forgotten rather than unprepared.
        previewCommand = null;
        startLayer = null;
        autoStartLayer = null;
        base.UnInitGame();
    }

    public override void Update()
    {
        if (startLayer != null && hasFloorTileLayerChanged)
        {
            RefreshPreview();
        }
    }

    public override void OnLeftMouseDown()
    {
        if (currentFloorTileLayer == null)
        {
            return;
        }
        if (startLayer == null)
        {
            startLayer = currentFloorTileLayer;
            RefreshPreview();
            return;
        }
        if (!GetRouteLayers(startLayer, currentFloorTileLayer, routeLayers) || routeLayers.Count < 2)
        {
            return;
        }
        ClearPreview();
        Game.instance.RecordUserCommand(CreateCommand(new List<FloorTileLayer>(routeLayers)), Player.me);
        // The laid tiles raise dust.
        foreach (FloorTileLayer layer in routeLayers)
        {
            PlacePathRoadDustEffectRender dust = ResourceSingleton<AssetPoolManager>.Instance.Get<PlacePathRoadDustEffectRender>();
            dust.Activate();
            GameRender.instance.floorRender.SetGroundLocationDirect(dust.transform, layer);
            dust.AutoPlayAndDestroy();
        }
        startLayer = currentFloorTileLayer;
    }

    public override bool Cancel()
    {
        if (startLayer == null)
        {
            return true;
        }
        ClearPreview();
        startLayer = null;
        return false;
    }

    private void RefreshPreview()
    {
        ClearPreview();
        if (startLayer == null || currentFloorTileLayer == null || Player.me == null)
        {
            return;
        }
        if (GetRouteLayers(startLayer, currentFloorTileLayer, routeLayers) && routeLayers.Count >= 2)
        {
            previewCommand = CreateCommand(new List<FloorTileLayer>(routeLayers));
            previewCommand.playerId = Player.me.gameId;
            previewCommand.Prepare();
        }
    }

    private void ClearPreview()
    {
        if (previewCommand != null)
        {
            previewCommand.Unprepare();
            previewCommand = null;
        }
    }

    /// <summary>
    /// The land layers from start to end, first along x then along y. False if one is off the map.
    /// </summary>
    private static bool GetRouteLayers(FloorTileLayer start, FloorTileLayer end, List<FloorTileLayer> layers)
    {
        layers.Clear();
        FloorIntVector2 coord = start.coord;
        layers.Add(start);
        while (coord != end.coord)
        {
            if (coord.x != end.coord.x)
            {
                coord.x += (int)Mathf.Sign(end.coord.x - coord.x);
            }
            else
            {
                coord.y += (int)Mathf.Sign(end.coord.y - coord.y);
            }
            FloorTileLayer layer = Game.instance.floorData.IsInBounds(coord) ? Game.instance.floorData.GetLandLayer(coord) : null;
            if (layer == null)
            {
                return false;
            }
            layers.Add(layer);
        }
        return true;
    }
}
