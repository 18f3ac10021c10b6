using System.Collections.Generic;

/// <summary>
/// Plans the AI player's farms and fishing around its land, one site per pass, taking the spec
/// types in turn. A farm spec (wheat, sheep, orchard, cow) searches around a coord of the player's
/// land SITE_DISTANCE tiles from the headquarters, turning a quarter further each try; a fishing
/// hut goes beside the coast the boat job found. Each kind is planned once, when the player holds
/// its building's costs, and while one construction fewer than the resource balance allows is
/// under way (until the player has made meat or fish, as many). When a spec is allocated where a
/// road can join its flag, its building is placed at the spec's entrance and rotation, the spec
/// reserves the building's tiles (and its fields) for it, and the building is joined to its
/// nearest flag by road.
/// </summary>
public class AI2SitePlanningJob : AI2Job
{
    private const int SITE_DISTANCE = 7;
    private const int FISHING_HUT_MAX_DISTANCE = 3;

    private static readonly AI2BuildingPlacementSpec.Type[] specTypes = new AI2BuildingPlacementSpec.Type[]
    {
        AI2BuildingPlacementSpec.Type.Wheat_Farm,
        AI2BuildingPlacementSpec.Type.Sheep_Farm,
        AI2BuildingPlacementSpec.Type.Fishing_Hut,
        AI2BuildingPlacementSpec.Type.Orchard,
        AI2BuildingPlacementSpec.Type.Cow_Farm
    };

    private int specTypeIndex;
    private int siteTryCount;

    public override byte byteTypeId
    {
        get
        {
            return (byte)Type.SitePlanning;
        }
        set
        {
        }
    }

    public override bool Process(ref AI2JobProcessLog processLog)
    {
        // Until the player has food, its farms and fishing come before other sites.
        bool hasFood = player.HasProducedItem(ItemID.MEAT) || player.HasProducedItem(ItemID.FISH);
        if (player.headquarters == null || logicData.GetConstructionCount() >= AI2ResourceBalanceJob.MAX_CONSTRUCTIONS - (hasFood ? 1 : 0))
        {
            return true;
        }
        for (int i = 0; i < specTypes.Length; i++)
        {
            AI2BuildingPlacementSpec.Type specType = specTypes[specTypeIndex];
            specTypeIndex = (specTypeIndex + 1) % specTypes.Length;
            if (logicData.GetBuildingPlacementSpecs(specType) != null || !logicData.CanAffordBuilding(GetBuildingTypeId(specType)))
            {
                continue;
            }
            if (specType == AI2BuildingPlacementSpec.Type.Fishing_Hut)
            {
                TryPlanFishingHut();
            }
            else
            {
                TryPlanFarm(specType);
            }
            return true;
        }
        return true;
    }

    private static BuildingID GetBuildingTypeId(AI2BuildingPlacementSpec.Type specType)
    {
        switch (specType)
        {
            case AI2BuildingPlacementSpec.Type.Wheat_Farm:
                return BuildingID.Wheat_Farm;
            case AI2BuildingPlacementSpec.Type.Sheep_Farm:
                return BuildingID.Sheep_Farm;
            case AI2BuildingPlacementSpec.Type.Fishing_Hut:
                return BuildingID.Fishing_Hut;
            case AI2BuildingPlacementSpec.Type.Orchard:
                return BuildingID.Orchard;
            default:
                return BuildingID.Cow_Farm;
        }
    }

