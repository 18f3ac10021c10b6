/*
 * Map-editor input state that adds, removes, and raises or lowers fresh-water layers (WATER or
 * MARSH) on the tile under the cursor. A left press paints once, and Update repeats painting each
 * frame until release, except while Control is held. A plain paint adds a layer of the current
 * type. Shift removes the tile's top non-sea layer along with its water content. Control moves
 * every connected fresh-water layer up one step, or down one step with Shift.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputGodPaintWaterState : InputBaseState
{
	public static event Action<FloorTileLayer.Type> onFloorTileLayerTypeChanged;

	public InputGodPaintWaterState(InputManager.InputMode inputMode, bool isDebug)
		: base(inputMode, isDebug)
	{
		// The layer types this state paints. The set also blocks painting onto a layer that
		// already is one of them.
		HashSet<FloorTileLayer.Type> hashSet = new HashSet<FloorTileLayer.Type>();
		hashSet.Add(FloorTileLayer.Type.WATER);
		hashSet.Add(FloorTileLayer.Type.MARSH);
		availableLayerTypesHash = hashSet;
	}

	private bool isPainting;

	/// <summary>
	/// Enter resets this to WATER if it holds a type outside the set.
	/// </summary>
	private FloorTileLayer.Type currentWaterType;

	private HashSet<FloorTileLayer.Type> availableLayerTypesHash;

	public override void Enter()
	{
		if (!availableLayerTypesHash.Contains(currentWaterType))
		{
			currentWaterType = FloorTileLayer.Type.WATER;
		}
	}

	public override void Exit()
	{
		StopPaint();
	}

	public override void OnLeftMouseDown()
	{
		StartPaint();
	}

	public override void OnLeftMouseUp()
	{
		StopPaint();
	}

	/// <summary>
	/// Scrolling does nothing in this state.
	/// </summary>
	public override void OnScrollLeft()
	{
	}

	public override void OnScrollRight()
	{
	}

	// A watered tile's water is hit before its ground, so the check below leaves the tile alone.
	public override InputManager.TerrainHitMode GetTerrainHitMode()
	{
		return InputManager.TerrainHitMode.BOTH_TOP_FIRST;
	}

	public override void Update()
	{
		// Control actions are skipped in Update, so a Control click applies its one-step shift
		// only once per press, from StartPaint; the press's own frame StartPaint has painted.
		if (isPainting && !IsControlPressed() && !Input.GetMouseButtonDown(0))
		{
			PaintWater();
		}
	}

	/// <summary>
	/// Accepts any type without checking the set; the next Enter resets it if it is outside the
	/// set.
	/// </summary>
	public void ChangeFloorTileLayerType(FloorTileLayer.Type layerType)
	{
		currentWaterType = layerType;
		if (InputGodPaintWaterState.onFloorTileLayerTypeChanged != null)
		{
			InputGodPaintWaterState.onFloorTileLayerTypeChanged(currentWaterType);
		}
	}

	private void StartPaint()
	{
		isPainting = true;
		PaintWater();
	}

	private void StopPaint()
	{
		isPainting = false;
	}

	private void PaintWater()
	{
		if (Input.GetKey(KeyCode.I) || currentFloorTileLayer == null)
		{
			return;
		}
		if (IsControlPressed())
		{
			// The step is +1 to raise, or -1 with Shift to lower.
			int num = ((!IsShiftPressed()) ? 1 : (-1));
			FloorTileLayer topFreshWaterLayer = currentFloorTileLayer.parentTile.GetTopFreshWaterLayer();
			if (topFreshWaterLayer != null)
			{
				// Every layer connected to the tile's top fresh-water layer moves by the same
				// step. ConfirmUpperHeights follows each height change.
				List<FloorTileLayer> list = FloorTileLayerPathfinder.FindAllConnectedFloorTileLayerByCoord(topFreshWaterLayer);
				int count = list.Count;
				while (count-- > 0)
				{
					FloorTileLayer floorTileLayer = list[count];
					floorTileLayer.SetTileHeight(BuildingBaseOffset.AutoAdjustType.DEFAULT, floorTileLayer.topHeight + num);
					floorTileLayer.ConfirmUpperHeights();
				}
			}
			return;
		}
		if (IsShiftPressed())
		{
			FloorTileLayer topNonSeaLayer = currentFloorTileLayer.parentTile.GetTopNonSeaLayer();
			if (topNonSeaLayer == null)
			{
				return;
			}
			int count2 = topNonSeaLayer.environmentOccupiers.Count;
			// Water content on the layer is destroyed, walking the list from its end, before the
			// layer itself is removed.
			while (count2-- > 0)
			{
				Entity entity = topNonSeaLayer.environmentOccupiers[count2];
				if (entity.type == EntityInfo.Type.WATER_CONTENT)
				{
					Game.instance.DestroyEntity(entity as WaterContent);
				}
			}
			topNonSeaLayer.parentTile.RemoveLayer(topNonSeaLayer);
		}
		else
		{
			if (availableLayerTypesHash.Contains(currentFloorTileLayer.type))
			{
				return;
			}
			// A value of -1 means no neighbour height was found.
			int num2 = -1;
			List<FloorTileLayer> nonConnectedFreshWaterNeighbours = currentFloorTileLayer.GetNonConnectedFreshWaterNeighbours(currentWaterType);
			if (nonConnectedFreshWaterNeighbours.Count > 0)
			{
				num2 = nonConnectedFreshWaterNeighbours[0].topHeight;
			}
			// With no unconnected neighbour of this type, a layer is added at the average height
			// only if the layer is sloped and not below water. Otherwise it takes the first
			// neighbour's top height; for example, a neighbour at 12 gives a new layer at 12.
			if (num2 == -1)
			{
				if (!currentFloorTileLayer.IsFlat() && !currentFloorTileLayer.IsBelowWater())
				{
					currentFloorTileLayer.parentTile.AddNonSeaLayer(currentWaterType, currentFloorTileLayer.avgLayerHeight, currentFloorTileLayer);
				}
			}
			else if (!currentFloorTileLayer.IsBelowWater())
			{
				currentFloorTileLayer.parentTile.AddNonSeaLayer(currentWaterType, num2, currentFloorTileLayer);
			}
		}
	}
}
