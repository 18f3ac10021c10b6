using System.Collections.Generic;

/// <summary>
/// Research for the AI player: without a research building it places the first one the codex
/// names beside its headquarters, once the player makes every item the building costs, however
/// many other sites are under way; with one, idle research buildings start the tech with the
/// highest AITechResearchWeighting.
/// </summary>
public class AI2TechResearchJob : AI2Job
{
    private const int BUILD_MAX_DISTANCE = 12;

    public override byte byteTypeId
    {
        get
        {
            return (byte)Type.TechResearch;
        }
        set
        {
        }
    }

    public override bool Process(ref AI2JobProcessLog processLog)
    {
        foreach (BuildingID researchBuildingTypeId in Game.instance.codex.researchBuildings)
        {
            if (player.buildingsDict[researchBuildingTypeId].Count > 0)
            {
                logicData.ProcessTechResearch();
                return true;
            }
            if (player.buildingsConstructionDict[researchBuildingTypeId].Count > 0)
            {
                return true;
            }
        }
        if (player.headquarters == null || Game.instance.codex.researchBuildings.Count == 0)
        {
            return true;
        }
        BuildingID buildingTypeId = Game.instance.codex.researchBuildings[0];
        // Placed while there is room, once the player makes every item it costs.
        if (!logicData.MakesBuildingCosts(buildingTypeId))
        {
            return true;
        }
        if (logicData.TryBuildBuildingClosestToLayer(buildingTypeId, player.headquarters.occupierData.GetMainEntranceLayer(), BUILD_MAX_DISTANCE))
        {
            Log("RESEARCH", "placed " + logicData.lastCreatedBuilding);
        }
        return true;
    }
}
