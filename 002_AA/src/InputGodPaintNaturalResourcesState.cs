/*
 * While the left button is held, the tile under the pointer is painted on each frame. With Shift
 * held, any natural resource occupying that layer is destroyed. Otherwise the chosen resource is
 * offered to the layer, and a render is created when the layer takes it. Mouse down starts a
 * stroke and mouse up or leaving the mode ends it.
 */
using System;

/// <summary>
/// Map-editor natural resource tool: while the button is held, each dry free tile under the
/// pointer gets the chosen resource; with Shift, the resource there is removed.
/// </summary>
public class InputGodPaintNaturalResourcesState : InputBaseState
{
    public static event Action<NaturalResourceID> onTypeChanged;

    public NaturalResourceID currentNaturalResourceTypeId { get; private set; }
    private bool isPainting;

    public InputGodPaintNaturalResourcesState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public override void Exit()
    {
        // Reset so that a stroke cut off by a mode switch, whose mouse-up went to another state,
        // does not resume painting when the mode is entered again.
        isPainting = false;
        base.Exit();
    }

    public override void OnLeftMouseDown()
    {
        isPainting = true;
        PaintNaturalResource();
    }

    public override void OnLeftMouseUp()
    {
        isPainting = false;
    }

    public override void Update()
    {
        if (isPainting)
        {
            // Repeating this each frame lets a drag paint whichever tile is under the pointer on
            // that frame.
            PaintNaturalResource();
        }
    }

    public void ChangeNaturalResource(NaturalResourceID naturalResourceTypeId)
    {
        currentNaturalResourceTypeId = naturalResourceTypeId;
        onTypeChanged?.Invoke(currentNaturalResourceTypeId);
    }

    private void PaintNaturalResource()
    {
        // The layer is null when the pointer is over UI or its ray misses the map.
        if (currentFloorTileLayer == null)
        {
            return;
        }
        if (IsShiftPressed())
        {
            if (currentFloorTileLayer.HasOccupier(out NaturalResource naturalResource))
            {
                Game.instance.DestroyNaturalResource(naturalResource);
            }
        }
        else if (currentFloorTileLayer.TryAddNaturalResource(currentNaturalResourceTypeId))
        {
            // This relies on a successful add having made the new resource the layer's occupier.
            currentFloorTileLayer.occupier.CreateRender();
        }
    }
}
