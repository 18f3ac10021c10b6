/*
 * Holds a candidate sheep farm site around baseCoord: the farm's footprint, its path and its field
 * layers. TryAllocateBuilding searches the nine positions around baseCoord in every direction and
 * keeps the first placement with enough fields. ReprocessFields later recomputes the fields from
 * the stored footprint, path and initial field layer without moving the building, and Reserve
 * claims the field coordinates. Layers are written as layers but read back as refs, so
 * OnPostDeserialise must run after Deserialise before any layer is used.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using static ReusableData;

public class AI2SheepFarmPlacementSpec : AI2BuildingPlacementSpec
{
    public override byte byteTypeId
    {
      get { return (byte) Type.Sheep_Farm; }
      set { }
    }

    /// <summary>
    /// Chosen field layers. After loading, these are rebuilt from fieldLayerRefs.
    /// </summary>
    public List<FloorTileLayer> fieldLayers = new List<FloorTileLayer>();
    /// <summary>
    /// Holds the refs decoded by Deserialise until OnPostDeserialise turns them into layers and
    /// clears the list.
    /// </summary>
    List<FloorTileLayerRef> fieldLayerRefs = new List<FloorTileLayerRef>();
    /// <summary>
    /// Centre of the allocation search. It stays fixed while entranceCoord moves to the accepted
    /// position.
    /// </summary>
    public FloorIntVector2 baseCoord;
    public int fieldCount;
    /// <summary>
    /// Footprint and path coordinates of the accepted placement. ReprocessFields passes them back
    /// into the field search.
    /// </summary>
    public HashSet<FloorIntVector2> buildingCoordHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    public HashSet<FloorIntVector2> pathCoordHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    public FloorTileLayer buildingEntranceLayer;
    FloorTileLayerRef ppBuildingEntranceLayerRef;
    /// <summary>
    /// Seed layer of the field search, four tiles from the entrance along the chosen rotation.
    /// </summary>
    public FloorTileLayer buildingInitialFieldLayer;
    FloorTileLayerRef ppBuildingInitialFieldLayerRef;
    /// <summary>
    /// Game tick of the latest field search made by either TryAllocateBuilding or ReprocessFields.
    /// </summary>
    public int lastProcessTick;
    /// <summary>
    /// Reason the last field search fell short. _Unset means no reason was reported.
    /// </summary>
    public LimitedReason limitedReason = LimitedReason._Unset;
    /// <summary>
    /// Not serialised. OnCreation sets it and OnPostDeserialise restores it from logicData.
    /// </summary>
    Player player;

    public void OnCreation(Player player, FloorIntVector2 coord)
    {
        this.player = player;
        // Both start at coord. TryAllocateBuilding later moves entranceCoord to the accepted
        // position.
        this.baseCoord = this.entranceCoord = coord;
    }

    public override void OnPostDeserialise(AI2LogicData logicData)
    {
        base.OnPostDeserialise(logicData);
        this.player = logicData.player;
        // Refs that no longer resolve are dropped, so fieldLayers can end up shorter than the
        // decoded fieldCount.
        foreach (var fieldLayerRef in fieldLayerRefs)
        {
            var l = fieldLayerRef.GetLayer();
            if (l != null)
                fieldLayers.Add(l);
        }
        fieldLayerRefs.Clear();
        buildingEntranceLayer = ppBuildingEntranceLayerRef.GetLayer();
        buildingInitialFieldLayer = ppBuildingInitialFieldLayerRef.GetLayer();
    }

    public override void Reserve(AI2LogicData logicData, Entity entity = null)
    {
        base.Reserve(logicData, entity);
        // Starts at index 1, so the first field layer gets no entry from this loop. Every other
        // one gets an entry that blocks road paths, recorded both in logicData and on this spec
        // through AddEntry.
        for (var i = 1; i < fieldLayers.Count; i++)
        {
            var layer = fieldLayers[i];
            var newEntry = logicData.GetCoordReservationEntry();
            newEntry.type = AI2CoordReservationEntry.Type.Sheep_Farm;
            newEntry.entity = entity;
            newEntry.isRoadPathBlocked = true;

            logicData.ReserveCoord(layer.coord, newEntry);
            AddEntry(newEntry, layer.coord);
        }

    }

    public bool TryAllocateBuilding()
    {
        var baseBuildingId = BuildingID.Sheep_Farm;
        var baseAge = Age.LEVEL_1;
        var buildingInfo = baseBuildingId.ToInfo();
        // Target field count: the amount of the first structure allowance of a level 1 sheep farm.
        var wantedCount = buildingInfo.GetAgeCompInfo<BuildingStructuresDataInfo>(Age.LEVEL_1).structureAllowances[0].amount;


        // Reset so the reason reflects only this search.
        limitedReason = LimitedReason._Unset;

        // A variance of 1 covers offsets -1 to 1 on both axes, which is nine positions, each tried
        // in every direction of FloorIntVector2.directions.
        var variance = 1;
        for (var y = -variance; y <= variance; y++)
        {
            for (var x = -variance; x <= variance; x++)
            {
                foreach (var rotation in FloorIntVector2.directions)
                {

                    var buildingCoord = new FloorIntVector2(baseCoord.x + x, baseCoord.y + y);
                    // Positions without a land layer are skipped.
                    var landLayer = Game.instance.floorData.GetLandLayer(buildingCoord);
                    if (landLayer == null)
                        continue;
                    var isValidBuildingPosition = Game.instance.IsValidBuildingPosition(
                      player, landLayer, baseBuildingId, baseAge, rotation, false, 0,
                      TerritoryOwnershipRequirementType.PlayerOwned, true, ref ReusableData.tempValidityResult, null, null, false, null);
                    if (isValidBuildingPosition == false)
                        continue;

                    // Footprint: each base offset is shifted one tile along y, rotated, and added
                    // to the candidate position.
                    tempBuildingCoordsHash.Clear();
                    foreach (var baseOffset in buildingInfo.baseOffsets)
                    {
                        var mapCoord = FloorIntVector2.Rotate(baseOffset.coord + new FloorIntVector2(0, 1), rotation);
                        tempBuildingCoordsHash.Add(buildingCoord + mapCoord);
                    }

                    // Path search from the entrance layer, given the limit 8 and the footprint
                    // set. A candidate with no path is skipped.
                    var pathLayers = FloorTileLayerPathfinder.CalculateNearestAvailablePath(player, player.ai2, landLayer,
                      8, tempBuildingCoordsHash);
                    if (pathLayers.Count == 0)
                        continue;
                    // The path's final layer is dropped; only the rest become path coordinates.
                    pathLayers.RemoveAt(pathLayers.Count - 1);

                    tempPathCoordsHash.Clear();
                    foreach (var resultLayer in pathLayers)
                    {
                        tempPathCoordsHash.Add(resultLayer.coord);
                    }

                    // The (0, 4) offset is rotated with the building, so the field search starts
                    // four tiles out from the entrance in this rotation's facing.
                    var dropOffCoord = new FloorIntVector2(0, 4);
                    dropOffCoord = FloorIntVector2.Rotate(dropOffCoord, rotation);
                    buildingInitialFieldLayer = Game.instance.floorData.GetLandLayer(landLayer.coord + dropOffCoord);
                    tempFieldLayerHash.Clear();
                    // The field hash is cleared and seeded with that start layer before the search
                    // fills it.
                    tempFieldLayerHash.Add(buildingInitialFieldLayer);
                    tempResultLayers.Clear();

                    // Allowed terrain comes from the terrain-category requirement on the sheep
                    // field's first base offset. Without such a requirement the set stays empty.
                    var requirement = CustomEnumExt.ToInfo(StructureID.Sheep_Field).baseOffsets[0].requirements.Find(_req => _req.type == Requirement.Type.IsTerrainCategory);
                    tempTerrainCategoryHash.Clear();
                    if (requirement != null)
                    {
                        foreach (var matchId in requirement.matchIdHash)
                        {
                            tempTerrainCategoryHash.Add((TerrainCategory) matchId);
                        }
                    }
                    var tempLimitedReason = LimitedReason._Unset;
                    // Searches out to a distanceMax of 28, while ReprocessFields uses 30.
                    FloorTileLayerPathfinder.CalculatePotentialSheepFieldLayers(player, player.ai2, 
                      buildingInitialFieldLayer, 
                      tempTerrainCategoryHash,
                      wantedCount, distanceMax: 28, 
                      tempBuildingCoordsHash, tempPathCoordsHash,
                      tempFieldLayerHash, 
                      tempResultLayers, -1, ref tempLimitedReason);
                
                    lastProcessTick = Game.instance.gameTick;

                    // A candidate must beat the field count already held, which may come from an
                    // earlier call or a load.
                    if (tempFieldLayerHash.Count > fieldLayers.Count)
                    {
                        var foundGoodEnough = true;
                        // Falling short of wantedCount means rejection, and the first reason
                        // reported by a rejected candidate is kept. In effect the first candidate
                        // that reaches wantedCount, with more fields than are held, is accepted
                        // and ends the search. Example: with wantedCount 6, a candidate with 4
                        // fields is rejected and one with 6 is accepted.
                        if (tempFieldLayerHash.Count < wantedCount)
                        {
                            if (limitedReason == LimitedReason._Unset && tempLimitedReason != LimitedReason._Unset)
                                limitedReason = tempLimitedReason;
                            foundGoodEnough = false;
                        }

                        if (foundGoodEnough)
                        {
                            buildingEntranceLayer = landLayer;
                            limitedReason = tempLimitedReason;
                            // The temp sets are reused for the next candidate, so their contents
                            // are copied into the kept sets.
                            buildingCoordHash.Clear();
                            foreach (var coord in tempBuildingCoordsHash)
                            {
                                buildingCoordHash.Add(coord);
                            }

                            pathCoordHash.Clear();
                            foreach (var coord in tempPathCoordsHash)
                            {
                                pathCoordHash.Add(coord);
                            }

                            fieldLayers.Clear();
                            foreach (var t in tempFieldLayerHash)
                            {
                                fieldLayers.Add(t);
                            }
                            fieldCount = fieldLayers.Count;
                            entranceCoord = buildingCoord;
                            this.rotation = rotation;
                            isFlipped = false;
                            // Having enough fields leaves all three loops at once.
                            if (fieldCount >= wantedCount)
                                goto skipResults;
                        }
                    }
                    
                    
                }
            }
        }

        skipResults: ;
        // Success rests on fieldCount, which can still hold a value from an earlier allocation or
        // load even when this scan accepted nothing.
        if (fieldCount > 0)
            return true;

        // A failure always leaves a reason, falling back to _AnythingElse when no search gave one.
        if (limitedReason == LimitedReason._Unset)
            limitedReason = LimitedReason._AnythingElse;
        return false;
    }


    /// <summary>
    /// Scratch collections reused by every search on this instance. Each is cleared before use, so
    /// their contents only matter within one call.
    /// </summary>
    HashSet<FloorTileLayer> tempFieldLayerHash = new HashSet<FloorTileLayer>();
    HashSet<FloorIntVector2> tempBuildingCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    HashSet<FloorIntVector2> tempPathCheckCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    HashSet<FloorIntVector2> tempPathCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    List<FloorTileLayer> tempResultLayers = new List<FloorTileLayer>();
    HashSet<TerrainCategory> tempTerrainCategoryHash = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance);

    public bool ReprocessFields()
    {
        // Re-runs the field search from the stored initial field layer, footprint and path. It
        // writes limitedReason directly and, unlike TryAllocateBuilding, does not seed the field
        // hash with the start layer.
        lastProcessTick = Game.instance.gameTick;
        var structureAmount = CustomEnumExt.ToInfo(BuildingID.Sheep_Farm).GetAgeCompInfo<BuildingStructuresDataInfo>(Age.LEVEL_1).structureAllowances[0].amount;
        tempFieldLayerHash.Clear();
        tempResultLayers.Clear();
                
        var requirement = CustomEnumExt.ToInfo(StructureID.Sheep_Field).baseOffsets[0].requirements.Find(_req => _req.type == Requirement.Type.IsTerrainCategory);
        tempTerrainCategoryHash.Clear();
        if (requirement != null)
        {
            foreach (var matchId in requirement.matchIdHash)
            {
                tempTerrainCategoryHash.Add((TerrainCategory) matchId);
            }
        }
        
        limitedReason = LimitedReason._Unset;
        FloorTileLayerPathfinder.CalculatePotentialSheepFieldLayers(player, player.ai2, 
            buildingInitialFieldLayer, 
            tempTerrainCategoryHash,
            structureAmount, distanceMax: 30, 
            buildingCoordHash, pathCoordHash,
            tempFieldLayerHash, 
            tempResultLayers, -1, ref limitedReason);
        // The stored fields are replaced only when the new search finds more, and true means they
        // were replaced.
        if (tempFieldLayerHash.Count > fieldLayers.Count)
        {
            fieldLayers.Clear();
            foreach (var t in tempFieldLayerHash)
            {
                fieldLayers.Add(t);
            }
            fieldCount = fieldLayers.Count;
            VerifyAsKeeping();
            return true;
        }

        return false;
    }

    public void VerifyAsKeeping()
    {
    }

    public void Deactivate()
    {
    }
    public override string ToString()
    {
        return String.Format("AIPotentialSheepFarmLocation, P:{0}, baseCoord:{1}, layersHash:{2}", player.gameId,
            baseCoord.ToString(), fieldLayers.PrintCoordList());
    }
    
    #region Serialization

    /// <summary>
    /// The field order here is the contract with Deserialise, with base data last. Layers are
    /// written whole but read back as refs.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
      offset = DataEncoder.Encode(baseCoord, buffer, offset);

      offset = DataEncoder.Encode(fieldLayers, buffer, offset);
      offset = DataEncoder.Encode(fieldCount, buffer, offset);

      offset = DataEncoder.Encode(buildingCoordHash, buffer, offset);
      offset = DataEncoder.Encode(pathCoordHash, buffer, offset);

      offset = DataEncoder.EncodeObj(buildingEntranceLayer.GetRef(), buffer, offset);
      offset = DataEncoder.EncodeObj(buildingInitialFieldLayer.GetRef(), buffer, offset);

      offset = DataEncoder.Encode(lastProcessTick, buffer, offset);
      offset = DataEncoder.Encode(limitedReason, buffer, offset);
      offset = base.Serialise(buffer, offset);
      return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
      offset = DataEncoder.Decode(out baseCoord, buffer, offset);

      // Refs land in fieldLayerRefs; fieldLayers is only filled when OnPostDeserialise resolves
      // them.
      offset = DataEncoder.Decode(out fieldLayerRefs, buffer, offset);
      offset = DataEncoder.Decode(out fieldCount, buffer, offset);

      offset = DataEncoder.Decode(out buildingCoordHash, buffer, offset);
      offset = DataEncoder.Decode(out pathCoordHash, buffer, offset);

      offset = DataEncoder.DecodeObj(out ppBuildingEntranceLayerRef, buffer, offset);
      offset = DataEncoder.DecodeObj(out ppBuildingInitialFieldLayerRef, buffer, offset);

      offset = DataEncoder.Decode(out lastProcessTick, buffer, offset);
      offset = DataEncoder.Decode(out limitedReason, buffer, offset);
      offset = base.Deserialise(buffer, offset);
      return offset;
    }
    #endregion
}
