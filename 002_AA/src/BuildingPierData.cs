/*
 * Tracks a pier building's boat traffic: which water layers boats may berth on, which boats are
 * expected or docked, which layers each boat has claimed, and which pier tiles touch each docked
 * storage block. OnCreation and OnBuildingAdded derive layers from the building info's offsets by
 * flipping, rotating and adding them to the building's base coordinate. A boat claims a berth
 * through ExpectBoat, which asks FindDockingLayersForBoat for a free slot and marks its layers
 * occupied. DockBoat then moves the boat to the docked list and maps its storage blocks to pier
 * tiles, and UndockBoat or UnexpectBoat release the claims. Saved state keeps uids and layer refs
 * in the pp fields, and OnPostDeserialise turns them back into live objects.
 */
using System.Collections.Generic;

public class BuildingPierData : EntityDataComponent
{
    /// <summary>
    /// Boats currently moored here. After loading, this list is rebuilt from the saved uids, and
    /// uids that no longer resolve are dropped.
    /// </summary>
    public List<Boat> dockedBoats = new List<Boat>();
    /// <summary>
    /// Boats that have claimed docking layers but have not docked yet. Each one gets
    /// Boat_onDestroyed subscribed, so a destroyed boat releases its claim.
    /// </summary>
    public List<Boat> expectedBoats = new List<Boat>();

    // ppxx - post deserialisation field
    private int[] ppDockedBoatUIds;
    private int[] ppExpectedBoatUIds = new int[] { };
    /// <summary>
    /// Water layers next to the building's structures where boats may berth, filled by
    /// RecalculateDockingLayers or PrepopulateDockingLayers.
    /// </summary>
    private HashSet<FloorTileLayer> pierDockingLayersHash = new HashSet<FloorTileLayer>();
    private HashSet<FloorTileLayerRef> ppPierDockingLayerRefsHash = new HashSet<FloorTileLayerRef>();
    /// <summary>
    /// Maps each claimed water layer to the boat that claimed it. A main docking layer missing from
    /// the keys counts as free in FindDockingLayersForBoat.
    /// </summary>
    private Dictionary<FloorTileLayer, Boat> pierDockingLayerOccupierDict = new Dictionary<FloorTileLayer, Boat>();
    private Dictionary<FloorTileLayerRef, int> ppPierDockingLayerOccupierUIdsDict =
        new Dictionary<FloorTileLayerRef, int>();
    /// <summary>
    /// For each storage block of a docked boat, the pier layers that DockBoat found around that
    /// block's berth tile.
    /// </summary>
    private Dictionary<StorageBlock, List<FloorTileLayer>> dockedStorageBlockPierLayersDict =
        new Dictionary<StorageBlock, List<FloorTileLayer>>();
    private Dictionary<StorageBlockRef, List<FloorTileLayerRef>> ppDockedStorageBlockPierLayersRefsDict =
        new Dictionary<StorageBlockRef, List<FloorTileLayerRef>>();
    /// <summary>
    /// Candidate berth layers used when there are no dockingLocations, one per dockingOffsets entry
    /// of the building info.
    /// </summary>
    private List<FloorTileLayer> mainDockingLayers = new List<FloorTileLayer>();
    private List<FloorTileLayerRef> ppMainDockingLayerRefs = new List<FloorTileLayerRef>();
    /// <summary>
    /// This field and the ref below are read only from bundles at versions 267 to 537.
    /// OnPostDeserialise folds the ref into ppMainDockingLayerRefs.
    /// </summary>
    private FloorIntVector2 zzz_mainDockingRotation;
    private FloorTileLayerRef zzz_ppMainDockingLayerRef;
    private List<FloorIntVector2> mainDockingRotations = new List<FloorIntVector2>();
    /// <summary>
    /// Water layer at the info's visualDockingOffset. After loading it comes from a saved ref, or
    /// it is recomputed.
    /// </summary>
    private FloorTileLayer visualDockingLayer;
    private FloorTileLayer visualPierLoadingLayer;
    private FloorTileLayerRef ppVisualDockingLayerRef;
    private FloorTileLayerRef ppVisualPierLoadingLayerRef;
    private Building building;
    /// <summary>
    /// Explicit docking slots. When this list is non-empty it replaces mainDockingLayers in
    /// FindDockingLayersForBoat.
    /// </summary>
    public List<BuildingPierDataDockingLocation> dockingLocations = new List<BuildingPierDataDockingLocation>();

