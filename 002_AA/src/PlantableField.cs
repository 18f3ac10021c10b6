/*
 * Runs a crop field through its cycle of seeding, growth and per-tile harvest, driven by worker
 * sub-states and timestamp actions. The three timestamps encode the phase: -1 means the field
 * needs seeding, 0 means it is seeded but not yet growing, and a positive tick means growth has
 * started. StartGrowth and CompleteGrowth are fired through ProcessAction. Harvesting queues the
 * tiles a worker will cover and removes one per harvestTileTime until the queue is empty;
 * CompleteHarvest then resets the timestamps so the field needs seeding again. The assigned unit
 * and queued tiles are saved as references and resolved after loading.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics;
using System;

public class PlantableField : Structure
{
    int minX;
    int maxX;
    int minY;
    int maxY;
    /// <summary>
    /// Width and height span the field's unrotated base offsets and are recomputed by
    /// CalculateSize, never saved.
    /// </summary>
    public int width { get; private set; }
    public int height { get; private set; }

    public Unit assignedUnit { get; private set; }
    /// <summary>
    /// The three timestamps share one encoding: -1 means unseeded, 0 means seeded but not growing,
    /// and a positive value is a game tick.
    /// </summary>
    public int startGrowthTimestamp = -1;
    public int completeGrowthTimestamp = -1;
    public int expirationTimestamp = -1;
    /// <summary>
    /// Unit uid read by Deserialise and resolved to assignedUnit in OnPostDeserialise; -1 means no
    /// unit.
    /// </summary>
    int ppAssignedUnitUId = -1;

    List<FloorTileLayer> queuedHarvestLayers = new List<FloorTileLayer>();
    /// <summary>
    /// Layer references decoded from a save; OnPostDeserialise turns them into queuedHarvestLayers.
    /// </summary>
    List<FloorTileLayerRef> ppQueuedHarvestLayerRefs = new List<FloorTileLayerRef>();

    public int plantTypeIndex;

    /// <summary>
    /// Only saved and loaded; no shown code reads it.
    /// </summary>
    bool zzz_hasExpired;

    public override void OnCreation(Player owner, Building parentBuilding, FloorTileLayer layer, FloorIntVector2 rotation)
    {
        UnityEngine.Debug.Log("PlantableField.OnCreation()");

        base.OnCreation(owner, parentBuilding, layer, rotation);

        List<FloorTileLayer> layers = new List<FloorTileLayer>();
        layers.Add(this.occupierData.mainBaseLayer);
        layers.AddRange(this.occupierData.additionalBaseLayers);

        int fieldCount = layers.Count;

        CreateTimestampData();

        CalculateSize();

        // Passing true limits neighbour links to tiles of this same field, so adjacent fields of
        // the same type do not join up.
        RefreshNeighbours(true);
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();

        // A field that was growing when saved gets its growth animation marked dirty again.
        if (startGrowthTimestamp > 0 && completeGrowthTimestamp > 0)
            SetDirty(EntityDirtyType.ANIMATION);

        for (int i = 0; i < ppQueuedHarvestLayerRefs.Count; i++)
        {
            queuedHarvestLayers.Add(ppQueuedHarvestLayerRefs[i].GetLayer());
        }

        if (ppAssignedUnitUId > -1)
            assignedUnit = Game.instance.GetEntityByUId<Unit>(ppAssignedUnitUId);

        // Size is rebuilt here because the bounds are not part of the save data.
        CalculateSize();
        RefreshNeighbours(true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // A worker still assigned to this field has its production cancelled, and the parent
        // building is told the processing stopped.
        if (assignedUnit != null)
        {
            assignedUnit.CancelProduction();
            if (parentBuilding != null)
                parentBuilding.productionData.OnCancelBuildingProcessing();
        }
    }

    /// <summary>
    /// Computes the bounding box of the base offsets; the bounds start at 0, so the origin is
    /// always inside. For example, offsets (0,0), (1,0) and (2,1) give x from 0 to 2 and y from 0
    /// to 1, so width is 3 and height is 2.
    /// </summary>
    void CalculateSize()
    {
        minX = 0;
        maxX = 0;
        minY = 0;
        maxY = 0;
        foreach (BuildingBaseOffset baseOffset in GetInfo<PlantableFieldInfo>().baseOffsets)
        {
            if (baseOffset.coord.x < minX)
                minX = baseOffset.coord.x;

            if (baseOffset.coord.x > maxX)
                maxX = baseOffset.coord.x;

            if (baseOffset.coord.y < minY)
                minY = baseOffset.coord.y;

            if (baseOffset.coord.y > maxY)
                maxY = baseOffset.coord.y;
        }

        width = (maxX - minX) + 1;
        height = (maxY - minY) + 1;
    }

    /// <summary>
    /// Replaces the base behaviour: the worker is cancelled first, then OnLose runs while
    /// parentBuilding is still set, because OnDestructionStart clears the parent link.
    /// </summary>
    public override void StartDestruction(Player destroyer = null)
    {
        if (assignedUnit != null)
        {
            assignedUnit.CancelProduction();
            if (parentBuilding != null)
                parentBuilding.productionData.OnCancelBuildingProcessing();
        }

        OnLose();
        OnDestructionStart();
    }

    /// <summary>
    /// A lost field is kept rather than destroyed.
    /// </summary>
    public override bool ShouldDestroyOnLose()
    {
        return false;
    }

    public Unit.SubState GetUnitProcessSubState()
    {
        // The field needs seeding exactly when startGrowthTimestamp is negative; otherwise the
        // worker is sent to harvest.
        if (DoesNeedSeeding() == true)
            return Unit.SubState.WORKER_PROCESSING_FARM_SEEDING;

        return Unit.SubState.WORKER_PROCESSING_FARM_HARVESTING;
    }

    public void OnStartWorkerProcessing(Unit unit, List<FloorTileLayer> layers)
    {
        // Only the seeding and harvesting sub-states start work here; any other sub-state does
        // nothing.
        switch (unit.subState)
        {
            case Unit.SubState.WORKER_PROCESSING_FARM_SEEDING:
                StartSeeding();
                break;
            case Unit.SubState.WORKER_PROCESSING_FARM_HARVESTING:
                StartHarvesting(layers);
                break;
        }
    }

    public override bool ProcessAction(int action)
    {
        // The base handles destruction completion and returns true for it; field actions are
        // handled only when the base did not consume the action.
        if (base.ProcessAction(action) == false)
        {
            switch ((TimestampAction)action)
            {
                case TimestampAction.STRUCTURE_START_GROWTH:
                    StartGrowth();
                    break;
                case TimestampAction.STRUCTURE_COMPLETE_GROWTH:
                    CompleteGrowth();
                    break;
                case TimestampAction.PLANTABLE_FIELD_HARVEST_TILE:
                    HarvestTile();
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends the tiles in a back-and-forth row order that starts from whichever corner startLayer
    /// matches, reversing direction on each row and skipping missing offsets. If startLayer matches
    /// no corner, nothing is added. For a 3 by 2 field starting at (0,0), the order is
    /// (0,0),(1,0),(2,0) and then (2,1),(1,1),(0,1).
    /// </summary>
    public void GetFarmingFieldTiles(FloorTileLayer startLayer, ref List<FloorTileLayer> resultTiles)
    {
        FloorTileLayer layer;

        //left-to-right
        if (startLayer == occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(0, 0)))
        {
            int dir = 1;
            for (int z = minY; z <= maxY; z++)
            {
                if (dir == 1)
                {
                    for (int x = minX; x <= maxX; x++)
                    {
                        layer = occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(x, z));
                        if (layer != null)
                            resultTiles.Add(layer);
                    }
                }
                else
                {
                    for (int x = maxX; x >= minX; x--)
                    {
                        layer = occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(x, z));
                        if (layer != null)
                            resultTiles.Add(layer);
                    }
                }
                dir = dir == 1 ? -1 : 1;
            }
        }
        else if (startLayer == occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(minX, maxY)))
        {
            int dir = 1;
            for (int z = maxY; z >= minY; z--)
            {
                if (dir == 1)
                {
                    for (int x = minX; x <= maxX; x++)
                    {
                        layer = occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(x, z));
                        if (layer != null)
                            resultTiles.Add(layer);
                    }
                }
                else
                {
                    for (int x = maxX; x >= minX; x--)
                    {
                        layer = occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(x, z));
                        if (layer != null)
                            resultTiles.Add(layer);
                    }
                }
                dir = dir == 1 ? -1 : 1;
            }
        }
        else if (startLayer == occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(maxX, minY)))
        {
            // Starting from the x = maxX corner, the first row runs from high x down to low x.
            int dir = -1;
            for (int z = minY; z <= maxY; z++)
            {
                if (dir == 1)
                {
                    for (int x = minX; x <= maxX; x++)
                    {
                        layer = occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(x, z));
                        if (layer != null)
                            resultTiles.Add(layer);
                    }
                }
                else
                {
                    for (int x = maxX; x >= minX; x--)
                    {
                        layer = occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(x, z));
                        if (layer != null)
                            resultTiles.Add(layer);
                    }
                }
                dir = dir == 1 ? -1 : 1;
            }
        }
        else if (startLayer == occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(maxX, maxY)))
        {
            int dir = -1;
            for (int z = maxY; z >= minY; z--)
            {
                if (dir == 1)
                {
                    for (int x = minX; x <= maxX; x++)
                    {
                        layer = occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(x, z));
                        if (layer != null)
                            resultTiles.Add(layer);
                    }
                }
                else
                {
                    for (int x = maxX; x >= minX; x--)
                    {
                        layer = occupierData.GetAdditionalLayerByOffset(new FloorIntVector2(x, z));
                        if (layer != null)
                            resultTiles.Add(layer);
                    }
                }
                dir = dir == 1 ? -1 : 1;
            }
        }
    }

    public void StartGrowth()
    {
        startGrowthTimestamp = Game.instance.gameTick;
        // The completion tick is whatever MarkNextTimestamp returns for growthTime after now;
        // GetGrowth interpolates between the two ticks.
        completeGrowthTimestamp = timestampData.MarkNextTimestamp(TimestampAction.STRUCTURE_COMPLETE_GROWTH, GetInfo<PlantableFieldInfo>().growthTime / 1f);
        SetDirty(EntityDirtyType.ANIMATION);
    }

    void CompleteGrowth()
    {
        // A grown crop can be harvested, so the parent building looks for an idle worker to send.
        this.parentBuilding.CheckForIdleWorkerUnits();
        ClearDirty();
    }

    public bool DoesNeedSeeding()
    {
        return startGrowthTimestamp < 0;
    }

    void StartSeeding()
    {
        // Zero marks the field as seeded but not growing, which makes DoesNeedSeeding false while
        // GetGrowth and GetStatus still report nothing.
        startGrowthTimestamp = 0;
        completeGrowthTimestamp = 0;
        expirationTimestamp = 0;

        AddEvent(EntityEvent.Type.StateChange);
    }

    public void CompleteSeeding()
    {
        // After seedTime a PLANTABLE_FIELD_PING timestamp fires; the worker is released straight
        // away.
        timestampData.MarkNextTimestamp(TimestampAction.PLANTABLE_FIELD_PING, GetInfo<PlantableFieldInfo>().seedTime);
        UnassignUnit();
    }

    void StartHarvesting(List<FloorTileLayer> layers)
    {
        // Starting a harvest cancels any pending expiration and replaces the queue with the
        // worker's tiles, in the order given.
        timestampData.RemoveNextTimestamp(TimestampAction.PLANTABLE_FIELD_EXPIRATION);
        queuedHarvestLayers.Clear();

        foreach (FloorTileLayer layer in layers)
        {
            queuedHarvestLayers.Add(layer);
        }

        timestampData.MarkNextTimestamp(TimestampAction.PLANTABLE_FIELD_HARVEST_TILE, GetInfo<PlantableFieldInfo>().harvestTileTime);
    }

    void HarvestTile()
    {
        if (queuedHarvestLayers.Count == 0)
            return;

        // Each tick removes the front tile. Only when more tiles remain is a tile event raised and
        // the next tick scheduled, so removing the last tile ends the chain.
        FloorTileLayer layer = queuedHarvestLayers[0];
        queuedHarvestLayers.RemoveAt(0);

        if (queuedHarvestLayers.Count > 0)
        {
            AddVegetableFieldHarvestTileEvent(layer.coord);

            timestampData.MarkNextTimestamp(TimestampAction.PLANTABLE_FIELD_HARVEST_TILE, GetInfo<PlantableFieldInfo>().harvestTileTime);
        }
    }

    //always seed all tiles at once
    //there is a queue of harvested tiles that is ticked down with interval from config

    public bool CompleteHarvest()
    {
        // A field being destroyed or already rubble refuses completion and keeps its state.
        if (state == State.UNDER_DESTRUCTION_1 || state == State.DESTRUCTION_COMPLETE)
            return false;

        // Resetting to -1 makes DoesNeedSeeding true again, so the next worker seeds the field.
        startGrowthTimestamp = -1;
        completeGrowthTimestamp = -1;
        expirationTimestamp = -1;

        AddEvent(EntityEvent.Type.StateChange);
        UnassignUnit();
        return true;
    }

    public float GetGrowth()
    {
        // The growth fraction is elapsed ticks over total ticks, capped at 1; for example, start
        // 100, complete 300 and tick 200 give 0.5. Timestamps of 0 or -1 give 0.
        if (startGrowthTimestamp > 0)
        {
            if (Game.instance.gameTick < completeGrowthTimestamp)
                return (Game.instance.gameTick - startGrowthTimestamp) / (float)(completeGrowthTimestamp - startGrowthTimestamp);
            else
                return 1f;
        }
        return 0f;
    }

    public bool IsFullyGrown()
    {
        return completeGrowthTimestamp > 0 && Game.instance.gameTick >= completeGrowthTimestamp; 
    }

    public override string GetStatus()
    {
        // The status text is shown only once growth has been scheduled, with the growth percentage
        // truncated to an integer.
        if (completeGrowthTimestamp > 0)
            return ReusableData.FormatString(I2.Loc.LocalizationManager.GetTranslation("FloraGrowthProgress"), (int)(GetGrowth() * 100));
        else
            return "";
    }

    public void AssignUnit(Unit unit)
    {
        assignedUnit = unit;
    }

    public void UnassignUnit()
    {
        assignedUnit = null;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(startGrowthTimestamp, buffer, offset);
        offset = DataEncoder.Encode(completeGrowthTimestamp, buffer, offset);
        offset = DataEncoder.Encode(expirationTimestamp, buffer, offset);
        offset = DataEncoder.Encode(zzz_hasExpired, buffer, offset);
        offset = DataEncoder.Encode(assignedUnit != null ? assignedUnit.uid : -1, buffer, offset);
        // The queued layers are written as a list but read back as FloorTileLayerRef values, which
        // are resolved after loading.
        offset = DataEncoder.Encode(queuedHarvestLayers, buffer, offset);
        offset = DataEncoder.Encode(plantTypeIndex, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out startGrowthTimestamp, buffer, offset);
        offset = DataEncoder.Decode(out completeGrowthTimestamp, buffer, offset);
        offset = DataEncoder.Decode(out expirationTimestamp, buffer, offset);
        offset = DataEncoder.Decode(out zzz_hasExpired, buffer, offset);
        offset = DataEncoder.Decode(out ppAssignedUnitUId, buffer, offset);

        // Older bundle versions lack these fields, so the gates keep their defaults; the
        // Vegetable_Field range reads one extra value and discards it, so later fields stay
        // aligned.
        if (Game.instance.currentBundleVersion >= 491)
            offset = DataEncoder.Decode(out ppQueuedHarvestLayerRefs, buffer, offset);

        if (this.typeId == StructureID.Vegetable_Field && Game.instance.currentBundleVersion >= 700 && Game.instance.currentBundleVersion < 1035)
        {
            int dummyUnusedFloat;
            offset = DataEncoder.Decode(out dummyUnusedFloat, buffer, offset);
        }

        if (Game.instance.currentBundleVersion >= 1035)
            offset = DataEncoder.Decode(out plantTypeIndex, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
