using System.Collections.Generic;

/// <summary>
/// Marks a tree planter's planting tiles: a left click, or a drag, records each tile the building
/// can take as its priority layer for the building's owner; with Shift it records the removal of a
/// marked one. The marked tiles (pending commands included) are highlighted; the tile under the
/// pointer shows the add or remove icon, or the tooltip says why the building refuses it.
/// Cancelling leaves the mode.
/// </summary>
public class InputPriorityLayersState : InputBaseState
{
    private Building building;
    private bool isMarking;
    /// <summary>
    /// The last tile marked in this stroke, so a held click marks each tile once.
    /// </summary>
    private FloorTileLayer markedFloorTileLayer;
    private bool lastIsShift;
    private HighlightOverlayGroup layersOverlayGroup;
    private HighlightOverlayGroup iconOverlayGroup;

    public InputPriorityLayersState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public override void Enter()
    {
        layersOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup();
        iconOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup();
    }

    public void ChangeBuilding(Building building)
    {
        this.building = building;
        building.priorityLayersData.onChangeLayers += UpdateHighlights;
        UpdateHighlights();
    }

    public override void Exit()
    {
        if (building != null)
        {
            building.priorityLayersData.onChangeLayers -= UpdateHighlights;
            building = null;
        }
        isMarking = false;
        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(layersOverlayGroup);
        GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(iconOverlayGroup);
        Tooltip2UI.instance.Deactivate();
        base.Exit();
    }

    public override void OnLeftMouseDown()
    {
        isMarking = true;
        markedFloorTileLayer = null;
    }

    public override void OnLeftMouseUp()
    {
        isMarking = false;
    }

    public override void Update()
    {
        if (building == null)
        {
            return;
        }
        if (isMarking && currentFloorTileLayer != null && currentFloorTileLayer != markedFloorTileLayer)
        {
            markedFloorTileLayer = currentFloorTileLayer;
            Mark(currentFloorTileLayer);
        }
        if (hasFloorTileLayerChanged || lastIsShift != IsShiftPressed())
        {
            UpdateHighlights();
        }
    }

    private void Mark(FloorTileLayer layer)
    {
        string invalidReason = null;
        var layers = new List<FloorTileLayer> { layer };
        if (IsShiftPressed())
        {
            if (building.priorityLayersData.GetPreparedLayers().Contains(layer))
            {
                Game.instance.RecordUserCommand(new RemoveBuildingPriorityLayersUserCommand(building, layers), building.ownerData.owner);
            }
        }
        else if (building.priorityLayersData.CanAddPriorityLayer(layer, ref invalidReason))
        {
            Game.instance.RecordUserCommand(new AddBuildingPriorityLayersUserCommand(building, layers), building.ownerData.owner);
        }
    }

    private void UpdateHighlights()
    {
        lastIsShift = IsShiftPressed();
        layersOverlayGroup.Clear();
        iconOverlayGroup.Clear();
        List<FloorTileLayer> preparedLayers = building.priorityLayersData.GetPreparedLayers();
        layersOverlayGroup.Add(preparedLayers, TerrainOverlayTypeId.PriorityLayerCreate);
        Tooltip2UI.instance.Deactivate();
        string invalidReason = null;
        if (currentFloorTileLayer == null)
        {
            return;
        }
        if (lastIsShift)
        {
            if (preparedLayers.Contains(currentFloorTileLayer))
            {
                iconOverlayGroup.Add(currentFloorTileLayer, TerrainOverlayTypeId.PriorityLayerRemoveIcon);
            }
        }
        else if (building.priorityLayersData.CanAddPriorityLayer(currentFloorTileLayer, ref invalidReason))
        {
            iconOverlayGroup.Add(currentFloorTileLayer, TerrainOverlayTypeId.PriorityLayerCreateIcon);
        }
        else
        {
            Tooltip2UI.instance.Activate(invalidReason, Tooltip2UI.State.DEFAULT);
        }
    }
}
