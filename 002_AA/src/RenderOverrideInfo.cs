/*
 * Carries render overrides: dictionaries of field render positions keyed by int, lists of
 * collider, terrain and structure specs, and colours held as strings. No member has an
 * initialiser, so each collection is null unless assigned.
 */
using System.Collections.Generic;

public class RenderOverrideInfo {
	public Dictionary<int, TreeFieldTreeRenderPositionSpec> treeFieldRenderSpecDict;
	public Dictionary<int, PlantableFieldPlantableRenderPositionSpec> plantableFieldRenderSpecDict;
	public List<GlobalAssetManager.UnitIdFloorColliderSpec> floorColliderUnitIdSpecs;
	public List<GlobalAssetManager.BuildingIdUtilityUnitFloorColliderSpec> floorColliderUtilityUnitSpecificBuildingIdSpecs;

	public List<TerrainColour> terrainTypeColorsSpecs;
	public List<GlobalAssetManager.TerrainTypeDetailSpec> terrainTypeDetailSpecs;
	public List<GlobalAssetManager.StructureDynamicSpec> structureDynamicFloorSpecs;
	
	public float detailDarkness;
	public string waterFoamColor;
}

/// <summary>
/// Pairs a terrain id with a colour kept as a string. Nothing here parses the string.
/// </summary>
public class TerrainColour {
	public TerrainId terrainId;
	public string color;
}