    private void TryPlanFarm(AI2BuildingPlacementSpec.Type specType)
    {
        FloorIntVector2 baseCoord = player.headquarters.occupierData.mainBaseLayer.coord + FloorIntVector2.directions[siteTryCount % 4] * SITE_DISTANCE
            + FloorIntVector2.directions[(siteTryCount + 1) % 4] * (siteTryCount / 4 % 3 - 1) * SITE_DISTANCE;
        siteTryCount++;
        FloorTileLayer baseLayer = Game.instance.floorData.GetLandLayer(baseCoord);
        if (baseLayer == null || baseLayer.parentTile.owner != player)
        {
            return;
        }
        AI2BuildingPlacementSpec spec;
        bool isAllocated;
        switch (specType)
        {
            case AI2BuildingPlacementSpec.Type.Wheat_Farm:
                AI2WheatFarmPlacementSpec wheatFarmSpec = new AI2WheatFarmPlacementSpec();
                wheatFarmSpec.OnCreation(player, baseCoord);
                isAllocated = wheatFarmSpec.TryAllocateBuilding();
                spec = wheatFarmSpec;
                break;
            case AI2BuildingPlacementSpec.Type.Sheep_Farm:
                AI2SheepFarmPlacementSpec sheepFarmSpec = new AI2SheepFarmPlacementSpec();
                sheepFarmSpec.OnCreation(player, baseCoord);
                isAllocated = sheepFarmSpec.TryAllocateBuilding();
                spec = sheepFarmSpec;
                break;
            case AI2BuildingPlacementSpec.Type.Orchard:
                AI2OrchardPlacementSpec orchardSpec = new AI2OrchardPlacementSpec();
                orchardSpec.OnCreation(player, baseCoord);
                isAllocated = orchardSpec.TryAllocateBuilding();
                spec = orchardSpec;
                break;
            default:
                AI2CowFarmPlacementSpec cowFarmSpec = new AI2CowFarmPlacementSpec();
                cowFarmSpec.OnCreation(player, baseCoord);
                isAllocated = cowFarmSpec.TryAllocateBuilding();
                spec = cowFarmSpec;
                break;
        }
        Log("SITE", specType + " at " + baseCoord + " allocated:" + isAllocated);
        FloorTileLayer entranceLayer = isAllocated ? Game.instance.floorData.GetLandLayer(spec.entranceCoord) : null;
        if (entranceLayer == null || !logicData.CanJoinRoadNetwork(spec.GetBuildingTypeId(), entranceLayer, spec.rotation))
        {
            return;
        }
        CreateBuildingUserCommand command = new CreateBuildingUserCommand(spec.GetBuildingTypeId(), Age.LEVEL_1, spec.rotation.ToRotationInt(), spec.isFlipped, 0, entranceLayer,
            TerritoryOwnershipRequirementType.PlayerOwned, Building.State.UNDER_CONSTRUCTION, true);
        Game.instance.RecordUserCommand(command, player);
        if (command.createdBuilding == null)
        {
            return;
        }
        AddSpec(spec, command.createdBuilding);
    }

    private void TryPlanFishingHut()
    {
        AI2CheckBoatBuildingsJob boatJob = logicData.GetJob<AI2CheckBoatBuildingsJob>(Type.CheckBoatBuildings);
        if (boatJob == null || boatJob.coastCoords.Count == 0)
        {
            return;
        }
        FloorIntVector2 coastCoord = boatJob.coastCoords[siteTryCount++ % boatJob.coastCoords.Count];
        Building previousBuilding = logicData.lastCreatedBuilding;
        if (!logicData.TryBuildBuildingClosestToLayer(BuildingID.Fishing_Hut, coastCoord, FISHING_HUT_MAX_DISTANCE) || logicData.lastCreatedBuilding == previousBuilding)
        {
            return;
        }
        Building building = logicData.lastCreatedBuilding;
        AI2FishingHutPlacementSpec spec = new AI2FishingHutPlacementSpec();
        spec.entranceCoord = building.occupierData.GetMainEntranceLayer().coord;
        spec.rotation = building.occupierData.rotation;
        spec.isFlipped = building.occupierData.isFlipped;
        AddSpec(spec, building);
    }

    private void AddSpec(AI2BuildingPlacementSpec spec, Building building)
    {
        spec.Reserve(logicData, building);
        logicData.AddBuildingPlacementSpec(spec);
        if (Game.instance.networkMode != Game.NetworkMode.NETWORKED)
        {
            logicData.RegisterCreatedBuilding(building);
        }
        Log("SITE", "placed " + spec + " " + building);
        logicData.BuildRoadToNearestFlag(building);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(specTypeIndex, buffer, offset);
        offset = DataEncoder.Encode(siteTryCount, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out specTypeIndex, buffer, offset);
        offset = DataEncoder.Decode(out siteTryCount, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
