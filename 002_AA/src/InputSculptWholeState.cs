/*
 * Raises or lowers a single tile as a whole by vertical mouse drag. A press on a sculptable floor
 * layer stores its heights, or on any floor layer while DevTools reports shift. Each frame the
 * pointer's vertical offset becomes an integer change applied from those stored heights. Release
 * commits the heights, and cancel restores the stored heights before the same commit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InputSculptWholeState : InputBaseState
{
    private bool isSculpting;
    private Vector3 currentSculptMousePosition;
    private float currentSculptStartingDist;
    private Vector3 currentSculptStartingPos;

    private int previousSculptingHeightChange;
    private int lastValidSculptingHeightChange;

    private HighlightOverlayGroup mainOverlayGroup;
    List<FloorTileLayer> sculptingFloorTileLayers = new List<FloorTileLayer>();

    public InputSculptWholeState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
        
    }

    public override void Enter()
    {
        base.Enter();
        this.mainOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
    }

    public override void Exit()
    {
        // Hides the tooltip before releasing the overlay group that UpdateHighlight draws into.
        Tooltip2UI.instance.Deactivate();
        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(this.mainOverlayGroup);
        this.mainOverlayGroup = null;
        base.Exit();
    }

    public override void OnLeftMouseDown()
    {
        string reason = "";

        // Shift from DevTools bypasses the CanSculpt result. With no layer or a non-floor hit, the
        // toast shows an empty reason.
        if ((this.currentHitType == HitType.FLOOR) && (this.currentFloorTileLayer != null) && (this.currentFloorTileLayer.CanSculpt(ref reason) || ResourceSingleton<DevTools>.Instance.IsShift()))
        {
            this.StartSculpt();
        }
        else
        {
            GameUI.instance.ActivateInfoToast(InfoToast.Type.ERROR, "CAN'T SCULPT", reason);
        }
    }

    public override void OnLeftMouseUp()
    {
        if (this.isSculpting)
        {
            this.CompleteSculpting();
        }
    }

    public override void Update()
    {
        if (this.isSculpting)
        {
            this.UpdateSculpt();
        }

        this.UpdateHighlight();
    }

    public override bool Cancel()
    {
        if (this.isSculpting)
        {
            this.CancelSculpting();
            return false;
        }

        return true;
    }

    private void UpdateHighlight()
    {
        this.mainOverlayGroup.Clear();

        if (this.currentFloorTileLayer == null)
        {
            return;
        }

        if (this.currentHitType != HitType.FLOOR)
        {
            return;
        }

        string reason = "";
        // Same test as OnLeftMouseDown, used before a drag to pick the valid or invalid overlay
        // and tooltip. During a drag the gathered layer is highlighted and the tooltip hidden,
        // whatever the test says.
        bool isStateCanSculptPose = this.currentFloorTileLayer.CanSculpt(ref reason) || ResourceSingleton<DevTools>.Instance.IsShift();
        if (this.isSculpting)
        {

            this.mainOverlayGroup.Add(this.sculptingFloorTileLayers, TerrainOverlayTypeId.SculptWhole);
            Tooltip2UI.instance.Deactivate();
        }
        else
        {
            this.mainOverlayGroup.Add(this.currentFloorTileLayer, isStateCanSculptPose? TerrainOverlayTypeId.SculptWhole : TerrainOverlayTypeId.SculptWhole_Invalid);
            Tooltip2UI.instance.Activate(InputSculptState.SculptMode.WHOLE, isStateCanSculptPose? Tooltip2UI.State.SCULPT : Tooltip2UI.State.INVALID_SCULPT, "");
        }
    }

    private void StartSculpt()
    {
        this.isSculpting = true;

        this.currentSculptMousePosition = Input.mousePosition;
        this.currentSculptStartingDist = CameraManager.instance.cam.WorldToScreenPoint(this.currentTerrainInputPosition).z;
        Vector3 v = CameraManager.instance.cam.WorldToScreenPoint(this.currentTerrainInputPosition);
        Vector3 vector2 = CameraManager.instance.cam.ScreenToWorldPoint(new Vector3(this.currentSculptMousePosition.x, this.currentSculptMousePosition.y, v.z));
        this.currentSculptStartingPos = vector2;

        // Cleared first so that only the pressed layer is edited.
        this.sculptingFloorTileLayers.Clear();

        this.sculptingFloorTileLayers.Add(this.currentFloorTileLayer);

        for (int i = 0; i < this.sculptingFloorTileLayers.Count; i++)
        {
            this.sculptingFloorTileLayers[i].StoreCurrentHeight(true);
        }
    }

    private void UpdateSculpt()
    {
        Vector3 currentPosition = CameraManager.instance.cam.ScreenToWorldPoint(new Vector3(this.currentPointerPosition.x, this.currentPointerPosition.y, this.currentSculptStartingDist));

        // Offset times 19, zero between -1 and 1, otherwise rounded toward zero. For example, an
        // offset of -0.2 gives -3.8, so the change is -3.
        float num = (currentPosition.y - this.currentSculptStartingPos.y) * 19f * 1f;
        int heightChange = 0;

        if (num > 1f)
        {
            heightChange = Mathf.FloorToInt(num);
        }
        else if (num < -1f)
        {
            heightChange = Mathf.CeilToInt(num);
        }

        // Reapplied every frame, even when the change is the same as before; layers with an
        // occupier or roads are left unchanged.
        for (int i = 0; i < this.sculptingFloorTileLayers.Count; i++)
        {
            FloorTileLayer floorTileLayer = this.sculptingFloorTileLayers[i];
            if ((floorTileLayer.occupier == null) && (floorTileLayer.GetRoadCount() == 0))
            {
                floorTileLayer.AdjustWholeHeightFromStored(heightChange, false, false, false);
            }
        }
    }


    #region Cancellation

    private void CancelSculpting()
    {
        for (int i = 0; i < this.sculptingFloorTileLayers.Count; i++)
        {
            this.sculptingFloorTileLayers[i].ResetFromStoredHeight();
	        this.sculptingFloorTileLayers[i].SetEnvironmentOccupierVisibility(true);
        }

        this.CompleteSculpting();
    }
    #endregion

    #region Complete

    private void CompleteSculpting()
    {
        // Each layer's four upper heights are copied into a new array and its stored heights
        // cleared. Single player then records a command, while other modes confirm the heights
        // directly.
        this.isSculpting = false;
        List<FloorTileLayerHeightRef> sculptedLayerReferences = new List<FloorTileLayerHeightRef>();
        for (int i = 0; i < this.sculptingFloorTileLayers.Count; i++)
        {
            FloorTileLayer floorTileLayer = this.sculptingFloorTileLayers[i];
            int[] array = new int[4];
            Array.Copy(floorTileLayer.renderUpperHeightData, array, array.Length);
            sculptedLayerReferences.Add(new FloorTileLayerHeightRef
            {
                layerRef = floorTileLayer.GetRef(),
                cornerHeights = array
            });
            floorTileLayer.ClearStoredHeight();
        }

        if (Game.instance.mode == Game.Mode.SINGLEPLAYER)
        {
            Game.instance.RecordUserCommand(new DoSculptUserCommand(sculptedLayerReferences), Player.me);
        }
        else
        {
            for (int j = 0; j < this.sculptingFloorTileLayers.Count; j++)
            {
                this.sculptingFloorTileLayers[j].ConfirmUpperHeights(true);
            }
        }
        // Emptied afterwards, so no layers carry over to the next sculpt.
        this.sculptingFloorTileLayers.Clear();
    }
    #endregion
}
