/*
 * Map-editor selection state. Hovering outlines the entity under the cursor, a click selects it,
 * Shift-click destroys it, and Control-click switches to the matching paint or start-position tool
 * with that entity loaded. Holding the grid-coordinate hotkey instead shows the hovered tile's
 * coordinate in a tooltip and grid overlay. Clicking in that mode adds that coordinate to the
 * scenario's fixed grid overlays, or removes it with Shift. The hotkey is reread on Enter and on
 * each hotKeysChanged event, which is listened to only while the state is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputGodSelectState : InputBaseState
{
	/// <summary>
	/// Raised with the new selection, or with null when the selection is cleared.
	/// </summary>
	public static event Action<Entity> onSelectedEntityChanged;

	public static event Action<float> onScaleChanged;

	public static event Action<float> onRotationChanged;

	public InputGodSelectState(InputManager.InputMode inputMode, bool isDebug)
		: base(inputMode, isDebug)
	{
	}

	/// <summary>
	/// Render under the cursor this frame, set in Update and compared with previousEntityRender to
	/// clear stale outlines.
	/// </summary>
	private EntityRender currentEntityRender;

	private EntityRender previousEntityRender;

	private Entity selectedEntity;

	public float currentBrushSize = 3f;

	public float currentFlowAmount = 1f;

	private KeyCode hotKeyShowGridCoord;

	private bool isShowingCoord;

	private bool isLeftMouseDown;

	/// <summary>
	/// Id returned by DrawOverlay; it is 0 after a clear.
	/// </summary>
	private int currentGridId;

	/// <summary>
	/// Reused one-coordinate set for DrawOverlay, compared with FloorIntVector2IDComparer.
	/// </summary>
	private HashSet<FloorIntVector2> tempCoords = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);

	public override void Enter()
	{
		base.Enter();
		OnHotKeysChanged();
		GameEventAggregator.Listen(CoreManager.instance, "hotKeysChanged", OnHotKeysChanged);
	}

	private void OnHotKeysChanged()
	{
		hotKeyShowGridCoord = HotKeys.hotkeyDict[HotKeyID.ShowGridCoord];
	}

	public override void Exit()
	{
		if (currentEntityRender != null)
		{
			currentEntityRender.ToggleOutline(false, EntityRender.OutlineMode.SELECT);
		}
		currentEntityRender = null;
		previousEntityRender = null;
		UnselectEntity();
		isShowingCoord = false;
		isLeftMouseDown = false;
		ClearGridOverlay();
		GameEventAggregator.StopListening(CoreManager.instance, "hotKeysChanged");
		base.Exit();
	}

	/// <summary>
	/// Drops references to entities of the unloaded game.
	/// </summary>
	public override void UnInitGame()
	{
		base.UnInitGame();
		currentEntityRender = null;
		previousEntityRender = null;
		selectedEntity = null;
	}

	public override void OnLeftMouseUp()
	{
		isLeftMouseDown = false;
	}

	public override void OnLeftMouseDown()
	{
		isLeftMouseDown = true;
		// Clicks act only when currentLayerHit is 0, the same check Update makes before outlining.
		if (currentLayerHit != 0)
		{
			return;
		}
		Entity currentEntity = GetCurrentEntity();
		if (currentEntity == null)
		{
			return;
		}
		if (IsControlPressed())
		{
			if (currentEntity.type == EntityInfo.Type.FLORA)
			{
				// The cast below expects currentInputState to be the flora paint state after this
				// hotkey.
				MapEditorUI.instance.ReceiveHotkey(HotKeyID.MapEditorSelectPaintFlora);
				(InputManager.instance.currentInputState as InputGodPaintFloraState).SelectExistingFlora(currentEntity as Flora);
			}
			else if (currentEntity.type == EntityInfo.Type.NATURAL_RESOURCE)
			{
				MapEditorUI.instance.ReceiveHotkey(HotKeyID.MapEditorSelectPaintNaturalResources);
				(InputManager.instance.currentInputState as InputGodPaintNaturalResourcesState).ChangeNaturalResource((currentEntity as NaturalResource).typeId);
			}
			else if (currentEntity is ScenarioPlayerStartMarker)
			{
				InputManager.instance.SwitchInputMode(InputManager.InputMode.SCENARIO_PLAYER_START_POSITION);
				InputManager.instance.SwitchInputMode(InputManager.InputMode.SCENARIO_PLAYER_START_POSITION);
				(InputManager.instance.currentInputState as InputScenarioPlayerStartPositionState).SetPlayer((currentEntity as ScenarioPlayerStartMarker).scenarioPlayer);
			}
			return;
		}
		// Control was already handled above, so this branch means plain selection unless Shift is
		// held, in which case the entity is destroyed.
		if (IsShiftPressed())
		{
			Game.instance.DestroyEntity(currentEntity);
		}
		else if (!IsControlPressed())
		{
			SelectEntity(currentEntity);
		}
	}

	private void SelectEntity(Entity entity)
	{
		// The old selection is cleared first, so listeners see null before the new entity.
		UnselectEntity();
		selectedEntity = entity;
		selectedEntity.GetRender().ToggleOutline(true, EntityRender.OutlineMode.SELECTED);
		if (InputGodSelectState.onSelectedEntityChanged != null)
		{
			InputGodSelectState.onSelectedEntityChanged(selectedEntity);
		}
	}

	private void UnselectEntity()
	{
		if (selectedEntity == null)
		{
			return;
		}
		selectedEntity?.GetRender()?.ToggleOutline(false, EntityRender.OutlineMode.SELECT);
		selectedEntity = null;
		if (InputGodSelectState.onSelectedEntityChanged != null)
		{
			InputGodSelectState.onSelectedEntityChanged(selectedEntity);
		}
	}

	/// <summary>
	/// Precedence is the hovered render's entity, then the layer's occupier, then the first road on
	/// the layer.
	/// </summary>
	private Entity GetCurrentEntity()
	{
		if (currentEntityRender != null)
		{
			return currentEntityRender.entity;
		}
		if (currentFloorTileLayer != null)
		{
			if (currentFloorTileLayer.occupier != null)
			{
				return currentFloorTileLayer.occupier;
			}
			if (currentFloorTileLayer.roads.Count > 0)
			{
				return currentFloorTileLayer.roads[0];
			}
		}
		return null;
	}

	public override void Update()
	{
		if (currentLayerHit != 0)
		{
			Tooltip2UI.instance.Deactivate();
			return;
		}
		// Coordinate mode replaces hover outlining. The overlay is forced on its first frame,
		// because isShowingCoord is still false then.
		if (Input.GetKey(hotKeyShowGridCoord))
		{
			if (currentFloorTileLayer != null)
			{
				UpdateGridOverlay(!isShowingCoord);
				Tooltip2UI.instance.Activate(currentFloorTileLayer.coord.ToString(), Tooltip2UI.State.DEFAULT);
				isShowingCoord = true;
			}
			// isLeftMouseDown stays true while the button is held, so each frame of a drag adds or
			// removes the hovered coordinate again.
			if (isShowingCoord && isLeftMouseDown)
			{
				OnClickShowingCoord();
			}
			return;
		}
		if (isShowingCoord)
		{
			ClearGridOverlay();
			isShowingCoord = false;
		}
		if (GetEntityRenderAtInputPosition(out currentEntityRender))
		{
			if (currentEntityRender.entity == null)
			{
				return;
			}
			// The selected entity keeps its selected outline; hover leaves it alone.
			if (currentEntityRender.entity == selectedEntity)
			{
				return;
			}
			if (currentEntityRender != previousEntityRender && previousEntityRender != null)
			{
				previousEntityRender.ToggleOutline(false, EntityRender.OutlineMode.SELECT);
			}
			if (IsShiftPressed())
			{
				currentEntityRender.ToggleOutline(true, EntityRender.OutlineMode.REMOVE);
			}
			else
			{
				currentEntityRender.ToggleOutline(true, EntityRender.OutlineMode.SELECT);
			}
		}
		else if (previousEntityRender != null && previousEntityRender.entity != selectedEntity)
		{
			previousEntityRender.ToggleOutline(false, EntityRender.OutlineMode.SELECT);
		}
		previousEntityRender = currentEntityRender;
		if (currentEntityRender == null)
		{
			Tooltip2UI.instance.Deactivate();
		}
	}

	/// <summary>
	/// Only flora are scaled; PositionUpdated is queued after the change.
	/// </summary>
	public void SetScale(float newScale)
	{
		if (selectedEntity != null && selectedEntity.type == EntityInfo.Type.FLORA)
		{
			(selectedEntity as Flora).scale = newScale;
			selectedEntity.AddEvent(EntityEvent.Type.PositionUpdated);
		}
	}

	private void OnClickShowingCoord()
	{
		if (!(currentFloorTileLayer == null))
		{
			if (IsShiftPressed())
			{
				Game.instance.editorCurrentScenarioGame.scenarioData.RemoveFixedCoordGridOverlay(currentFloorTileLayer.coord);
			}
			else
			{
				Game.instance.editorCurrentScenarioGame.scenarioData.AddFixedCoordGridOverlay(currentFloorTileLayer.coord);
			}
		}
	}

	private void ClearGridOverlay()
	{
		GameRender.instance.floorRender.gridOverlayRenderManager.ClearById(currentGridId);
		currentGridId = 0;
	}

	/// <summary>
	/// Redraws only when the hovered layer changes, unless forced, always clearing the previous
	/// overlay first.
	/// </summary>
	private void UpdateGridOverlay(bool isForce = false)
	{
		if (!hasFloorTileLayerChanged && !isForce)
		{
			return;
		}
		ClearGridOverlay();
		if (currentFloorTileLayer != null)
		{
			FloorIntVector2 coord = currentFloorTileLayer.coord;
			tempCoords.Clear();
			tempCoords.Add(coord);
			GridOverlayRender.Type type = GridOverlayRender.Type.CoordOverlay;
			HashSet<FloorIntVector2> coords = tempCoords;
			bool isLarge = true;
			int outlineMode = 4;
			currentGridId = GameRender.instance.floorRender.gridOverlayRenderManager.DrawOverlay(type, coords, isLarge, outlineMode);
		}
	}
}
