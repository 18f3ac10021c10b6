/*
 * Lets the player raise or lower terrain by pressing on a tile and dragging the pointer up or
 * down. There are four modes: move a whole tile layer, one side, one corner, or a corner together
 * with matching corners of neighbouring tiles. A press on sculptable terrain starts a drag and
 * stores the current heights. Each Update then turns the pointer's vertical world movement since
 * the press into a whole-unit height change, applied relative to those stored heights. Release
 * commits the result, as a recorded user command in the map editor or by confirming heights on the
 * layers; cancel restores the stored heights first. The highlight overlay is rebuilt every frame
 * to show what the next or current drag will touch.
 */
using System.Collections.Generic;
using UnityEngine;


public class InputGodBlockSculptState : InputBaseState
{
    /// <summary>
    /// Raised by ChangeMode only when the mode actually changes, so listeners are not told about
    /// repeated selections of the same mode.
    /// </summary>
    public static event System.Action<SculptMode> onModeChanged;

    public enum SculptMode
    {
        WHOLE,
        SIDE,
        CORNER,
        VERTEX
    }

    /// <summary>
    /// True between a successful press on sculptable terrain and the release or cancel. While set,
    /// Update drives UpdateSculpt, and the highlight uses the locked indices and lists instead of
    /// the hovered tile.
    /// </summary>
    private bool isSculpting = false;
    /// <summary>
    /// Corner picked at press time in CORNER and VERTEX modes and held for the whole drag, so
    /// moving the pointer over another corner does not change the target.
    /// </summary>
    private int sculptCornerIndex = 0;
    private int sculptSideIndex = 0;              // Side index is defined as:  North=0, East=1, West=2, South=3.
    /// <summary>
    /// Screen position of the pointer at press time.
    /// </summary>
    private Vector3 currentSculptMousePosition;
    /// <summary>
    /// Camera depth of the pressed terrain point. UpdateSculpt unprojects the current pointer at
    /// this same depth, so vertical movement is measured in world units at the tile's distance.
    /// </summary>
    private float currentSculptStartingDist = 0;
    /// <summary>
    /// World point under the pointer at press time, at that depth; its y is the zero point of the
    /// drag.
    /// </summary>
    private Vector3 currentSculptStartingPos = new Vector3();
    private int sculptCount = 1;
    /// <summary>
    /// Height change applied on the last frame. UpdateSculpt edits terrain only when the new amount
    /// differs from it, and the value also decides whether occupiers are shown.
    /// </summary>
    private int previousSculptingHeightChange = 0;
    /// <summary>
    /// In VERTEX mode, the latest height change that left every affected layer with the neighbour
    /// count it had before. A change that alters any count is rolled back to this value. It is
    /// reset to zero at each press.
    /// </summary>
    private int lastValidSculptingHeightChange = 0;

    /// <summary>
    /// Layers edited in WHOLE, SIDE and CORNER modes; StartSculpt fills it with only the hovered
    /// layer. It is cleared when sculpting completes.
    /// </summary>
    private List<FloorTileLayer> sculptingFloorTileLayers = new List<FloorTileLayer>();
    /// <summary>
    /// Layer and corner pairs edited in VERTEX mode, as built by GetVertexSculptLayers.
    /// </summary>
    private List<FloorTileLayerCorner> sculptingVertexFloorTileLayers = new List<FloorTileLayerCorner>();

    /// <summary>
    /// Taken in Enter and handed back in Exit. UpdateHighlight clears and refills it each frame, so
    /// it must be non-null between those calls.
    /// </summary>
    private HighlightOverlayGroup mainOverlayGroup;

    public SculptMode sculptMode { get; private set; }

    public InputGodBlockSculptState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public override void Enter()
    {
        base.Enter();

        // Group 0 from the highlight manager; Exit releases this same instance.
        mainOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup(0);
    }

    public override void Exit()
    {
        base.Exit();

        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(mainOverlayGroup);
        mainOverlayGroup = null;
    }

    public override void OnLeftMouseDown()
    {
        // Sculpting starts only when the pointer hit terrain and the hovered layer reports it can
        // be god-block sculpted.
        if (currentFloorTileLayer == null) { return; }

        string message = "";
        if (currentHitType == FloorRender.CursorLayerHitType.TERRAIN &&
            currentFloorTileLayer.CanGodBlockSculpt(ref message))
        {
            StartSculpt();
        }        
    }

