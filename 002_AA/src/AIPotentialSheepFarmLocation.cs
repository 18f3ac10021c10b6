/*
 * Evaluates one candidate spot for a sheep farm near baseCoord and keeps the best layout found:
 * building footprint, access path and the field tiles around it. TryAllocateBuilding tries each
 * land tile in the 3 by 3 block around baseCoord with each direction as a rotation.
 * ReprocessFields later regrows the fields of the kept layout. VerifyAsKeeping collects the kept
 * coordinates into allReservedCoordsHash; Deactivate hands that set to the player's AI for
 * removal. The player is not saved, so OnPostDeserialise must be given it; that method also turns
 * saved layer refs back into layers.
 */
using System.Collections.Generic;
public class AIPotentialSheepFarmLocation : ObjectCacheItem, ISerialisable {
    private Player player;
    public FloorIntVector2 baseCoord;
    /// <summary>
    /// Kept field tiles. After loading, this stays empty until OnPostDeserialise fills it from
    /// fieldLayerRefHash.
    /// </summary>
    public HashSet<FloorTileLayer> fieldLayerHash = new HashSet<FloorTileLayer>();
    /// <summary>
    /// Holds field refs only between Deserialise and OnPostDeserialise, which empties it.
    /// </summary>
    private HashSet<FloorTileLayerRef> fieldLayerRefHash = new HashSet<FloorTileLayerRef>();
    /// <summary>
    /// Size of fieldLayerHash at the last update; TryAllocateBuilding decides success from it.
    /// </summary>
    public int fieldCount;
    /// <summary>
    /// Footprint coordinates of the kept layout, compared through FloorIntVector2IDComparer like
    /// the other coordinate sets.
    /// </summary>
    public HashSet<FloorIntVector2> buildingCoordHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    public HashSet<FloorIntVector2> pathCoordHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    public FloorTileLayer buildingEntranceLayer;
    private FloorTileLayerRef ppBuildingEntranceLayerRef;
    public BuildingPlacementSpec buildingPlacementSpec;
    public FloorTileLayer buildingInitialFieldLayer;
    private FloorTileLayerRef ppBuildingInitialFieldLayerRef;
    /// <summary>
    /// This location's own reservations. VerifyAsKeeping rebuilds it from footprint, path and field
    /// coordinates, and Deactivate empties it.
    /// </summary>
    public HashSet<FloorIntVector2> allReservedCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    /// <summary>
    /// Game tick of the last search. It is set for every candidate TryAllocateBuilding searches and
    /// on every ReprocessFields call.
    /// </summary>
    public int lastProcessTick;
    public enum LimitedReason {
        Border = 0,
        Tree = 1,
        _Unset = 2,
    }
    /// <summary>
    /// While this stays _Unset, a layout below the full field allowance cannot qualify in
    /// TryAllocateBuilding.
    /// </summary>
    private LimitedReason limitedReason = LimitedReason._Unset;

    public void OnCreation(Player player, FloorIntVector2 coord) {
        this.player = player;
        this.baseCoord = coord;
    }

	public void OnPostDeserialise(Player player) {
        this.player = player;
        // Refs that resolve to null are dropped, so fieldLayerHash can end up smaller than the
        // loaded fieldCount.
        foreach (FloorTileLayerRef fieldLayerRef in this.fieldLayerRefHash) {
            FloorTileLayer fieldLayer = fieldLayerRef.GetLayer();
            if (fieldLayer != null) {
                this.fieldLayerHash.Add(fieldLayer);
            }
        }
        this.fieldLayerRefHash.Clear();
        this.buildingEntranceLayer = this.ppBuildingEntranceLayerRef.GetLayer();
        this.buildingInitialFieldLayer = this.ppBuildingInitialFieldLayerRef.GetLayer();
    }

    /// <summary>
    /// Empties the collections, resets the count and reason, and drops the player before
    /// base.Release runs.
    /// </summary>
    public override void Release() {
        this.fieldLayerHash.Clear();
        this.buildingCoordHash.Clear();
        this.pathCoordHash.Clear();
        this.allReservedCoordsHash.Clear();
        this.fieldCount = 0;
        this.limitedReason = LimitedReason._Unset;
        this.player = null;
        base.Release();
    }

