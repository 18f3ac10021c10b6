/*
 * Lets the player reshape floor terrain by pressing on a tile and dragging the mouse up or down.
 * Depending on the mode, the drag moves a whole tile, one side, one corner, or a corner shared
 * with matching neighbours; a further mode resets tiles under the pointer. A press stores each
 * affected layer's heights, and each frame the pointer's vertical world offset becomes an integer
 * change applied relative to those stored heights. Release commits the final corner heights, and
 * cancel first restores the stored heights. An overlay group taken in Enter and released in Exit
 * is rebuilt every frame to show what would be affected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InputSculptState : InputBaseState
{
    /// <summary>
    /// Raised by ChangeMode with the newly chosen mode, including when scrolling cycles through the
    /// modes.
    /// </summary>
    public static event Action<InputSculptState.SculptMode> onModeChanged;

    /// <summary>
    /// Kept between 1 and 5 by ChangeSculptSize.
    /// </summary>
    private int sculptCount = 1;
    private SculptMode sculptMode;
    /// <summary>
    /// True from a valid press until CompleteSculpting; Update only applies height changes while it
    /// is set.
    /// </summary>
    private bool isSculpting;
    /// <summary>
    /// Set only by a RESET press; while true, UpdateSculpt records a reset for the tile under the
    /// pointer instead of computing a height change.
    /// </summary>
    private bool isPaintingReset;
    /// <summary>
    /// Corner from 0 to 3, fixed at press time for CORNER and VERTEX drags, so moving over another
    /// corner mid-drag does not switch the target.
    /// </summary>
    private int sculptCornerIndex;
    private int sculptSideIndex;
    private Vector3 currentSculptMousePosition;
    /// <summary>
    /// Screen-space depth of the pressed terrain point. Later pointer positions are projected back
    /// into the world at this same depth, so their vertical offset can be compared with
    /// currentSculptStartingPos.
    /// </summary>
    private float currentSculptStartingDist;
    private Vector3 currentSculptStartingPos;

    /// <summary>
    /// Height change applied on the last frame; a new edit is only made when the change differs
    /// from it.
    /// </summary>
    private int previousSculptingHeightChange;
    /// <summary>
    /// Latest VERTEX height change that left every gathered layer's neighbour count unchanged; used
    /// to roll back a change that altered a count.
    /// </summary>
    private int lastValidSculptingHeightChange;

    private HighlightOverlayGroup mainOverlayGroup;
    /// <summary>
    /// Layers edited by WHOLE, SIDE and CORNER drags. Each stores its heights at press time, so
    /// edits are offsets from those values.
    /// </summary>
    List<FloorTileLayer> sculptingFloorTileLayers = new List<FloorTileLayer>();
    /// <summary>
    /// Layer and corner pairs that a VERTEX drag moves together.
    /// </summary>
    List<FloorTileLayerCorner> sculptingVertexFloorTileLayers = new List<FloorTileLayerCorner>();

    private InteractionFeedback interactionFeedback = new InteractionFeedback();

    public InputSculptState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    /// <summary>
    /// Drops the layers of any drag in progress without restoring or committing them, and replaces
    /// the feedback object.
    /// </summary>
    public override void UnInitGame()
    {
        base.UnInitGame();

        this.sculptingFloorTileLayers.Clear();
        this.sculptingVertexFloorTileLayers.Clear();

        this.interactionFeedback = new InteractionFeedback();
    }

    public override void Enter()
    {
        base.Enter();
        // UpdateHighlight draws into this group every frame, so Update must not run before Enter
        // has set it.
        this.mainOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
    }

    public override void Exit()
    {
        base.Exit();
        // The group is released here and the field is nulled, so nothing can draw into it after
        // release.
        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(this.mainOverlayGroup);
        this.mainOverlayGroup = null;
    }

    /// <summary>
    /// Starts a drag only on a floor hit whose layer allows sculpting. Otherwise it shows an error
    /// toast with the reason CanSculpt wrote; when the hit was not floor, that reason stays empty.
    /// </summary>
    public override void OnLeftMouseDown()
    {
        if (this.currentFloorTileLayer == null)
        {
            return;
        }

        string reason = "";

        if ((this.currentHitType == HitType.FLOOR) && this.currentFloorTileLayer.CanSculpt(ref reason))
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
        // Release always commits, even when no drag started; in that case the commit works on
        // empty lists.
        this.CompleteSculpting();
    }

    public override void OnScrollLeft()
    {
        this.ChangeSculptIndex(-1);
    }

    public override void OnScrollRight()
    {
        this.ChangeSculptIndex(1);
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
        // Returns false when a drag was in progress and has been rolled back, and true when there
        // was nothing to cancel.
        if (this.isSculpting)
        {
            this.CancelSculpting();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Steps through SculptMode by change and wraps at both ends. With six modes, stepping -1 from
    /// WHOLE (0) gives 5, and stepping +1 from 5 gives 0.
    /// </summary>
    private void ChangeSculptIndex(int change)
    {
        int num = (int)this.sculptMode;
        int length = Enum.GetNames(typeof(SculptMode)).Length;
        num += change;
        if (num < 0)
        {
            num = length - 1;
        }
        else if (num >= length)
        {
            num = 0;
        }
        this.ChangeMode((SculptMode)num);
    }

    public void ChangeMode(SculptMode sculptMode)
    {
        this.sculptMode = sculptMode;
        if (InputSculptState.onModeChanged != null)
        {
            InputSculptState.onModeChanged(sculptMode);
        }
    }

    /// <summary>
    /// Adds change to sculptCount and clamps the result to 1..5, so +3 from 4 gives 5 and -3 from 2
    /// gives 1.
    /// </summary>
    private void ChangeSculptSize(int change)
    {
        sculptCount += change;
        if (sculptCount < 1)
        {
            sculptCount = 1;
        }
        if (sculptCount > 5)
        {
            sculptCount = 5;
        }
    }

    private void StartSculpt()
    {
        // The pressed point's screen depth is kept, and the mouse position is projected back to
        // the world at that depth to give the start position. Every gathered layer stores its
        // current heights, so UpdateSculpt can apply offsets from them and CancelSculpting can
        // restore them.
        this.isSculpting = true;

        this.currentSculptMousePosition = Input.mousePosition;
        this.currentSculptStartingDist = CameraManager.instance.cam.WorldToScreenPoint(this.currentTerrainInputPosition).z;
        Vector3 v = CameraManager.instance.cam.WorldToScreenPoint(this.currentTerrainInputPosition);
        Vector3 vector2 = CameraManager.instance.cam.ScreenToWorldPoint(new Vector3(this.currentSculptMousePosition.x, this.currentSculptMousePosition.y, v.z));
        this.currentSculptStartingPos = vector2;
        if (this.sculptMode == SculptMode.VERTEX)
        {
            // The corner is resolved before gathering because GetVertexSculptLayers matches
            // neighbours by that corner's current height.
            this.sculptCornerIndex = Game.instance.floorData.GetCornerIndex(this.currentTerrainInputPosition);
            this.sculptingVertexFloorTileLayers = InputSculptState.GetVertexSculptLayers(this.currentFloorTileLayer, this.sculptCornerIndex);
            for (int index = 0; index < this.sculptingVertexFloorTileLayers.Count; index++)
            {
                this.sculptingVertexFloorTileLayers[index].layer.StoreCurrentHeight(true);
            }
        }
        else if (this.sculptMode == SculptMode.RESET)
        {
            this.isPaintingReset = true;
        }
        else
        {
            // A new list holding just the pressed layer, so no layers from an earlier drag are
            // carried over.
            this.sculptingFloorTileLayers = new List<FloorTileLayer>()
            {
                this.currentFloorTileLayer
            };
            for (int i = 0; i < this.sculptingFloorTileLayers.Count; i++)
            {
                this.sculptingFloorTileLayers[i].StoreCurrentHeight(true);
            }
            if (this.sculptMode == SculptMode.CORNER)
            {
                this.sculptCornerIndex = Game.instance.floorData.GetCornerIndex(this.currentTerrainInputPosition);
            }
            else if (this.sculptMode == SculptMode.SIDE)
            {
                this.sculptSideIndex = Game.instance.floorData.GetSideIndex(this.currentTerrainInputPosition);
            }
        }
    }

    private void UpdateSculpt()
    {
        // Projected at the starting depth, so only the pointer's vertical movement on screen
        // drives the change.
        Vector3 currentPosition = CameraManager.instance.cam.ScreenToWorldPoint(new Vector3(this.currentPointerPosition.x, this.currentPointerPosition.y, this.currentSculptStartingDist));

        if (this.isPaintingReset)
        {
            // Records a reset command on every frame the pointer's layer can be sculpted,
            // including repeated frames over the same tile.
            if ((this.currentFloorTileLayer != null) && this.currentFloorTileLayer.CanSculpt())
            {
                Game.instance.RecordUserCommand(new DoSculptResetUserCommand(this.currentFloorTileLayer), Player.me);
            }
        }
        else
        {
            // The vertical world offset is multiplied by 19 to give the change in height steps;
            // for example, an offset of 0.1 gives 1.9.
            float num = (currentPosition.y - this.currentSculptStartingPos.y) * 19f * 1f;
            int heightChange = 0;

            // Dead zone and rounding toward zero: values from -1 to 1 give 0, positives round down
            // and negatives round up. So 1.9 gives 1, 2.7 gives 2, -2.7 gives -2, and exactly 1
            // gives 0.
            if (num > 1f)
            {
                heightChange = Mathf.FloorToInt(num);
            }
            else if (num < -1f)
            {
                heightChange = Mathf.CeilToInt(num);
            }

            // Edits are relative to the stored heights, so an unchanged value would reproduce the
            // same result and is skipped.
            if (heightChange != this.previousSculptingHeightChange)
            {
                if (this.sculptMode == SculptMode.VERTEX)
                {
                    // One neighbour count per gathered layer, taken before the edit, to detect
                    // whether the new heights change that count.
                    List<int> neighbourCounts = new List<int>();
                    int num3 = this.sculptingVertexFloorTileLayers.Count;

                    for (int i = 0; i < num3; i++)
                    {
                        FloorTileLayerCorner floorTileLayerCorner = this.sculptingVertexFloorTileLayers[i];
                        neighbourCounts.Add(floorTileLayerCorner.layer.GetNeighbours().Count);
                    }

                    // Every gathered corner that can be set moves by the same change from its
                    // stored height.
                    for (int i = 0; i < num3; i++)
                    {
                        FloorTileLayerCorner floorTileLayerCorner = this.sculptingVertexFloorTileLayers[i];
                        if (floorTileLayerCorner.layer.CanSetToHeight(floorTileLayerCorner.cornerIndex))
                        {
                            floorTileLayerCorner.layer.AdjustCornerHeightFromStored(floorTileLayerCorner.cornerIndex, heightChange, false, false);
                        }
                    }

                    // The change is accepted only if no layer's neighbour count differs. Otherwise
                    // all corners go back to lastValidSculptingHeightChange, so the vertex stops
                    // at the last height that kept the counts equal.
                    bool flag = true;
                    for (int i = 0; i < num3; i++)
                    {
                        if (this.sculptingVertexFloorTileLayers[i].layer.GetNeighbours().Count != neighbourCounts[i])
                        {
                            flag = false;
                            break;
                        }
                    }

                    if (flag)
                    {
                        this.lastValidSculptingHeightChange = heightChange;
                    }
                    else
                    {
                        for (int i = 0; i < num3; i++)
                        {
                            FloorTileLayerCorner floorTileLayerCorner = this.sculptingVertexFloorTileLayers[i];
                            if (floorTileLayerCorner.layer.CanSetToHeight(floorTileLayerCorner.cornerIndex))
                            {
                                floorTileLayerCorner.layer.AdjustCornerHeightFromStored(floorTileLayerCorner.cornerIndex, this.lastValidSculptingHeightChange, false, false);
                            }
                        }
                    }
                }
                else
                {
                    if (this.sculptMode == SculptMode.CORNER)
                    {
                        for (int i = 0; i < this.sculptingFloorTileLayers.Count; i++)
                        {
                            FloorTileLayer floorTileLayer = this.sculptingFloorTileLayers[i];

                            if (floorTileLayer.CanSetToHeight(this.sculptCornerIndex))
                            {
                                // Holding Ctrl applies the raw change; without it, the corner
                                // snaps to a neighbouring height.
                                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                                {
                                    floorTileLayer.AdjustCornerHeightFromStored(this.sculptCornerIndex, heightChange, false, false);
                                }
                                else
                                {
                                    // Snapping looks at the matching corners of all layers on
                                    // neighbouring tiles and picks the one closest to the target,
                                    // which is stored height plus change. A candidate only wins if
                                    // it is strictly closer than the size of the change; otherwise
                                    // the corner stays at its stored height. Example: stored 4 and
                                    // change +3 give a target of 7. Neighbours at 6 and 9 are 1
                                    // and 2 away, so the corner moves to 6, an adjustment of +2.
                                    // With neighbours only at 10 and 1, both distances are at
                                    // least 3, so the adjustment is 0.
                                    List<FloorIntVector2Corner> neighbourCorners = FloorIntVector2.GetNeighbourCorners(this.sculptCornerIndex);
                                    int num2 = heightChange;
                                    if (num2 < 0)
                                    {
                                        num2 = -num2;
                                    }
                                    int num3 = floorTileLayer.storedHeightData[this.sculptCornerIndex];

                                    for (int j = 0; j < neighbourCorners.Count; j++)
                                    {
                                        FloorIntVector2Corner floorIntVector2Corner = neighbourCorners[j];

                                        FloorIntVector2 coord = floorTileLayer.coord + floorIntVector2Corner.coord;
                                        int cornerIndex = floorIntVector2Corner.cornerIndex;
                                        FloorTile floorTile = Game.instance.floorData.GetFloorTile(coord);
                                        // Missing neighbour tiles are skipped, so a corner at the
                                        // floor's edge only snaps to tiles that exist.
                                        if (floorTile != null)
                                        {
                                            for (int k = 0; k < floorTile.layers.Count; k++)
                                            {
                                                FloorTileLayer floorTileLayer2 = floorTile.layers[k];
                                                int num5 = floorTileLayer2.renderUpperHeightData[cornerIndex] - (floorTileLayer.storedHeightData[this.sculptCornerIndex] + heightChange);
                                                if (num5 < 0)
                                                {
                                                    num5 = -num5;
                                                }
                                                if (num5 < num2)
                                                {
                                                    num2 = num5;
                                                    num3 = floorTileLayer2.renderUpperHeightData[cornerIndex];
                                                }
                                            }
                                        }
                                    }
                                    // The adjustment is the chosen height minus the stored height,
                                    // keeping it relative like the unsnapped path.
                                    floorTileLayer.AdjustCornerHeightFromStored(this.sculptCornerIndex, num3 - floorTileLayer.storedHeightData[this.sculptCornerIndex], false, false);
                                }
                            }
                        }
                    }
                    else if (this.sculptMode == SculptMode.SIDE)
                    {
                        for (int i = 0; i < this.sculptingFloorTileLayers.Count; i++)
                        {
                            FloorTileLayer floorTileLayer = this.sculptingFloorTileLayers[i];
                            if (floorTileLayer.CanSetToHeight(-1))
                            {
                                // Ctrl moves the whole side by the raw change. Otherwise each of
                                // the side's two corners is snapped on its own, with the same
                                // search as CORNER mode.
                                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                                {
                                    floorTileLayer.AdjustSideHeightFromStored(this.sculptSideIndex, heightChange, false);
                                }
                                else
                                {
                                    // Side-to-corner mapping: side 0 uses corners 0 and 1, side 1
                                    // uses 1 and 3, side 2 uses 0 and 2, side 3 uses 2 and 3. Any
                                    // other index leaves the list empty.
                                    List<int> sideCornerIndices = new List<int>();
                                    if (this.sculptSideIndex == 0)
                                    {
                                        sideCornerIndices.Add(0);
                                        sideCornerIndices.Add(1);
                                    }
                                    else if (this.sculptSideIndex == 1)
                                    {
                                        sideCornerIndices.Add(1);
                                        sideCornerIndices.Add(3);
                                    }
                                    else if (this.sculptSideIndex == 2)
                                    {
                                        sideCornerIndices.Add(0);
                                        sideCornerIndices.Add(2);
                                    }
                                    else if (this.sculptSideIndex == 3)
                                    {
                                        sideCornerIndices.Add(2);
                                        sideCornerIndices.Add(3);
                                    }
                                    List<int> newHeights = new List<int>();
                                    for (int j = 0; j < sideCornerIndices.Count; j++)
                                    {
                                    int commonCornerIndex = sideCornerIndices[j];
                                    List<FloorIntVector2Corner> neighbourCorners = FloorIntVector2.GetNeighbourCorners(commonCornerIndex);
                                    int num2 = heightChange;
                                    if (num2 < 0)
                                    {
                                        num2 = -num2;
                                    }
                                    int num3 = floorTileLayer.storedHeightData[commonCornerIndex];


                                    for (int k = 0; k < neighbourCorners.Count; k++)
                                    {
                                            FloorIntVector2Corner floorIntVector2Corner = neighbourCorners[k];

                                            FloorIntVector2 coord = floorTileLayer.coord + floorIntVector2Corner.coord;
                                            int cornerIndex = floorIntVector2Corner.cornerIndex;
                                            FloorTile floorTile = Game.instance.floorData.GetFloorTile(coord);
                                            if (floorTile != null)
                                            {
                                                for (int l = 0; l < floorTile.layers.Count; l++)
                                                {
                                                    FloorTileLayer floorTileLayer2 = floorTile.layers[l];
                                                    int num5 = floorTileLayer2.renderUpperHeightData[cornerIndex] - (floorTileLayer.storedHeightData[commonCornerIndex] + heightChange); //Absolute snapping
                                                    if (num5 < 0)
                                                    {
                                                        num5 = -num5;
                                                    }
                                                    if (num5 < num2)
                                                    {
                                                        num2 = num5;
                                                        num3 = floorTileLayer2.renderUpperHeightData[cornerIndex];
                                                    }
                                                }
                                            }
                                    }

                                    // This corner's offset is added in the same order as
                                    // sideCornerIndices, so the two lists pair up in the call
                                    // below.
                                    newHeights.Add(num3 - floorTileLayer.storedHeightData[commonCornerIndex]);

                                    }

                                     // Both corners are adjusted in one call with their own
                                     // offsets, so a side ends up sloped when its corners snap to
                                     // different heights.
                                     floorTileLayer.AdjustCornerHeightFromStored(sideCornerIndices, newHeights, false, false);


                                }

                            }
                        }
                    }
                    else if (this.sculptMode == SculptMode.WHOLE)
                    {
                        for (int i = 0; i < this.sculptingFloorTileLayers.Count; i++)
                        {
                            FloorTileLayer floorTileLayer = this.sculptingFloorTileLayers[i];
                            // Layers with an occupier or any road are left at their stored
                            // heights.
                            if ((floorTileLayer.occupier == null) && (floorTileLayer.GetRoadCount() == 0))
                            {
                                floorTileLayer.AdjustWholeHeightFromStored(heightChange, false, false, false);
                            }
                        }
                    }
                }
            }
            // Stored on every non-reset frame, so the next frame's comparison is against this
            // value.
            this.previousSculptingHeightChange = heightChange;

            // Environment occupiers on edited layers are hidden while the change is non-zero, and
            // shown again once it returns to 0.
            for (int i = 0; i < this.sculptingFloorTileLayers.Count; i++)
            {
                this.sculptingFloorTileLayers[i].SetEnvironmentOccupierVisibility(this.previousSculptingHeightChange == 0);
            }
            for (int i = 0; i < this.sculptingVertexFloorTileLayers.Count; i++)
            {
                this.sculptingVertexFloorTileLayers[i].layer.SetEnvironmentOccupierVisibility(this.previousSculptingHeightChange == 0);
            }
        }
    }

    private void UpdateHighlight()
    {
        // Cleared first, so every early return below leaves nothing highlighted and does not touch
        // the tooltip.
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
        if (this.currentFloorTileLayer.CanSculpt(ref reason))
        {
            if (this.sculptMode == SculptMode.CORNER)
            {
                int cornerIndex = Game.instance.floorData.GetCornerIndex(this.currentTerrainInputPosition);
                if (this.isSculpting)
                {
                    // During a drag, the highlight stays on the corner chosen at press time and on
                    // the gathered layers, not on the hovered one.
                    cornerIndex = this.sculptCornerIndex;
                }
                else
                {
                    // Before a drag, a corner that cannot be set is not highlighted at all.
                    if (!this.currentFloorTileLayer.CanSetToHeight(cornerIndex))
                    {
                        return;
                    }
                }

                // Fallback overlay, kept if the index is outside 0 to 3.
                TerrainOverlayTypeId overlayTypeId = TerrainOverlayTypeId.SculptWhole;

                switch (cornerIndex)
                {
                    case 0:
                        overlayTypeId = TerrainOverlayTypeId.SculptCornerTL;
                        break;
                    case 1:
                        overlayTypeId = TerrainOverlayTypeId.SculptCornerTR;
                        break;
                    case 2:
                        overlayTypeId = TerrainOverlayTypeId.SculptCornerBL;
                        break;
                    case 3:
                        overlayTypeId = TerrainOverlayTypeId.SculptCornerBR;
                        break;
                }
                if (this.isSculpting)
                {

                    this.mainOverlayGroup.Add(this.sculptingFloorTileLayers, overlayTypeId);
                }
                else
                {
                    this.mainOverlayGroup.Add(this.currentFloorTileLayer, overlayTypeId);
                }

                Tooltip2UI.instance.Activate(this.sculptMode, Tooltip2UI.State.SCULPT, "Hold [" + "Ctrl".ToHotkey() + "] to turn off snapping");
            }
            else if (this.sculptMode == SculptMode.SIDE)
            {
                int sideIndex = Game.instance.floorData.GetSideIndex(this.currentTerrainInputPosition);
                if (this.isSculpting)
                {
                    sideIndex = this.sculptSideIndex;
                }

                // Same side-to-corner mapping as in UpdateSculpt. Every corner of the side must be
                // settable, or nothing is highlighted; this applies during a drag too.
                List<int> sideCornerIndices = new List<int>();
                if (sideIndex == 0)
                {
                    sideCornerIndices.Add(0);
                    sideCornerIndices.Add(1);
                }
                else if (sideIndex == 1)
                {
                    sideCornerIndices.Add(1);
                    sideCornerIndices.Add(3);
                }
                else if (sideIndex == 2)
                {
                    sideCornerIndices.Add(0);
                    sideCornerIndices.Add(2);
                }
                else if (sideIndex == 3)
                {
                    sideCornerIndices.Add(2);
                    sideCornerIndices.Add(3);
                }

                for (int i = 0; i < sideCornerIndices.Count; i++)
                {
                    if (!this.currentFloorTileLayer.CanSetToHeight(sideCornerIndices[i]))
                    {
                        return;
                    }
                }

                TerrainOverlayTypeId overlayTypeId = TerrainOverlayTypeId.SculptWhole;

                switch (sideIndex)
                {
                    case 0:
                        overlayTypeId = TerrainOverlayTypeId.SculptSideNorthInvalid;
                        break;
                    case 1:
                        overlayTypeId = TerrainOverlayTypeId.SculptSideEastInvalid;
                        break;
                    case 2:
                        overlayTypeId = TerrainOverlayTypeId.SculptSideWestInvalid;
                        break;
                    case 3:
                        overlayTypeId = TerrainOverlayTypeId.SculptSideSouthInvalid;
                        break;
                }

                if (this.isSculpting)
                {
                    this.mainOverlayGroup.Add(this.sculptingFloorTileLayers, overlayTypeId);
                }
                else
                {
                    this.mainOverlayGroup.Add(this.currentFloorTileLayer, overlayTypeId);
                }

                Tooltip2UI.instance.Activate(this.sculptMode, Tooltip2UI.State.SCULPT, "Hold [" + "Ctrl".ToHotkey() + "] to turn off snapping");
            }
            else if (this.sculptMode == SculptMode.WHOLE)
            {
                if (this.isSculpting)
                {
                    this.mainOverlayGroup.Add(this.sculptingFloorTileLayers, TerrainOverlayTypeId.SculptWhole);
                }
                else
                {
                    this.mainOverlayGroup.Add(this.currentFloorTileLayer, TerrainOverlayTypeId.SculptWhole);
                }

                Tooltip2UI.instance.Activate(this.sculptMode, Tooltip2UI.State.SCULPT, "");
            }
            else if (this.sculptMode == SculptMode.VERTEX)
            {
                // During a drag the gathered list is reused; otherwise the shared corner set is
                // rebuilt from the hovered corner on every frame.
                List<FloorTileLayerCorner> vertexSculptLayers;
                if (this.isSculpting)
                {
                    vertexSculptLayers = this.sculptingVertexFloorTileLayers;
                }
                else
                {
                    vertexSculptLayers = InputSculptState.GetVertexSculptLayers(this.currentFloorTileLayer, Game.instance.floorData.GetCornerIndex(this.currentTerrainInputPosition));
                }
                for (int i = 0; i < vertexSculptLayers.Count; i++)
                {
                    TerrainOverlayTypeId overlayTypeId = TerrainOverlayTypeId._None;
                    // Stops at the first corner the hovered layer cannot set, keeping the overlays
                    // already added for earlier entries.
                    if (!this.currentFloorTileLayer.CanSetToHeight(vertexSculptLayers[i].cornerIndex))
                    {
                        return;
                    }

                    switch (vertexSculptLayers[i].cornerIndex)
                    {
                        case 0:
                            overlayTypeId = TerrainOverlayTypeId.SculptCornerTL;
                            break;
                        case 1:
                            overlayTypeId = TerrainOverlayTypeId.SculptCornerTR;
                            break;
                        case 2:
                            overlayTypeId = TerrainOverlayTypeId.SculptCornerBL;
                            break;
                        case 3:
                            overlayTypeId = TerrainOverlayTypeId.SculptCornerBR;
                            break;
                    }
                    this.mainOverlayGroup.Add(vertexSculptLayers[i].layer, overlayTypeId);
                }
            }
            else if (this.sculptMode == SculptMode.RESET)
            {
                // RESET highlights only the hovered tile and hides the tooltip.
                this.mainOverlayGroup.Add(this.currentFloorTileLayer, TerrainOverlayTypeId.SculptWhole);
                Tooltip2UI.instance.Deactivate();
            }
        }
        else
        {
            // A layer that cannot be sculpted gets the invalid tooltip, carrying the reason
            // CanSculpt wrote.
            Tooltip2UI.instance.Activate(this.sculptMode, Tooltip2UI.State.INVALID_SCULPT, reason);
        }
    }

	/// <summary>
	/// Order matters: ChangeSculptIndex steps through these integer values and wraps using their
	/// count.
	/// </summary>
	public enum SculptMode
	{
	    WHOLE,
	    SIDE,
	    CORNER,
	    VERTEX,
	    RESET,
	    SIDE_SNAP
	}

    public static List<FloorTileLayerCorner> GetVertexSculptLayers(FloorTileLayer coreLayer, int cornerIndex)
    {
        // Starts with the given layer and corner. Then, for each neighbour corner offset, it adds
        // every layer on that tile whose matching corner renders at exactly the core height.
        // Missing tiles are skipped, and a corner that differs by any amount is left out, so only
        // corners that already meet at one height move together.
        List<FloorTileLayerCorner> layers = new List<FloorTileLayerCorner>();
        layers.Add(new FloorTileLayerCorner(coreLayer, cornerIndex));
        int coreHeight = coreLayer.renderUpperHeightData[cornerIndex];

        List<FloorIntVector2Corner> neighbourCorners = FloorIntVector2.GetNeighbourCorners(cornerIndex);
        int num2 = neighbourCorners.Count;
        for (int i = 0; i < num2; i++)
        {
            FloorIntVector2Corner floorIntVector2Corner = neighbourCorners[i];
            int num3 = floorIntVector2Corner.cornerIndex;
            FloorTile floorTile = Game.instance.floorData.GetFloorTile(coreLayer.coord + floorIntVector2Corner.coord);
            if (floorTile != null)
            {
                for (int j = 0; j < floorTile.layers.Count; j++)
                {
                    FloorTileLayer floorTileLayer = floorTile.layers[j];
                    if (floorTileLayer.renderUpperHeightData[num3] == coreHeight)
                    {
                        layers.Add(new FloorTileLayerCorner(floorTileLayer, num3));
                    }
                }
            }
        }
        return layers;
    }

    #region Cancellation

    private void CancelSculpting()
    {
        // Restores every gathered layer to its stored heights and shows environment occupiers
        // again. The commit that follows then records the restored heights.
        for (int i = 0; i < this.sculptingFloorTileLayers.Count; i++)
        {
            this.sculptingFloorTileLayers[i].ResetFromStoredHeight();
            this.sculptingFloorTileLayers[i].SetEnvironmentOccupierVisibility(true);
        }
        for (int j = 0; j < this.sculptingVertexFloorTileLayers.Count; j++)
        {
            this.sculptingVertexFloorTileLayers[j].layer.ResetFromStoredHeight();
            this.sculptingVertexFloorTileLayers[j].layer.SetEnvironmentOccupierVisibility(true);
        }
        this.CompleteSculpting();
    }
    #endregion

    #region Complete

    private void CompleteSculpting()
    {
        this.isSculpting = false;
        this.isPaintingReset = false;
        // Shared-vertex layers are appended, so both kinds of drag go through one commit.
        List<FloorTileLayer> finalLayers = new List<FloorTileLayer>();
        finalLayers.AddRange(this.sculptingFloorTileLayers);
        for (int i = 0; i < this.sculptingVertexFloorTileLayers.Count; i++)
        {
            finalLayers.Add(this.sculptingVertexFloorTileLayers[i].layer);
        }

        List<FloorTileLayerHeightRef> sculptedLayerReferences = new List<FloorTileLayerHeightRef>();

        for (int fIndex = 0; fIndex < finalLayers.Count; fIndex++)
        {
            FloorTileLayer layer = finalLayers[fIndex];
            int[] cornerHeights = new int[4];
            // Copies the four upper heights into a new array, so later edits to the layer do not
            // alter the recorded values.
            Array.Copy(layer.renderUpperHeightData, cornerHeights, cornerHeights.Length);
            sculptedLayerReferences.Add(new FloorTileLayerHeightRef()
            {
                layerRef = layer.GetRef(),
                cornerHeights = cornerHeights
            });
            
            layer.ClearStoredHeight();
        }

        // In single player the snapshots become a DoSculptUserCommand; in other modes each layer
        // confirms its upper heights directly. With nothing gathered, single player still records
        // a command with no layers.
        if (Game.instance.mode == Game.Mode.SINGLEPLAYER)
        {
            Game.instance.RecordUserCommand(new DoSculptUserCommand(sculptedLayerReferences), Player.me);
        }
        else
        {
            for (int i = 0; i < finalLayers.Count; i++)
            {
                finalLayers[i].ConfirmUpperHeights(true);
            }
        }
        // Emptied so that a later release or cancel finds no layers from this drag.
        this.sculptingFloorTileLayers.Clear();
        this.sculptingVertexFloorTileLayers.Clear();
    }
    #endregion
}
/// <summary>
/// Compares sculpt modes by value and hashes each mode as its integer value.
/// </summary>
public class SculptModeComparer : IEqualityComparer<InputSculptState.SculptMode>
{
    /// <summary>
    /// Shared instance; the comparer holds no state.
    /// </summary>
    public static SculptModeComparer instance = new SculptModeComparer();

    #region IEqualityComparer<SculptMode> Members

	public bool Equals(InputSculptState.SculptMode x, InputSculptState.SculptMode y)
	{
	    return x == y;
	}

	public int GetHashCode(InputSculptState.SculptMode x)
	{
	    return (int)x;
	}

    #endregion
}
