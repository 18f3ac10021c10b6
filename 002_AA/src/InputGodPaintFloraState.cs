using System;
using UnityEngine;

/// <summary>
/// Map-editor flora tool: a click places the chosen flora on the tile under the pointer where it
/// may stand, Shift + click removes the flora there. Ctrl + click in select mode picks up a flora
/// (SelectExistingFlora), so the next ones are placed with its type, scale and turn.
/// </summary>
public class InputGodPaintFloraState : InputBaseState
{
    public static event Action<FloraID> onFloraIDChanged;

    public FloraID currentFloraID { get; private set; } = FloraID.CYPRESS_TREE;
    private FloorIntVector2 currentRotation = FloorIntVector2.NORTH;
    private float subRotation;
    private float scale = 1f;

    public InputGodPaintFloraState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public override void OnLeftMouseDown()
    {
        if (currentFloorTileLayer == null)
        {
            return;
        }
        if (IsShiftPressed())
        {
            if (currentFloorTileLayer.HasOccupier(out Flora flora))
            {
                Game.instance.DestroyFlora(flora);
            }
        }
        else if (!IsControlPressed() && Game.instance.IsValidFloraPosition(null, currentFloraID, currentFloorTileLayer, currentRotation).isSuccess)
        {
            Game.instance.CreateFlora(currentFloraID, currentFloorTileLayer, currentRotation, Vector3.zero, subRotation, scale).CreateRender();
        }
    }

    public void ChangeFlora(FloraID floraId)
    {
        currentFloraID = floraId;
        onFloraIDChanged?.Invoke(currentFloraID);
    }

    public void SelectExistingFlora(Flora flora)
    {
        currentRotation = flora.occupierData.rotation;
        subRotation = flora.subRotation;
        scale = flora.scale;
        ChangeFlora(flora.typeId);
    }
}
