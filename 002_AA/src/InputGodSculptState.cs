/*
 * Map-editor brush that raises, lowers or flattens land by moving the corner heights of land
 * layers within a radius of the cursor. While the left button is held, each Update sculpts (Shift
 * lowers) or, with Control, flattens toward the height clicked first. When not sculpting, a hotkey
 * plus the scroll wheel changes brush size or flow. Fractional per-corner heights live in
 * sculptHeightAdjust across frames so small steps add up, and StopSculpting resets them to -1.
 * Changed layers are refreshed again in FixedUpdate, and the projector follows the cursor only
 * while the state is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputGodSculptState : InputBaseState
{
	public static event Action<float> onBrushSizeChanged;

	public static event Action<float> onFlowAmountChanged;

	public InputGodSculptState(InputManager.InputMode inputMode, bool isDebug)
		: base(inputMode, isDebug)
	{
	}

	/// <summary>
	/// Brush radius in tiles. SetBrushSize clamps it to 0.3–10 and copies it to the map editor
	/// projector's orthographic size.
	/// </summary>
	public float currentBrushSize = 3f;

	/// <summary>
	/// Height change per frame, clamped to 0.1–5 by SetFlowAmount.
	/// </summary>
	public float currentFlowAmount = 1f;

	private bool isSculpting;

	private FloorTileLayer sculptingFloorTileLayer;

	/// <summary>
	/// Layers changed by a brush pass; FixedUpdate calls OnChanged on each once more, then clears
	/// the set. Being a set, it holds each layer once.
	/// </summary>
	private HashSet<FloorTileLayer> physicsQueuedLayers = new HashSet<FloorTileLayer>();

	/// <summary>
	/// -1 means no target yet. The first flatten frame of a stroke captures the cursor's terrain
	/// height, and StopSculpting resets it.
	/// </summary>
	private float targetFlattenHeight = -1f;

	private float currentMouldStartingDist;

	private Vector3 currentMouldMousePosition;

	private int previousMouldingHeightChange;

	private float lastUpdate;

	/// <summary>
	/// Layers whose sculptHeightAdjust was seeded during this stroke, so StopSculpting knows which
	/// ones to reset.
	/// </summary>
	private HashSet<FloorTileLayer> affectedLayers = new HashSet<FloorTileLayer>();

	public override void Enter()
	{
		GameRender.instance.godSculptPrj.gameObject.SetActive(true);
		SetBrushSize(currentBrushSize);
	}

	public override void Exit()
	{
		GameRender.instance.godSculptPrj.gameObject.SetActive(false);
		StopSculpting();
	}

	public override void OnLeftMouseDown()
	{
		StartSculpting();
	}

	public override void OnLeftMouseUp()
	{
		StopSculpting();
	}

	/// <summary>
	/// Control is read every frame, so a stroke can switch between flatten and sculpt while the
	/// button is held. Size and flow hotkeys are read only when not sculpting.
	/// </summary>
	public override void Update()
	{
		UpdateProjector();
		if (isSculpting)
		{
			if (IsControlPressed())
			{
				DoFlatten();
			}
			else
			{
				DoSculpt();
			}
			return;
		}
		// The raw wheel axis is added to the size or flow without scaling.
		if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.MapEditorChangeBrushSize]))
		{
			float axis = Input.GetAxis("Mouse ScrollWheel");
			AdjustBrushSize(axis);
		}
		else if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.MapEditorChangeFlow]))
		{
			float axis2 = Input.GetAxis("Mouse ScrollWheel");
			AdjustFlowAmount(axis2);
		}
	}

	public override void FixedUpdate()
	{
		foreach (FloorTileLayer physicsQueuedLayer in physicsQueuedLayers)
		{
			physicsQueuedLayer.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
		}
		physicsQueuedLayers.Clear();
	}

	/// <summary>
	/// Control picks flow instead of brush size; both change in steps of 0.2.
	/// </summary>
	public override void OnScrollLeft()
	{
		if (IsControlPressed())
		{
			AdjustFlowAmount(-0.2f);
		}
		else
		{
			AdjustBrushSize(-0.2f);
		}
	}

	public override void OnScrollRight()
	{
		if (IsControlPressed())
		{
			AdjustFlowAmount(0.2f);
		}
		else
		{
			AdjustBrushSize(0.2f);
		}
	}

	/// <summary>
	/// Records the mouse position and the camera depth of the hit point at the start of the stroke.
	/// </summary>
	private void StartSculpting()
	{
		isSculpting = true;
		currentMouldMousePosition = Input.mousePosition;
		currentMouldStartingDist = Camera.main.WorldToScreenPoint(currentTerrainInputPosition).z;
		Vector3 vector = Camera.main.WorldToScreenPoint(currentTerrainInputPosition);
		Camera.main.ScreenToWorldPoint(new Vector3(currentMouldMousePosition.x, currentMouldMousePosition.y, vector.z));
	}

	private void StopSculpting()
	{
		isSculpting = false;
		targetFlattenHeight = -1f;
		foreach (FloorTileLayer affectedLayer in affectedLayers)
		{
			// Sets all four corners back to -1, meaning unseeded, so the next stroke reseeds them
			// from renderUpperHeightData.
			for (int i = 0; i < 4; i++)
			{
				affectedLayer.sculptHeightAdjust[i] = -1f;
			}
		}
		affectedLayers.Clear();
	}

	/// <summary>
	/// The lower bound here is 1, so scrolling down stops at 1 even though SetBrushSize accepts
	/// down to 0.3. For example, 1.1 − 0.2 = 0.9 becomes 1.
	/// </summary>
	private void AdjustBrushSize(float change)
	{
		SetBrushSize(Mathf.Max(currentBrushSize + change, 1f));
	}

	public void SetBrushSize(float size)
	{
		currentBrushSize = size;
		if (currentBrushSize < 0.3f)
		{
			currentBrushSize = 0.3f;
		}
		if (currentBrushSize > 10f)
		{
			currentBrushSize = 10f;
		}
		if (InputGodSculptState.onBrushSizeChanged != null)
		{
			InputGodSculptState.onBrushSizeChanged(currentBrushSize);
		}
		CameraManager.instance.mapEditorProjector.orthographicSize = currentBrushSize;
	}

	/// <summary>
	/// Caps at 5 before SetFlowAmount applies its 0.1 floor.
	/// </summary>
	private void AdjustFlowAmount(float change)
	{
		SetFlowAmount(Mathf.Min(currentFlowAmount + change, 5f));
	}

	public void SetFlowAmount(float amount)
	{
		currentFlowAmount = amount;
		if (currentFlowAmount < 0.1f)
		{
			currentFlowAmount = 0.1f;
		}
		if (currentFlowAmount > 5f)
		{
			currentFlowAmount = 5f;
		}
		if (InputGodSculptState.onFlowAmountChanged != null)
		{
			InputGodSculptState.onFlowAmountChanged(currentFlowAmount);
		}
	}

	private void UpdateProjector()
	{
		Vector3 position = GameRender.instance.godSculptPrj.position;
		position.x = currentTerrainInputPosition.x;
		position.z = currentTerrainInputPosition.z;
		// Places the projector 20 units above the hit point.
		position.y = currentTerrainInputPosition.y + 20f;
		GameRender.instance.godSculptPrj.transform.position = position;
	}

	/// <summary>
	/// Takes land layers in a square reaching brush size + 1 around the hit tile. Each corner
	/// closer to the cursor than size + 1 moves its stored height a fraction toward the target. The
	/// target is divided by 0.1, so stored corner heights are treated as tenths of world height.
	/// </summary>
	private void DoFlatten()
	{
		if (currentFloorTileLayer == null)
		{
			return;
		}
		if (targetFlattenHeight < 0f)
		{
			targetFlattenHeight = currentTerrainInputPosition.y;
		}
		List<FloorTileLayer> list = new List<FloorTileLayer>();
		FloorIntVector2 coord = currentFloorTileLayer.coord;
		float num = (float)coord.x - (currentBrushSize + 1f);
		float num2 = (float)coord.x + (currentBrushSize + 1f);
		float num3 = (float)coord.y - (currentBrushSize + 1f);
		float num4 = (float)coord.y + (currentBrushSize + 1f);
		// Bounds are rounded up and the upper one is exclusive. For example, x 10 with size 3
		// gives 6 to 13.
		for (int i = Mathf.CeilToInt(num); i < Mathf.CeilToInt(num2); i++)
		{
			for (int j = Mathf.CeilToInt(num3); j < Mathf.CeilToInt(num4); j++)
			{
				FloorIntVector2 floorIntVector = new FloorIntVector2(i, j);
				if (!Game.instance.floorData.IsInBounds(floorIntVector))
				{
					continue;
				}
				FloorTile floorTile = Game.instance.floorData.GetFloorTile(floorIntVector);
				if (floorTile != null)
				{
					FloorTileLayer landLayer = floorTile.GetLandLayer();
					if (landLayer != null)
					{
						list.Add(landLayer);
					}
				}
			}
		}
		float num5 = currentBrushSize + 1f;
		for (int k = 0; k < list.Count; k++)
		{
			FloorTileLayer floorTileLayer = list[k];
			List<FloorIntVector2> list2 = new List<FloorIntVector2>();
			// Corner indexes 0–3 are (0,1), (1,1), (0,0) and (1,0); the same index l addresses
			// sculptHeightAdjust and SetCoreCornerHeight.
			list2.Add(new FloorIntVector2(0, 1));
			list2.Add(new FloorIntVector2(1, 1));
			list2.Add(new FloorIntVector2(0, 0));
			list2.Add(new FloorIntVector2(1, 0));
			List<FloorIntVector2> list3 = list2;
			for (int l = 0; l < 4; l++)
			{
				float num6 = Vector2.Distance(new Vector2(currentTerrainInputPosition.x, currentTerrainInputPosition.z), new Vector2(floorTileLayer.coord.x + list3[l].x, floorTileLayer.coord.y + list3[l].y));
				if (num6 < num5)
				{
					// A negative value means unseeded, so the corner starts from its current
					// rendered height.
					if (floorTileLayer.sculptHeightAdjust[l] < 0f)
					{
						floorTileLayer.sculptHeightAdjust[l] = floorTileLayer.renderUpperHeightData[l];
					}
					float num7 = targetFlattenHeight / 0.1f;
					float num8 = currentFlowAmount / 5f;
					float num9 = (1f - num6 / num5) * num8;
					// The 0.01 floor keeps corners near the brush edge moving. Example: size 3
					// gives radius 4, and at distance 2 with flow 1 the weight is 0.5 × 0.2 = 0.1,
					// then ×0.1 = 0.01. A corner stored at 50 with target 6.0 (60) gains 0.1,
					// giving 50.1, which still rounds to 50.
					num9 = Mathf.Clamp(num9, 0.01f, 1f);
					num9 *= 0.1f;
					float num10 = (num7 - floorTileLayer.sculptHeightAdjust[l]) * num9;
					floorTileLayer.sculptHeightAdjust[l] += num10;
					int num11 = Mathf.RoundToInt(floorTileLayer.sculptHeightAdjust[l]);
					floorTileLayer.SetCoreCornerHeight(l, num11, true, MapEditorUI.instance.isAutoTerrain);
					affectedLayers.Add(floorTileLayer);
				}
			}
			physicsQueuedLayers.Add(floorTileLayer);
		}
		for (int m = 0; m < list.Count; m++)
		{
			list[m].OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
		}
	}

	/// <summary>
	/// Uses the same neighbourhood as DoFlatten but adds falloff times flow to each corner. For
	/// example, distance 2, radius 4 and flow 1 add 0.5 per frame; Shift makes it a subtraction.
	/// </summary>
	private void DoSculpt()
	{
		if (currentFloorTileLayer == null)
		{
			return;
		}
		bool num = IsShiftPressed();
		float num2 = currentFlowAmount * (float)(num ? (-1) : 1);
		List<FloorTileLayer> list = new List<FloorTileLayer>();
		FloorIntVector2 coord = currentFloorTileLayer.coord;
		float num3 = (float)coord.x - (currentBrushSize + 1f);
		float num4 = (float)coord.x + (currentBrushSize + 1f);
		float num5 = (float)coord.y - (currentBrushSize + 1f);
		float num6 = (float)coord.y + (currentBrushSize + 1f);
		for (int i = Mathf.CeilToInt(num3); i < Mathf.CeilToInt(num4); i++)
		{
			for (int j = Mathf.CeilToInt(num5); j < Mathf.CeilToInt(num6); j++)
			{
				FloorIntVector2 floorIntVector = new FloorIntVector2(i, j);
				if (!Game.instance.floorData.IsInBounds(floorIntVector))
				{
					continue;
				}
				FloorTile floorTile = Game.instance.floorData.GetFloorTile(floorIntVector);
				if (floorTile != null)
				{
					FloorTileLayer landLayer = floorTile.GetLandLayer();
					if (landLayer != null)
					{
						list.Add(landLayer);
					}
				}
			}
		}
		float num7 = currentBrushSize + 1f;
		for (int k = 0; k < list.Count; k++)
		{
			FloorTileLayer floorTileLayer = list[k];
			List<FloorIntVector2> list2 = new List<FloorIntVector2>();
			list2.Add(new FloorIntVector2(0, 1));
			list2.Add(new FloorIntVector2(1, 1));
			list2.Add(new FloorIntVector2(0, 0));
			list2.Add(new FloorIntVector2(1, 0));
			List<FloorIntVector2> list3 = list2;
			for (int l = 0; l < 4; l++)
			{
				float num8 = Vector2.Distance(new Vector2(currentTerrainInputPosition.x, currentTerrainInputPosition.z), new Vector2(floorTileLayer.coord.x + list3[l].x, floorTileLayer.coord.y + list3[l].y));
				if (num8 < num7)
				{
					float num9 = 1f - num8 / (float)num7;
					if (floorTileLayer.sculptHeightAdjust[l] < 0f)
					{
						floorTileLayer.sculptHeightAdjust[l] = floorTileLayer.renderUpperHeightData[l];
					}
					floorTileLayer.sculptHeightAdjust[l] += num9 * num2;
					floorTileLayer.SetCoreCornerHeight(l, Mathf.RoundToInt(floorTileLayer.sculptHeightAdjust[l]), true, MapEditorUI.instance.isAutoTerrain);
					affectedLayers.Add(floorTileLayer);
				}
			}
			physicsQueuedLayers.Add(floorTileLayer);
		}
		for (int m = 0; m < list.Count; m++)
		{
			FloorTileLayer floorTileLayer2 = list[m];
			// Flora and fish are checked against the new heights before each layer's floor
			// refresh.
			floorTileLayer2.VerifyFloraAndFish();
			floorTileLayer2.OnChanged(FloorTileLayerRender.RefreshTypes.FLOOR, false);
		}
	}
}
