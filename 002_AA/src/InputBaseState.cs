using UnityEngine;

/// <summary>
/// Base of the player's input modes (select, sculpt, paint, ...). InputManager makes one per mode,
/// sets the pointer fields before each Update and passes clicks and scrolls on.
/// </summary>
public class InputBaseState
{
    /// <summary>
    /// Older name of a terrain hit, used by the sculpt states.
    /// </summary>
    protected static class HitType
    {
        public const FloorRender.CursorLayerHitType FLOOR = FloorRender.CursorLayerHitType.TERRAIN;
    }

    public InputManager.InputMode inputMode;
    protected bool isDebug;

    /// <summary>
    /// The layer under the pointer (null for none), where the pointer's ray meets it, and whether it
    /// differs from the previous frame's.
    /// </summary>
    protected FloorTileLayer currentFloorTileLayer;
    protected Vector3 currentTerrainInputPosition;
    protected bool hasFloorTileLayerChanged;
    protected Vector3 currentPointerPosition;
    protected FloorRender.CursorLayerHitType currentHitType;
    protected MapLayerID currentLayerHit;

    public InputBaseState(InputManager.InputMode inputMode, bool isDebug)
    {
        this.inputMode = inputMode;
        this.isDebug = isDebug;
    }

    public virtual void Enter()
    {
    }

    public virtual void Exit()
    {
        currentFloorTileLayer = null;
        hasFloorTileLayerChanged = false;
        currentHitType = FloorRender.CursorLayerHitType.NONE;
    }

    public virtual void UnInitGame()
    {
        currentFloorTileLayer = null;
    }

    public virtual void Update()
    {
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void OnLeftMouseDown()
    {
    }

    public virtual void OnLeftMouseUp()
    {
    }

    public virtual void OnScrollLeft()
    {
    }

    public virtual void OnScrollRight()
    {
    }

    /// <summary>
    /// Drops what the mode is in the middle of. True when there was nothing to drop, so the
    /// manager leaves the mode.
    /// </summary>
    public virtual bool Cancel()
    {
        return true;
    }

    public virtual InputManager.TerrainHitMode GetTerrainHitMode()
    {
        return InputManager.TerrainHitMode.LAND;
    }

    internal void SetPointer(Vector3 pointerPosition, MapLayerID layerHit, FloorTileLayer layer, Vector3 terrainPosition)
    {
        currentPointerPosition = pointerPosition;
        currentLayerHit = layerHit;
        hasFloorTileLayerChanged = layer != currentFloorTileLayer;
        currentFloorTileLayer = layer;
        currentHitType = layer == null ? FloorRender.CursorLayerHitType.NONE
            : layer.IsWater() ? FloorRender.CursorLayerHitType.WATER : FloorRender.CursorLayerHitType.TERRAIN;
        if (layer != null)
        {
            currentTerrainInputPosition = terrainPosition;
        }
    }

    protected bool IsControlPressed()
    {
        return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
    }

    protected bool IsShiftPressed()
    {
        return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
    }

    protected bool IsAltPressed()
    {
        return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
    }

    /// <summary>
    /// The render of the entity on the layer under the pointer, if any.
    /// </summary>
    protected bool GetEntityRenderAtInputPosition(out EntityRender entityRender)
    {
        entityRender = null;
        if (currentLayerHit != MapLayerID.TERRAIN || currentFloorTileLayer == null || currentFloorTileLayer.occupier == null)
        {
            return false;
        }
        return currentFloorTileLayer.occupier.TryGetRender(out entityRender);
    }
}
