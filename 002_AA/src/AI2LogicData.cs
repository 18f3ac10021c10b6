using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// The state of one AI player: its jobs, the coords it has reserved for planned buildings and
/// fields, its building placement specs, its tech research weightings and a log of recent job
/// runs. The game calls Process once per game tick for each AI player. Every JOB_INTERVAL_TICKS
/// ticks one job runs (see AI2Job for the choice). Players are staggered by gameId
/// so that AI players do not all work on the same tick. Everything the AI does goes through user
/// commands recorded for its player.
/// </summary>
public class AI2LogicData : ISerialisable
{
    private const int JOB_INTERVAL_TICKS = 10;
    private const int MAX_PROCESS_LOGS = 20;
    /// <summary>
    /// Longest new path, in tiles, that BuildPathToNearestLandRoute lays.
    /// </summary>
    private const int LAND_ROUTE_PATH_MAX_DISTANCE = 12;
    /// <summary>
    /// Longest new road, in tiles, that BuildRoadToNearestFlag lays.
    /// </summary>
    private const int ROAD_MAX_DISTANCE = 20;
    /// <summary>
    /// Layers of each road BuildRoadToNearestFlag lays, flag to flag.
    /// </summary>
    private const int ROAD_SEGMENT_LAYERS = 4;
    /// <summary>
    /// Most tiles of land a new site may cut off from the road network beyond its own footprint.
    /// </summary>
    private const int MAX_CUT_OFF_LAYERS = 3;

    public Player player;
    public ScenarioDifficulty difficulty;
    public int intelligence;
    /// <summary>
    /// 0 to 100; 100 means the AI meets every player at war.
    /// </summary>
    public int belligerence;

    /// <summary>
    /// The building made by the last successful TryBuildBuildingClosestToLayer, or the last one
    /// registered through RegisterCreatedBuilding.
    /// </summary>
    public Building lastCreatedBuilding;

    private List<AI2Job> jobs = new List<AI2Job>();
    /// <summary>
    /// The most recent job runs, oldest first, at most MAX_PROCESS_LOGS.
    /// </summary>
    public List<AI2JobProcessLog> processLogs = new List<AI2JobProcessLog>();
    /// <summary>
    /// The log of the job run in progress, null between runs; AI2Job.Log writes to it.
    /// </summary>
    public AI2JobProcessLog currentProcessLog;

    private Dictionary<FloorIntVector2, AI2CoordReservation> coordReservationDict = new Dictionary<FloorIntVector2, AI2CoordReservation>(FloorIntVector2IDComparer.instance);
    /// <summary>
    /// Every reserved coord, whatever it is reserved for.
    /// </summary>
    public HashSet<FloorIntVector2> allReservedCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    private int lastCoordReservationEntryUId;

    private List<AI2BuildingPlacementSpec> buildingPlacementSpecs = new List<AI2BuildingPlacementSpec>();
    private List<AITechResearchWeighting> techResearchWeightings = new List<AITechResearchWeighting>();

    private HashSet<FloorIntVector2> tempReservedCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    private List<FloorTileLayer> tempNeighbours = new List<FloorTileLayer>();
    private HashSet<FloorIntVector2> roadNetworkReach = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    private HashSet<FloorIntVector2> tempRoadNetworkReach = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    private List<FloorTileLayer> tempFootprintLayers = new List<FloorTileLayer>();
    private List<FloorTileLayer> tempEntranceLayers = new List<FloorTileLayer>();

    public HumanPlayerScenarioData.Difficulty scenarioDifficulty
    {
        get
        {
            switch (difficulty)
            {
                case ScenarioDifficulty.NORMAL:
                    return HumanPlayerScenarioData.Difficulty.NORMAL;
                case ScenarioDifficulty.HARD:
                    return HumanPlayerScenarioData.Difficulty.HARD;
                default:
                    return HumanPlayerScenarioData.Difficulty.EASY;
            }
        }
    }

