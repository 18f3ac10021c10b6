/*
 * Runs a forester. The building picks a plantable tile from its priority layers, reserves it,
 * hands the worker a sapling, and sends the worker there. On arrival, the worker plants a tree of
 * the current type at a random sub-position. The tree type decides the valid terrain categories,
 * the plant-time factor and the height clearance, and OnChangeTreeType caches all three. The
 * reserved target layer is released when planting completes, production is cancelled or the
 * building is lost. Routes and layers are saved as layer refs and rebuilt after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingProductionForestryData : BuildingProductionData
{
    /// <summary>
    /// These three values are cached from the flora info by OnChangeTreeType whenever the tree type
    /// changes.
    /// </summary>
    public FloraID currentTreeTypeId;
    public int currentTreeHeightLeewayNeeded;
    public float currentPlantTimeFactor;

    public HashSet<TerrainId> zzz_currentValidTerrainHash = new HashSet<TerrainId>(FloorTileLayerTerrainTypeComparer.instance);
    public HashSet<TerrainCategory> currentValidTerrainCategoryHash = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance);

    public Item lastPlantedSapling { get; private set; }

    /// <summary>
    /// The layer reserved for the trip in progress; it is unreserved when planting completes, on
    /// cancel and on loss.
    /// </summary>
    FloorTileLayer currentWorkerTargetLayer;

    /// <summary>
    /// Saved as layer refs and rebuilt from ppPlantingLayerFloorPositions on load.
    /// </summary>
    List<FloorTileLayer> plantingLayers = new List<FloorTileLayer>();
    List<FloorTileLayerRef> ppPlantingLayerFloorPositions = new List<FloorTileLayerRef>();
    
    // used to communicate to the worker unit to where they should be heading
    List<FloorTileLayer> selectedRouteLayers = new List<FloorTileLayer>();
    List<FloorTileLayerRef> ppSelectedRouteLayerFloorPositions = new List<FloorTileLayerRef>(); 

    int ppLastPlantedSaplingUId = -1;

    public FloorIntVector2 lastPlantedCoord = FloorIntVector2.ZERO;
    FloorTileLayerRef ppCurrentWorkerTargetLayerRef;
  
    /// <summary>
    /// Random offset chosen in SendUnitToWork and reused when the flora is created, so the tree
    /// stands at the point the worker walked to.
    /// </summary>
    UnityEngine.Vector3 nextSubPosition = new UnityEngine.Vector3();

    public BuildingProductionForestryData()
    {
        typeId = TypeID.Building_Production_Forestry;
    }

    public override BuildingProductionDataInfo GetInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionForestryDataInfo>(building.age, TypeID.Building_Production_Forestry);
    }

    public override BuildingProductionDataInfo GetUpgradeInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionForestryDataInfo>(building.age.ToNextAge(), TypeID.Building_Production_Forestry);
    }

    public override void OnCreation(Entity entity)
    {
        base.OnCreation(entity);
        // In a scenario, the first plantable flora listed in the info is used, and none is set if
        // that list is empty. Outside a scenario the forester starts with palm trees.
        if (Game.instance.scenarioData.scenarioId != default(ScenarioID))
        {
            List<BuildingProductionForestryDataPlantableFloraSpec> plantableFloraSpecs = (GetInfo() as BuildingProductionForestryDataInfo).plantableFloraSpecs;
            if (plantableFloraSpecs.Count > 0)
            {
                SetTreeTypeId(plantableFloraSpecs[0].floraTypeId);
            }
        }
        else
        {
            SetTreeTypeId(FloraID.PALM_TREE);
        }
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);

        // When the loaded data held no category set, it is rebuilt from the loaded tree type.
        if (currentValidTerrainCategoryHash.Count == 0)
        {
            OnChangeTreeType();
        }
        // The height clearance is not saved; it is the loaded tree type's.
        currentTreeHeightLeewayNeeded = currentTreeTypeId.ToInfo().heightOccupation;

        // Layer refs are turned back into live layers, in order, once the floor exists.
        plantingLayers.Clear();
        int countPositionsLayers = ppPlantingLayerFloorPositions.Count;
        for (int i = 0; i < countPositionsLayers; i++)
        {
            plantingLayers.Add(Game.instance.floorData.GetFloorTileLayerByRef(ppPlantingLayerFloorPositions[i]));
        }

        selectedRouteLayers.Clear();
        int routeLayerCount = ppSelectedRouteLayerFloorPositions.Count;
        for (int i = 0; i < routeLayerCount; i++)
        {
            selectedRouteLayers.Add(Game.instance.floorData.GetFloorTileLayerByRef(ppSelectedRouteLayerFloorPositions[i]));
        }

        if (ppCurrentWorkerTargetLayerRef != null)
        {
            currentWorkerTargetLayer = ppCurrentWorkerTargetLayerRef.GetLayer();
        }
        if (ppLastPlantedSaplingUId != -1)
        {
            lastPlantedSapling = Game.instance.GetEntityByUId<Item>(ppLastPlantedSaplingUId);
        }
    }

    public override void OnDestroy()
    {
        OnLose();
        base.OnDestroy();
    }

    public override void OnLose()
    {
        base.OnLose();

        if (currentWorkerTargetLayer != null)
        {
            currentWorkerTargetLayer.Unreserve();
            currentWorkerTargetLayer = null;
        }
    }

    public void SetTreeTypeId(FloraID newTreeTypeId)
    {
        if (newTreeTypeId == currentTreeTypeId)
        {
            return;
        }

        // Switching between cypress and fir keeps the chosen priority layers; any other change
        // clears them. For example, fir to cypress keeps them, while palm to fir clears them.
        bool turnCategoriesToTreesOnly = true;
        if (newTreeTypeId == FloraID.CYPRESS_TREE && currentTreeTypeId == FloraID.FIR_TREE)
        {
            turnCategoriesToTreesOnly = false;
        }
        else if (newTreeTypeId == FloraID.FIR_TREE && currentTreeTypeId == FloraID.CYPRESS_TREE)
        {
            turnCategoriesToTreesOnly = false;
        }

        if (turnCategoriesToTreesOnly)
        {
            building.priorityLayersData.ClearAllPriorityLayers();
        }

        // The id is stored first, then the cached values are rebuilt, and only then are listeners
        // told of the new flora type.
        currentTreeTypeId = newTreeTypeId;
        OnChangeTreeType();
        OnFloraTypeIdChanged(currentTreeTypeId);
    }

    void OnChangeTreeType()
    {
        // A new set is built from the flora info, so later changes to it do not affect the info's
        // own set.
        currentValidTerrainCategoryHash = new HashSet<TerrainCategory>(currentTreeTypeId.ToInfo().validTerrainCategoryHash, TerrainCategoryComparer.instance);
        currentPlantTimeFactor = currentTreeTypeId.ToInfo().plantTimeFactor;
        currentTreeHeightLeewayNeeded = currentTreeTypeId.ToInfo().heightOccupation;
    }

    protected override bool TryWorkerUnitHeadToProduction(Unit unit)
    {
        // An empty route after the search means no usable zone was found.
        selectedRouteLayers.Clear();

        var zones = building.priorityLayersData.GetLayers();
        if (zones.Count > 0)
        {
            // Zones are tried from last to first. The first zone that can be reserved for this
            // tree and has a route within the search limit wins. With zones A, B and C, C is tried
            // first.
            int current = zones.Count;
            while (current-- > 0)
            {
                FloorTileLayer zone = zones[current];
                if (zone.CanReserveForPlantingTree(currentValidTerrainCategoryHash, building.ownerData.owner,currentTreeHeightLeewayNeeded))
                {
                    // A snowman is not placed on a layer that already holds a snowman; other tree
                    // types skip this check.
                    if (currentTreeTypeId != FloraID.SNOWMAN || !zone.HasEnvironmentOccupier(currentTreeTypeId))
                    {
                        FloorTileLayerPathfinder.CalculateFloorTileLayerRoute(selectedRouteLayers, building.occupierData.mainBaseLayer, zones[current], 25000);
                        if (selectedRouteLayers.Count > 0)
                        {
                            currentWorkerTargetLayer = zone;
                            break;
                        }
                    }
                }
            }
        }

        // Only a found route creates a sapling. The destination is reserved for this flora type
        // under this unit, then the sapling is given to the worker to carry.
        if (selectedRouteLayers.Count > 0)
        {            
            FloraInfo floraInfo = currentTreeTypeId.ToInfo();
            Item sapling = Game.instance.CreateItem(ItemID.SAPLING, building.ownerData.owner, building, unit);
            selectedRouteLayers[selectedRouteLayers.Count - 1].ReserveForFutureOccupier(EntityInfo.Type.FLORA,(byte)floraInfo.typeId,unit);
            
            unit.SetTargetItem(sapling);
            unit.PickUpItem(sapling, true);
            (unit as ForesterUnit).ToggleCarrySapling(true);

            return true;
        }

        // With no reachable zone, nothing is created or reserved and the worker does not leave.
        return false;
    }
    
    protected override void SendUnitToWork(Unit unit)
    {
        FloraInfo floraInfo = currentTreeTypeId.ToInfo();
        
        // The offset limit is scaled to whole thousandths for the random draw. For example, a
        // limit of 0.25 gives a range of -250 to 250, and a draw of 137 becomes 0.137.
        int maxSubX = Mathf.FloorToInt(floraInfo.maxSubPositionOffset * 1000);
        int minSubX = Mathf.FloorToInt(-floraInfo.maxSubPositionOffset * 1000);

        int maxSubY = Mathf.FloorToInt(floraInfo.maxSubPositionOffset * 1000);
        int minSubY = Mathf.FloorToInt(-floraInfo.maxSubPositionOffset * 1000);
        
        // Each draw in this class passes its own offset of building.uid: +1 here, and +2 and +10
        // for rotation and scale.
        float subX = building.ownerData.owner.GetRandomRange(minSubX,maxSubX,building.uid) / 1000f;
        float subY = building.ownerData.owner.GetRandomRange(minSubY, maxSubY,building.uid+1) / 1000f;
        
        nextSubPosition = new Vector3(subX,subY,0);
        
        FloorTileLayerSubLocation temp = ReusableData.GetLayerSubLocation();
        temp.layer = selectedRouteLayers[selectedRouteLayers.Count - 1];
        temp.subX = subX;
        temp.subY = subY;
        unit.HeadToWork(selectedRouteLayers, temp);
        // The route is cleared once handed to the worker, so the next selection starts empty.
        selectedRouteLayers.Clear();
    }

    /// <summary>
    /// The worker stops showing the carried sapling on arrival, before base handling.
    /// </summary>
    public override bool OnWorkerUnitReachWork(Unit unit)
    {
        (unit as ForesterUnit).ToggleCarrySapling(false);
        return base.OnWorkerUnitReachWork(unit);
    }

    protected override float GetProcessTime(Unit unit = null)
    {
        // The base time is multiplied by the tree's plant-time factor and, on snow terrain, by the
        // snow growth factor. For example, 10 × 1.5 × 2 gives 30.
        float processTime = base.GetProcessTime(unit);
        float processFactor = 1;
        if (currentWorkerTargetLayer != null)
        {
            if (currentWorkerTargetLayer.terrainCategory1 == TerrainCategory.Snow || currentWorkerTargetLayer.terrainCategory1 == TerrainCategory.Snow)
            {
                processFactor = Game.instance.codex.terrainInfo.snowTreeGrowthTimeFactor;
            }
        }
        return processTime * currentPlantTimeFactor * processFactor;
    }

    public override void OnCompleteWorkerProcessing(Unit unit)
    {
        Game.instance.AddCustomLog(new DebugGameCustomLogCommand.Entry { type = DebugGameCustomLogCommand.EntryType.ForestrCompleteWorking, uid = this.building.uid });
        // A tree is planted only if the worker's tile is still plantable and still reserved by
        // this worker. If not, the sapling is still consumed below.
        if (unit.locomotorData.currentLayer.CanPlantTree(currentValidTerrainCategoryHash, building.ownerData.owner,currentTreeHeightLeewayNeeded) && unit.locomotorData.currentLayer.IsReservedBy(unit))
        {
            FloraInfo floraInfo = currentTreeTypeId.ToInfo();
            float rotation = building.ownerData.owner.GetRandomRange(0f, 360f, building.uid+2);
            float scale = building.ownerData.owner.GetRandomRange(floraInfo.minPlantScale, floraInfo.maxPlantScale, building.uid+10);

            // When another layer lies above the tile, the scale is capped at 1, so a drawn 1.3
            // becomes 1.
            if (unit.locomotorData.currentLayer.layerAbove != null && scale > 1)
            {
                scale = 1;
            }
            
            Flora flora = Game.instance.CreateFlora(currentTreeTypeId, unit.locomotorData.currentLayer, FloorIntVector2.DEFAULT_ROTATION, nextSubPosition, rotation, scale);
            flora.Plant(unit);
            building.ownerData.owner.OnTreePlanted(flora);
            lastPlantedCoord = flora.occupierData.mainBaseLayer.coord;

            // The carried sapling is counted in the building's lifetime stats before it is
            // consumed.
            building.buildingLifetimeStatsData.RegisterItem(unit.carryingItem);
        }

        if (currentWorkerTargetLayer != null)
        {
            currentWorkerTargetLayer.Unreserve();
            currentWorkerTargetLayer = null;
        }

        // The sapling is always consumed, whether or not a tree was planted.
        Game.instance.ConsumeItem(building.ownerData.owner, unit.carryingItem);
        unit.UnsetCarryingItem();

        OnCompleteBuildingProcessing();

        unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
    }

    public override void OnWorkerReturnFromProcessing(Unit unit)
    {
        // One sapling is recorded as produced each time the worker returns.
        RecordItemProductionComplete(ItemID.SAPLING);
        base.OnWorkerReturnFromProcessing(unit);
    }
    
    protected override void CancelProduction()
    {
        base.CancelProduction();

        if (currentWorkerTargetLayer != null)
        {
            currentWorkerTargetLayer.Unreserve();
            currentWorkerTargetLayer = null;
        }
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Layers are saved as refs, and the write order must match Deserialise field for field.
        List<FloorTileLayerRef> plantingLayerFloorPositions = new List<FloorTileLayerRef>();
        int plantingCount = plantingLayers.Count;
        for (int i = 0; i < plantingCount; i++)
        {
            plantingLayerFloorPositions.Add(plantingLayers[i].GetRef());
        }
        offset = DataEncoder.EncodeList(plantingLayerFloorPositions, buffer, offset);

        List<FloorTileLayerRef> selectedRouteLayerFloorPositions = new List<FloorTileLayerRef>();
        int routeCount = selectedRouteLayers.Count;
        for (int i = 0; i < routeCount; i++)
        {
            selectedRouteLayerFloorPositions.Add(selectedRouteLayers[i].GetRef());
        }
        offset = DataEncoder.EncodeList(selectedRouteLayerFloorPositions, buffer, offset);

        offset = DataEncoder.Encode(currentTreeTypeId, buffer, offset);
        offset = DataEncoder.Encode(zzz_currentValidTerrainHash, buffer, offset);
        offset = DataEncoder.Encode(currentPlantTimeFactor, buffer, offset);
        offset = DataEncoder.EncodeFloorTileLayer(currentWorkerTargetLayer, buffer, offset);
        offset = DataEncoder.EncodeEntity(lastPlantedSapling, buffer, offset);
        offset = DataEncoder.Encode(lastPlantedCoord, buffer, offset);
        offset = DataEncoder.Encode(nextSubPosition, buffer, offset);
        offset = DataEncoder.Encode(currentValidTerrainCategoryHash, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        ppPlantingLayerFloorPositions = new List<FloorTileLayerRef>();
        offset = DataEncoder.DecodeList(out ppPlantingLayerFloorPositions, buffer, offset);

        ppSelectedRouteLayerFloorPositions = new List<FloorTileLayerRef>();
        offset = DataEncoder.DecodeList(out ppSelectedRouteLayerFloorPositions, buffer, offset);

        offset = DataEncoder.Decode(out currentTreeTypeId, buffer, offset);
        // Fields behind currentBundleVersion checks are read only when the loaded data is at least
        // that version. Otherwise they keep their defaults, and OnPostDeserialise rebuilds an
        // empty category set.
        if (Game.instance.currentBundleVersion >= 493)
        {
            offset = DataEncoder.Decode(out zzz_currentValidTerrainHash, buffer, offset);
            offset = DataEncoder.Decode(out currentPlantTimeFactor, buffer, offset);
        }
        offset = DataEncoder.DecodeFloorTileLayer(out ppCurrentWorkerTargetLayerRef, buffer, offset);

        offset = DataEncoder.DecodeEntity(out ppLastPlantedSaplingUId, buffer, offset);


        if (Game.instance.currentBundleVersion >= 241)
        {
            offset = DataEncoder.Decode(out lastPlantedCoord, buffer, offset);
        }
        
        if (Game.instance.currentBundleVersion >= 993)
        {
            offset = DataEncoder.Decode(out nextSubPosition, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1120)
        {
            offset = DataEncoder.Decode(out currentValidTerrainCategoryHash, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
