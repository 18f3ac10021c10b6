/*
 * Runs a production building whose worker walks to a target building and grants it a blessing for
 * as long as the visit lasts. The target comes from the building's BuildingPriorityEntitiesData
 * cursor. When the blessing is removed, on completion, loss, cancel or destruction of the target,
 * that cursor advances so that the next trip serves the next entity. TryWorkerUnitHeadToProduction
 * picks the target, consumes an input item and fills workRoute. SendUnitToWork, or the branch for
 * a unit that is carrying an item, hands that route to the unit and clears it.
 * OnWorkerUnitReachWork adds the blessing on the target's BuildingBlessingReceiverData.
 */
using System.Collections.Generic;

public class BuildingProductionBlessingBestowerData : BuildingProductionData {
  public Building activeTargetBuilding { get; private set; }
  /// <summary>
  /// Target uid read by Deserialise and resolved in OnPostDeserialise.
  /// </summary>
  private int ppActiveTargetBuildingUId;
  /// <summary>
  /// Route from this building's base layer to the target, kept between computing it and handing it
  /// to the worker.
  /// </summary>
  private List<FloorTileLayer> workRoute = new List<FloorTileLayer>();
  /// <summary>
  /// Fallback targets, sorted so that the visit with the lowest tick is used first.
  /// </summary>
  private List<EntityBlessingVisit> tempLastEntityBlessingVisits = new List<EntityBlessingVisit>();

  public BuildingProductionBlessingBestowerData() {
    typeId = TypeID.Building_Production_Blessing_Bestower;
  }

  public BuildingProductionBlessingBestowerDataInfo GetMyInfo() {
    return GetInfo() as BuildingProductionBlessingBestowerDataInfo;
  }

  public override BuildingProductionDataInfo GetInfo() {
    // Reads the info for the building's current age; GetUpgradeInfo reads the next age instead.
    return building.GetInfo().
      GetAgeCompInfo<BuildingProductionBlessingBestowerDataInfo>(building.age, TypeID.Building_Production_Blessing_Bestower);
  }

  public override BuildingProductionDataInfo GetUpgradeInfo() {
    return building.GetInfo().
      GetAgeCompInfo<BuildingProductionBlessingBestowerDataInfo>(building.age.ToNextAge(), TypeID.Building_Production_Blessing_Bestower);
  }

  public override void OnCreation(Entity entity) {
    base.OnCreation(entity);
  }

  public override void OnPostDeserialise(Entity entity) {
    base.OnPostDeserialise(entity);
    activeTargetBuilding = Game.instance.GetEntityByUId<Building>(ppActiveTargetBuildingUId);
    if (activeTargetBuilding != null) {
      // Subscribing again here lets a target destroyed after loading clear the blessing and send
      // the worker back to idle.
      activeTargetBuilding.onDestroyed += ActiveTargetBuildingOnonDestroyed;
    }
  }

  public override void OnLose() {
    // Blessings are removed while activeTargetBuilding is still set, because RemoveBlessing does
    // nothing without it. The handler is unhooked after that.
    foreach (Unit unit in building.workerUnits) {
      RemoveBlessing(unit);
    }
    if (activeTargetBuilding != null) {
      activeTargetBuilding.onDestroyed -= ActiveTargetBuildingOnonDestroyed;
    }
    base.OnLose();
  }

  protected override bool TryWorkerUnitHeadToProduction(Unit unit) {
    var priorityEntitiesData = building.GetDataComponent<BuildingPriorityEntitiesData>(TypeID.Building_Priority_Entities);
    // With no priority component, an empty list or no valid cursor, the worker has no trip to
    // make.
    if (priorityEntitiesData == null || priorityEntitiesData.priorityEntities.Count == 0) {
      return false;
    }
    if (!priorityEntitiesData.TryGetCurrentPriorityEntity(out Entity targetEntity)) {
      return false;
    }

    // Moves the onDestroyed handler from the old target to the new one. Removing it before adding
    // it again keeps the handler from being attached twice.
    if (activeTargetBuilding != null) {
      activeTargetBuilding.onDestroyed -= ActiveTargetBuildingOnonDestroyed;
    }
    activeTargetBuilding = targetEntity as Building;
    if (activeTargetBuilding != null) {
      activeTargetBuilding.onDestroyed -= ActiveTargetBuildingOnonDestroyed;
      activeTargetBuilding.onDestroyed += ActiveTargetBuildingOnonDestroyed;
    }

    // A priority entity that is not a Building falls back to the recorded visit with the lowest
    // tick, or gives up if there are none.
    if (activeTargetBuilding == null) {
      if (tempLastEntityBlessingVisits.Count == 0) {
        return false;
      }

      tempLastEntityBlessingVisits.Sort((visit1, visit2) => visit1.tick.CompareTo(visit2.tick));
      activeTargetBuilding = tempLastEntityBlessingVisits[0].entity as Building;
      activeTargetBuilding.onDestroyed -= ActiveTargetBuildingOnonDestroyed;
      activeTargetBuilding.onDestroyed += ActiveTargetBuildingOnonDestroyed;
    }

    Item item = unit.carryingItem;
    UnityEngine.Debug.LogFormat("*** carryingItem: {0}", item);
    UnityEngine.Debug.LogFormat("*** workRoute: {0}", workRoute.PrintCoordList());

    // A worker already carrying an item drops it, the item is consumed for the owner, and the
    // worker leaves on the stored route.
    if (item != null) {
      unit.UnsetCarryingItem();
      Game.instance.ConsumeItem(unit.ownerData.owner, item);

      unit.HeadToWork(workRoute);
      workRoute.Clear();

      return true;
    }

    if (base.TryWorkerUnitHeadToProduction(unit)) {
      UnityEngine.Debug.LogFormat("BLESSINGS - targetBuilding: {0}", activeTargetBuilding);
      Item productionItem = null;
      BuildingProductionDataInfo uBuildingProductionDataInfo = GetInfo();
      // Every requirement must be found in incoming storage, or the trip is cancelled.
      // productionItem ends up as the item found for the lowest-indexed requirement that names a
      // type or a category.
      for (int iIR = uBuildingProductionDataInfo.itemRequirements.Count - 1; iIR >= 0; iIR--) {
        BuildingProductionRequirement itemRequirement = uBuildingProductionDataInfo.itemRequirements[iIR];

        if (itemRequirement.itemTypeId != ItemID._NONE) {
          if (!building.productionIncomingStorageData.TryFindStoredItem(itemRequirement.itemTypeId, out productionItem)) {
            return false;
          }
        }
        else if (itemRequirement.itemCategory != Item.Category._NONE) {
          if (!building.productionIncomingStorageData.TryFindStoredItem(itemRequirement.itemCategory, out productionItem)) {
            return false;
          }
        }
      }
      UnityEngine.Debug.LogFormat("*** productionItem: {0}", productionItem);

      FloorTileLayer tileCoord = activeTargetBuilding.occupierData.mainBaseLayer;

      workRoute.Clear();
      // Fills workRoute from this building's base layer to the target's base layer. The item is
      // consumed only if a route was found; otherwise the call returns false and nothing is
      // consumed.
      FloorTileLayerPathfinder.CalculateFloorTileLayerRoute(workRoute, building.occupierData.mainBaseLayer, tileCoord, 25000);
      UnityEngine.Debug.LogFormat("*** workRoute: {0}", workRoute.PrintCoordList());

      if (workRoute.Count > 0) {
        Game.instance.ConsumeItem(building.ownerData.owner, productionItem);
        return true;
      }
    }

    return false;
  }