    /// <summary>
    /// config may be null (no scenario AI settings): intelligence and belligerence stay 0.
    /// </summary>
    public void OnCreation(Player player, ScenarioDifficulty difficulty, ScenarioPlayerAIConfig config)
    {
        this.player = player;
        this.difficulty = difficulty;
        if (config != null)
        {
            intelligence = config.intelligence;
            belligerence = config.belligerence;
        }
        AddMissingJobs();
        foreach (TechInfo techInfo in Game.instance.codex.techs)
        {
            AITechResearchWeighting weighting = new AITechResearchWeighting();
            weighting.OnCreation(player, difficulty, techInfo.typeId);
            techResearchWeightings.Add(weighting);
        }
    }

    /// <summary>
    /// Call once every entity of the loaded game exists.
    /// </summary>
    public void OnPostDeserialise(Player player)
    {
        this.player = player;
        foreach (AI2CoordReservation reservation in coordReservationDict.Values)
        {
            reservation.OnPostDeserialise();
        }
        foreach (AI2Job job in jobs)
        {
            job.OnPostDeserialise(this);
        }
        foreach (AI2BuildingPlacementSpec spec in buildingPlacementSpecs)
        {
            spec.OnPostDeserialise(this);
        }
        foreach (AITechResearchWeighting weighting in techResearchWeightings)
        {
            weighting.OnPostDeserialise(player);
        }
        AddMissingJobs();
    }

    private void AddMissingJobs()
    {
        AddJobIfMissing(new AI2ResourceBalanceJob());
        AddJobIfMissing(new AI2SitePlanningJob());
        AddJobIfMissing(new AI2TechResearchJob());
        AddJobIfMissing(new AI2TerritoryExpansionJob());
        AddJobIfMissing(new AI2CheckBuildingFlagsJob());
        AddJobIfMissing(new AI2CheckBuildingPrioritiesJob());
        AddJobIfMissing(new AI2CheckFarmFieldsJob());
        AddJobIfMissing(new AI2CheckBuildingEfficiencyJob());
        AddJobIfMissing(new AI2CheckBoatBuildingsJob());
    }

    private void AddJobIfMissing(AI2Job job)
    {
        foreach (AI2Job existingJob in jobs)
        {
            if (existingJob.type == job.type)
            {
                return;
            }
        }
        job.OnCreation(this);
        jobs.Add(job);
    }

    public T GetJob<T>(AI2Job.Type type) where T : AI2Job
    {
        foreach (AI2Job job in jobs)
        {
            if (job.type == type)
            {
                return job as T;
            }
        }
        return null;
    }

    public void Process()
    {
        int tick = Game.instance.gameTick + player.gameId;
        if (tick % JOB_INTERVAL_TICKS == 0)
        {
            ProcessNextJob();
        }
    }

    private void ProcessNextJob()
    {
        AI2Job nextJob = null;
        foreach (AI2Job job in jobs)
        {
            job.ProcessPriority();
            if (nextJob == null || job.totalPriority > nextJob.totalPriority)
            {
                nextJob = job;
            }
        }
        if (nextJob == null)
        {
            return;
        }

        AI2JobProcessLog processLog = new AI2JobProcessLog();
        processLog.jobType = nextJob.type;
        processLog.tick = Game.instance.gameTick;
        processLog.shouldLog = true;
        processLog.jobPriorities = new List<AI2JobProcessLogJobPriority>();
        foreach (AI2Job job in jobs)
        {
            AI2JobProcessLogJobPriority jobPriority = new AI2JobProcessLogJobPriority();
            jobPriority.jobType = job.type;
            jobPriority.totalPriority = job.totalPriority;
            jobPriority.currentPriority = (int)job.currentPriority;
            processLog.jobPriorities.Add(jobPriority);
        }

        Stopwatch stopwatch = Stopwatch.StartNew();
        currentProcessLog = processLog;
        bool isDone = nextJob.Process(ref processLog);
        currentProcessLog = null;
        processLog.cpuMilliseconds = (int)stopwatch.ElapsedMilliseconds;
        if (isDone)
        {
            nextJob.ClearTotalPriority();
        }

        processLogs.Add(processLog);
        if (processLogs.Count > MAX_PROCESS_LOGS)
        {
            processLogs.RemoveAt(0);
        }
    }

