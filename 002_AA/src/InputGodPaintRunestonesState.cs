/*
 * Map-editor input state that previews, places and removes runestone flora at the hovered floor
 * tile. Enter builds a temporary preview Flora through ChangeFlora and takes overlay group 0. Each
 * Update handles the rotation hotkey, lets F swap runestone size, applies scroll rotation, and
 * then moves, tints and outlines the preview. A left click either levels the footprint and creates
 * the flora, or with Shift removes one. Exit and UnInitGame destroy the preview; Exit also
 * releases the overlay group, so UpdateHighlights relies on Enter having run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputGodPaintRunestonesState : InputBaseState
{
    /// <summary>
    /// Taken in Enter and released and nulled in Exit; UpdateHighlights clears and refills it every
    /// frame.
    /// </summary>
    HighlightOverlayGroup mainOverlayGroup;

    List<FloraID> availableFloraIDs;
    /// <summary>
    /// Scratch list of footprint tiles that UpdateHighlights reuses each frame; it is emptied on
    /// exit and uninit so it keeps no tile references.
    /// </summary>
    List<FloorTileLayer> tempLayers;

    FloraInfo currentFloraInfo;
    FloraID currentFloraID;
    FloorIntVector2 currentRotation;
    /// <summary>
    /// Preview entity that is not placed in the game; CreatePrefab makes it and ClearPrefab
    /// destroys it.
    /// </summary>
    Flora tempEntity;

    // Random properties
    private float rndScale;
    /// <summary>
    /// Stays zero in this class, so placed flora get no sub-tile offset.
    /// </summary>
    private Vector3 rndSubPos;
    /// <summary>
    /// Yaw in degrees for flora that can rotate freely; ChangeFlora rerolls it and scrolling while
    /// the rotation key is held adjusts it.
    /// </summary>
    private float rndRotation;

    // Adjustment properties
    bool isPreAdjustingRotation;

    /// <summary>
    /// Hovered layer and terrain position captured on the first frame the rotation key is held.
    /// </summary>
    FloorTileLayer preAdjustmentFixedCurrentFloorTileLayer;
    Vector3 preAdjustmentFixedCurrentTerrainInputPosition;

    /// <summary>
    /// Degrees per unit of the scroll axis: an axis value of 0.1 turns the flora by 3 degrees.
    /// </summary>
    const float ROTATION_MULTIPLIER = 30f;


    /// <summary>
    /// Raised at the end of every ChangeFlora call, including the call made from Enter.
    /// </summary>
    public static event Action<FloraID> onFloraIDChanged;

    /***************************
    * Constructor and Modifiers
    ***************************/
    public InputGodPaintRunestonesState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
        availableFloraIDs = new List<FloraID>() { FloraID.Small_Runestone, };
        tempLayers = new List<FloorTileLayer>();

        currentFloraID = FloraID.Small_Runestone;
        // currentRotation is assigned only here, so previews and placements in this class always
        // face north.
        currentRotation = FloorIntVector2.NORTH;

        // Random modifiers
        rndScale = 1;
        rndSubPos = Vector3.zero;
    }

    public override void UnInitGame()
    {
        base.UnInitGame();

        ClearPrefab();
        tempLayers.Clear();
    }

    public override void Enter()
    {
        // Rebuilds the preview and rerolls its rotation, so every entry starts with a fresh
        // preview of the last chosen runestone.
        ChangeFlora(currentFloraID);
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


    /********
    * Input
    ********/
    public override void OnLeftMouseDown()
    {
        // Shift turns a left click from placing into removing.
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
        // Pre adjustments
        if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.MapEditorChangeRotation]))
        {
            // The snapshot is taken only on the first frame the key is held, so the stored
            // position stays fixed while it remains held.
            if (!isPreAdjustingRotation)
            {
                StartPreAdjustmentRotation();
            }
        }
        else
        {
            StopPreAdjustmentRotation();
        }

        // F swaps between the two runestone sizes; any other flora id is left unchanged.
        if (Input.GetKeyDown(KeyCode.F))
        {
            if (currentFloraID == FloraID.Small_Runestone)
            {
                ChangeFlora(FloraID.Large_Runestone);
            }
            else if (currentFloraID == FloraID.Large_Runestone)
            {
                ChangeFlora(FloraID.Small_Runestone);
            }
        }

        // Runs after the F toggle so the can360Rotate check uses the current flora, and before
        // UpdateHighlights so the preview shows this frame's angle.
        UpdatePreAdjustments();


        // Update
        UpdateHighlights();
    }


    /***********
    * Modifers
    ***********/
    public void ChangeFlora(FloraID FloraID)
    {
        currentFloraID = FloraID;
        currentFloraInfo = currentFloraID.ToInfo();
        // Must come before CreatePrefab, which does nothing while a preview exists; otherwise the
        // old flora's preview would stay.
        ClearPrefab();

        IterateRandomProperties();
        CreatePrefab();

        onFloraIDChanged?.Invoke(currentFloraID);
    }

    private void IterateRandomProperties()
    {
        IterateRandomRotation();
    }

    private void IterateRandomRotation()
    {
        // Reset to zero so flora that cannot rotate freely keep their base facing.
        rndRotation = 0;
        if (currentFloraInfo.can360Rotate)
        {
            rndRotation = UnityEngine.Random.Range(0f, 360f);
        }
    }


    /***************
    * Pre Additions
    ***************/
    void StartPreAdjustmentRotation()
    {
        isPreAdjustingRotation = true;
        preAdjustmentFixedCurrentFloorTileLayer = currentFloorTileLayer;
        preAdjustmentFixedCurrentTerrainInputPosition = currentTerrainInputPosition;
    }

    void StopPreAdjustmentRotation()
    {
        isPreAdjustingRotation = false;
    }

    void UpdatePreAdjustments()
    {
        if (isPreAdjustingRotation && currentFloraInfo.can360Rotate)
        {
            // Scrolling by -0.1 subtracts 3 degrees; the value is not wrapped, so it can go past
            // 360 or below 0.
            rndRotation += Input.GetAxis("Mouse ScrollWheel") * ROTATION_MULTIPLIER;
        }
    }


    /***********
    * Modifers
    ***********/
    private void ChangeFlora(int change)
    {
    }

    private void ClearPrefab()
    {
        if (tempEntity != null)
        {
            tempEntity.DestroyRender();
            tempEntity = null;
        }
    }

    private void CreatePrefab()
    {
        if (tempEntity == null)
        {
            // The preview is generated from the flora id cast to a byte, then marked as temporary
            // before its render is made.
            tempEntity = Entity.GenerateObject<Flora>((byte)currentFloraID);
            tempEntity.OnTempCreation();
            tempEntity.CreateRender();
        }
    }

    /**********
    * Utility
    **********/
    private bool TryRemoveUtility()
    {
        if (currentFloorTileLayer == null)
        {
            return false;
        }

        // First looks at the entity rendered under the cursor, and only removes it if it is a
        // small or large runestone.
        if (GetEntityRenderAtInputPosition(out EntityRender entityRender))
        {
            if (entityRender.entity.type == EntityInfo.Type.FLORA)
            {
                if ((entityRender.entity as Flora).typeId == FloraID.Small_Runestone
                    || (entityRender.entity as Flora).typeId == FloraID.Large_Runestone)
                {
                    Game.instance.DestroyFlora(entityRender.entity as Flora);
                    return true;
                }
            }
        }

        if (currentFloorTileLayer != null)
        {
            // At sets inside of a flora, we need to search the flora entity a little differently
            if (currentFloorTileLayer.HasOccupier(out Flora foundFlora))
            {
                if (foundFlora.typeId == FloraID.Crashed_Colony_Ship)
                {
                    Game.instance.DestroyFlora(foundFlora);
                    return true;
                }
            }
        }

        return false;
    }

    private void PlaceUtility()
    {
        if (currentFloorTileLayer != null)
        {
            // prevent multiple events from firing due to how mouse down/up fires events
            if (IsControlPressed())
            {
                return;
            }

            // Flatten land
            foreach (BuildingBaseOffset currentOffset in currentFloraInfo.baseOffsets)
            {
                var rotatedCoord = FloorIntVector2.Rotate(currentOffset.coord, currentRotation);
                var relatedCoord = currentFloorTileLayer.coord + rotatedCoord;

                var localFloorTileLayer = Game.instance.floorData.GetLandLayer(relatedCoord);
                if (localFloorTileLayer != null)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        localFloorTileLayer.SetCoreCornerHeight(i, currentFloorTileLayer.avgUpperHeight, true, false);
                    }
                }
            }


            // rndRotation is not rerolled after placing, so repeated clicks place flora at the
            // same angle until ChangeFlora runs.
            var entity = Game.instance.CreateFlora(
                currentFloraID,
                currentFloorTileLayer,
                currentRotation,
                rndSubPos, rndRotation, rndScale
            );

            entity.CreateRender();
        }
    }

    /************
    * Highlights
    ************/
    private void UpdateHighlights()
    {
        // Without a preview or its render there is nothing to position, tint or outline.
        if (tempEntity == null || !tempEntity.TryGetRender(out var render))
        {
            return;
        }

        mainOverlayGroup.Clear();

        var isValidPosition = false;
        var currentFloorTileLayer = this.currentFloorTileLayer;
        if (currentFloorTileLayer != null)
        {
            FloorRender.SetLayerHeight(tempEntity.GetRender().transform, currentFloorTileLayer);

            isValidPosition = Game.instance.IsValidFloraPosition(Player.me, currentFloraID, currentFloorTileLayer, currentRotation).isSuccess;
        }

        // Tint 1 marks a valid spot outside remove mode; in every other case, including no hovered
        // tile, the tint is 0.
        tempEntity.AddEvent(EntityEvent.Type.TintColorUpdate, (isValidPosition && !IsShiftPressed()) ? 1 : 0);

        if (currentFloorTileLayer == null)
        {
            return;
        }

        FloorRender.SetLayerHeight(render.transform, currentFloorTileLayer);
        render.transform.rotation = Quaternion.Euler(new Vector3(0, currentRotation.ConvertToDegrees(), 0));

        // mainSubTfm is reset to identity before rndRotation is applied, so the angle does not
        // build up frame after frame; without a sub-transform the yaw is added onto the root's
        // north facing set above.
        if (currentFloraInfo.can360Rotate)
        {
            var mainSubTfm = render.transform;
            if ((render as FloraRender).mainSubTfm != null)
            {
                mainSubTfm = (render as FloraRender).mainSubTfm;
                mainSubTfm.rotation = Quaternion.identity;
            }

            mainSubTfm.rotation *= Quaternion.AngleAxis(rndRotation, Vector3.up);
        }

        tempEntity.AddEvent(EntityEvent.Type.PositionUpdated);

        // Collect base offsets
        tempLayers.Clear();
        var baseOffsets = currentFloraInfo.baseOffsets;

        int i = baseOffsets.Count;
        // Walks the offsets backwards; offsets that land outside the land layers are skipped, so
        // the outline can show fewer tiles than the footprint.
        while (i-- > 0)
        {
            var rotatedCoord = FloorIntVector2.Rotate(baseOffsets[i].coord, currentRotation);
            var relatedCoord = currentFloorTileLayer.coord + rotatedCoord;

            var localFloorTileLayer = Game.instance.floorData.GetLandLayer(relatedCoord);
            if (localFloorTileLayer != null)
            {
                tempLayers.Add(localFloorTileLayer);
            }
        }

        // The whole footprint is shown as buildable or not buildable based on the single validity
        // check for the anchor tile.
        mainOverlayGroup.Add(tempLayers, isValidPosition ? TerrainOverlayTypeId.CAN_BUILD : TerrainOverlayTypeId.CANT_BUILD);
    }
}