    public BuildingPierData()
    {
        this.typeId = EntityDataComponent.TypeID.Building_Pier;
    }

    public override void OnCreation(Entity entity)
    {
        base.OnCreation(entity);
        this.building = entity as Building;

        foreach (FloorIntVector2 dockingOffset in this.GetInfo<BuildingPierDataInfo>().dockingOffsets)
        {
            // The flip is applied before the rotation, the same order used for every offset in
            // this class. Reflection and rotation do not commute, so swapping them would move
            // mirrored buildings' layers to other tiles.
            FloorIntVector2 dockOffset = dockingOffset;
            if (building.isFlipped)
            {
                dockOffset = FloorIntVector2.Flip(dockOffset);
            }

            // The transformed offset is relative to the main base layer's coordinate, and the top
            // water layer at that spot becomes a candidate berth.
            dockOffset = FloorIntVector2.Rotate(dockOffset, building.occupierData.rotation);
            this.mainDockingLayers.Add(
                Game.instance.floorData.GetTopWaterLayer(building.occupierData.mainBaseLayer.coord + dockOffset));
        }

        foreach (BuildingPierDataInfoDockingLocation dockLoc in GetInfo<BuildingPierDataInfo>().dockingLocations)
        {
            FloorIntVector2 dockOffset = dockLoc.coord;
            if (building.isFlipped)
            {
                dockOffset = FloorIntVector2.Flip(dockOffset);
            }

            dockOffset = FloorIntVector2.Rotate(dockOffset, building.occupierData.rotation);
            FloorTileLayer layer =
                Game.instance.floorData.GetTopWaterLayer(building.occupierData.mainBaseLayer.coord + dockOffset);
            // The slot direction gets the same flip and rotation as its start coordinate, so the
            // slot points along the pier in any orientation.
            FloorIntVector2 dir = dockLoc.direction;
            if (building.isFlipped)
            {
                dir = FloorIntVector2.Flip(dir);
            }

            dir = FloorIntVector2.Rotate(dir, building.occupierData.rotation);


            dockingLocations.Add(new BuildingPierDataDockingLocation
            {
                layer = layer,
                direction = dir,
                length = dockLoc.length
            });
        }
    }

    /// <summary>
    /// Resolves the two visual layers once the building is placed. The docking layer is the top
    /// water layer at the transformed offset, and the loading layer is the PIER layer there, which
    /// can be null where the tile has no pier.
    /// </summary>
    public void OnBuildingAdded()
    {
        FloorIntVector2 dockOffset = this.GetInfo<BuildingPierDataInfo>().visualDockingOffset;
        if (building.isFlipped) dockOffset = FloorIntVector2.Flip(dockOffset);
        dockOffset = FloorIntVector2.Rotate(dockOffset, building.occupierData.rotation);
        this.visualDockingLayer = Game.instance.floorData.GetTopWaterLayer(building.occupierData.mainBaseLayer.coord + dockOffset);

        dockOffset = this.GetInfo<BuildingPierDataInfo>().visualPierLoadingOffset;
        if (building.isFlipped) dockOffset = FloorIntVector2.Flip(dockOffset);
        dockOffset = FloorIntVector2.Rotate(dockOffset, building.occupierData.rotation);
        this.visualPierLoadingLayer = Game.instance.floorData.GetFloorTileLayerByType(building.occupierData.mainBaseLayer.coord + dockOffset, FloorTileLayer.Type.PIER);
    }
    /// <summary>
    /// Runs after Deserialise. It resolves every saved uid and layer ref into live objects, and it
    /// subscribes destroyed-boat handlers again because subscriptions are not written by Serialise.
    /// </summary>
    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        this.building = entity as Building;

        // Each slot resolves its own layer and assigned boat first.
        foreach (BuildingPierDataDockingLocation loc in this.dockingLocations)
        {
            loc.OnPostDeserialise();
        }

        this.dockedBoats.Clear();
        // Counting down adds the boats in reverse of the saved order. Uids that no longer resolve
        // to a Boat are skipped.
        for (int i = this.ppDockedBoatUIds.Length; i-- > 0;)
        {
            Boat newBoat = Game.instance.GetEntityByUId<Boat>(this.ppDockedBoatUIds[i]);
            if (newBoat != null) this.dockedBoats.Add(newBoat);
        }