    public void ClearProcessLog()
    {
        processLogs.Clear();
    }

    /// <summary>
    /// Gives the first idle, finished research building of the player the tech it can research
    /// with the highest weighting above 0.
    /// </summary>
    public void ProcessTechResearch()
    {
        foreach (BuildingID researchBuildingTypeId in Game.instance.codex.researchBuildings)
        {
            List<Building> researchBuildings;
            if (!player.buildingsDict.TryGetValue(researchBuildingTypeId, out researchBuildings))
            {
                continue;
            }
            foreach (Building building in researchBuildings)
            {
                if (building.techResearchData == null || building.IsUnderConstruction() || building.techResearchData.GetActiveResearchProject() != null)
                {
                    continue;
                }
                BuildingAge buildingAge = new BuildingAge(building.typeId, building.age);
                AITechResearchWeighting best = null;
                foreach (AITechResearchWeighting weighting in techResearchWeightings)
                {
                    TechInfo techInfo = weighting.techTypeId.ToInfo();
                    if (!techInfo.isAvailable || !techInfo.researchBuildingAges.Contains(buildingAge)
                        || player.HasResearchedTech(weighting.techTypeId) || !player.CanResearchTech(weighting.techTypeId))
                    {
                        continue;
                    }
                    weighting.Process(this);
                    if (weighting.priority > 0 && (best == null || weighting.priority > best.priority))
                    {
                        best = weighting;
                    }
                }
                if (best != null)
                {
                    Game.instance.RecordUserCommand(new StartTechResearchUserCommand(building, best.techTypeId), player);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Called with every building the player creates, by this class for its own builds and by
    /// CreateBuildingUserCommand in networked games, where commands run later.
    /// </summary>
    public void RegisterCreatedBuilding(Building building)
    {
        if (building == null)
        {
            return;
        }
        lastCreatedBuilding = building;
        foreach (AI2Job job in jobs)
        {
            job.OnBuildingCreated(building);
        }
    }

    /// <summary>
    /// Tries to place a level 1 building of buildingTypeId, with its flag, on the player's land
    /// nearest to coord, searching square rings out to maxDistance and every rotation, skipping
    /// coords reserved for other buildings and places its flag can't be joined by road from. On
    /// success the building exists (the command runs at once outside networked games) with its
    /// flag joined to the road network, lastCreatedBuilding is it, and the result is true.
    /// </summary>
    public bool TryBuildBuildingClosestToLayer(BuildingID buildingTypeId, FloorIntVector2 coord, int maxDistance)
    {
        HashSet<FloorIntVector2> reservedCoords = GetReservedCoords(buildingTypeId);
        List<BuildingBaseOffset> baseOffsets = buildingTypeId.ToInfo().baseOffsets;
        bool isReachCalculated = false;
        for (int distance = 0; distance <= maxDistance; distance++)
        {
            for (int y = -distance; y <= distance; y++)
            {
                // Inner rows of the ring have only their two end tiles.
                int xStep = (y == -distance || y == distance) ? 1 : 2 * distance;
                for (int x = -distance; x <= distance; x += xStep)
                {
                    FloorTileLayer layer = Game.instance.floorData.GetLandLayer(new FloorIntVector2(coord.x + x, coord.y + y));
                    if (layer == null || layer.parentTile.owner != player || reservedCoords.Contains(layer.coord))
                    {
                        continue;
                    }
                    foreach (FloorIntVector2 rotation in FloorIntVector2.directions)
                    {
                        if (IsFootprintReserved(layer.coord, rotation, baseOffsets, reservedCoords)
                            || !Game.instance.IsValidBuildingPosition(player, layer, buildingTypeId, Age.LEVEL_1, rotation, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref ReusableData.tempValidityResult)
                            || !CanJoinRoadNetwork(layer, rotation, buildingTypeId.ToInfo(), ref isReachCalculated))
                        {
                            continue;
                        }
                        CreateBuildingUserCommand command = new CreateBuildingUserCommand(buildingTypeId, Age.LEVEL_1, rotation.ToRotationInt(), false, 0, layer,
                            TerritoryOwnershipRequirementType.PlayerOwned, Building.State.UNDER_CONSTRUCTION, true);
                        Game.instance.RecordUserCommand(command, player);
                        if (command.createdBuilding == null)
                        {
                            return false;
                        }
                        if (Game.instance.networkMode != Game.NetworkMode.NETWORKED)
                        {
                            RegisterCreatedBuilding(command.createdBuilding);
                        }
                        lastCreatedBuilding = command.createdBuilding;
                        BuildRoadToNearestFlag(command.createdBuilding);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Buildings of the player under construction.
    /// </summary>
    public int GetConstructionCount()
    {
        int count = 0;
        foreach (List<Building> buildings in player.buildingsConstructionDict.Values)
        {
            count += buildings.Count;
        }
        return count;
    }

    /// <summary>
    /// True when the player holds what a level 1 building of this type costs.
    /// </summary>
    public bool CanAffordBuilding(BuildingID buildingTypeId)
    {
        BuildingConstructionDataInfo constructionInfo = buildingTypeId.ToInfo().GetAgeCompInfo<BuildingConstructionDataInfo>(Age.LEVEL_1);
        if (constructionInfo == null)
        {
            return true;
        }
        foreach (Cost cost in constructionInfo.costs)
        {
            int quantity;
            player.itemQuantityDict.TryGetValue(cost.itemTypeId, out quantity);
            if (quantity < cost.quantity)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when the player makes (has produced) every item a level 1 building of this type costs,
    /// so a site of it placed now gets them as they come.
    /// </summary>
    public bool MakesBuildingCosts(BuildingID buildingTypeId)
    {
        BuildingConstructionDataInfo constructionInfo = buildingTypeId.ToInfo().GetAgeCompInfo<BuildingConstructionDataInfo>(Age.LEVEL_1);
        return constructionInfo == null || !constructionInfo.costs.Exists(_cost => !player.HasProducedItem(_cost.itemTypeId));
    }

    public bool TryBuildBuildingClosestToLayer(BuildingID buildingTypeId, FloorTileLayer layer, int maxDistance)
    {
        return layer != null && TryBuildBuildingClosestToLayer(buildingTypeId, layer.coord, maxDistance);
    }

    private static bool IsFootprintReserved(FloorIntVector2 entranceCoord, FloorIntVector2 rotation, List<BuildingBaseOffset> baseOffsets, HashSet<FloorIntVector2> reservedCoords)
    {
        foreach (BuildingBaseOffset baseOffset in baseOffsets)
        {
            if (reservedCoords.Contains(entranceCoord + FloorIntVector2.Rotate(baseOffset.coord + new FloorIntVector2(0, 1), rotation)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when a building placed at flagLayer with this rotation leaves its flag a side open
    /// for a road and the flag stands on a road or the headquarters' flag, or a road from the
    /// network reaches it round the building's footprint and leaves it another side open, so that
    /// BuildRoadToNearestFlag can join the new site and later roads can start from its flag; and
    /// the footprint walls no land off from the network.
    /// </summary>
    public bool CanJoinRoadNetwork(BuildingID buildingTypeId, FloorTileLayer flagLayer, FloorIntVector2 rotation)
    {
        bool isReachCalculated = false;
        return CanJoinRoadNetwork(flagLayer, rotation, buildingTypeId.ToInfo(), ref isReachCalculated);
    }

    private bool CanJoinRoadNetwork(FloorTileLayer flagLayer, FloorIntVector2 rotation, BuildingInfo buildingInfo, ref bool isReachCalculated)
    {
        Flag flag = flagLayer.flag;
        if (flag == null && !Game.instance.CanPlaceFlag(player, flagLayer))
        {
            return false;
        }
        tempFootprintLayers.Clear();
        tempEntranceLayers.Clear();
        Game.instance.GetBuildingLayers(buildingInfo, flagLayer.coord - rotation, rotation, false, tempFootprintLayers, tempEntranceLayers);
        tempNeighbours.Clear();
        flagLayer.GetNeighbours(tempNeighbours);
        if (!isReachCalculated)
        {
            FloorTileLayerPathfinder.CalculateRoadNetworkReach(player, int.MaxValue, roadNetworkReach);
            isReachCalculated = true;
        }
        if (flag != null)
        {
            if (!FloorTileLayerPathfinder.IsRoadNetworkFlag(player, flag)
                || !tempNeighbours.Exists(_n => !tempFootprintLayers.Contains(_n) && FloorTileLayerPathfinder.IsFreeRoadLayer(player, _n)))
            {
                return false;
            }
        }
        else
        {
            // The reach is a quick first test; the route itself must go round the footprint, and
            // the new flag keeps a free side besides the road's, so the network is not walled in.
            if (!tempNeighbours.Exists(_n => !tempFootprintLayers.Contains(_n) && roadNetworkReach.Contains(_n.coord)))
            {
                return false;
            }
            List<FloorTileLayer> route = FloorTileLayerPathfinder.CalculateRoadRouteToNearestFlag(player, flagLayer, ROAD_MAX_DISTANCE, tempFootprintLayers);
            if (route.Count < 2 || !tempNeighbours.Exists(_n => _n != route[1] && !tempFootprintLayers.Contains(_n) && FloorTileLayerPathfinder.IsFreeRoadLayer(player, _n)))
            {
                return false;
            }
        }
        // Nor may the footprint cut the network off from land beyond it: the land a road can
        // reach shrinks by no more than the footprint and a small pocket.
        int footprintInReach = tempFootprintLayers.FindAll(_l => roadNetworkReach.Contains(_l.coord)).Count;
        FloorTileLayerPathfinder.CalculateRoadNetworkReach(player, int.MaxValue, tempRoadNetworkReach, tempFootprintLayers, flagLayer);
        return tempRoadNetworkReach.Count + MAX_CUT_OFF_LAYERS >= roadNetworkReach.Count - footprintInReach;
    }

    /// <summary>
    /// Joins the building's flag by a road of the player's current type to its nearest flag, at
    /// most ROAD_MAX_DISTANCE tiles away; else lays a path to the nearest land route. Returns
    /// false when neither is in reach.
    /// </summary>
    public bool BuildRoadToNearestFlag(Building building)
    {
        if (building.flag == null)
        {
            return BuildPathToNearestLandRoute(building, building.occupierData.GetMainEntranceLayer());
        }
        if (building.flag.roads.Count > 0)
        {
            // Its flag is shared with a building already joined.
            return true;
        }
        List<FloorTileLayer> route = FloorTileLayerPathfinder.CalculateRoadRouteToNearestFlag(player, building.flag.layer, ROAD_MAX_DISTANCE, null);
        if (route.Count < 2)
        {
            return BuildPathToNearestLandRoute(building, building.occupierData.GetMainEntranceLayer());
        }
        // Laid as roads of ROAD_SEGMENT_LAYERS layers, as the flags job lays its roads, so a flag
        // stands every few tiles for later roads to start from.
        for (int i = 0; i < route.Count - 1; i += ROAD_SEGMENT_LAYERS - 1)
        {
            List<FloorTileLayer> segment = route.GetRange(i, System.Math.Min(ROAD_SEGMENT_LAYERS, route.Count - i));
            Game.instance.RecordUserCommand(new CreateRoadUserCommand(player.GetCurrentRoadTypeId(), segment), player);
        }
        return true;
    }

    public bool BuildPathToNearestLandRoute(Building building, FloorTileLayer startLayer)
    {
        Flag pathFlag = null;
        return BuildPathToNearestLandRoute(building, startLayer, ref pathFlag);
    }

    /// <summary>
    /// Lays a dirt path from startLayer (a building's entrance) to the nearest road, path or flag
    /// of the player, at most LAND_ROUTE_PATH_MAX_DISTANCE tiles long and off road-blocking
    /// reservations. pathFlag is the flag the path joins, or null when it joins a road or path.
    /// Returns false when nothing is in reach.
    /// </summary>
    public bool BuildPathToNearestLandRoute(Building building, FloorTileLayer startLayer, ref Flag pathFlag)
    {
        pathFlag = null;
        if (startLayer == null)
        {
            return false;
        }
        List<FloorTileLayer> path = FloorTileLayerPathfinder.CalculateNearestAvailablePath(player, this, startLayer, LAND_ROUTE_PATH_MAX_DISTANCE, GetRoadPathBlockedCoords());
        if (path.Count == 0)
        {
            return false;
        }
        // The path starts beside the network; the network tile it joins goes in front, a flag
        // preferred.
        FloorTileLayer joinLayer = null;
        tempNeighbours.Clear();
        path[0].GetNeighbours(tempNeighbours);
        foreach (FloorTileLayer neighbour in tempNeighbours)
        {
            if (neighbour == startLayer || path.Contains(neighbour) || neighbour.parentTile.owner != player)
            {
                continue;
            }
            if (neighbour.occupier is Flag)
            {
                joinLayer = neighbour;
                break;
            }
            if (joinLayer == null && (neighbour.GetRoadCount() > 0 || neighbour.pathDirectionHash != null))
            {
                joinLayer = neighbour;
            }
        }
        if (joinLayer == null)
        {
            return false;
        }
        path.Insert(0, joinLayer);
        pathFlag = joinLayer.occupier as Flag;
        Game.instance.RecordUserCommand(new CreatePathUserCommand(LandRouteID.DIRT_PATH, path), player);
        return true;
    }

    /// <summary>
    /// A new entry with the next uid, for ReserveCoord; type None until the caller sets it.
    /// </summary>
    public AI2CoordReservationEntry GetCoordReservationEntry()
    {
        AI2CoordReservationEntry entry = new AI2CoordReservationEntry();
        entry.uid = ++lastCoordReservationEntryUId;
        entry.type = AI2CoordReservationEntry.Type.None;
        return entry;
    }

    public AI2CoordReservationEntry FindCoordReservationEntry(FloorIntVector2 coord, int uid)
    {
        AI2CoordReservation reservation;
        if (coordReservationDict.TryGetValue(coord, out reservation))
        {
            foreach (AI2CoordReservationEntry entry in reservation.entries)
            {
                if (entry.uid == uid)
                {
                    return entry;
                }
            }
        }
        return null;
    }

    public void ReserveCoord(FloorIntVector2 coord, AI2CoordReservationEntry entry)
    {
        AI2CoordReservation reservation;
        if (!coordReservationDict.TryGetValue(coord, out reservation))
        {
            reservation = new AI2CoordReservation();
            reservation.OnCreation(coord);
            coordReservationDict[coord] = reservation;
        }
        reservation.AddEntry(entry);
        allReservedCoordsHash.Add(coord);
    }

    /// <summary>
    /// Drops every reservation on these coords.
    /// </summary>
    public void RemoveReservedCoords(HashSet<FloorIntVector2> coords)
    {
        foreach (FloorIntVector2 coord in coords)
        {
            coordReservationDict.Remove(coord);
            allReservedCoordsHash.Remove(coord);
        }
    }

    public HashSet<FloorIntVector2> GetReservedCoords()
    {
        return allReservedCoordsHash;
    }

    /// <summary>
    /// Coords reserved for anything but a building of buildingTypeId, so that building's own plan
    /// stays open to it. The set is reused by the next call.
    /// </summary>
    public HashSet<FloorIntVector2> GetReservedCoords(BuildingID buildingTypeId)
    {
        tempReservedCoordsHash.Clear();
        foreach (AI2CoordReservation reservation in coordReservationDict.Values)
        {
            foreach (AI2CoordReservationEntry entry in reservation.entries)
            {
                if (entry.GetBuildingTypeId() != buildingTypeId)
                {
                    tempReservedCoordsHash.Add(reservation.coord);
                    break;
                }
            }
        }
        return tempReservedCoordsHash;
    }

    private HashSet<FloorIntVector2> GetRoadPathBlockedCoords()
    {
        tempReservedCoordsHash.Clear();
        foreach (AI2CoordReservation reservation in coordReservationDict.Values)
        {
            if (reservation.isRoadPathBlocked)
            {
                tempReservedCoordsHash.Add(reservation.coord);
            }
        }
        return tempReservedCoordsHash;
    }

    public void AddBuildingPlacementSpec(AI2BuildingPlacementSpec spec)
    {
        buildingPlacementSpecs.Add(spec);
    }

    /// <summary>
    /// The player's placement specs of this type, or null when it has none.
    /// </summary>
    public List<AI2BuildingPlacementSpec> GetBuildingPlacementSpecs(AI2BuildingPlacementSpec.Type type)
    {
        List<AI2BuildingPlacementSpec> specs = null;
        foreach (AI2BuildingPlacementSpec spec in buildingPlacementSpecs)
        {
            if (spec.type == type)
            {
                if (specs == null)
                {
                    specs = new List<AI2BuildingPlacementSpec>();
                }
                specs.Add(spec);
            }
        }
        return specs;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("AI2LogicData P:{0} difficulty:{1} jobs:{2} reserved:{3}", player != null ? player.gameId : -1, difficulty, jobs.Count, allReservedCoordsHash.Count);
    }

    /// <summary>
    /// Field order must match Deserialise.
    /// </summary>
    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(difficulty, buffer, offset);
        offset = DataEncoder.Encode(intelligence, buffer, offset);
        offset = DataEncoder.Encode(belligerence, buffer, offset);
        offset = DataEncoder.EncodeExtList(jobs, buffer, offset);
        offset = DataEncoder.EncodeList(processLogs, buffer, offset);
        offset = DataEncoder.EncodeList(new List<AI2CoordReservation>(coordReservationDict.Values), buffer, offset);
        offset = DataEncoder.Encode(lastCoordReservationEntryUId, buffer, offset);
        offset = DataEncoder.EncodeExtList(buildingPlacementSpecs, buffer, offset);
        offset = DataEncoder.EncodeList(techResearchWeightings, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Call OnPostDeserialise once all entities are loaded.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out difficulty, buffer, offset);
        offset = DataEncoder.Decode(out intelligence, buffer, offset);
        offset = DataEncoder.Decode(out belligerence, buffer, offset);
        offset = DataEncoder.DecodeExtList(out jobs, buffer, offset);
        offset = DataEncoder.DecodeList(out processLogs, buffer, offset);
        List<AI2CoordReservation> reservations;
        offset = DataEncoder.DecodeList(out reservations, buffer, offset);
        coordReservationDict.Clear();
        allReservedCoordsHash.Clear();
        foreach (AI2CoordReservation reservation in reservations)
        {
            coordReservationDict[reservation.coord] = reservation;
            allReservedCoordsHash.Add(reservation.coord);
        }
        offset = DataEncoder.Decode(out lastCoordReservationEntryUId, buffer, offset);
        offset = DataEncoder.DecodeExtList(out buildingPlacementSpecs, buffer, offset);
        offset = DataEncoder.DecodeList(out techResearchWeightings, buffer, offset);
        return offset;
    }
}
