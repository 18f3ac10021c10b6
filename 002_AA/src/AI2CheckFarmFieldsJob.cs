/*
 * Redraws the fields around the AI player's sheep farms, orchards and wheat farms. A farm is due
 * when more than 5400 ticks have passed since its last draw. Each Process call handles at most one
 * due farm and then puts the job back to low priority. Each field routine asks the pathfinder
 * which layers the farm's fields should cover and compares them with its current field structures.
 * When they differ, it destroys fields outside the new set and sends one create command for the
 * new layers that have no field yet. Cow farms are tracked and stamped like the others but have no
 * field routine.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AI2CheckFarmFieldsJob : AI2Job
{
    //DATA
    private Dictionary<int, int> farmLastAutoDrawDict = new Dictionary<int, int>();
    /// <summary>
    /// Farms gathered for one Process call; the list is cleared and refilled at its start.
    /// </summary>
    private List<Building> checkBuildings = new List<Building>();

    /// <summary>
    /// Working sets handed straight to the pathfinder; this class never reads them itself.
    /// </summary>
    private HashSet<FloorIntVector2> zzz_tempBuildingCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    private HashSet<FloorIntVector2> zzz_tempPathCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    /// <summary>
    /// For sheep fields, the layer set the pathfinder fills, seeded with the layer in front of the
    /// farm; the comparison uses it. The orchard and wheat routines clear it and pass it along but
    /// compare against other sets.
    /// </summary>
    private HashSet<FloorTileLayer> tempFieldLayerHash = new HashSet<FloorTileLayer>();
    /// <summary>
    /// Terrain categories allowed for sheep fields, rebuilt from the field's requirements on each
    /// sheep-farm draw.
    /// </summary>
    private HashSet<TerrainCategory> tempTerrainCategoryHash = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance);
    /// <summary>
    /// Base layers of the farm's structures at the start of an update, used to leave layers that
    /// already have a field out of the create list.
    /// </summary>
    private HashSet<FloorTileLayer> tempExistingStructureLayerHash = new HashSet<FloorTileLayer>();

    private List<FloorTileLayer> tempLayerResults = new List<FloorTileLayer>();

    /// <summary>
    /// Orchard and wheat results, held both as a list that feeds the create command and as a
    /// matching set for membership tests.
    /// </summary>
    private List<FloorTileLayer> tempLayerMainResults = new List<FloorTileLayer>();
    private HashSet<FloorTileLayer> tempLayerMainResultsHash = new HashSet<FloorTileLayer>();

    /// <summary>
    /// Structures marked for destruction during one update; cleared before and after use.
    /// </summary>
    private List<Structure> structuresToDestroy = new List<Structure>();

    public override byte byteTypeId
    {
        get
        {
            return 22;
        }
        set
        {
        }
    }

    // Constructor
    public AI2CheckFarmFieldsJob()
    {

    }

    public override void OnPostDeserialise(AI2LogicData logicData)
    {
        base.OnPostDeserialise(logicData);
    }

    public override void OnBuildingCreated(Building building)
    {
        base.OnBuildingCreated(building);

        if (building.typeId == BuildingID.Sheep_Farm || building.typeId == BuildingID.Orchard || building.typeId == BuildingID.Cow_Farm || building.typeId == BuildingID.Wheat_Farm)
        {
            // A large negative stamp makes the farm due at its next check. Example: at game tick
            // 100, 100 minus -9999999 is 10000099, far past 5400.
            farmLastAutoDrawDict[building.uid] = -9999999;

            // The job is raised to high priority so the new farm is drawn soon; Process puts it
            // back to low.
            SetCurrentPriority(AI2Job.PriorityType.High);
        }
    }

    public override bool Process(ref AI2JobProcessLog processLog)
    {
        // Farms of all four types are appended into one list, in the order of these calls.
        checkBuildings.Clear();

        player.GetBuildingsByType(BuildingID.Sheep_Farm, checkBuildings);
        player.GetBuildingsByType(BuildingID.Orchard, checkBuildings);
        player.GetBuildingsByType(BuildingID.Cow_Farm, checkBuildings);
        player.GetBuildingsByType(BuildingID.Wheat_Farm, checkBuildings);

        int count = 0;

        int buildingCount = checkBuildings.Count;

        // The list is walked from the end, so wheat farms, gathered last, are considered first.
        while (buildingCount-- > 0)
        {
            Building checkBuilding = checkBuildings[buildingCount];

            // Farms with no flag, or with no stamp in the dictionary, are passed over.
            if (checkBuilding.flag != null)
            {
                int lastAutoDrawTick;
                if (farmLastAutoDrawDict.TryGetValue(checkBuilding.uid, out lastAutoDrawTick))
                {
                    // Example: a farm last drawn at tick 10000 is due only after tick 15400.
                    if (Game.instance.gameTick - lastAutoDrawTick > 5400)
                    {
                        if (checkBuilding.typeId == BuildingID.Sheep_Farm)
                        {
                            DoSheepFarmFields(checkBuilding);
                        }
                        else if (checkBuilding.typeId == BuildingID.Orchard)
                        {
                            DoOrchardFields(checkBuilding);
                        }
                        else if (checkBuilding.typeId == BuildingID.Wheat_Farm)
                        {
                            DoWheatFields(checkBuilding);
                        }

                        // Cow farms are stamped too, even with no field routine, so they still
                        // take up the single slot in a call.
                        farmLastAutoDrawDict[checkBuilding.uid] = Game.instance.gameTick;

                        count++;

                        // count starts at 0, so the loop stops after the first due farm.
                        if (count >= 1)
                        {
                            break;
                        }
                    }
                }
            }
        }

        // Back to low priority whether or not any farm was processed.
        SetCurrentPriority(AI2Job.PriorityType.Low);

        return true;
    }

    private void DoSheepFarmFields(Building checkBuilding)
    {
        AI2BuildingPlacementSpec.LimitedReason limitedReason = AI2BuildingPlacementSpec.LimitedReason._Unset;

        //SHEEP FIELDS//
        FloorIntVector2 coordOffset = new FloorIntVector2(0, 3);
        // The point three tiles in front of the farm, turned by its rotation, is where the sheep
        // field search starts.
        coordOffset = FloorIntVector2.Rotate(coordOffset, checkBuilding.occupierData.rotation);

        FloorTileLayer flagLayer = Game.instance.floorData.GetLandLayer(checkBuilding.occupierData.mainBaseLayer.coord + coordOffset);


        tempFieldLayerHash.Clear();
        tempFieldLayerHash.Add(flagLayer);

        //As well as using structure count allowance, use a similar process to Sheep_Field's
        int sheepFieldAllowance = checkBuilding.GetInfo().GetAgeCompInfo<BuildingStructuresDataInfo>(Age.LEVEL_1).structureAllowances[0].amount;


        //Collect setup data

        StructureInfo structureInfo = CustomEnumExt.ToInfo(StructureID.Sheep_Field);

        tempTerrainCategoryHash.Clear();

        // Allowed terrain comes from the terrain-category requirement of the sheep field's first
        // base offset; when there is no such requirement, the set stays empty.
        Requirement reqTerrain = structureInfo.baseOffsets[0].requirements.Find(_req => _req.type == Requirement.Type.IsTerrainCategory);
        if (reqTerrain != null)
        {
            foreach (int terrainValue in reqTerrain.matchIdHash)
            {
                tempTerrainCategoryHash.Add((TerrainCategory)terrainValue);
            }
        }

        tempLayerResults.Clear();

        // Searches from the seed layer using the farm's level-1 structure allowance and a limit of
        // 28, and fills tempFieldLayerHash and tempLayerResults.
        FloorTileLayerPathfinder.CalculatePotentialSheepFieldLayers(player, player.ai2, flagLayer, tempTerrainCategoryHash, sheepFieldAllowance, 28,
            zzz_tempBuildingCoordsHash, zzz_tempPathCoordsHash, tempFieldLayerHash, tempLayerResults, checkBuilding.uid, ref limitedReason);


        //Compare with structures
        bool requireUpdate = !(tempFieldLayerHash.Count == checkBuilding.structuresData.structures.Count);

        // Equal counts can still hide fields on different layers, so each structure's base layer
        // is checked as well. Example: structures on A, B and C against a new set of B, C and D
        // have equal counts, yet A is missing, so an update runs.
        if (!requireUpdate)
        {
            foreach (var structure in checkBuilding.structuresData.structures)
            {
                if (!tempFieldLayerHash.Contains(structure.occupierData.mainBaseLayer))
                {
                    requireUpdate = true;
                    break;
                }
            }
        }

        // The keep test uses tempFieldLayerHash, while the list of layers to create comes from
        // tempLayerResults.
        if (requireUpdate)
        {
            //Destroy existing structures that are no longer required
            structuresToDestroy.Clear();

            tempExistingStructureLayerHash.Clear();

            //Destroy all stcuctures that aren't deemed allowed
            int count = checkBuilding.structuresData.structures.Count;
            // Every existing base layer is recorded before anything is destroyed, so no new field
            // is requested on a layer that had one when this update began.
            while (count-- > 0)
            {
                var structure = checkBuilding.structuresData.structures[count];
                tempExistingStructureLayerHash.Add(structure.occupierData.mainBaseLayer);

                if (!tempFieldLayerHash.Contains(structure.occupierData.mainBaseLayer))
                {
                    structuresToDestroy.Add(structure);
                }
            }

            foreach (var _structure in structuresToDestroy)
            {
                Game.instance.RecordUserCommand(new DestroyStructureUserCommand(_structure), player);
            }

            structuresToDestroy.Clear();

            // Continuing the example, A is destroyed and a field is requested on D alone, because
            // B and C already have fields.
            List<FloorTileLayerRef> fieldLayers = new List<FloorTileLayerRef>();
            foreach (var fieldLayer in tempLayerResults)
            {
                if (!tempExistingStructureLayerHash.Contains(fieldLayer))
                {
                    fieldLayers.Add(fieldLayer.GetRef());
                }
            }

            // All new layers go into one create command; nothing is sent when every result layer
            // already had a structure.
            if (fieldLayers.Count > 0)
            {
                Game.instance.RecordUserCommand(new CreateStructureUserCommand(checkBuilding, StructureID.Sheep_Field, 0, fieldLayers), player);
            }
        }
    }

    private void DoOrchardFields(Building checkBuilding)
    {
        AI2BuildingPlacementSpec.LimitedReason limitedReason = AI2BuildingPlacementSpec.LimitedReason._Unset;

        //ORCHARD FIELDS//
        FloorTileLayer entranceLayer = checkBuilding.occupierData.GetMainEntranceLayer();

        tempFieldLayerHash.Clear();

        tempLayerMainResults.Clear();
        tempLayerMainResultsHash.Clear();

        tempLayerResults.Clear();

        //Collect setup data

        StructureInfo structureInfo = CustomEnumExt.ToInfo(StructureID.Orchard_Field);

        //As well as using structure count allowance, use a similar process to Sheep_Field's
        int orchardFieldAllowance = checkBuilding.GetInfo().GetAgeCompInfo<BuildingStructuresDataInfo>(Age.LEVEL_1).structureAllowances[0].amount;



        tempLayerResults.Clear();

        // The orchard search starts at the main entrance layer with a limit of 28. Its results go
        // to tempLayerMainResults and tempLayerMainResultsHash, which drive both the comparison
        // and the create list.
        FloorTileLayerPathfinder.CalculatePotentialOrchardFieldLayers(player, player.ai2, structureInfo, entranceLayer, orchardFieldAllowance, 28,
            zzz_tempBuildingCoordsHash, zzz_tempPathCoordsHash, tempFieldLayerHash, tempLayerMainResults, tempLayerMainResultsHash, tempLayerResults, checkBuilding.uid, ref limitedReason);


        //Compare with structures
        bool requireUpdate = !(tempLayerMainResultsHash.Count == checkBuilding.structuresData.structures.Count);

        // Equal counts with a field outside the main result set still force an update, as in the
        // sheep routine.
        if (!requireUpdate)
        {
            foreach (var structure in checkBuilding.structuresData.structures)
            {
                if (!tempLayerMainResultsHash.Contains(structure.occupierData.mainBaseLayer))
                {
                    requireUpdate = true;
                    break;
                }
            }
        }

        if (requireUpdate)
        {
            //Destroy existing structures that are no longer required
            structuresToDestroy.Clear();

            tempExistingStructureLayerHash.Clear();

            //Destroy all stcuctures that aren't deemed allowed
            int count = checkBuilding.structuresData.structures.Count;
            // Existing base layers are recorded before destruction, and fields outside the main
            // result set are marked for removal.
            while (count-- > 0)
            {
                var structure = checkBuilding.structuresData.structures[count];
                tempExistingStructureLayerHash.Add(structure.occupierData.mainBaseLayer);

                if (!tempLayerMainResultsHash.Contains(structure.occupierData.mainBaseLayer))
                {
                    structuresToDestroy.Add(structure);
                }
            }

            foreach (var _structure in structuresToDestroy)
            {
                Game.instance.RecordUserCommand(new DestroyStructureUserCommand(_structure), player);
            }

            structuresToDestroy.Clear();

            List<FloorTileLayerRef> fieldLayers = new List<FloorTileLayerRef>();
            // Only main result layers with no field at the start of the update are requested.
            foreach (var fieldLayer in tempLayerMainResults)
            {
                if (!tempExistingStructureLayerHash.Contains(fieldLayer))
                {
                    fieldLayers.Add(fieldLayer.GetRef());
                }
            }

            if (fieldLayers.Count > 0)
            {
                Game.instance.RecordUserCommand(new CreateStructureUserCommand(checkBuilding, StructureID.Orchard_Field, 0, fieldLayers), player);
            }
        }
    }

    private void DoWheatFields(Building checkBuilding)
    {
        AI2BuildingPlacementSpec.LimitedReason limitedReason = AI2BuildingPlacementSpec.LimitedReason._Unset;

        //WHEAT FIELDS//
        FloorTileLayer entranceLayer = checkBuilding.occupierData.GetMainEntranceLayer();

        tempFieldLayerHash.Clear();

        tempLayerMainResults.Clear();
        tempLayerMainResultsHash.Clear();

        tempLayerResults.Clear();

        //Collect setup data

        StructureInfo structureInfo = CustomEnumExt.ToInfo(StructureID.Wheat_Field);

        //As well as using structure count allowance, use a similar process to Sheep_Field's
        int orchardFieldAllowance = checkBuilding.GetInfo().GetAgeCompInfo<BuildingStructuresDataInfo>(Age.LEVEL_1).structureAllowances[0].amount;



        tempLayerResults.Clear();

        // Wheat follows the same flow as the orchard, but the pathfinder limit is 18 instead of
        // 28.
        FloorTileLayerPathfinder.CalculatePotentialWheatFieldLayers(player, player.ai2, structureInfo, entranceLayer, orchardFieldAllowance, 18,
            zzz_tempBuildingCoordsHash, zzz_tempPathCoordsHash, tempFieldLayerHash, tempLayerMainResults, tempLayerMainResultsHash, tempLayerResults, checkBuilding.uid, ref limitedReason);


        //Compare with structures
        bool requireUpdate = !(tempLayerMainResultsHash.Count == checkBuilding.structuresData.structures.Count);

        //DEBUG//
        Log("FARM FIELDS", string.Format("- checkBuilding[{0}]--tempFieldLayerHash:{1}, current structures:{2}", checkBuilding.uid, tempFieldLayerHash.Count, checkBuilding.structuresData.structures.Count));

        // The count check alone misses fields that moved, so each structure's base layer is tested
        // against the main result set.
        if (!requireUpdate)
        {
            foreach (var structure in checkBuilding.structuresData.structures)
            {
                if (!tempLayerMainResultsHash.Contains(structure.occupierData.mainBaseLayer))
                {
                    requireUpdate = true;
                    break;
                }
            }
        }

        if (requireUpdate)
        {
            //Destroy existing structures that are no longer required
            structuresToDestroy.Clear();

            tempExistingStructureLayerHash.Clear();

            //Destroy all stcuctures that aren't deemed allowed
            int count = checkBuilding.structuresData.structures.Count;
            // Base layers are recorded first, then wheat fields outside the main result set are
            // marked for destruction.
            while (count-- > 0)
            {
                var structure = checkBuilding.structuresData.structures[count];
                tempExistingStructureLayerHash.Add(structure.occupierData.mainBaseLayer);

                if (!tempLayerMainResultsHash.Contains(structure.occupierData.mainBaseLayer))
                {
                    structuresToDestroy.Add(structure);
                }
            }

            foreach (var _structure in structuresToDestroy)
            {
                Game.instance.RecordUserCommand(new DestroyStructureUserCommand(_structure), player);
            }

            structuresToDestroy.Clear();

            List<FloorTileLayerRef> fieldLayers = new List<FloorTileLayerRef>();
            // New wheat fields are requested only on main result layers that had no structure at
            // the start of the update.
            foreach (var fieldLayer in tempLayerMainResults)
            {
                if (!tempExistingStructureLayerHash.Contains(fieldLayer))
                {
                    fieldLayers.Add(fieldLayer.GetRef());
                }
            }

            if (fieldLayers.Count > 0)
            {
                Game.instance.RecordUserCommand(new CreateStructureUserCommand(checkBuilding, StructureID.Wheat_Field, 0, fieldLayers), player);
            }
        }
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Only the per-farm stamps are saved; the other collections are rebuilt during each field
        // routine.
        offset = DataEncoder.EncodeIntIntDict(farmLastAutoDrawDict, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // Loading replaces the whole stamp dictionary, so farms that are not in the saved data are
        // not checked until OnBuildingCreated adds them.
        offset = DataEncoder.DecodeIntIntDict(out farmLastAutoDrawDict, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