    /// <summary>
    /// Scratch collections for TryAllocateBuilding and ReprocessFields. The ones in use are cleared
    /// before being filled, so their contents matter only within one call.
    /// </summary>
    HashSet<FloorTileLayer> tempFieldLayerHash = new HashSet<FloorTileLayer>();
    HashSet<FloorIntVector2> tempBuildingCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    HashSet<FloorIntVector2> tempPathCheckCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    HashSet<FloorIntVector2> tempPathCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    List<FloorTileLayer> tempResultLayers = new List<FloorTileLayer>();
    HashSet<TerrainCategory> tempTerrainCategoryHash = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance);

    /// <summary>
    /// Field tiles take the terrain categories of the sheep field's IsTerrainCategory requirement.
    /// </summary>
    private void FillFieldTerrainCategories() {
        // Looks only at the first base offset of the sheep field. Without an IsTerrainCategory
        // requirement there, the set is left empty.
        Requirement fieldTerrainRequirement = StructureID.Sheep_Field.ToInfo().baseOffsets[0].requirements.Find(_req => _req.type == Requirement.Type.IsTerrainCategory);
        this.tempTerrainCategoryHash.Clear();
        if (fieldTerrainRequirement != null) {
            foreach (int matchId in fieldTerrainRequirement.matchIdHash)
                this.tempTerrainCategoryHash.Add((TerrainCategory)matchId);
        }
    }

    /// <summary>
    /// Returns true whenever a layout is held, possibly one kept from an earlier call, because
    /// fieldCount is not reset here.
    /// </summary>
    public bool TryAllocateBuilding() {
        // The path search is given the player AI's shared set of reserved coordinates.
        HashSet<FloorIntVector2> reservedCoordsHash = this.player.ai.allReservedCoordsHash;
        BuildingInfo buildingInfo = BuildingID.Sheep_Farm.ToInfo();
        // The first level-1 structure allowance is both the cap passed to the field search and the
        // target that ends the search early.
        int maxFieldAmount = buildingInfo.GetAgeCompInfo<BuildingStructuresDataInfo>(Age.LEVEL_1).structureAllowances[0].amount;
        this.FillFieldTerrainCategories();
        int layerCheckAmount = 1;
        bool isFieldAmountReached = false;
        // layerCheckAmount 1 gives offsets from -1 to 1 on both axes, nine building coordinates
        // around baseCoord. The loop conditions stop once a layout reaches the full allowance.
        for (int i = -layerCheckAmount; i <= layerCheckAmount && !isFieldAmountReached; i++) {
            for (int j = -layerCheckAmount; j <= layerCheckAmount && !isFieldAmountReached; j++) {
                FloorIntVector2 buildingCoord = new FloorIntVector2(this.baseCoord.x + i, this.baseCoord.y + j);
                FloorTileLayer buildingEntranceLayer = Game.instance.floorData.GetLandLayer(buildingCoord);
                if (buildingEntranceLayer == null) continue;
                
                foreach (FloorIntVector2 buildShift in FloorIntVector2.directions) {
                    // Each direction is tried as the building's rotation; placements that fail the
                    // validity check are skipped.
                    if(!Game.instance.IsValidBuildingPosition(this.player, buildingEntranceLayer, BuildingID.Sheep_Farm, Age.LEVEL_1, buildShift, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref ReusableData.tempValidityResult)) continue;

                    this.tempBuildingCoordsHash.Clear();
                    foreach (BuildingBaseOffset buildingBaseOffset in buildingInfo.baseOffsets) {
                        // Each base offset is moved one step in y, rotated by the same direction,
                        // then placed around buildingCoord.
                        FloorIntVector2 coord = FloorIntVector2.Rotate(buildingBaseOffset.coord + new FloorIntVector2(0, 1), buildShift);
                        this.tempBuildingCoordsHash.Add(buildingCoord + coord);
                    }
                    
                    List<FloorTileLayer> path = FloorTileLayerPathfinder.CalculateNearestAvailablePath(this.player, null, buildingEntranceLayer, 8, reservedCoordsHash);
                    // A rotation with no path from the entrance is dropped.
                    if (path.Count <= 0) continue;
                    
                    // The last layer of the path is not recorded among the path coordinates.
                    path.RemoveAt(path.Count - 1);
                    this.tempPathCoordsHash.Clear();
                    foreach (FloorTileLayer pathLayer in path)
                        this.tempPathCoordsHash.Add(pathLayer.coord);

                    FloorIntVector2 planCoordOffset = new FloorIntVector2(0, 4);
                    planCoordOffset = FloorIntVector2.Rotate(planCoordOffset, buildShift);
                    // The first field tile's offset turns with the same rotation as the footprint,
                    // so both follow the building's orientation.
                    FloorTileLayer buildingInitialFieldLayer = Game.instance.floorData.GetLandLayer(buildingEntranceLayer.coord + planCoordOffset);
                    
                    this.tempFieldLayerHash.Clear();
                    this.tempFieldLayerHash.Add(buildingInitialFieldLayer);
                    // The search grows the fields from the initial field tile, off the footprint and path.
                    this.tempResultLayers.Clear();
                    AI2BuildingPlacementSpec.LimitedReason fieldSearchLimitedReason = AI2BuildingPlacementSpec.LimitedReason._Unset;
                    FloorTileLayerPathfinder.CalculatePotentialSheepFieldLayers(this.player, this.player.ai, buildingInitialFieldLayer, this.tempTerrainCategoryHash, maxFieldAmount, 28,
                        this.tempBuildingCoordsHash, this.tempPathCoordsHash, this.tempFieldLayerHash, this.tempResultLayers, -1, ref fieldSearchLimitedReason);
                    LimitedReason limitedReason = LimitedReason._Unset;
                    
                    this.lastProcessTick = Game.instance.gameTick;
                    
                    // Only a strictly larger field set replaces the kept layout; a tie keeps the
                    // earlier one.
                    if (this.tempFieldLayerHash.Count <= this.fieldLayerHash.Count) continue;
                    
                    bool isQualified = true;
                    // Qualifying needs at least 25 fields, and below the full allowance it also
                    // needs a limitedReason other than _Unset. For example, with an allowance of
                    // 30, 24 fields fail, 27 fail while limitedReason is _Unset, and 30 qualify
                    // and end the search.
                    if (this.tempFieldLayerHash.Count < 25) {
                        isQualified = false;
                    } else if (this.tempFieldLayerHash.Count < maxFieldAmount && this.limitedReason == LimitedReason._Unset) {
                        isQualified = false;
                    }
                    
                    if (isQualified) {
                        // The scratch sets are copied instead of kept, because the next candidate
                        // clears them.
                        this.buildingEntranceLayer = buildingEntranceLayer;
                        this.buildingInitialFieldLayer = buildingInitialFieldLayer;
                        this.limitedReason = limitedReason;
                        this.buildingCoordHash.Clear();
                        foreach (FloorIntVector2 buildingCoordToSave in this.tempBuildingCoordsHash)
                            this.buildingCoordHash.Add(buildingCoordToSave);

                        this.pathCoordHash.Clear();
                        foreach (FloorIntVector2 pathCoordToSave in this.tempPathCoordsHash)
                            this.pathCoordHash.Add(pathCoordToSave);

                        this.fieldLayerHash.Clear();
                        foreach (FloorTileLayer fieldLayerToSave in this.tempFieldLayerHash)
                            this.fieldLayerHash.Add(fieldLayerToSave);

                        this.fieldCount = this.fieldLayerHash.Count;
                        this.buildingPlacementSpec.mainCoord = buildingCoord;
                        this.buildingPlacementSpec.rotation = buildShift;
                        this.buildingPlacementSpec.isFlipped = false;

                        // The break only leaves the direction loop; isFieldAmountReached ends the
                        // two coordinate loops as well.
                        if (this.fieldCount >= maxFieldAmount) {
                            isFieldAmountReached = true;
                            break;
                        }
                    }
                }
            }
        }

        if(this.fieldCount > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Regrows fields from buildingInitialFieldLayer around the kept footprint and path. It adds
    /// the result to fieldLayerHash only if the new set is larger, and returns whether it was.
    /// </summary>
    public bool ReprocessFields() {
        this.lastProcessTick = Game.instance.gameTick;

        HashSet<FloorIntVector2> reservedCoordsHash = this.player.ai.allReservedCoordsHash;
        // This location's own coordinates are taken out of the player's shared set for the search.
        // They are put back only when the search finds no more fields.
        foreach (FloorIntVector2 coord in this.allReservedCoordsHash) {
            reservedCoordsHash.Remove(coord);
        }

        this.limitedReason = LimitedReason._Unset;
        this.tempFieldLayerHash.Clear();

        BuildingInfo buildingInfo = BuildingID.Sheep_Farm.ToInfo();
        int maxFieldAmount = buildingInfo.GetAgeCompInfo<BuildingStructuresDataInfo>(Age.LEVEL_1).structureAllowances[0].amount;
        this.FillFieldTerrainCategories();
        this.tempResultLayers.Clear();
        AI2BuildingPlacementSpec.LimitedReason fieldSearchLimitedReason = AI2BuildingPlacementSpec.LimitedReason._Unset;
        FloorTileLayerPathfinder.CalculatePotentialSheepFieldLayers(this.player, this.player.ai, this.buildingInitialFieldLayer, this.tempTerrainCategoryHash, maxFieldAmount, 30,
            this.buildingCoordHash, this.pathCoordHash, this.tempFieldLayerHash, this.tempResultLayers, -1, ref fieldSearchLimitedReason);
        
        // New fields are added to the kept ones rather than replacing them, and
        // allReservedCoordsHash is rebuilt from the enlarged layout. The old coordinates are not
        // returned to the player's shared set here.
        if (this.tempFieldLayerHash.Count > this.fieldLayerHash.Count) {
            foreach (FloorTileLayer fieldLayerToSave in this.tempFieldLayerHash)
                this.fieldLayerHash.Add(fieldLayerToSave);

            this.fieldCount = this.fieldLayerHash.Count;

            this.allReservedCoordsHash.Clear();
            this.VerifyAsKeeping();
            
            return true;
        }
        else {
            foreach (FloorIntVector2 coord in this.allReservedCoordsHash) {
                reservedCoordsHash.Add(coord);
            }
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the set from scratch, so a coordinate that belongs to more than one part appears
    /// once.
    /// </summary>
    public void VerifyAsKeeping() {
        this.allReservedCoordsHash.Clear();
        foreach (FloorIntVector2 buildingCoord in this.buildingCoordHash)
            this.allReservedCoordsHash.Add(buildingCoord);
        foreach (FloorIntVector2 pathCoord in this.pathCoordHash)
            this.allReservedCoordsHash.Add(pathCoord);
        foreach (FloorTileLayer fieldLayer in this.fieldLayerHash)
            this.allReservedCoordsHash.Add(fieldLayer.coord);
    }

    /// <summary>
    /// Clearing afterwards means a second call passes an empty set.
    /// </summary>
    public void Deactivate() {
        this.player.ai.RemoveReservedCoords(this.allReservedCoordsHash);
        this.allReservedCoordsHash.Clear();
    }

    public override string ToString() {
        return string.Format("AIPotentialSheepFarmLocation, P:{0}, baseCoord:{1}, layersHash:{2}",
            this.player.gameId, this.baseCoord.ToString(), this.fieldLayerHash.PrintInlineCoordList());
    }

    /// <summary>
    /// The two single layers are written through GetRef. Deserialise reads the field set into
    /// fieldLayerRefHash, and OnPostDeserialise turns it back into layers. Read order must match
    /// this write order.
    /// </summary>
    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.baseCoord, buffer, offset);
        offset = DataEncoder.Encode(this.fieldLayerHash, buffer, offset);
        offset = DataEncoder.Encode(this.fieldCount, buffer, offset);
        offset = DataEncoder.Encode<FloorIntVector2>(this.buildingCoordHash, buffer, offset);
        offset = DataEncoder.Encode<FloorIntVector2>(this.pathCoordHash, buffer, offset);
        offset = DataEncoder.EncodeObj(this.buildingEntranceLayer.GetRef(), buffer, offset);
        offset = DataEncoder.EncodeObj(this.buildingPlacementSpec, buffer, offset);
        offset = DataEncoder.EncodeObj(this.buildingInitialFieldLayer.GetRef(), buffer, offset);
        offset = DataEncoder.Encode<FloorIntVector2>(this.allReservedCoordsHash, buffer, offset);
        offset = DataEncoder.Encode(this.lastProcessTick, buffer, offset);
        offset = DataEncoder.Encode(this.limitedReason, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.baseCoord, buffer, offset);
        offset = DataEncoder.Decode(out this.fieldLayerRefHash, buffer, offset);
        offset = DataEncoder.Decode(out this.fieldCount, buffer, offset);
        offset = DataEncoder.Decode(out this.buildingCoordHash, buffer, offset);
        offset = DataEncoder.Decode(out this.pathCoordHash, buffer, offset);
        offset = DataEncoder.DecodeObj(out this.ppBuildingEntranceLayerRef, buffer, offset);
        offset = DataEncoder.DecodeObj(out this.buildingPlacementSpec, buffer, offset);
        offset = DataEncoder.DecodeObj(out this.ppBuildingInitialFieldLayerRef, buffer, offset);
        offset = DataEncoder.Decode(out this.allReservedCoordsHash, buffer, offset);
        offset = DataEncoder.Decode(out this.lastProcessTick, buffer, offset);
        offset = DataEncoder.Decode(out this.limitedReason, buffer, offset);
        return offset;
    }
}
