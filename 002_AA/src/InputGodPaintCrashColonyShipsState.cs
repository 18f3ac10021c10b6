/*
 * Places and removes crashed colony ships in god mode. A pooled preview Flora follows the hovered
 * layer and turns with R. It is marked through a height event and a footprint overlay according to
 * whether the spot is a valid flora position. A Shift click removes a ship under the pointer or
 * occupying the hovered layer. A plain click levels the footprint to the hovered layer's average
 * height and creates the ship. The preview and overlay group are created on Enter and released on
 * Exit, and the preview is also released on game uninit.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputGodPaintCrashColonyShipsState : InputBaseState
{
    private HighlightOverlayGroup mainOverlayGroup;

    private List<FloraID> availableFloraIDs;

    private List<FloorTileLayer> tempLayers;
    private FloraInfo currentFloraInfo;
    private FloraID currentFloraID;
    private FloorIntVector2 currentRotation;
    private Flora tempEntity;

    public static event System.Action<FloraID> onFloraIDChanged;

    public InputGodPaintCrashColonyShipsState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
        // Only one ID is offered, so the current ID starts as Crashed_Colony_Ship; rotation starts
        // at NORTH.
        availableFloraIDs = new List<FloraID>() { FloraID.Crashed_Colony_Ship };
        tempLayers = new List<FloorTileLayer>();
        currentFloraID = FloraID.Crashed_Colony_Ship;
        currentRotation = FloorIntVector2.NORTH;
    }

    public override void UnInitGame()
    {
        base.UnInitGame();

        ClearPrefab();
        tempLayers.Clear();
    }

    public override void Enter()
    {
        ChangeUtility(currentFloraID);

        mainOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
    }

    public override void Exit()
    {
        ClearPrefab();

        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(mainOverlayGroup);
        mainOverlayGroup = null;
        tempLayers.Clear();

        base.Exit();
    }

    public override void OnLeftMouseDown()
    {
        if (IsShiftPressed())
        {
            TryRemoveUtility();
        }
        else
        {
            PlaceUtility();
        }
    }

    public override void OnLeftMouseUp()
    {
    }

    public override void OnScrollLeft()
    {
    }

    public override void OnScrollRight()
    {
    }

    public override void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            currentRotation.Rotate(1);
        }

        UpdateHighlights();
    }

    /// <summary>
    /// Sets the ID and its info, makes sure a preview exists, and notifies listeners. PlaceUtility
    /// and UpdateHighlights read the base offsets from currentFloraInfo, so it must be set here
    /// first.
    /// </summary>
    public void ChangeUtility(FloraID FloraID)
    {
        currentFloraID = FloraID;
        currentFloraInfo = currentFloraID.ToInfo();
        CreatePrefab();
        onFloraIDChanged?.Invoke(currentFloraID);
    }

    private void ChangeFlora(int change)
    {
    }

    /// <summary>
    /// Returns the preview to the pool and clears the field so CreatePrefab can make a new one.
    /// </summary>
    private void ClearPrefab()
    {
        if (tempEntity != null)
        {
            TPool<Flora>.Release(tempEntity);
            tempEntity = null;
        }
    }

    /// <summary>
    /// Creates a preview only when none exists, marking it as temporary and giving it a render.
    /// </summary>
    private void CreatePrefab()
    {
        if (tempEntity == null)
        {
            tempEntity = Entity.GenerateObject<Flora>((byte)currentFloraID);
            tempEntity.OnTempCreation();
            tempEntity.CreateRender();
        }
    }

    /// <summary>
    /// Tries the entity render under the pointer first, then the hovered layer's occupier. Either
    /// path destroys only a Crashed_Colony_Ship and returns true; otherwise it returns false.
    /// </summary>
    private bool TryRemoveUtility()
    {
        if (currentFloorTileLayer == null) { return false; }

        EntityRender eRender;
        if (GetEntityRenderAtInputPosition(out eRender) &&
            eRender.entity.type == EntityInfo.Type.FLORA &&
            (eRender.entity as Flora).typeId == FloraID.Crashed_Colony_Ship)
        {
            Game.instance.DestroyFlora(eRender.entity as Flora);
            return true;
        }

        Flora flora;
        if ((currentFloorTileLayer != null) && currentFloorTileLayer.HasOccupier(out flora) && flora.typeId == FloraID.Crashed_Colony_Ship)
        {
            Game.instance.DestroyFlora(flora);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ctrl blocks placement. Each base offset is rotated by the current rotation and added to the
    /// hovered coordinate. All four corners of that tile's land layer are set to the hovered
    /// layer's average upper height before the ship is created.
    /// </summary>
    private void PlaceUtility()
    {
        if (currentFloorTileLayer != null)
        {
            if (IsControlPressed()) { return; }

            foreach (BuildingBaseOffset baseOffset in currentFloraInfo.baseOffsets)
            {
                FloorIntVector2 targetCoord = currentFloorTileLayer.coord + FloorIntVector2.Rotate(baseOffset.coord, currentRotation);
                FloorTileLayer targetFloorTileLayer = (FloorTileLayer)Game.instance.floorData.GetLandLayer(targetCoord);

                if (targetFloorTileLayer != null)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        targetFloorTileLayer.SetCoreCornerHeight(i, currentFloorTileLayer.avgUpperHeight, true, false);
                    }
                }
            }

            Game.instance.CreateFlora(currentFloraID, currentFloorTileLayer, currentRotation).CreateRender();
        }
    }



    private void UpdateHighlights()
    {
        // Nothing runs until the preview has a render.
        if (tempEntity?.GetRender() == null) { return; }

        mainOverlayGroup.Clear();

        bool isValidPos = false;

        FloorTileLayer layer = (FloorTileLayer)currentFloorTileLayer;

        if (layer != null)
        {
            FloorRender.SetLayerHeight(tempEntity.GetRender().transform, layer);
            isValidPos = Game.instance.IsValidFloraPosition(Player.me, currentFloraID, layer, currentRotation).isSuccess;
        }

        // The Height event gets 0 when the spot is valid and Shift is up, and 1 otherwise.
        tempEntity.AddEvent(EntityEvent.Type.Height, (isValidPos && !IsShiftPressed()) ? 0 : 1);

        if (layer == null) { return; }

        FloorRender.SetLayerHeight(tempEntity.GetRender().transform, layer);
        tempEntity.GetRender().transform.rotation = Quaternion.Euler(new Vector3(0, currentRotation.ConvertToDegrees(), 0));
        tempEntity.AddEvent(EntityEvent.Type.PositionUpdated, 0);

        // Footprint layers are collected from the rotated base offsets the same way PlaceUtility
        // levels them, iterating from the last offset. Offsets with no land layer are left out of
        // the overlay.
        tempLayers.Clear();

        List<BuildingBaseOffset> baseOffsets = currentFloraInfo.baseOffsets;
        int num = baseOffsets.Count;
        while (num-- > 0)
        {
            FloorIntVector2 targetCoord = layer.coord + FloorIntVector2.Rotate(baseOffsets[num].coord, currentRotation);
            FloorTileLayer targetLayer = (FloorTileLayer)Game.instance.floorData.GetLandLayer(targetCoord);

            if (targetLayer != null)
            {
                tempLayers.Add(targetLayer);
            }
        }

        mainOverlayGroup.Add(tempLayers, isValidPos ? TerrainOverlayTypeId._Valid : TerrainOverlayTypeId._Invalid);
    }
}
