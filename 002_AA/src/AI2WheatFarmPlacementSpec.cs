/*
 * Holds a candidate wheat farm site around baseCoord with two field lists: main field layers,
 * whose count is fieldsCount, and all field layers, which Reserve claims. TryAllocateBuilding
 * tries the nine positions around baseCoord in every direction and keeps taking better placements
 * until one reaches the target field count. Layers are written as layers but read back as refs, so
 * OnPostDeserialise must run after Deserialise to fill both lists and the entrance layer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using static ReusableData;

public class AI2WheatFarmPlacementSpec : AI2BuildingPlacementSpec
{
    public override byte byteTypeId
    {
      get { return (byte) Type.Wheat_Farm; }
      set { }
    }

    /// <summary>
    /// Main field layers of the accepted placement. Their count is copied into fieldsCount.
    /// </summary>
    public List<FloorTileLayer> fieldMainLayers = new List<FloorTileLayer>();
    /// <summary>
    /// Decoded refs, resolved and appended to fieldMainLayers by OnPostDeserialise; unresolvable
    /// ones are skipped.
    /// </summary>
    List<FloorTileLayerRef> ppFieldMainLayerRefs = new List<FloorTileLayerRef>();
    /// <summary>
    /// Every field layer from the accepted search. New candidates are compared against this count,
    /// and Reserve claims each of these layers.
    /// </summary>
    public List<FloorTileLayer> fieldAllLayers = new List<FloorTileLayer>();
    List<FloorTileLayerRef> ppFieldAllLayerRefs = new List<FloorTileLayerRef>();
    public FloorIntVector2 baseCoord;
    public int fieldsCount;
    public HashSet<FloorIntVector2> buildingCoordHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    public HashSet<FloorIntVector2> pathCoordHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    public FloorTileLayer buildingEntranceLayer;
    FloorTileLayerRef ppBuildingEntranceLayerRef;
    public int lastProcessTick;
    /// <summary>
    /// Set from the accepted candidate's search result.
    /// </summary>
    LimitedReason limitedReason = LimitedReason._Unset;
    /// <summary>
    /// Not serialised. OnCreation sets it and OnPostDeserialise restores it from logicData.
    /// </summary>
    Player player;

    public void OnCreation(Player player, FloorIntVector2 coord)
    {
        this.player = player;
        // Both start at coord. TryAllocateBuilding moves entranceCoord to the accepted position.
        this.baseCoord = this.entranceCoord = coord;
    }

    public override void OnPostDeserialise(AI2LogicData logicData)
    {
        base.OnPostDeserialise(logicData);
        player = logicData.player;
        foreach (var fieldLayerRef in ppFieldMainLayerRefs)
        {
            var l = fieldLayerRef.GetLayer();
            if (l != null)
                fieldMainLayers.Add(l);
        }
        foreach (var fieldLayerRef in ppFieldAllLayerRefs)
        {
            var l = fieldLayerRef.GetLayer();
            if (l != null)
                fieldAllLayers.Add(l);
        }
        buildingEntranceLayer = ppBuildingEntranceLayerRef.GetLayer();
    }

    public override void Reserve(AI2LogicData logicData, Entity entity = null)
    {
        base.Reserve(logicData, entity);
        // Every layer from index 0 is reserved, each with an entry that blocks road paths,
        // recorded in logicData and on this spec.
        for (var i = 0; i < fieldAllLayers.Count; i++)
        {
            var layer = fieldAllLayers[i];
            var newEntry = logicData.GetCoordReservationEntry();
            newEntry.type = AI2CoordReservationEntry.Type.Wheat_Farm;
            newEntry.entity = entity;
            newEntry.isRoadPathBlocked = true;
            logicData.ReserveCoord(layer.coord, newEntry);
            AddEntry(newEntry, layer.coord);
        }
    }


    public bool TryAllocateBuilding()
    {
        var baseBuildingId = BuildingID.Wheat_Farm;
        var baseAge = Age.LEVEL_1;
        var buildingInfo = baseBuildingId.ToInfo();
        var structureInfo = StructureID.Wheat_Field.ToInfo();
        // Target count: the amount of the first structure allowance of a level 1 wheat farm.
        var structureAmount = buildingInfo.GetAgeCompInfo<BuildingStructuresDataInfo>(Age.LEVEL_1).structureAllowances[0].amount;
        
        // A variance of 1 gives nine positions (offsets -1 to 1 on each axis), each tried in every
        // direction.
        var variance = 1;
        for (var y = -variance; y <= variance; y++)
        {
            for (var x = -variance; x <= variance; x++)
            {
                foreach (var rotation in FloorIntVector2.directions)
                {
                    var buildingCoord = new FloorIntVector2(baseCoord.x + x, baseCoord.y + y);
                    var landLayer = Game.instance.floorData.GetLandLayer(buildingCoord);
                    if (landLayer == null)
                        continue;
                    var isValidBuildingPosition = Game.instance.IsValidBuildingPosition(
                        player, landLayer, baseBuildingId, baseAge, rotation, false, 0,
                        TerritoryOwnershipRequirementType.PlayerOwned, true, ref ReusableData.tempValidityResult, null, null, false, null);
                    if (isValidBuildingPosition == false)
                        continue;
                    
                    tempBuildingCoordsHash.Clear();
                    // Footprint: each base offset is shifted one tile along y, rotated, and added
                    // to the candidate position.
                    foreach (var baseOffset in buildingInfo.baseOffsets)
                    {
                        var mapCoord = FloorIntVector2.Rotate(baseOffset.coord + new FloorIntVector2(0, 1), rotation);
                        tempBuildingCoordsHash.Add(buildingCoord + mapCoord);
                    }

                    // Path search from the entrance layer with the limit 8 and the footprint set.
                    // A candidate without a path is skipped.
                    var pathLayers = FloorTileLayerPathfinder.CalculateNearestAvailablePath(player, player.ai2, landLayer, 8, tempBuildingCoordsHash);
                    if (pathLayers.Count == 0)
                        continue;
                    // The final path layer is dropped before the rest are kept as path
                    // coordinates.
                    pathLayers.RemoveAt(pathLayers.Count - 1);
                    tempPathCoordsHash.Clear();
                    foreach (var resultLayer in pathLayers)
                    {
                        tempPathCoordsHash.Add(resultLayer.coord);
                    }
                
                    tempResultMainLayers.Clear();
                    tempResultMainLayerHash.Clear();
                    tempResultAllLayers.Clear();
                    var tempLimitedReason = LimitedReason._Unset;
                    // The field search starts at the entrance layer itself, with a distanceMax of
                    // 14. It fills the main layers, their hash and the list of all layers.
                    FloorTileLayerPathfinder.CalculatePotentialWheatFieldLayers(player, player.ai2, structureInfo, 
                        landLayer, structureAmount, distanceMax:14, 
                        tempBuildingCoordsHash, tempPathCoordsHash,
                        tempFieldLayerHash, 
                        tempResultMainLayers, tempResultMainLayerHash, tempResultAllLayers, -1, ref tempLimitedReason);
                    
                    lastProcessTick = Game.instance.gameTick;
                    
                    // A candidate must beat the current count of all field layers.
                    if (tempFieldLayerHash.Count > this.fieldAllLayers.Count)
                    {
                        bool foundGoodEnough = true;
                        // Fewer than 8 fields always rejects. From 8 up to below structureAmount,
                        // a candidate is accepted only if the search reported a limiting reason;
                        // structureAmount or more is accepted and ends the search. Example with
                        // structureAmount 12: 6 fields is rejected, 9 fields with a reason is
                        // accepted and the scan goes on, and 12 fields is accepted and the scan
                        // stops.
                        if (tempFieldLayerHash.Count < 8)
                        {
                            foundGoodEnough = false;
                        }
                        else if (tempFieldLayerHash.Count < structureAmount
                            && tempLimitedReason == LimitedReason._Unset)
                        {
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
                            fieldMainLayers.Clear();
                            foreach (var t in tempResultMainLayers)
                            {
                                fieldMainLayers.Add(t);
                            }
                            // fieldsCount counts main layers only, while the next candidate is
                            // compared against all layers.
                            fieldsCount = fieldMainLayers.Count;
                            fieldAllLayers.Clear();
                            foreach (var t in tempResultAllLayers)
                            {
                                fieldAllLayers.Add(t);
                            }
                            entranceCoord = buildingCoord;
                            this.rotation = rotation;
                            this.isFlipped = false;
                            // Reaching the full target leaves all three loops at once.
                            if (fieldsCount >= structureAmount)
                                goto skipResults;
                        }
                    }
                }
            }
        }

        skipResults: ;
        // Success needs the full target. A placement accepted on a limiting reason stays stored,
        // but the call still returns false.
        if (fieldsCount >= structureAmount)
            return true;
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
        return String.Format("AIPotentialOrchardLocation, P:{0}, entranceCoord:{1}, layersHash:{2}", player.gameId,
            entranceCoord.ToString(), fieldMainLayers.PrintCoordList());
    }
    
    #region Serialization

    /// <summary>
    /// The field order here is the contract with Deserialise, with base data last. Layer lists are
    /// written whole but read back as refs.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
      offset = DataEncoder.Encode(baseCoord, buffer, offset);

      offset = DataEncoder.Encode(fieldMainLayers, buffer, offset);
      offset = DataEncoder.Encode(fieldAllLayers, buffer, offset);

      offset = DataEncoder.Encode(buildingCoordHash, buffer, offset);
      offset = DataEncoder.Encode(pathCoordHash, buffer, offset);

      offset = DataEncoder.EncodeObj(buildingEntranceLayer.GetRef(), buffer, offset);

      offset = DataEncoder.Encode(lastProcessTick, buffer, offset);
      offset = DataEncoder.Encode(limitedReason, buffer, offset);
      offset = base.Serialise(buffer, offset);
      return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
      offset = DataEncoder.Decode(out baseCoord, buffer, offset);

      // Refs are held here until OnPostDeserialise resolves them into fieldMainLayers and
      // fieldAllLayers.
      offset = DataEncoder.Decode(out ppFieldMainLayerRefs, buffer, offset);
      offset = DataEncoder.Decode(out ppFieldAllLayerRefs, buffer, offset);

      offset = DataEncoder.Decode(out buildingCoordHash, buffer, offset);
      offset = DataEncoder.Decode(out pathCoordHash, buffer, offset);

      offset = DataEncoder.DecodeObj(out ppBuildingEntranceLayerRef, buffer, offset);

      offset = DataEncoder.Decode(out lastProcessTick, buffer, offset);
      offset = DataEncoder.Decode(out limitedReason, buffer, offset);
      offset = base.Deserialise(buffer, offset);
      return offset;
    }

    #endregion


    /// <summary>
    /// Scratch collections reused by each allocation on this instance and cleared before use within
    /// a candidate.
    /// </summary>
    private HashSet<FloorTileLayer> tempFieldLayerHash = new HashSet<FloorTileLayer>();
    private HashSet<FloorIntVector2> tempBuildingCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    private HashSet<FloorIntVector2> tempPathCheckCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    private HashSet<FloorIntVector2> tempPathCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    private List<FloorTileLayer> tempResultMainLayers = new List<FloorTileLayer>();
    private HashSet<FloorTileLayer> tempResultMainLayerHash = new HashSet<FloorTileLayer>();
    private List<FloorTileLayer> tempResultAllLayers = new List<FloorTileLayer>();
}
