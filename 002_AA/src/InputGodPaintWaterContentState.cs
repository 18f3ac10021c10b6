/*
 * Map-editor input state that places and removes water content on water layers under the cursor.
 * It also highlights where the chosen type already sits and where the next one would go. Enter
 * borrows four overlay groups from the floor highlight manager and Exit releases them; the overlay
 * methods rely on those groups being set. A left press starts painting, which repeats every Update
 * until release, and Shift switches from creating to destroying. Type changes from scrolling or an
 * outside call refresh the overlays of all placed content and raise onTypeChanged, and each
 * creation or removal raises onFishCountChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputGodPaintWaterContentState : InputBaseState
{
	/// <summary>
	/// Raised with the new type after each change, from both scroll steps and
	/// ChangeWaterContent(WaterContentID).
	/// </summary>
	public static event Action<WaterContentID> onTypeChanged;

	/// <summary>
	/// Raised after each piece of water content is created or destroyed by painting. It carries no
	/// count.
	/// </summary>
	public static event Action onFishCountChanged;

	/// <summary>
	/// Enter passes this value back through ChangeWaterContent, so the cached info and overlays
	/// match it each time the state opens.
	/// </summary>
	public WaterContentID currentWaterContentTypeId { get; private set; }

	public InputGodPaintWaterContentState(InputManager.InputMode inputMode, bool isDebug)
		: base(inputMode, isDebug)
	{
	}

	/// <summary>
	/// Base layers of every placed water content of the current type, rebuilt by
	/// UpdateAllHighlights.
	/// </summary>
	private List<FloorTileLayer> allLayers = new List<FloorTileLayer>();

	/// <summary>
	/// Scratch list for the chosen type's footprint under the cursor, refilled by UpdateHighlight.
	/// </summary>
	private List<FloorTileLayer> layers = new List<FloorTileLayer>();

	/// <summary>
	/// Codex water contents with isAvailable set, refilled on each Enter. Its Count sets where
	/// scroll stepping wraps.
	/// </summary>
	private List<WaterContentInfo> availableWaterContentInfos = new List<WaterContentInfo>();

	private bool isPainting;

	private float lastPaintTimestamp;

	private WaterContentInfo currentWaterContentInfo;

	/// <summary>
	/// Input.anyKey as of the last cursor-overlay rebuild. A change in it, such as pressing Shift,
	/// forces a rebuild even when the hovered layer is the same.
	/// </summary>
	private bool lastIsAnyKey;

	private HighlightOverlayGroup allOverlayGroup;

	private HighlightOverlayGroup allIconOverlayGroup;

	private HighlightOverlayGroup mainOverlayGroup;

	private HighlightOverlayGroup iconOverlayGroup;

	/// <summary>
	/// The overlay groups are taken before ChangeWaterContent runs, because it clears and fills
	/// allOverlayGroup and allIconOverlayGroup.
	/// </summary>
	public override void Enter()
	{
		mainOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup();
		iconOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup();
		allOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup();
		allIconOverlayGroup = GameRender.instance.floorRender.highlightOverlayRenderManager.GetOverlayGroup();
		availableWaterContentInfos.Clear();
		availableWaterContentInfos.AddRange(Game.instance.codex.GetWaterContents());
		availableWaterContentInfos.RemoveAll((WaterContentInfo _c) => !_c.isAvailable);
		ChangeWaterContent(currentWaterContentTypeId);
	}

	/// <summary>
	/// Painting stops first so nothing more is painted, then each group is released and its field
	/// nulled.
	/// </summary>
	public override void Exit()
	{
		StopPaint();
		GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(iconOverlayGroup);
		iconOverlayGroup = null;
		GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(mainOverlayGroup);
		mainOverlayGroup = null;
		GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(allOverlayGroup);
		allOverlayGroup = null;
		GameRender.instance.floorRender.highlightOverlayRenderManager.ReleaseOverlayGroup(allIconOverlayGroup);
		allIconOverlayGroup = null;
	}

	public override void OnLeftMouseDown()
	{
		StartPaint();
	}

	public override void OnLeftMouseUp()
	{
		StopPaint();
	}

	public override void OnScrollLeft()
	{
		ChangeWaterContent(-1);
	}

	public override void OnScrollRight()
	{
		ChangeWaterContent(1);
	}

	public override void Update()
	{
		if (isPainting)
		{
			PaintWaterContent();
		}
		// The tooltip and cursor highlight update every frame, whether or not painting is active.
		UpdateTooltip();
		UpdateHighlight();
	}

	public override InputManager.TerrainHitMode GetTerrainHitMode()
	{
		// PaintWaterContent acts only when the hit layer's type is WATER.
		return InputManager.TerrainHitMode.WATER;
	}

	public void ChangeWaterContent(WaterContentID waterContentTypeId)
	{
		currentWaterContentTypeId = waterContentTypeId;
		currentWaterContentInfo = currentWaterContentTypeId.ToInfo();
		UpdateAllHighlights();
		if (InputGodPaintWaterContentState.onTypeChanged != null)
		{
			InputGodPaintWaterContentState.onTypeChanged(currentWaterContentTypeId);
		}
	}

	/// <summary>
	/// Steps the id by change and wraps it within 0 to available count minus 1. For example, with 4
	/// available, id 3 plus 1 becomes 0 and id 0 minus 1 becomes 3. The id is used directly as an
	/// integer index.
	/// </summary>
	private void ChangeWaterContent(int change)
	{
		int num = (int)currentWaterContentTypeId;
		num += change;
		if (num < 0)
		{
			num = availableWaterContentInfos.Count - 1;
		}
		else if (num >= availableWaterContentInfos.Count)
		{
			num = 0;
		}
		currentWaterContentTypeId = (WaterContentID)num;
		currentWaterContentInfo = currentWaterContentTypeId.ToInfo();
		UpdateAllHighlights();
		if (InputGodPaintWaterContentState.onTypeChanged != null)
		{
			InputGodPaintWaterContentState.onTypeChanged(currentWaterContentTypeId);
		}
	}

	private void StartPaint()
	{
		isPainting = true;
		PaintWaterContent();
	}

	private void StopPaint()
	{
		isPainting = false;
	}

	/// <summary>
	/// Each call adds or removes at most one content on the hit layer. Update calls it every frame
	/// while painting, so dragging paints along the path, and an occupied layer is skipped so
	/// holding still does not stack content.
	/// </summary>
	private void PaintWaterContent()
	{
		if (currentFloorTileLayer == null)
		{
			return;
		}
		if (currentFloorTileLayer.type == FloorTileLayer.Type.WATER)
		{
			if (IsShiftPressed())
			{
				// Only the first environment occupier is checked, and it is removed only if it is
				// water content.
				if (currentFloorTileLayer.environmentOccupiers.Count > 0 && currentFloorTileLayer.environmentOccupiers[0].type == EntityInfo.Type.WATER_CONTENT)
				{
					Game.instance.DestroyWaterContent(currentFloorTileLayer.environmentOccupiers[0] as WaterContent);
					UpdateAllHighlights();
					if (InputGodPaintWaterContentState.onFishCountChanged != null)
					{
						InputGodPaintWaterContentState.onFishCountChanged();
					}
				}
			}
			else if (currentFloorTileLayer.environmentOccupiers.Count == 0 && currentFloorTileLayer.parentTile.GetLandLayer().IsFullyBelowWater())
			{
				// Creation needs an empty layer whose tile's land layer is fully below water.
				// CreateRender makes the new content visible at once.
				Game.instance.CreateWaterContent(currentWaterContentTypeId, currentFloorTileLayer).CreateRender();
				UpdateAllHighlights();
				if (InputGodPaintWaterContentState.onFishCountChanged != null)
				{
					InputGodPaintWaterContentState.onFishCountChanged();
				}
			}
		}
	}

	/// <summary>
	/// Uses each matching content's additionalBaseLayers, so multi-tile content shows its whole
	/// footprint. It runs on type changes and after each paint, not every frame.
	/// </summary>
	private void UpdateAllHighlights()
	{
		allOverlayGroup.Clear();
		allIconOverlayGroup.Clear();
		allLayers.Clear();
		foreach (WaterContent allWaterContent in Game.instance.GetAllWaterContents())
		{
			if (allWaterContent.Is(currentWaterContentTypeId))
			{
				allLayers.AddRange(allWaterContent.occupierData.additionalBaseLayers);
			}
		}
		allOverlayGroup.Add(allLayers, TerrainOverlayTypeId.MapEditorFishAll);
		allIconOverlayGroup.Add(allLayers, TerrainOverlayTypeId.MapEditorFishIcon);
	}

	/// <summary>
	/// Rebuilds the cursor overlays only when the hovered layer changed or Input.anyKey flipped,
	/// and clears them when nothing is hit. Shift over existing content marks that one layer for
	/// removal. Otherwise the type's base offsets around the cursor are marked as create when
	/// placement is allowed, or as current if not.
	/// </summary>
	private void UpdateHighlight()
	{
		if (currentFloorTileLayer == null)
		{
			mainOverlayGroup.Clear();
			iconOverlayGroup.Clear();
			return;
		}
		if (!hasFloorTileLayerChanged && lastIsAnyKey == Input.anyKey)
		{
			return;
		}
		bool flag = false;
		mainOverlayGroup.Clear();
		iconOverlayGroup.Clear();
		if (IsShiftPressed() && currentFloorTileLayer.HasEnvironmentOccupier(EntityInfo.Type.WATER_CONTENT))
		{
			mainOverlayGroup.Add(currentFloorTileLayer, TerrainOverlayTypeId.FishRemove);
			iconOverlayGroup.Add(currentFloorTileLayer, TerrainOverlayTypeId.PriorityLayerRemoveIcon);
			lastIsAnyKey = Input.anyKey;
			return;
		}
		// Same test as creation, except only water content counts as an occupier here.
		if (!IsShiftPressed() && currentFloorTileLayer.parentTile.GetLandLayer().IsFullyBelowWater() && !currentFloorTileLayer.HasEnvironmentOccupier(EntityInfo.Type.WATER_CONTENT))
		{
			flag = true;
		}
		layers.Clear();
		List<WaterContentBaseOffset> baseOffsets = currentWaterContentInfo.baseOffsets;
		int count = baseOffsets.Count;
		// Offsets that land outside the map have no land layer and are skipped. For example,
		// offsets (0,0) and (1,0) at the right map edge mark one layer.
		while (count-- > 0)
		{
			FloorIntVector2 coord = currentFloorTileLayer.coord + baseOffsets[count].coord;
			FloorTileLayer landLayer = Game.instance.floorData.GetLandLayer(coord);
			if (landLayer != null)
			{
				layers.Add(landLayer);
			}
		}
		mainOverlayGroup.Add(layers, flag ? TerrainOverlayTypeId.PriorityLayerCreate : TerrainOverlayTypeId.MapEditorFishCurrent);
		iconOverlayGroup.Add(layers, flag ? TerrainOverlayTypeId.PriorityLayerCreateIcon : TerrainOverlayTypeId.None);
		lastIsAnyKey = Input.anyKey;
	}

	/// <summary>
	/// Only hides the tooltip when nothing is hit; it never shows one.
	/// </summary>
	private void UpdateTooltip()
	{
		if (currentFloorTileLayer == null)
		{
			Tooltip2UI.instance.Deactivate();
		}
	}
}
