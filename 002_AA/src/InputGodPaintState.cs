/*
 * Terrain sculpting state: while the left mouse is held, each Update raises every tile in a square
 * brush around the hovered layer, lowers them with Shift, and moves them three times as far with
 * Control. A tile layer is sculpted only once until the cursor reaches another layer. Releasing
 * the mouse forgets that layer, so the next click sculpts again. Scrolling changes the brush
 * radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputGodPaintState : InputBaseState
{
    bool isPainting = false;
    /// <summary>
    /// Brush radius in tiles: 0 at first, so only the hovered tile is sculpted until the first
    /// scroll, after which it never drops below 1. A radius of 2 covers a 5x5 square.
    /// </summary>
    int currentSculptSize;

    FloorTileLayer paintingFloorTileLayer;

    /***************************
    * Constructor and Modifiers
    ***************************/
    public InputGodPaintState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }


    /********
    * Input
    ********/
    public override void OnLeftMouseDown()
    {
        StartPainting();
    }

    public override void OnLeftMouseUp()
    {
        StopPainting();
    }

    public override void Update()
    {
        if (isPainting)
        {
            DoPaint(
                isDownwards: Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift),
                isFaster: Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)
            );
        }
    }

    public override void OnScrollLeft()
    {
        AdjustSculptSize(-1);
    }

    public override void OnScrollRight()
    {
        AdjustSculptSize(1);
    }


    /***********
    * Painting
    ***********/
    void StartPainting()
    {
        isPainting = true;
    }

    void StopPainting()
    {
        isPainting = false;
        // Forgetting the last layer lets a new click sculpt the same tile again.
        paintingFloorTileLayer = null;
    }


    /***********
    * Utility
    ***********/
    private void AdjustSculptSize(int change)
    {
        currentSculptSize += change;

        if (currentSculptSize < 1)
        {
            currentSculptSize = 1;
        }
    }

    private void DoPaint(bool isDownwards, bool isFaster)
    {
        // Skip painting if the last layer we painted over is the same layer
        if (currentFloorTileLayer == null)
        {
            return;
        }
        if (paintingFloorTileLayer == currentFloorTileLayer)
        {
            return;
        }

        paintingFloorTileLayer = currentFloorTileLayer;

        // For example, Shift and Control together give -3 height per corner.
        int change = isDownwards ? -1 : 1;
        if (isFaster)
        {
            change *= 3;
        }

        List<FloorTileLayer> layers = new List<FloorTileLayer>();
        var coord = currentFloorTileLayer.coord;
        for (int offsetX = -currentSculptSize; offsetX <= currentSculptSize; offsetX++)
        {
            for (int offsetY = -currentSculptSize; offsetY <= currentSculptSize; offsetY++)
            {
                // The hovered layer is added directly, with no bounds check or search.
                if (offsetX == 0 && offsetY == 0)
                {
                    layers.Add(currentFloorTileLayer);
                    continue;
                }

                var newCoord = coord;
                newCoord.x += offsetX;
                newCoord.y += offsetY;

                if (Game.instance.floorData.IsInBounds(newCoord))
                {
                    // Neighbours are found by a connectivity search from the hovered layer, capped
                    // at 200; coords it cannot reach are skipped.
                    var foundFLoorTileLayer = FloorTileLayerPathfinder.FindConnectedFloorTileLayerByCoord(currentFloorTileLayer, newCoord, 200);
                    if (foundFLoorTileLayer != null)
                    {
                        layers.Add(foundFLoorTileLayer);
                    }
                }
            }
        }

        foreach (FloorTileLayer layer in layers)
        {
            for (int i = 0; i < 4; i++)
            {
                // Each corner moves from its own current height, so a sloped tile keeps its shape
                // while it rises or falls.
                layer.SetCoreCornerHeight(i, layer.upperHeightData[i] + change, true, MapEditorUI.instance.isAutoTerrain);
            }
        }
    }
}
