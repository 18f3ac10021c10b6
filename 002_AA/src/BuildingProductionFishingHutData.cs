/*
 * Runs a fishing hut's worker cycle. The worker walks to a fixed spot inside the building, goes
 * into processing, comes back out, and each return creates one fish. The spot comes from the
 * age-based info: its tile offset is mirrored when the building is flipped, and its sub-position
 * is rotated with the building. The hut keeps no state of its own to save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingProductionFishingHutData : BuildingProductionData
{
    public BuildingProductionFishingHutData()
    {
        typeId = TypeID.Building_Production_Fishing_Hut;
    }

    public override BuildingProductionDataInfo GetInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionFishingHutDataInfo>(building.age, TypeID.Building_Production_Fishing_Hut);
    }

    public override BuildingProductionDataInfo GetUpgradeInfo()
    {
        return building.GetInfo().GetAgeCompInfo<BuildingProductionFishingHutDataInfo>(building.age.ToNextAge(), TypeID.Building_Production_Fishing_Hut);
    }

    protected override void SendUnitToWork(Unit unit)
    {
        BuildingProductionFishingHutDataInfo buildingProductionFishingHutDataInfo = GetInfo() as BuildingProductionFishingHutDataInfo;
        // The tile offset picks the working layer, and the sub coordinates place the worker within
        // that tile.
        FloorIntVector2SubLocation fisherMeleeSubLocationWithOffset = buildingProductionFishingHutDataInfo.fisherWorkingTileOffset;
        FloorIntVector2 offset = fisherMeleeSubLocationWithOffset.coord;
        if (building.isFlipped)
        {
            offset.Flip();
        }

        // The working tile is one of the building's extra occupied layers, found by its offset
        // from the building.
        FloorTileLayer workingLayer = building.occupierData.GetAdditionalLayerByOffset(offset);

        List<FloorTileLayer> temp = ReusableData.GetLayerList();
        // The route stays inside the building and runs from the worker's current layer to the
        // working layer.
        FloorTileLayerPathfinder.CalculateFloorTileLayerInternalRoute(temp, unit.locomotorData.currentLayer, workingLayer);

        if (temp.Count > 0)
        {
            // This state must be set before the worker moves, because OnWorkerUnitReachWork starts
            // processing only for units in WORKER_TO_PROCESSING.
            unit.SetState(Unit.State.WORKER_TO_PROCESSING);

            FloorVector2 subPos = new FloorVector2(fisherMeleeSubLocationWithOffset.subX, fisherMeleeSubLocationWithOffset.subY);
            subPos.RotateAroundCentre(building.occupierData.rotation);

            FloorTileLayerSubLocation layerSubLocationEndTemp = ReusableData.GetLayerSubLocation();
            // The route's last layer is the working layer, so the sub-position is applied there.
            layerSubLocationEndTemp.layer = temp[temp.Count - 1];
            layerSubLocationEndTemp.subX = subPos.x;
            layerSubLocationEndTemp.subY = subPos.y;

            unit.locomotorData.SetFloorTileLayerSequence(temp, layerSubLocationEndTemp, false);

            // Production start is recorded only when a route exists; the head-to-work event below
            // is added in either case.
            RecordProductionStart();
        }
        else
        {
            Debug.LogError("Shouldn't happen: no route for fishing hut bot:" + building);
        }

        // The borrowed route list is returned on both the success and the failure path.
        ReusableData.Release(temp);

        unit.AddEvent(EntityEvent.Type.UnitHeadToWork);
    }

    public override bool OnWorkerUnitReachWork(Unit unit)
    {
        BuildingProductionFishingHutDataInfo productionFishingHutDataInfo = GetInfo() as BuildingProductionFishingHutDataInfo;
        // Only a worker heading in to process starts the into-processing phase; any other arrival
        // is left to the base class.
        if (unit.state == Unit.State.WORKER_TO_PROCESSING)
        {
            unit.StartWorkerIntoProcessing(productionFishingHutDataInfo.intoProcessTime);
            return true;
        }

        return base.OnWorkerUnitReachWork(unit);
    }

    public override void OnCompleteWorkerProcessing(Unit unit)
    {
        BuildingProductionFishingHutDataInfo productionFishingHutDataInfo = GetInfo() as BuildingProductionFishingHutDataInfo;
        // The fish is not created here but in OnWorkerReturnFromProcessing, after this
        // out-of-processing phase ends.
        unit.StartWorkerOutOfProcessing(productionFishingHutDataInfo.outOfProcessTime);
    }

    public override void OnWorkerReturnFromProcessing(Unit unit)
    {
        // One fish per trip, created for the owner and linked to this building and worker.
        Item fish = Game.instance.CreateItem(ItemID.FISH, building.ownerData.owner, building, unit);
        building.productionStorageData.AllocateItem(fish,true);
        building.productionStorageData.AddItem(fish,true);
        // Unlike the pier unload, the fish is reserved for outgoing storage without a HasRoom
        // check.
        building.outgoingStorageData.AllocateItem(fish,true);
        // The creation event is raised only for the local player's buildings.
        if (building.ownerData.owner.IsMe())
        {
            fish.AddEvent(EntityEvent.Type.ItemCreation);
        }

        building.productionData.RecordItemProductionComplete(fish.typeId);
        building.buildingLifetimeStatsData.RegisterItem(fish);
        base.OnWorkerReturnFromProcessing(unit);
    }

    /// <summary>
    /// There are no fields of its own, so saving and loading pass straight to the base class.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}
