using System;
using System.Collections.Generic;

/// <summary>
/// Map-editor detail tool: keeps, per terrain type, the weightings of the ground details to paint
/// there, and the single detail type chosen. Tiles have nowhere to hold a detail, so it paints
/// nothing on the map.
/// </summary>
public class InputGodPaintDetailState : InputBaseState
{
    /// <summary>
    /// Raised when the terrain type changes or its weightings do.
    /// </summary>
    public static event Action<TerrainId> onTerrainTypeChanged;

    private readonly Dictionary<TerrainId, List<ScenarioDetailWeighting>> weightingsDict = new Dictionary<TerrainId, List<ScenarioDetailWeighting>>();
    private TerrainId currentTerrainId;
    private FloorTileLayer.DetailType currentDetailType;

    public InputGodPaintDetailState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public List<ScenarioDetailWeighting> GetCurrentWeightings()
    {
        if (!weightingsDict.TryGetValue(currentTerrainId, out List<ScenarioDetailWeighting> weightings))
        {
            weightings = new List<ScenarioDetailWeighting>();
            weightingsDict.Add(currentTerrainId, weightings);
        }
        return weightings;
    }

    public void ChangeTerrainType(TerrainId terrainId)
    {
        currentTerrainId = terrainId;
        onTerrainTypeChanged?.Invoke(currentTerrainId);
    }

    public void ChangeSingleDetailType(FloorTileLayer.DetailType detailType)
    {
        currentDetailType = detailType;
    }

    public void RemoveWeighting(FloorTileLayer.DetailType detailType)
    {
        GetCurrentWeightings().RemoveAll(weighting => weighting.detailType == detailType);
        onTerrainTypeChanged?.Invoke(currentTerrainId);
    }
}
