/*
 * Keeps a building's ordered list of priority target entities and a cursor into it that marks the
 * entity to serve next. Entities enter through TryAddPriorityEntities and leave through the remove
 * and clear methods or their own onDestroyed event. Every change keeps the list and the hash set
 * in step, moves the cursor back inside the list through VerifyPriorityIndex, and reports the new
 * count through onChangeEntities. Saves store the entities and the cursor; loading reads uids
 * first and turns them back into entities in OnPostDeserialise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class BuildingPriorityEntitiesData : EntityDataComponent {
  /// <summary>
  /// Uids read by Deserialise and held only until OnPostDeserialise looks up the matching entities.
  /// </summary>
  private int[] ppPriorityEntityUIds;

  /// <summary>
  /// Mirrors priorityEntities for constant-time membership tests, so each add or remove must change
  /// both collections.
  /// </summary>
  public HashSet<Entity> priorityEntitiesHash = new HashSet<Entity>();
  [FormerlySerializedAs("priorityLayers")]
  public List<Entity> priorityEntities = new List<Entity>();
  /// <summary>
  /// Stays -1 while the list is empty; otherwise it is the list index that
  /// TryGetCurrentPriorityEntity returns.
  /// </summary>
  public int currentPriorityEntityIndex = -1;
  private Building building;

  public event Action<int> onChangeEntities;
  public event Action<int> onIndexChanged;

  public BuildingPriorityEntitiesData() {
    typeId = EntityDataComponent.TypeID.Building_Priority_Entities;
  }

  public override void OnCreation(Entity entity) {
    base.OnCreation(entity);
    building = entity as Building;
  }

  public override void OnCacheAndListeners() {
    base.OnCacheAndListeners();
    // Subscribes to each listed entity so that destroying it removes it from the list through
    // TryRemovePriorityEntity.
    for (int n = priorityEntities.Count, i = 0; i < n; i++) {
      priorityEntities[i].onDestroyed += Entity_onDestroyed;
    }
  }

  public override void OnPostDeserialise(Entity entity) {
    base.OnPostDeserialise(entity);
    building = entity as Building;
    // Restores the list and the set without subscribing to onDestroyed; OnCacheAndListeners adds
    // those handlers.
    if (ppPriorityEntityUIds != null) {
      for (int n = ppPriorityEntityUIds.Length, i = 0; i < n; i++) {
        Entity entity1 = Game.instance.GetEntityByUId<Entity>(ppPriorityEntityUIds[i]);
        priorityEntities.Add(entity1);
        priorityEntitiesHash.Add(entity1);
      }
    }
  }

  public override void OnDestroy() {
    base.OnDestroy();

    OnLose();
  }

  public override void OnLose() {
    base.OnLose();

    // Clearing notifies listeners with a count of 0 before onChangeEntities loses its subscribers
    // on the next line.
    ClearAllPriorityEntities();
    onChangeEntities = null;
  }

  public bool CanAddPriorityEntity(Entity entity, ref string invalidReason) {
    if (priorityEntitiesHash.Contains(entity)) {
      invalidReason = "Tile already set";
      return false;
    }
    // An entity with no ownerData is rejected as not owned, so building must already be set by
    // OnCreation or OnPostDeserialise.
    if (entity.ownerData == null || entity.ownerData.owner != building.ownerData.owner) {
      invalidReason = "Entity not owned";
      return false;
    }
    return true;
  }

  public bool TryAddPriorityEntities(List<Entity> entities, bool shouldSort = false) {
    int count = priorityEntities.Count;
    // Walks the input from last to first, and the first entity already in the set ends the call
    // with false. Entities added before that point stay in the list, and the sort, index check and
    // notification are skipped.
    for (int n = entities.Count, i = n - 1; i >= 0; i--) {
      Entity entity = entities[i];
      if (priorityEntitiesHash.Contains(entity)) {
        return false;
      }
      priorityEntities.Add(entity);
      priorityEntitiesHash.Add(entity);
      entity.onDestroyed += Entity_onDestroyed;
    }
    if (shouldSort) {
      SortPriorityEntities();
    }
    VerifyPriorityIndex();
    // The advice check runs only when the list goes from empty to non-empty.
    if (count == 0 && priorityEntities.Count > 0) {
      building.ownerData.owner.ForceCheckAdvice(AdviceType.FORESTRY_NO_TILES);
    }
    building.ForceWorkerIdleCheck();
    if (onChangeEntities != null) {
      onChangeEntities(priorityEntities.Count);
    }
    return true;
  }

  private void SortPriorityEntities() {
    FloorIntVector2 entranceCoord = building.occupierData.GetMainEntranceLayer().coord;
    // Sorts by distance from the main entrance, farthest first. With distances 3 and 7, the
    // comparer gives 7.CompareTo(3) = 1, so the entity at 7 comes first.
    priorityEntities.Sort((Entity entity1, Entity entity2) => FloorIntVector2.Distance(entity2.occupierData.mainBaseLayer.coord, entranceCoord).CompareTo(FloorIntVector2.Distance(entity1.occupierData.mainBaseLayer.coord, entranceCoord)));
  }

  private void Entity_onDestroyed(Entity entity) {
    TryRemovePriorityEntity(entity);
  }

  public bool TryRemovePriorityEntity(Entity entity) {
    if (!priorityEntitiesHash.Contains(entity)) {
      return false;
    }
    entity.onDestroyed -= Entity_onDestroyed;
    // Keeps the cursor on the same entity. For [A,B,C] with the cursor at 2 (C), removing A gives
    // [B,C] and a cursor of 1, which is still C. Removing the current entity itself leaves the
    // cursor on the entity that followed it.
    if (priorityEntities.IndexOf(entity) < currentPriorityEntityIndex) {
      currentPriorityEntityIndex--;
    }
    priorityEntitiesHash.Remove(entity);
    priorityEntities.Remove(entity);
    VerifyPriorityIndex();
    if (onChangeEntities != null) {
      onChangeEntities(priorityEntities.Count);
    }
    return true;
  }

  public bool TryRemovePriorityEntities(List<Entity> entities) {
    for (int i = entities.Count - 1; i >= 0; i--) {
      Entity entity = entities[i];
      if (priorityEntitiesHash.Contains(entity)) {
        // Same cursor adjustment as TryRemovePriorityEntity, done for each entity before it leaves
        // the list.
        if (priorityEntities.IndexOf(entity) < currentPriorityEntityIndex) {
          currentPriorityEntityIndex--;
        }
        priorityEntitiesHash.Remove(entity);
        priorityEntities.Remove(entity);
        VerifyPriorityIndex();
        entity.onDestroyed -= Entity_onDestroyed;
      }
    }
    if (onChangeEntities != null) {
      onChangeEntities(priorityEntities.Count);
    }
    return true;
  }

  public void ClearAllPriorityEntities(bool shouldNotify = true) {
    for (int i = priorityEntities.Count - 1; i >= 0; i--) {
      priorityEntities[i].onDestroyed -= Entity_onDestroyed;
    }
    priorityEntities.Clear();
    priorityEntitiesHash.Clear();
    VerifyPriorityIndex();
    if (shouldNotify && onChangeEntities != null) {
      onChangeEntities(priorityEntities.Count);
    }
  }

  public bool TryGetCurrentPriorityEntity(out Entity resultEntity) {
    resultEntity = null;
    if (currentPriorityEntityIndex == -1) {
      return false;
    }
    if (currentPriorityEntityIndex >= priorityEntities.Count) {
      return false;
    }
    // Both bounds checks above return false, so this point is reached only when the cursor names a
    // real entry.
    Debug.LogFormat("currentPriorityEntityIndex: {1}, priorityEntities: {0}", priorityEntities.PrintList<Entity>(), currentPriorityEntityIndex);
    resultEntity = priorityEntities[currentPriorityEntityIndex];
    return true;
  }

  public void AdvancePriorityIndex() {
    if (currentPriorityEntityIndex == -1) {
      return;
    }
    // Wraps round at the end of the list: with 3 entities, a cursor of 2 moves to 0. A cursor of
    // -1, meaning an empty list, is left unchanged.
    currentPriorityEntityIndex++;
    if (currentPriorityEntityIndex >= priorityEntities.Count) {
      currentPriorityEntityIndex = 0;
    }
    onIndexChanged?.Invoke(currentPriorityEntityIndex);
  }

  private void VerifyPriorityIndex() {
    // An empty list resets the cursor to -1 and raises no onIndexChanged. Otherwise -1 becomes 0,
    // and a cursor past the end also restarts at 0.
    if (priorityEntities.Count == 0) {
      currentPriorityEntityIndex = -1;
      return;
    }
    if (currentPriorityEntityIndex == -1) {
      currentPriorityEntityIndex = 0;
    } else if (currentPriorityEntityIndex >= priorityEntities.Count) {
      currentPriorityEntityIndex = 0;
    }
    onIndexChanged?.Invoke(currentPriorityEntityIndex);
  }

  public override int Serialise(byte[] buffer, int offset) {
    // Writes the entities, then the cursor, then base data; Deserialise must read them in that
    // same order.
    offset = DataEncoder.EncodeEntities<Entity>(priorityEntities, buffer, offset);
    offset = DataEncoder.Encode(currentPriorityEntityIndex, buffer, offset);
    return base.Serialise(buffer, offset);
  }

  public override int Deserialise(byte[] buffer, int offset) {
    offset = DataEncoder.DecodeEntities(out ppPriorityEntityUIds, buffer, offset);
    // Older bundle versions carry no cursor, so for them the field keeps the value it already
    // holds.
    if (Game.instance.currentBundleVersion >= 1316) {
      offset = DataEncoder.Decode(out currentPriorityEntityIndex, buffer, offset);
    }
    return base.Deserialise(buffer, offset);
  }
}