  private void ActiveTargetBuildingOnonDestroyed(Entity obj) {
    // Strips the blessing, which also advances the priority cursor, before the target is cleared,
    // then sends the worker back to idle.
    Unit worker = building.GetWorkerUnit();
    RemoveBlessing(worker);
    activeTargetBuilding = null;
    worker.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
  }

  protected override void SendUnitToWork(Unit unit) {
    unit.HeadToWork(workRoute);
    UnityEngine.Debug.LogFormat("#BLESSINGS# SendUnitToWork() workRoute: {0}", workRoute.PrintCoordList());
    workRoute.Clear();
  }

  protected override void CancelProduction() {
    base.CancelProduction();
  }

  public override bool OnWorkerUnitReachWork(Unit unit) {
    UnityEngine.Debug.LogFormat("#BLESSINGS# Preist Reach Work! - carryingItem: {0}", unit.carryingItem);
    if (activeTargetBuilding != null) {
      // Gives the target a receiver component if it has none. The blessing is keyed by the unit's
      // uid so that RemoveBlessing can take off this worker's share alone.
      BuildingBlessingReceiverData buildingBlessingReceiverData = activeTargetBuilding.GetDataComponent<BuildingBlessingReceiverData>(TypeID.Building_Blessing_Receiver);
      if (buildingBlessingReceiverData == null) {
        buildingBlessingReceiverData = new BuildingBlessingReceiverData();
        activeTargetBuilding.CreateDataComponent(buildingBlessingReceiverData);
      }
      float myBlessingFactor = this.GetMyInfo().blessingFactor;
      buildingBlessingReceiverData.AddActiveBlessing(myBlessingFactor, unit.uid);
    }

    return base.OnWorkerUnitReachWork(unit);
  }

  public override void OnCompleteWorkerProcessing(Unit unit) {
    // Removes the blessing and unhooks the handler; activeTargetBuilding keeps its reference until
    // the next trip replaces it.
    RemoveBlessing(unit);
    if (activeTargetBuilding != null) {
      activeTargetBuilding.onDestroyed -= ActiveTargetBuildingOnonDestroyed;
    }
    unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
  }

  private void RemoveBlessing(Unit unit) {
    if (activeTargetBuilding != null) {
      BuildingBlessingReceiverData receiverData = activeTargetBuilding.GetDataComponent<BuildingBlessingReceiverData>(TypeID.Building_Blessing_Receiver);
      if (receiverData != null) {
        receiverData.RemoveActiveBlessing(unit.uid);
      }
      // Each blessing removed while a target is set moves the priority cursor on, so the next trip
      // goes to the next entity.
      entity.GetDataComponent<BuildingPriorityEntitiesData>(TypeID.Building_Priority_Entities).AdvancePriorityIndex();
    }
  }

  protected override void CancelProductionWorkers() {
    base.CancelProductionWorkers();

    foreach (Unit worker in building.workerUnits) {
      RemoveBlessing(worker);
    }
  }

  public override int Serialise(byte[] buffer, int offset) {
    // The target building is saved as an entity and read back as a uid.
    offset = DataEncoder.EncodeEntity(activeTargetBuilding, buffer, offset);

    return base.Serialise(buffer, offset);
  }

  public override int Deserialise(byte[] buffer, int offset) {
    offset = DataEncoder.DecodeEntity(out ppActiveTargetBuildingUId, buffer, offset);

    return base.Deserialise(buffer, offset);
  }

  /// <summary>
  /// Pairs an entity with the tick of a visit; the tick orders the fallback choice.
  /// </summary>
  private struct EntityBlessingVisit {
    public Entity entity;
    public int tick;
  }
}