        this.expectedBoats.Clear();
        for (int i = this.ppExpectedBoatUIds.Length; i-- > 0;)
        {
            Boat newBoat = Game.instance.GetEntityByUId<Boat>(ppExpectedBoatUIds[i]);
            if (newBoat != null)
            {
                this.expectedBoats.Add(newBoat);
                // Subscribing again means a boat destroyed after loading still releases its
                // claimed layers through UnexpectBoat.
                newBoat.onDestroyed += this.Boat_onDestroyed;
            }
        }

        foreach (KeyValuePair<StorageBlockRef, List<FloorTileLayerRef>> pair in this.ppDockedStorageBlockPierLayersRefsDict)
        {
            // The key's entity uid names the boat that owns the block, and FindStorageBlockByRef
            // picks the block out of that boat.
            Boat ownerBoat = Game.instance.GetEntityByUId<Boat>(pair.Key.entityUId);
            if (ownerBoat == null) continue;
            StorageBlock storageBlock = ownerBoat.FindStorageBlockByRef(pair.Key);
            // Assigning by index replaces any list already stored for the block.
            this.dockedStorageBlockPierLayersDict[storageBlock] = new List<FloorTileLayer>();
            for (int i = 0; i < pair.Value.Count; i++)
            {
                this.dockedStorageBlockPierLayersDict[storageBlock].Add(
                    Game.instance.floorData.GetFloorTileLayerByRef(pair.Value[i])
                );
            }
        }

        foreach (FloorTileLayerRef pierDockingLayerRef in this.ppPierDockingLayerRefsHash)
        {
            this.pierDockingLayersHash.Add(pierDockingLayerRef.GetLayer());
        }

        foreach (KeyValuePair<FloorTileLayerRef, int> pair in this.ppPierDockingLayerOccupierUIdsDict)
        {
            Boat newBoat = Game.instance.GetEntityByUId<Boat>(pair.Value);
            if (newBoat != null)
            {
                this.pierDockingLayerOccupierDict.Add(
                    pair.Key.GetLayer(),
                    newBoat
                );
            }
        }

        // Bundles at versions 267 to 537 saved a single main docking layer. Adding it to the list
        // lets both formats share the loop below.
        if (zzz_ppMainDockingLayerRef != (FloorTileLayerRef) null)
        {
            ppMainDockingLayerRefs.Add(zzz_ppMainDockingLayerRef);
        }
        // These layers are appended to whatever mainDockingLayers already holds.
        foreach (FloorTileLayerRef layerRef in this.ppMainDockingLayerRefs)
        {
            this.mainDockingLayers.Add(layerRef.GetLayer());
        }