    public override void OnLeftMouseUp()
    {
        // Release always ends the drag; CompleteSculpting resets the flag and commits whatever
        // layers were collected.
        CompleteSculpting();
    }

    public override void OnScrollLeft()
    {
        ChangeSculptIndex(-1);
    }

    public override void OnScrollRight()
    {
        ChangeSculptIndex(1);
    }

    public override void Update()
    {
        // The sculpt step runs before the highlight so the overlay reflects this frame's drag
        // state.
        if (isSculpting)
        {
            UpdateSculpt();
        }

        UpdateHighlight();

        // The backquote key cycles forward through the modes, the same as scrolling right.
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            ChangeSculptIndex(1);
        }
    }

    public override bool Cancel()
    {
        // While dragging, cancel restores the stored heights and returns false; with no drag in
        // progress it returns true.
        if (isSculpting)
        {
            CancelSculpting();
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Steps through SculptMode with wrap-around. VERTEX (3) plus 1 gives 4, which equals the
    /// member count and wraps to WHOLE (0); WHOLE minus 1 gives -1 and wraps to VERTEX. The count
    /// comes from the enum, so added members are included.
    /// </summary>
    private void ChangeSculptIndex(int change)
    {
        int mode = (int)sculptMode;
        int modeCount = System.Enum.GetNames(typeof(SculptMode)).Length;
        mode += change;

        if (mode < 0)
        {
            mode = (modeCount - 1);
        }
        else if (mode >= modeCount)
        {
            mode = 0;
        }

        ChangeMode((SculptMode)mode);
    }

    public void ChangeMode(SculptMode sculptMode)
    {
        if (sculptMode == this.sculptMode) { return; }

        this.sculptMode = sculptMode;
        onModeChanged?.Invoke(sculptMode);
    }

    /// <summary>
    /// Keeps sculptCount within 1 to 5; for example 4 plus 3 gives 7, which is clamped to 5.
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

    /// <summary>
    /// Locks in the drag's reference point and target. It snapshots heights with StoreCurrentHeight
    /// so every later adjustment is made from the pre-drag heights rather than accumulating frame
    /// over frame.
    /// </summary>
    private void StartSculpt()
    {
        isSculpting = true;
        lastValidSculptingHeightChange = 0;
        currentSculptMousePosition = Input.mousePosition;
        // The z of a screen point is its depth from the camera; it is reused as the unprojection
        // depth for the whole drag.
        currentSculptStartingDist = Camera.main.WorldToScreenPoint(currentTerrainInputPosition).z;
        var currentSelectedTerrainPosWorld = Camera.main.WorldToScreenPoint(currentTerrainInputPosition);
        // Unprojecting the press position at the terrain's depth gives the point later frames
        // compare against, so an unmoved pointer yields a change of zero.
        var currentSelectedTerrainMousePos = Camera.main.ScreenToWorldPoint(new Vector3(currentSculptMousePosition.x, currentSculptMousePosition.y, currentSelectedTerrainPosWorld.z));
        currentSculptStartingPos = currentSelectedTerrainMousePos;

        if (sculptMode == SculptMode.VERTEX)
        {
            // VERTEX mode gathers the hovered corner plus every neighbouring corner at the same
            // rendered height, and stores heights on each of their layers.
            sculptCornerIndex = Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition);

            sculptingVertexFloorTileLayers = GetVertexSculptLayers(currentFloorTileLayer, sculptCornerIndex);
            for (int i = 0; i < sculptingVertexFloorTileLayers.Count; i++)
            {
                sculptingVertexFloorTileLayers[i].layer.StoreCurrentHeight();
            }
        }
        else
        {
            // Other modes work on just the hovered layer. The list form lets UpdateSculpt and the
            // highlight treat it the same way as a group.
            sculptingFloorTileLayers = new List<FloorTileLayer>() { currentFloorTileLayer };

            for (int i = 0; i < sculptingFloorTileLayers.Count; i++)
            {
                sculptingFloorTileLayers[i].StoreCurrentHeight();
            }

            if (sculptMode == SculptMode.CORNER)
            {
                sculptCornerIndex = Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition);
            }
            else if (sculptMode == SculptMode.SIDE)
            {
                sculptSideIndex = Game.instance.floorData.GetSideIndex(currentTerrainInputPosition);
            }
        }
    }

    private void UpdateSculpt()
    {
        // Called every frame while dragging. The current pointer is unprojected at the depth saved
        // at press time.
        var currentSelectedTerrainMousePos = Camera.main.ScreenToWorldPoint(new Vector3(currentPointerPosition.x, currentPointerPosition.y, currentSculptStartingDist));
        // Vertical world movement since the press, scaled by 19: a rise of 0.1 world units gives
        // 1.9.
        var distance = (currentSelectedTerrainMousePos.y - currentSculptStartingPos.y) * 1f * 19f;

        int heightMapAmount = 0;
        // Values from -1 to 1 inclusive give zero, and anything outside is truncated toward zero.
        // So 1.9 becomes 1, -2.5 becomes -2, and exactly 1 stays 0.
        if (distance > 1)
        {
            heightMapAmount = Mathf.FloorToInt(distance);
        }
        else if (distance < -1)
        {
            heightMapAmount = Mathf.CeilToInt(distance);
        }

        // Terrain is re-edited only when the whole-unit amount changes. Adjustments are relative
        // to stored heights, so a new amount replaces the previous one instead of adding to it.
        if (heightMapAmount != previousSculptingHeightChange)
        {
            switch (sculptMode)
            {
                case SculptMode.VERTEX:
                    {
                        // Neighbour counts are taken before the edit so they can be compared with
                        // the counts afterward.
                        var counts = new List<int>();
                        var count = sculptingVertexFloorTileLayers.Count;
                        for (int i = 0; i < count; i++)
                        {
                            var layer = sculptingVertexFloorTileLayers[i];
                            counts.Add(layer.layer.GetNeighbours().Count);
                        }

                        for (int i = 0; i < count; i++)
                        {
                            var layer = sculptingVertexFloorTileLayers[i];
                            // Corners that cannot be set are skipped and keep their current
                            // height.
                            if (layer.layer.CanSetToHeight(layer.cornerIndex, -1, true))
                            {
                                layer.layer.AdjustCornerHeightFromStored(layer.cornerIndex, heightMapAmount, true, MapEditorUI.instance.isAutoTerrain);
                            }
                        }

                        // If any layer's neighbour count changed, the new amount is rejected and
                        // every settable corner is set back to the last accepted amount. The drag
                        // therefore stops at the last height that kept all neighbour counts.
                        var countHasSame = true;
                        for (int i = 0; i < count; i++)
                        {
                            var layer = sculptingVertexFloorTileLayers[i];
                            if (layer.layer.GetNeighbours().Count != counts[i])
                            {
                                countHasSame = false;
                                break;
                            }
                        }

                        if (countHasSame)
                        {
                            lastValidSculptingHeightChange = heightMapAmount;
                        }
                        else
                        {
                            for (int i = 0; i < count; i++)
                            {
                                var layer = sculptingVertexFloorTileLayers[i];
                                if (layer.layer.CanSetToHeight(layer.cornerIndex, -1, true))
                                {
                                    layer.layer.AdjustCornerHeightFromStored(layer.cornerIndex, lastValidSculptingHeightChange, true, MapEditorUI.instance.isAutoTerrain);
                                }
                            }
                        }
                    }
                    break;
                case SculptMode.CORNER:
                    // With Ctrl held, the corner moves by exactly the drag amount; otherwise it
                    // snaps to the height of an adjacent corner on a neighbouring tile.
                    for (int i = 0; i < sculptingFloorTileLayers.Count; i++)
                    {
                        FloorTileLayer currentTile = sculptingFloorTileLayers[i];

                        if (currentTile.CanSetToHeight(sculptCornerIndex, -1, true))
                        {
                            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                            {
                                currentTile.AdjustCornerHeightFromStored(sculptCornerIndex, heightMapAmount, true);
                            }
                            else
                            {
                                //Normal. You want to keep height edges uniform as much as possible.

                                List<FloorIntVector2Corner> offsets = FloorIntVector2.GetNeighbourCorners(sculptCornerIndex);


                                // Looks for the neighbouring corner height closest to the
                                // requested height, but strictly closer than the amount. Example:
                                // stored 10, amount 3, so the request is 13. A neighbour corner at
                                // 12 is 1 away, under 3, so the corner goes to 12. If no neighbour
                                // is closer than 3, the target stays at 10 and the corner does not
                                // move.
                                int currentHeightDelta = heightMapAmount < 0 ? -heightMapAmount : heightMapAmount;
                                int currentTargetValue = currentTile.storedHeightData[sculptCornerIndex];

                                for (int j = 0; j < offsets.Count; j++)
                                {
                                    FloorIntVector2 coord = currentTile.coord + offsets[j].coord;
                                    int tileCornerIndex = offsets[j].cornerIndex;
                                    FloorTile tile = Game.instance.floorData.GetFloorTile(coord);

                                    if (tile != null)
                                    {
                                        for (int lind = 0; lind < tile.layers.Count; lind++)
                                        {
                                            FloorTileLayer layer = tile.layers[lind];
                                            // Every layer of the neighbouring tile is checked,
                                            // using its rendered upper height at the corner that
                                            // touches this one.
                                            int newDist = (layer.renderUpperHeightData[tileCornerIndex] - (currentTile.storedHeightData[sculptCornerIndex] + heightMapAmount));

                                            if (newDist < 0)
                                            {
                                                newDist = -newDist;
                                            }

                                            if (newDist < currentHeightDelta)
                                            {
                                                currentHeightDelta = newDist;
                                                currentTargetValue = layer.renderUpperHeightData[tileCornerIndex];
                                            }
                                        }
                                    }
                                }

                                // The snapped height is passed as a delta from the stored height.
                                // Here false is passed where VERTEX mode passes the auto-terrain
                                // setting.
                                currentTile.AdjustCornerHeightFromStored(sculptCornerIndex, currentTargetValue - currentTile.storedHeightData[sculptCornerIndex], true, false);
                            }
                        }
                    }
                    break;
                case SculptMode.SIDE:  //Gemoetry to vertices indices 0+1=North, 2+3=South, 0+2=West, 1+3=East.
                    for (int i = 0; i < sculptingFloorTileLayers.Count; i++)
                    {
                        FloorTileLayer currentTile = sculptingFloorTileLayers[i];

                        // A side edit requires the whole layer to be settable, not just the side's
                        // two corners.
                        if (currentTile.CanSetToHeight(-1, -1, true))
                        {
                            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                            {
                                currentTile.AdjustSideHeightFromStored(sculptSideIndex, heightMapAmount, true);
                            }
                            else
                            {
                                var vertIs = new List<int>();

                                switch (sculptSideIndex)
                                {
                                    case 0:
                                        vertIs.Add(0);
                                        vertIs.Add(1);
                                        break;
                                    case 1:
                                        vertIs.Add(1);
                                        vertIs.Add(3);
                                        break;
                                    case 2:
                                        vertIs.Add(0);
                                        vertIs.Add(2);
                                        break;
                                    case 3:
                                        vertIs.Add(2);
                                        vertIs.Add(3);
                                        break;
                                }

                                var deltaValues = new List<int>();

                                // Each of the side's two corners is snapped on its own with the
                                // same nearest-neighbour search as CORNER mode, so the two ends
                                // can land on different heights.
                                for (int vindex = 0; vindex < vertIs.Count; vindex++)
                                {
                                    int cornerIndex = vertIs[vindex];

                                    List<FloorIntVector2Corner> offsets = FloorIntVector2.GetNeighbourCorners(cornerIndex);

                                    int currentHeightDelta = heightMapAmount < 0 ? -heightMapAmount : heightMapAmount;
                                    int currentTargetValue = currentTile.storedHeightData[cornerIndex];

                                    for (int j = 0; j < offsets.Count; j++)
                                    {
                                        FloorIntVector2 coord = currentTile.coord + offsets[j].coord;
                                        int tileCornerIndex = offsets[j].cornerIndex;
                                        FloorTile tile = Game.instance.floorData.GetFloorTile(coord);

                                        if (tile != null)
                                        {
                                            for (int lind = 0; lind < tile.layers.Count; lind++)
                                            {
                                                FloorTileLayer layer = tile.layers[lind];
                                                int newDist = (layer.renderUpperHeightData[tileCornerIndex] - (currentTile.storedHeightData[cornerIndex] + heightMapAmount));

                                                if (newDist < 0)
                                                {
                                                    newDist = -newDist;
                                                }

                                                if (newDist < currentHeightDelta)
                                                {
                                                    currentHeightDelta = newDist;
                                                    currentTargetValue = layer.renderUpperHeightData[tileCornerIndex];
                                                }
                                            }
                                        }
                                    }

                                    deltaValues.Add(currentTargetValue - currentTile.storedHeightData[cornerIndex]);
                                }

                                // Both corner deltas are applied in one call, paired by position
                                // in vertIs and deltaValues.
                                currentTile.AdjustCornerHeightFromStored(vertIs, deltaValues, true, false);
                            }
                        }
                    }
                    break;
                case SculptMode.WHOLE:
                    for (int i = 0; i < sculptingFloorTileLayers.Count; i++)
                    {
                        FloorTileLayer currentSelectedTile = sculptingFloorTileLayers[i];

                        // With Ctrl held the drag acts as a three-way switch. Beyond 5 up it
                        // flattens to the stored top height, beyond 5 down to the stored low
                        // height, and anything between restores the stored heights. Without Ctrl
                        // the whole layer shifts by the drag amount.
                        if (IsControlPressed())
                        {
                            if (heightMapAmount > 5)
                            {
                                currentSelectedTile.Flatten(currentSelectedTile.storedTopHeight, IsAltPressed(), MapEditorUI.instance.isAutoTerrain);
                            }
                            else if (heightMapAmount < -5)
                            {
                                currentSelectedTile.Flatten(currentSelectedTile.storedLowHeight, IsAltPressed(), MapEditorUI.instance.isAutoTerrain);
                            }
                            else
                            {
                                currentSelectedTile.SetToStoredHeight(); //Setting to zero makes it a radical "click" picture that makes even slight hand movement more exaggerated.
                            }
                        }
                        else
                        {
                            currentSelectedTile.AdjustWholeHeightFromStored(heightMapAmount, IsAltPressed(), true, MapEditorUI.instance.isAutoTerrain);
                        }
                    }
                    break;
                default:
                    break;
            } 
        }

        previousSculptingHeightChange = heightMapAmount;

        // Occupiers on edited layers are hidden while the amount is nonzero and shown again when
        // the drag returns to zero.
        for (int i = 0; i < sculptingFloorTileLayers.Count; i++)
        {
            sculptingFloorTileLayers[i].SetEnvironmentOccupierVisibility(previousSculptingHeightChange == 0);
        }

        for (int i = 0; i < sculptingVertexFloorTileLayers.Count; i++)
        {
            sculptingVertexFloorTileLayers[i].layer.SetEnvironmentOccupierVisibility(previousSculptingHeightChange == 0);
        }
    }

    private void UpdateHighlight()
    {
        // The overlay is rebuilt from empty each frame. It stays empty when nothing is hovered,
        // the hit is not terrain, the layer refuses sculpting, or the chosen element cannot be
        // set.
        mainOverlayGroup.Clear();

        if (currentFloorTileLayer == null)
        {
            return;
        }
        else if (currentHitType != FloorRender.CursorLayerHitType.TERRAIN)
        {
            return;
        }

        if (currentFloorTileLayer.CanGodBlockSculpt()) // We need to highlight even in active sculpting so players know if bad tiles are selected.
        {
            if (sculptMode == SculptMode.CORNER)
            {
                int cornerIndex = Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition);

                // While dragging, the locked corner replaces the hovered one and the settable
                // check is skipped.
                if (isSculpting)
                {
                    cornerIndex = sculptCornerIndex;
                }
                else if (!currentFloorTileLayer.CanSetToHeight(cornerIndex, -1, true))
                {
                    return;
                }

                var overlayType = TerrainOverlayTypeId.SculptWhole;

                // Corners 0 to 3 map to top-left, top-right, bottom-left and bottom-right
                // overlays; any other index keeps SculptWhole.
                switch (cornerIndex)
                {
                    case 0: overlayType = TerrainOverlayTypeId.SculptCornerTL; break;
                    case 1: overlayType = TerrainOverlayTypeId.SculptCornerTR; break;
                    case 2: overlayType = TerrainOverlayTypeId.SculptCornerBL; break;
                    case 3: overlayType = TerrainOverlayTypeId.SculptCornerBR; break;
                }

                if (isSculpting)
                {
                    mainOverlayGroup.Add(sculptingFloorTileLayers, overlayType);
                }
                else
                {
                    mainOverlayGroup.Add(currentFloorTileLayer, overlayType);
                }
            }
            else if (sculptMode == SculptMode.SIDE)
            {
                int sideIndex = Game.instance.floorData.GetSideIndex(currentTerrainInputPosition);

                // While dragging the locked side is used. Unlike CORNER mode, the settable check
                // on the side's two corners runs whether or not a drag is in progress.
                if (isSculpting)
                {
                    sideIndex = sculptSideIndex;
                }

                var vertIs = new List<int>();

                switch (sideIndex)
                {
                    case 0:
                        vertIs.Add(0);
                        vertIs.Add(1);
                        break;
                    case 1:
                        vertIs.Add(1);
                        vertIs.Add(3);
                        break;
                    case 2:
                        vertIs.Add(0);
                        vertIs.Add(2);
                        break;
                    case 3:
                        vertIs.Add(2);
                        vertIs.Add(3);
                        break;
                }

                for (int i = 0; i < vertIs.Count; i++)
                {
                    if (!currentFloorTileLayer.CanSetToHeight(vertIs[i], -1, true))
                    {
                        return;
                    }
                }

                var overlayType = TerrainOverlayTypeId.SculptWhole;

                switch (sideIndex)
                {
                    case 0: overlayType = TerrainOverlayTypeId.SculptSideNorthInvalid; break;
                    case 1: overlayType = TerrainOverlayTypeId.SculptSideEastInvalid; break;
                    case 2: overlayType = TerrainOverlayTypeId.SculptSideWestInvalid; break;
                    case 3: overlayType = TerrainOverlayTypeId.SculptSideSouthInvalid; break;
                }

                if (isSculpting)
                {
                    mainOverlayGroup.Add(sculptingFloorTileLayers, overlayType);
                }
                else
                {
                    mainOverlayGroup.Add(currentFloorTileLayer, overlayType);
                }
            }
            else if (sculptMode == SculptMode.WHOLE)
            {
                if (!currentFloorTileLayer.CanSetToHeight(-1, -1, true))
                {
                    return;
                }

                if (isSculpting)
                {
                    mainOverlayGroup.Add(sculptingFloorTileLayers, TerrainOverlayTypeId.SculptWhole);
                }
                else
                {
                    mainOverlayGroup.Add(currentFloorTileLayer, TerrainOverlayTypeId.SculptWhole);
                }
            }
            else if (sculptMode == SculptMode.VERTEX)
            {
                List<FloorTileLayerCorner> vs;

                // Each corner gets its own overlay on its own layer. Unsettable corners are
                // skipped individually rather than clearing the whole highlight.
                if (isSculpting)
                {
                    vs = sculptingVertexFloorTileLayers;
                }
                else
                {
                    vs = GetVertexSculptLayers(currentFloorTileLayer, Game.instance.floorData.GetCornerIndex(currentTerrainInputPosition));
                }

                for (int i = 0; i < vs.Count; i++)
                {
                    var overlayType = TerrainOverlayTypeId._None;

                    if (!vs[i].layer.CanSetToHeight(vs[i].cornerIndex, -1, true))
                    {
                        continue;
                    }

                    switch (vs[i].cornerIndex)
                    {
                        case 0: overlayType = TerrainOverlayTypeId.SculptCornerTL; break;
                        case 1: overlayType = TerrainOverlayTypeId.SculptCornerTR; break;
                        case 2: overlayType = TerrainOverlayTypeId.SculptCornerBL; break;
                        case 3: overlayType = TerrainOverlayTypeId.SculptCornerBR; break;
                    }

                    mainOverlayGroup.Add(vs[i].layer, overlayType);
                }
            }
        }
    }

    /// <summary>
    /// Builds the group of corners moved together in VERTEX mode. The given corner comes first,
    /// then every layer of each adjacent tile whose rendered upper height at the touching corner
    /// equals the core corner's. Missing tiles and corners at other heights are left out, so a
    /// corner on a cliff edge moves alone.
    /// </summary>
    public static List<FloorTileLayerCorner> GetVertexSculptLayers(FloorTileLayer coreLayer, int cornerIndex)
    {
        var tiles = new List<FloorTileLayerCorner>() { new FloorTileLayerCorner(coreLayer, cornerIndex) };

        int height = coreLayer.renderUpperHeightData[cornerIndex];
        List<FloorIntVector2Corner> offsets = FloorIntVector2.GetNeighbourCorners(cornerIndex);

        for (int i = 0; i < offsets.Count; i++)
        {
            var oCorner = offsets[i];
            int oCornerIndex = oCorner.cornerIndex;
            FloorTile otherTile = Game.instance.floorData.GetFloorTile(coreLayer.coord + oCorner.coord);

            if (otherTile != null)
            {
                for (int j = 0; j < otherTile.layers.Count; j++)
                {
                    FloorTileLayer otherLayer = otherTile.layers[j];

                    if (otherLayer.renderUpperHeightData[oCornerIndex] == height)
                    {
                        tiles.Add(new FloorTileLayerCorner(otherLayer, oCornerIndex));
                    }
                }
            }
        }

        return tiles;

    }


    /// <summary>
    /// Puts every edited layer back to its stored height and shows its occupiers again. It then
    /// takes the normal completion path, which records those restored heights.
    /// </summary>
    private void CancelSculpting()
    {
        for (int i = 0; i < sculptingFloorTileLayers.Count; i++)
        {
            sculptingFloorTileLayers[i].ResetFromStoredHeight();
            sculptingFloorTileLayers[i].SetEnvironmentOccupierVisibility(true);
        }

        for (int i = 0; i < sculptingVertexFloorTileLayers.Count; i++)
        {
            sculptingVertexFloorTileLayers[i].layer.ResetFromStoredHeight();
            sculptingVertexFloorTileLayers[i].layer.SetEnvironmentOccupierVisibility(true);
        }

        CompleteSculpting();
    }

    private void CompleteSculpting()
    {
        // Ends a drag by merging both lists into one layer list and snapshotting each layer's
        // rendered upper heights with its reference. It then clears the stored heights and
        // commits.
        isSculpting = false;

        //Merge the lists.
        var layers = new List<FloorTileLayer>();
        layers.AddRange(sculptingFloorTileLayers);

        for (int i = 0; i < sculptingVertexFloorTileLayers.Count; i++)
        {
            layers.Add(sculptingVertexFloorTileLayers[i].layer);
        }

        // Built before ClearStoredHeight runs on each layer; cornerHeights holds the
        // renderUpperHeightData reference taken at this point.
        var tileHeightData = new List<FloorTileLayerHeightRef>();
        for (int i = 0; i < layers.Count; i++)
        {
            FloorTileLayer tile = layers[i];
            tileHeightData.Add(new FloorTileLayerHeightRef()
            {
                layerRef = tile.GetRef(),
                cornerHeights = tile.renderUpperHeightData
            });

            tile.ClearStoredHeight();
        }

        // In the map editor the change is recorded as a DoSculptUserCommand for Player.me; in
        // other game modes the layers confirm their upper heights directly.
        if (Game.instance.mode == Game.Mode.MAP_EDITOR)
        {
            Game.instance.RecordUserCommand(new DoSculptUserCommand(tileHeightData), Player.me);
        }
        else
        {
            for (int i = 0; i < layers.Count; i++)
            {
                layers[i].ConfirmUpperHeights();
            }
        }

        // Emptied so the next drag, and the visibility loops in UpdateSculpt, start with no
        // leftover layers.
        sculptingFloorTileLayers.Clear();
        sculptingVertexFloorTileLayers.Clear();
    }
}
