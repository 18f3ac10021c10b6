using System.Collections.Generic;

/// <summary>
/// A harbour's expedition part: a transport boat of a supported type is assigned as its colony
/// ship, and the provisions for an expedition (the info's colony ship or beach-landing lists) are
/// demanded into the harbour's expedition storage. Either can be cancelled; cancelling the ship
/// also cancels the provisions. The ship is saved as a uid. The harbour's utility units load and
/// unload its docked transport boats.
/// </summary>
public class BuildingPortData : EntityDataComponent, IBuildingEntityDataComponent
{
    public TransportBoat expeditionShip;
    public bool isPreparingProvisions;
    public PortExpeditionId preparingExpeditionId;
    int ppExpeditionShipUId = -1;

    Building building { get { return entity as Building; } }

    public BuildingPortData()
    {
        typeId = TypeID.Building_Port;
    }

    public BuildingPortDataInfo GetInfo()
    {
        return building.GetCompInfo<BuildingPortDataInfo>(typeId);
    }

    public bool AssignExpeditionShip(TransportBoat boat)
    {
        BuildingPortDataInfo info = GetInfo();
        if (boat.isDestroyed || boat.ownerData.owner != building.ownerData.owner || expeditionShip == boat)
            return false;
        if (info != null && info.supportedBoatTypeHash.Count > 0 && !info.supportedBoatTypeHash.Contains(boat.typeId))
            return false;
        expeditionShip = boat;
        building.AddEvent(EntityEvent.Type.StateChange);
        return true;
    }

    public bool CancelColonyShip()
    {
        if (expeditionShip == null)
            return false;
        CancelColonyShipProvisions();
        expeditionShip = null;
        building.AddEvent(EntityEvent.Type.StateChange);
        return true;
    }

    /// <summary>
    /// Demands the expedition's provisions; false while provisions are already being gathered.
    /// </summary>
    public bool PrepareColonyShipExpeditionResources(PortExpeditionId expeditionId)
    {
        BuildingPortDataInfo info = GetInfo();
        if (isPreparingProvisions || info == null || building.harbourExpeditionStorageData == null)
            return false;
        List<ItemStack> provisions = expeditionId == PortExpeditionId.FloatingWatchtower ? info.beachLandingShipProvisionItems : info.colonyShipProvisionItems;
        foreach (ItemStack stack in provisions)
            building.ownerData.owner.DemandItem(building, stack.itemTypeId, stack.quantity, ItemDemandBase.SourceType.Expedition, -1);
        isPreparingProvisions = true;
        preparingExpeditionId = expeditionId;
        building.AddEvent(EntityEvent.Type.StateChange);
        return true;
    }

    /// <summary>
    /// Withdraws the provision demands; provisions already stored stay.
    /// </summary>
    public bool CancelColonyShipProvisions()
    {
        if (!isPreparingProvisions)
            return false;
        foreach (Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource in new List<Dictionary<ItemDemandBase.SourceType, ItemDemand>>(building.itemTypeDemandDict.Values))
        {
            if (bySource.TryGetValue(ItemDemandBase.SourceType.Expedition, out ItemDemand demand))
                demand.Complete();
        }
        isPreparingProvisions = false;
        building.AddEvent(EntityEvent.Type.StateChange);
        return true;
    }

    /// <summary>
    /// Takes the first job a docked boat offers: loading reserves room in the boat's block;
    /// an unloaded item is delivered here, waits in the outgoing storage when it goes on by sea or
    /// track, else in the incoming or temporary storage.
    /// </summary>
    public bool OnIdleUtilityUnit(Unit unit)
    {
        if (building.pierData == null)
            return false;
        foreach (Boat boat in building.pierData.dockedBoats)
        {
            PortWorkerAction action = boat.OnIdlePortUnit(building, unit);
            if (action == null)
                continue;
            Item item = action.item;
            if (action.type == PortWorkerAction.Type.LOAD)
                action.storageBlock.entityStorage.AllocateItem(item);
            else if (item.destinationStorageLocation != null && item.destinationStorageLocation.storageBlock.entityStorage.entity == building)
                item.FinaliseDestinationDelivery();
            else
            {
                BuildingStorageData through = building.GetOnwardTransportStorage(item) ?? building.transportIncomingStorageData ?? building.temporaryStorageData;
                if (through == null || !through.HasRoom())
                    continue;
                through.AllocateItem(item);
            }
            unit.FetchItem(item);
            return true;
        }
        return false;
    }

    public bool OnIdleWorkerUnit(Unit unit)
    {
        return false;
    }

    public void OnConstructionComplete()
    {
    }

    public void OnDestructionStart()
    {
    }

    public void OnDestructionComplete()
    {
    }

    public void OnCaptured()
    {
    }

    public void OnCancelConstruction()
    {
    }

    public void OnWorkerUnitReachWork(Unit unit)
    {
    }

    public void OnCompleteWorkerProcessing(Unit unit)
    {
    }

    public void CustomUpdate()
    {
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        expeditionShip = ppExpeditionShipUId > -1 ? Game.instance.GetEntityByUId<TransportBoat>(ppExpeditionShipUId) : null;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(expeditionShip != null ? expeditionShip.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(isPreparingProvisions, buffer, offset);
        offset = DataEncoder.Encode((int)preparingExpeditionId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int expeditionInt;
        offset = DataEncoder.Decode(out ppExpeditionShipUId, buffer, offset);
        offset = DataEncoder.Decode(out isPreparingProvisions, buffer, offset);
        offset = DataEncoder.Decode(out expeditionInt, buffer, offset);
        preparingExpeditionId = (PortExpeditionId)expeditionInt;
        return base.Deserialise(buffer, offset);
    }
}
