/*
 * Describes why a land route could not be placed on a floor tile layer and turns that reason into
 * localised text through the I2 LocalizationManager. GetText picks a translation key by type.
 * Occupied fills in the entity's name, so entity must be set. InvalidLayerType and
 * RoadBridgeUnderConstruction both fill the same FloorInvalidType text with the layer's Lexicon
 * name, so layer must be set.
 */
using UnityEngine;
using I2.Loc;

public class FloorTileLayerLandRoutePlacementError {
	public enum Type {
		Occupied,
		BelowWater,
		NoRoom,
		InvalidLayerType,
		RoadBridgeUnderConstruction,
		AlreadyRoad,
		OutsideTerritory,
		NoExistingRoadPost,
		NotRoadPost,
		InvalidRoadComplete,
		TooSteep,
		InvalidPathFilter,
		InvalidRoadFilterStart
	}
	
	public Type type;
	public Entity entity;
	public FloorTileLayer layer;

	public string GetText() {
		switch (type) {
			case Type.Occupied:
				return string.Format(LocalizationManager.GetTranslation("FloorInvalidOccupiedBy", true), entity.GetName());
			case Type.BelowWater:
				return LocalizationManager.GetTranslation("FloorInvalidBelowWater", true);
			case Type.NoRoom:
				return LocalizationManager.GetTranslation("BdPlVaResults_34_Name", true);
			case Type.InvalidLayerType:
				return string.Format(LocalizationManager.GetTranslation("FloorInvalidType", true), Lexicon.GetName(layer));
			case Type.RoadBridgeUnderConstruction:
				return string.Format(LocalizationManager.GetTranslation("FloorInvalidType", true), Lexicon.GetName(layer));
			case Type.AlreadyRoad:
				return LocalizationManager.GetTranslation("FloorInvalidAlreadyPath", true);
			case Type.OutsideTerritory:
				return LocalizationManager.GetTranslation("FloorInvalidTileOutsideTerritory", true);
			case Type.NoExistingRoadPost:
				return LocalizationManager.GetTranslation("FloorInvalidRoadPostExisting", true);
			case Type.NotRoadPost:
				return LocalizationManager.GetTranslation("FloorInvalidRoadPostRoad", true);
			case Type.InvalidRoadComplete:
				return LocalizationManager.GetTranslation("FloorInvalidRoadComplete", true);
			case Type.TooSteep:
				return LocalizationManager.GetTranslation("BdPlVaResults_12_Name", true);
			case Type.InvalidPathFilter: 
				return LocalizationManager.GetTranslation("PathState_InvalidFilterMsg", true);
			case Type.InvalidRoadFilterStart: 
				return LocalizationManager.GetTranslation("RoadState_StartHighlightTile", true);
		}
		// Reached only for a type value outside the cases above, such as one cast from an
		// out-of-range number.
		return "Unknown error";
	}
}