        // When no usable ref was read, the layer is recomputed from the info offset with the same
        // flip, rotate and add steps as OnBuildingAdded.
        if (ppVisualDockingLayerRef != (FloorTileLayerRef) null)
        {
            this.visualDockingLayer = ppVisualDockingLayerRef.GetLayer();
        }
        else
        {
            FloorIntVector2 dockOffset = this.GetInfo<BuildingPierDataInfo>().visualDockingOffset;
            if (building.isFlipped) dockOffset = FloorIntVector2.Flip(dockOffset);
            dockOffset = FloorIntVector2.Rotate(dockOffset, building.occupierData.rotation);
            this.visualDockingLayer = Game.instance.floorData.GetTopWaterLayer(building.occupierData.mainBaseLayer.coord + dockOffset);
        }
        // Loading-layer refs are read only from version 631 on. Otherwise the PIER layer is looked
        // up again from visualPierLoadingOffset.
        if (ppVisualPierLoadingLayerRef != (FloorTileLayerRef)null)
        {
            this.visualPierLoadingLayer = ppVisualPierLoadingLayerRef.GetLayer();
        }
        else
        {
            FloorIntVector2 dockOffset = this.GetInfo<BuildingPierDataInfo>().visualPierLoadingOffset;
            if (building.isFlipped) dockOffset = FloorIntVector2.Flip(dockOffset);
            dockOffset = FloorIntVector2.Rotate(dockOffset, building.occupierData.rotation);
            this.visualPierLoadingLayer = Game.instance.floorData.GetFloorTileLayerByType(building.occupierData.mainBaseLayer.coord + dockOffset, FloorTileLayer.Type.PIER);
        }
    }

    /// <summary>
    /// Destroying also runs the OnLose cleanup.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        this.OnLose();
    }

    /// <summary>
    /// Drops the runtime layer maps. The boat lists and dockingLocations are not touched here.
    /// </summary>
    public override void OnLose()
    {
        base.OnLose();
        foreach (Boat expectedBoat in this.expectedBoats)
        {
            expectedBoat.onDestroyed -= this.Boat_onDestroyed;
        }
        this.dockedStorageBlockPierLayersDict.Clear();
        this.pierDockingLayerOccupierDict.Clear();
        this.pierDockingLayersHash.Clear();
    }

    /// <summary>
    /// Recalculate pier docking layers. Creates a hashset containing the water layers of all tiles adjacent to the building's structures which have no pier and whose top solid layer is below water.
    /// </summary>
    public void RecalculateDockingLayers()
    {
        // Starting from an empty set drops tiles that stopped qualifying since the last call.
        this.pierDockingLayersHash.Clear();

        for (int i = this.building.structuresData.structures.Count; i-- > 0;)
        {
            Structure structure = this.building.structuresData.structures[i];
            // Each structure is checked only through the neighbours of its main base tile.
            List<FloorTile> neighbours = Game.instance.floorData.GetNeighbouringFloorTiles(structure.occupierData.mainBaseLayer.parentTile);

            for (int j = neighbours.Count; j-- > 0;)
            {
                FloorTile neighbourTile = neighbours[j];
                FloorTileLayer waterLayer;

                // ensure we're looking at water tiles adjacent to the special layer
                if (neighbourTile.TryGetLayer(FloorTileLayer.Type.WATER, out waterLayer) &&
                    !neighbourTile.HasLayer(FloorTileLayer.Type.PIER))
                {
                    FloorTileLayer topLayer = neighbourTile.GetTopSolidLayer();
                    if (topLayer.IsBelowWater())
                    {
                        // Tiles with no occupier, or occupied by this pier itself, qualify. A tile
                        // held by any other occupier is excluded.
                        if (topLayer.occupier == null || topLayer.occupier == this.building)
                        {
                            this.pierDockingLayersHash.Add(waterLayer);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces the docking set with the given layers instead of searching neighbours. Duplicates
    /// collapse in the hash set.
    /// </summary>
    public void PrepopulateDockingLayers(List<FloorTileLayer> prePopLayers)
    {
        this.pierDockingLayersHash.Clear();

        for (int i = prePopLayers.Count; i-- > 0;)
        {
            pierDockingLayersHash.Add(prePopLayers[i]);
        }
    }

    public FloorTileLayer GetVisualDockingLayer()
    {
        return this.visualDockingLayer;
    }

    public FloorTileLayer GetVisualPierLoadingLayer()
    {
        return this.visualPierLoadingLayer;
    }

    /// <summary>
    /// Search this pier's list of docking layers to find an empty main docking layer and its docking rotation.
    /// Returns false if nothing was found.
    /// </summary>
    public bool FindDockingLayersForBoat(out FloorTileLayer resultMainDockingLayer, out FloorIntVector2 resultMainDockingRotation,
        out BuildingPierDataDockingLocation resultDockingLocation,
        List<FloorTileLayer> resultAllDockingLayers)
    {
        // Outputs are reset first, so a false return always leaves them null or ZERO.
        resultMainDockingLayer = null;
        resultMainDockingRotation = FloorIntVector2.ZERO;
        resultDockingLocation = null;

        // Without explicit slots, the first main docking layer that has no claim in
        // pierDockingLayerOccupierDict wins, in list order.
        if (this.dockingLocations == null || dockingLocations.Count == 0)
        {
            foreach (FloorTileLayer mainLayer in this.mainDockingLayers)
            {
                if (!this.pierDockingLayerOccupierDict.ContainsKey(mainLayer))
                {
                    resultMainDockingLayer = mainLayer;
                    break;
                }
            }
        }
        else
        {
            // With slots, the first slot with no assigned boat wins. Occupancy in
            // pierDockingLayerOccupierDict is not checked on this path.
            foreach (BuildingPierDataDockingLocation dockLoc in dockingLocations)
            {
                if (dockLoc.assignedBoat == null)
                {
                    resultMainDockingLayer = dockLoc.layer;
                    resultDockingLocation = dockLoc;
                    break;
                }
            }
        }

        if (resultMainDockingLayer == null) return false;

        // From here, layers are appended to the caller's list, and indexes 0 and 1 are read below,
        // so entries already in the list would shift them. In this mode, a building type other
        // than the two harbours adds nothing, the rotation stays ZERO, and the method still
        // returns true.
        if (this.dockingLocations == null || dockingLocations.Count == 0)
        {
            // A Harbour berth is three tiles across: the main layer plus its neighbours one
            // rotated WEST step and one rotated EAST step away. The rotation is the second minus
            // the first, which is the rotated WEST step.
            if (building.typeId == BuildingID.Harbour)
            {
                resultAllDockingLayers.Add(resultMainDockingLayer);
                resultAllDockingLayers.Add(
                    Game.instance.floorData.GetTopWaterLayer(resultMainDockingLayer.coord +
                                                             FloorIntVector2.Rotate(FloorIntVector2.WEST,
                                                                 this.building.occupierData.rotation)));
                resultAllDockingLayers.Add(
                    Game.instance.floorData.GetTopWaterLayer(resultMainDockingLayer.coord +
                                                             FloorIntVector2.Rotate(FloorIntVector2.EAST,
                                                                 this.building.occupierData.rotation)));
                resultMainDockingRotation = resultAllDockingLayers[1].coord - resultAllDockingLayers[0].coord;
            }
            else if (building.typeId == BuildingID.Harbour_Large)
            {
                // A Harbour_Large berth runs four tiles: the main layer, then one, two and three
                // rotated SOUTH steps from it. The rotation is the first minus the second, so it
                // points opposite the rotated SOUTH step, back toward the main layer.
                resultAllDockingLayers.Add(resultMainDockingLayer);
                resultAllDockingLayers.Add(
                    Game.instance.floorData.GetTopWaterLayer(resultMainDockingLayer.coord +
                                                             FloorIntVector2.Rotate(FloorIntVector2.SOUTH,
                                                                 this.building.occupierData.rotation)));
                resultAllDockingLayers.Add(
                    Game.instance.floorData.GetTopWaterLayer(resultMainDockingLayer.coord +
                                                             FloorIntVector2.Rotate(FloorIntVector2.SOUTH,
                                                                 this.building.occupierData.rotation) * 2));
                resultAllDockingLayers.Add(
                    Game.instance.floorData.GetTopWaterLayer(resultMainDockingLayer.coord +
                                                             FloorIntVector2.Rotate(FloorIntVector2.SOUTH,
                                                                 this.building.occupierData.rotation) * 3));
                resultMainDockingRotation = resultAllDockingLayers[0].coord - resultAllDockingLayers[1].coord;
            }
        }
        else
        {
            // Slot mode collects length layers, starting at the slot layer and stepping by
            // direction. For length 3 at (10,4) with direction (1,0), the layers are (10,4),
            // (11,4) and (12,4).
            if (building.typeId == BuildingID.Harbour)
            {
                for (int i = 0; i < resultDockingLocation.length; i++)
                {
                    FloorTileLayer floorTileLayer =
                        Game.instance.floorData.GetTopWaterLayer(
                            resultDockingLocation.layer.coord + resultDockingLocation.direction * i);
                    resultAllDockingLayers.Add(
                        Game.instance.floorData.GetTopWaterLayer(
                            resultDockingLocation.layer.coord + resultDockingLocation.direction * i));
                }

                // The main layer becomes the second tile along the slot, (11,4) in that example,
                // so length must be at least 2 for this index to exist. The rotation is the slot
                // direction.
                resultMainDockingLayer = resultAllDockingLayers[1];
                resultMainDockingRotation = resultDockingLocation.direction;
            }
            else if (building.typeId == BuildingID.Harbour_Large)
            {
                // Harbour_Large slots are built exactly like Harbour slots.
                for (int i = 0; i < resultDockingLocation.length; i++)
                {
                    FloorTileLayer floorTileLayer =
                        Game.instance.floorData.GetTopWaterLayer(
                            resultDockingLocation.layer.coord + resultDockingLocation.direction * i);
                    resultAllDockingLayers.Add(
                        Game.instance.floorData.GetTopWaterLayer(
                            resultDockingLocation.layer.coord + resultDockingLocation.direction * i));
                }

                resultMainDockingLayer = resultAllDockingLayers[1];
                resultMainDockingRotation = resultDockingLocation.direction;
            }
            else
            {
                // Every other building type uses the same slot walk.
                for (int i = 0; i < resultDockingLocation.length; i++)
                {
                    FloorTileLayer floorTileLayer =
                        Game.instance.floorData.GetTopWaterLayer(
                            resultDockingLocation.layer.coord + resultDockingLocation.direction * i);
                    resultAllDockingLayers.Add(
                        Game.instance.floorData.GetTopWaterLayer(
                            resultDockingLocation.layer.coord + resultDockingLocation.direction * i));
                }

                resultMainDockingLayer = resultAllDockingLayers[1];
                resultMainDockingRotation = resultDockingLocation.direction;
            }
        }

        // Sorts by coord uid, highest first. This runs after the main layer and rotation were
        // taken by index, so it changes only the order the caller sees.
        resultAllDockingLayers.Sort((layer1, layer2) => layer2.coord.uid.CompareTo(layer1.coord.uid));

        return true;
    }

    /// <summary>
    /// Borrows a pooled layer list for the search and hands it back to the pool afterwards. The
    /// caller learns only whether a berth was found.
    /// </summary>
    public bool ExpectBoat(Boat boat)
    {
        List<FloorTileLayer> result = ReusableData.GetLayerList();
        bool flag = this.ExpectBoat(boat, result);
        ReusableData.Release(result);
        return flag;
    }


    /// <summary>
    /// Expect a boat to dock at this pier.
    /// </summary>
    public bool ExpectBoat(Boat boat, List<FloorTileLayer> targetPierDockingLayers)
    {
        // On success every found layer is claimed for this boat, overwriting any earlier claimant
        // of the same layer.
        if (this.FindDockingLayersForBoat(out FloorTileLayer mainDockingLayer, out FloorIntVector2 rotation, out var dockLoc, targetPierDockingLayers))
        {
            for (int i = targetPierDockingLayers.Count; i-- > 0;)
            {
                this.pierDockingLayerOccupierDict[targetPierDockingLayers[i]] = boat;
            }

            if (dockLoc != null)
            {
                // In slot mode the slot is marked too, since that mark is what
                // FindDockingLayersForBoat checks for slots. Any slot this boat held before is freed.
                foreach (BuildingPierDataDockingLocation oldLoc in dockingLocations)
                {
                    if (oldLoc.assignedBoat == boat) oldLoc.assignedBoat = null;
                }
                dockLoc.assignedBoat = boat;
            }
            
            // The boat receives the main layer, the rotation and the full layer list it should
            // sail to.
            boat.SetTargetPierDockingLayers(mainDockingLayer, rotation, targetPierDockingLayers);

            // The Contains check keeps a repeated ExpectBoat call from listing the boat twice or
            // subscribing the handler twice.
            if (!this.expectedBoats.Contains(boat))
            {
                this.expectedBoats.Add(boat);
                boat.onDestroyed += this.Boat_onDestroyed;
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Fires when an expected boat is destroyed and releases everything it had claimed.
    /// </summary>
    private void Boat_onDestroyed(Entity entity)
    {
        this.UnexpectBoat(entity as Boat);
    }

    /// <summary>
    /// Unexpect a boat. Removes it from this data, and also its target expected pier docking layers.
    /// </summary>
    public void UnexpectBoat(Boat boat)
    {
        this.expectedBoats.Remove(boat);
        // Keys are gathered first and removed afterwards, because removing from a Dictionary while
        // enumerating it throws InvalidOperationException.
        List<FloorTileLayer> layersToRemove = ReusableData.GetLayerList();
        foreach (var pair in this.pierDockingLayerOccupierDict)
        {
            if (pair.Value == boat)
            {
                layersToRemove.Add(pair.Key);
            }
        }

        foreach (FloorTileLayer layer in layersToRemove)
        {
            this.pierDockingLayerOccupierDict.Remove(layer);
        }

        // The pooled list goes back to ReusableData only after the removals finish.
        ReusableData.Release(layersToRemove);

        foreach (BuildingPierDataDockingLocation dockLoc in dockingLocations)
        {
            if (dockLoc.assignedBoat == boat)
            {
                dockLoc.assignedBoat = null;
            }
        }

        // Undoes the subscription made in ExpectBoat or OnPostDeserialise.
        boat.onDestroyed -= this.Boat_onDestroyed;
    }

    /// <summary>
    /// Dock a boat at this pier, and assign all its storage blocks to given layers.
    /// </summary>
    public void DockBoat(Boat boat, bool isAssignStorage = true)
    {
        // Docking ends the expected state, but the claimed layers stay in
        // pierDockingLayerOccupierDict until UndockBoat.
        this.expectedBoats.Remove(boat);
        boat.onDestroyed -= this.Boat_onDestroyed;
        if (isAssignStorage)
        {
            var storageBlocks = boat.storageData.storageBlocks;
            for (int i = storageBlocks.Count; i-- > 0;)
            {
                StorageBlock storageBlock = boat.storageData.storageBlocks[i];
                FloorIntVector2 blockCoord = storageBlock.coord;
                // If no docking layer lines up with the block, this stays ZERO and the pier search
                // below is skipped.
                FloorIntVector2 targetPierCoord = FloorIntVector2.ZERO;
                bool dockLayerFound = false;

                // find the docking layer matching the block
                for (int j = boat.targetPierDockingLayers.Count; j-- > 0;)
                {
                    // rotate into the boat's local space
                    int rotations = 0;
                    // The number of rotation steps depends only on the boat's heading: EAST gives
                    // 3, SOUTH 2, WEST 1, and any other direction 0.
                    if (boat.boatLocomotorData.direction == FloorIntVector2.EAST)
                    {
                        rotations = 3;
                    }
                    else if (boat.boatLocomotorData.direction == FloorIntVector2.SOUTH)
                    {
                        rotations = 2;
                    }
                    else if (boat.boatLocomotorData.direction == FloorIntVector2.WEST)
                    {
                        rotations = 1;
                    }

                    // The offset from the boat's current layer to a docking layer, rotated into
                    // boat-local space, must equal the block's own coord. For example, a boat
                    // facing WEST has that offset rotated once before the comparison.
                    if (FloorIntVector2.Rotate(boat.targetPierDockingLayers[j].coord - boat.boatLocomotorData.currentLayer.coord, rotations) == blockCoord)
                    {
                        targetPierCoord = boat.targetPierDockingLayers[j].coord;
                        dockLayerFound = true;
                        break;
                    }
                }
                // Reusing an existing list clears pier tiles left over from an earlier docking of
                // the same block.
                if (dockedStorageBlockPierLayersDict.ContainsKey(storageBlock))
                {
                    dockedStorageBlockPierLayersDict[storageBlock].Clear();
                }
                else
                {
                    dockedStorageBlockPierLayersDict[storageBlock] = new List<FloorTileLayer>();
                }
                if (!dockLayerFound) continue;
                // get all pier connections to each storage space
                var possDirs = FloorIntVector2.GetDirections();
                // Every direction from GetDirections is tried around the berth tile. Each
                // neighbour with a PIER layer becomes a loading point for this block.
                for (int k = possDirs.Count; k-- > 0;)
                {
                    FloorTileLayer tryPier = Game.instance.floorData.GetFloorTileLayerByType(targetPierCoord + possDirs[k], FloorTileLayer.Type.PIER);
                    if (tryPier != null)
                    {
                        dockedStorageBlockPierLayersDict[storageBlock].Add(tryPier);
                    }
                }
                    
            }
        }

        // The boat is added even if it is already present, and UndockBoat removes every copy.
        this.dockedBoats.Add(boat);
    }

    /// <summary>
    /// Undock a boat from this pier.
    /// </summary>
    public void UndockBoat(Boat boat)
    {
        // Storage entries are dropped block by block. A boat without storageData skips this step.
        if (boat.storageData != null)
        {
            for (int i = boat.storageData.storageBlocks.Count; i-- > 0;)
            {
                this.dockedStorageBlockPierLayersDict.Remove(boat.storageData.storageBlocks[i]);
            }
        }

        // Uses the same collect-then-remove pattern as UnexpectBoat, releasing every layer this
        // boat held.
        List<FloorTileLayer> layersToRemove = ReusableData.GetLayerList();
        foreach (var pair in this.pierDockingLayerOccupierDict)
        {
            if (pair.Value == boat)
            {
                layersToRemove.Add(pair.Key);
            }
        }

        for (int i = layersToRemove.Count; i-- > 0;)
        {
            this.pierDockingLayerOccupierDict.Remove(layersToRemove[i]);
        }

        ReusableData.Release(layersToRemove);

        foreach (BuildingPierDataDockingLocation loc in dockingLocations)
        {
            if (loc.assignedBoat == boat)
            {
                loc.assignedBoat = null;
            }
        }

        // Walking backwards lets RemoveAt drop every matching entry without skipping the element
        // after a removal.
        for (int i = this.dockedBoats.Count; i-- > 0;)
        {
            if (this.dockedBoats[i] == boat)
            {
                this.dockedBoats.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The block must be in dockedStorageBlockPierLayersDict, meaning it was docked through
    /// DockBoat with storage assignment, or the indexer throws KeyNotFoundException. The stored
    /// list itself is returned, not a copy.
    /// </summary>
    public List<FloorTileLayer> GetAdjacentPierLayers(StorageBlock storageBlock)
    {
        return this.dockedStorageBlockPierLayersDict[storageBlock];
    }

    /// <summary>
    /// Fields are written in a fixed order that Deserialise reads back exactly, with the base
    /// component data last. Live objects are written as uids or layer refs.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeEntities(this.dockedBoats, buffer, offset);
        offset = DataEncoder.EncodeEntities(this.expectedBoats, buffer, offset);
        offset = DataEncoder.Encode(this.pierDockingLayersHash, buffer, offset);
        offset = DataEncoder.EncodeEntityDict(this.pierDockingLayerOccupierDict, buffer, offset);
        offset = DataEncoder.Encode(this.dockedStorageBlockPierLayersDict, buffer, offset);
        // A missing visual layer is written as a null object, so its slot still exists in the
        // stream.
        offset = DataEncoder.EncodeObj(this.visualDockingLayer != null ? this.visualDockingLayer.GetRef() : null, buffer, offset);
        offset = DataEncoder.EncodeObj(this.visualPierLoadingLayer != null ? this.visualPierLoadingLayer.GetRef() : null, buffer, offset);
        offset = DataEncoder.Encode(this.mainDockingLayers, buffer, offset);
        offset = DataEncoder.EncodeList(this.mainDockingRotations, buffer, offset);
        offset = DataEncoder.EncodeList(this.dockingLocations, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // Reads go into the pp fields only, and nothing is resolved until OnPostDeserialise.
        offset = DataEncoder.DecodeEntities(out this.ppDockedBoatUIds, buffer, offset);
        offset = DataEncoder.DecodeEntities(out this.ppExpectedBoatUIds, buffer, offset);
        offset = DataEncoder.Decode(out this.ppPierDockingLayerRefsHash, buffer, offset);
        offset = DataEncoder.DecodeEntityDict(out this.ppPierDockingLayerOccupierUIdsDict, buffer, offset);
        offset = DataEncoder.Decode(out this.ppDockedStorageBlockPierLayersRefsDict, buffer, offset);
        // The stream layout depends on the bundle version. Versions 267 to 537 carry one main
        // docking layer and rotation. From 538 on, the stream carries the visual docking ref and
        // the layer and rotation lists; 631 adds the loading-layer ref, and 1030 adds the docking
        // locations.
        if (Game.instance.currentBundleVersion >= 267 && Game.instance.currentBundleVersion < 538)
        {
            offset = DataEncoder.DecodeFloorTileLayer(out this.zzz_ppMainDockingLayerRef, buffer, offset);
            offset = DataEncoder.Decode(out this.zzz_mainDockingRotation, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 538)
        {
            offset = DataEncoder.DecodeObj(out this.ppVisualDockingLayerRef, buffer, offset);
            if (Game.instance.currentBundleVersion >= 631)
            {
                offset = DataEncoder.DecodeObj(out this.ppVisualPierLoadingLayerRef, buffer, offset);
            }
            offset = DataEncoder.Decode(out this.ppMainDockingLayerRefs, buffer, offset);
            offset = DataEncoder.DecodeList(out this.mainDockingRotations, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 1030)
        {
            // Before 1030, dockingLocations keeps its initial empty list, so
            // FindDockingLayersForBoat falls back to mainDockingLayers.
            offset = DataEncoder.DecodeList(out this.dockingLocations, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
