/*
 * Pooled description of one pending height change to a floor tile layer, applied by
 * ApplyAdjustment either as a temporary preview or as a confirmed edit. cornerIndex chooses
 * between a whole-tile change and a single-corner change. Release resets every instance field,
 * setting type to _NONE and the heights and corner index to -1, so a reused instance carries
 * nothing over.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FloorTileLayerAdjustment : ObjectCacheItem {
	public enum Type {
		WATER,
		CLIFF,
		_NONE = 255
	}

	public FloorTileLayer layer;
	
	public Player player;

	public int height = -1;
	
	public int[] heightCorners = new int[4];

	public int cornerIndex = -1;
	
	public Type type;
	
	public FloorIntVector2 rotation = FloorIntVector2.DEFAULT_ROTATION;
	
	public BuildingBaseOffset.AutoAdjustType autoAdjustType= BuildingBaseOffset.AutoAdjustType.NONE;
	
	public int heightOffset = 0;
		
	public bool isDoNeighbours = false;
	public bool isBypassVerify = false;
	
	public bool isFlipped = false;
	
	public List<FloorIntVector2> inaccessibleDirections = new List<FloorIntVector2>();
	
	public List<FloorTileLayer> additionalLayers = new List<FloorTileLayer>();
	
	public bool isEntrance = false;
	
	public bool shouldVerifySteepness = false;
	
	public static int getCount;
	public static int releaseCount;
	
	public override void Release () {
		releaseCount++;
		layer = null;
		player = null;
		type = Type._NONE;
		autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE;
		height = -1;
		heightCorners[0] = -1;
		heightCorners[1] = -1;
		heightCorners[2] = -1;
		heightCorners[3] = -1;
		heightOffset = 0;
		cornerIndex = -1;
		
		isDoNeighbours = false;
		isFlipped = false;
		isBypassVerify = false;
		isEntrance = false;
		shouldVerifySteepness = false;
		rotation = FloorIntVector2.DEFAULT_ROTATION;
		inaccessibleDirections.Clear();
		additionalLayers.Clear();
		base.Release();
	}
	
	/// <summary>
	/// With cornerIndex -1 the whole tile is set, from height when it is above -1 and otherwise
	/// from the four heightCorners; only a non-temporary call bans directions and confirms heights.
	/// </summary>
	public void ApplyAdjustment (bool isTemp) {
		if (cornerIndex == -1) {
			if (height > -1) {
				layer.SetTileHeight(autoAdjustType, height, isTemp, isBypassVerify);
			}
			else {
				for (int i = 0; i < 4; i++) {
                    layer.SetCornerHeight(player, i, heightCorners[i], isTemp, isBypassVerify, isDoNeighbours);
				}
			}
			if (!isTemp) {
				for (int i=inaccessibleDirections.Count; i-- > 0; ) {
					FloorIntVector2 dir = inaccessibleDirections[i];
					if (isFlipped) {
						// The flip comes before the rotation, so the stored direction is mirrored
						// first and then turned by rotation.
						dir.Flip();
					}
					layer.AddBannedNeighbourDirection(FloorIntVector2.Rotate(dir, rotation));
				}
				layer.ConfirmUpperHeights(true);
			}
		}
		else {
			// Cleared before the call below refills it by ref with the other layers the corner
			// change reached, so only those layers are confirmed at the end.
			additionalLayers.Clear();
            if (isEntrance || layer.CanAdjustCornerHeight(player, cornerIndex, height)) {
                // The change is applied only when its distance from the corner's current upper
                // height is below FloorData.maxAdjustFromCoreHeight, or for an entrance; for
                // example, a current height of 5 and a target of 3 give 2.
                int difference = (layer.upperHeightData[cornerIndex] - height);
                if (difference < 0) {
                    difference = -difference;
                }
                if (difference < FloorData.maxAdjustFromCoreHeight || isEntrance) {
                    layer.SetCornerHeight(player, cornerIndex, height, isTemp, isDoNeighbours, isBypassVerify, ref additionalLayers);
                }
            }
            
			if (!isTemp) {
				layer.ConfirmUpperHeightsByCorner(cornerIndex, true);
			}
		}
		if (!isTemp) {
			for (int i=additionalLayers.Count; i-- > 0; ) {
				additionalLayers[i].ConfirmUpperHeights(true);
			}
		}
	}
	
	public override string ToString () {
		return ReusableData.FormatString(
			"FloorTileLayerAdjustment[({0}:{1}),corner:{2},height:{3},heights:{4},layer:{5},isEn:{6},isByVe:{7}]",
			layer.coord.x, layer.coord.y, cornerIndex, height, heightCorners.PrintInlineList<int>(), layer, isEntrance, isBypassVerify);
	}
}
