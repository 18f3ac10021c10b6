using System.Collections.Generic;

/// <summary>
/// Terrain brush mode: while the left mouse is held, the land layer under the cursor takes the
/// chosen terrain id (the second with Shift), in the category that terrain has in the map's biome
/// bands (the layer keeps its own category if the biome has no band for it). SetDebugTerrainIds
/// picks the two terrains and the colour slots ("paint ids") the renderer draws them with.
/// </summary>
public class InputGodPaintTerrainState : InputBaseState
{
    bool isPainting;
    TerrainId terrainId1 = TerrainId.Grass;
    TerrainId terrainId2 = TerrainId.Sand;

    public InputGodPaintTerrainState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public override void Exit()
    {
        isPainting = false;
        base.Exit();
    }

    public override void OnLeftMouseDown()
    {
        isPainting = true;
        Paint();
    }

    public override void OnLeftMouseUp()
    {
        isPainting = false;
    }

    public override void Update()
    {
        if (isPainting)
        {
            Paint();
        }
    }

    /// <summary>
    /// The terrain picked in the tool's row; Shift still paints the second one.
    /// </summary>
    public void ChangeTerrain(TerrainId terrainId)
    {
        terrainId1 = terrainId;
    }

    public void SetDebugTerrainIds(int baseId1, int baseId2, int paintId1, int paintId2)
    {
        terrainId1 = (TerrainId)baseId1;
        terrainId2 = (TerrainId)baseId2;
        Dictionary<TerrainId, int> colourIds = ResourceSingleton<GlobalAssetManager>.Instance.terrainColourIdDict;
        colourIds[terrainId1] = paintId1;
        colourIds[terrainId2] = paintId2;
    }

    private void Paint()
    {
        if (currentFloorTileLayer == null || currentFloorTileLayer.type != FloorTileLayer.Type.LAND)
        {
            return;
        }
        TerrainId terrainId = IsShiftPressed() ? terrainId2 : terrainId1;
        if (currentFloorTileLayer.terrainType1 == terrainId)
        {
            return;
        }
        TerrainCategory category = currentFloorTileLayer.terrainCategory1;
        BiomeDataInfo biome = TerrainGen.biomeDataInfos.Find(b => b.biomeId == Game.instance.floorData.biomeId) ?? TerrainGen.biomeDataInfos[0];
        TerrainHeightBoundary boundary = biome.terrainHeightBoundaries.Find(b => b.terrainId == terrainId);
        if (boundary != null)
        {
            category = boundary.terrainCategory;
        }
        currentFloorTileLayer.SetTerrain(terrainId, category);
    }
}
