/*
 * Keeps the set of floor tile layers a building works on, for example the tiles a tree planter
 * uses, ordered from the farthest from the entrance to the nearest. Layers are added after
 * CanAddPriorityLayer checks them, and are removed again when their parent tile changes owner,
 * when they are removed directly or when the list is cleared. For tree planters each add and
 * remove also updates the owner's forestryLayersCoordsHash. Pending user commands can be queued,
 * and GetPreparedLayers replays them over the current list to give the expected result before they
 * run. Saves store layer refs, which OnPostDeserialise turns back into layers.
 */
using System;
using System.Collections.Generic;

public class BuildingPriorityLayersData : EntityDataComponent {
  /// <summary>
  /// Mirrors priorityLayers for membership tests, so adds and removes change both.
  /// </summary>
  public HashSet<FloorTileLayer> priorityLayersHash = new HashSet<FloorTileLayer>();
  private List<FloorTileLayer> priorityLayers = new List<FloorTileLayer>();
  /// <summary>
  /// Refs filled by Deserialise and turned back into layers in OnPostDeserialise.
  /// </summary>
  private List<FloorTileLayerRef> ppPriorityLayerRefs = new List<FloorTileLayerRef>();
  /// <summary>
  /// Reused by GetPreparedLayers, so the list it returns is overwritten by the next call.
  /// </summary>
  private readonly List<FloorTileLayer> mergedPreparedLayers = new List<FloorTileLayer>();
  private readonly HashSet<FloorTileLayer> mergedPreparedLayerHash = new HashSet<FloorTileLayer>();
  /// <summary>
  /// Queued add, remove and clear commands, kept in arrival order, which GetPreparedLayers replays
  /// in that order.
  /// </summary>
  private List<UserCommand> mpPreparedCommands;
  private Building building;

  public event Action onChangeLayers;

  public BuildingPriorityLayersData() {
    typeId = EntityDataComponent.TypeID.Building_Priority_Layers;
  }

  public override void OnCreation(Entity entity) {
    base.OnCreation(entity);
    building = entity as Building;
  }

  public override void OnCacheAndListeners() {
    base.OnCacheAndListeners();
    for (int n = priorityLayers.Count, i = 0; i < n; i++) {
      // Watches the tile of each layer so that a change of owner can drop the layer from this
      // building.
      priorityLayers[i].parentTile.onOwnerChanged += ParentTile_onOwnerChanged;
    }
  }

  public override void OnPostDeserialise(Entity entity) {
    base.OnPostDeserialise(entity);
    building = entity as Building;
    // Appends the resolved layers without subscribing to onOwnerChanged; OnCacheAndListeners adds
    // those handlers.
    for (int n = ppPriorityLayerRefs.Count, i = 0; i < n; i++) {
      FloorTileLayer floorTileLayer = Game.instance.floorData.GetFloorTileLayerByRef(ppPriorityLayerRefs[i]);
      priorityLayers.Add(floorTileLayer);
      priorityLayersHash.Add(floorTileLayer);
    }
  }

  public override void OnDestroy() {
    base.OnDestroy();

    OnLose();
  }

  public override void OnLose() {
    base.OnLose();

    ClearAllPriorityLayers();
  }

  /// <summary>
  /// Creates the command list on first use, and listeners are told so they can redraw the preview.
  /// </summary>
  public void AddPreparedAddLayersCommand(AddBuildingPriorityLayersUserCommand cmd) {
    if (mpPreparedCommands == null) {
      mpPreparedCommands = new List<UserCommand>();
    }
    mpPreparedCommands.Add(cmd);
    if (onChangeLayers != null) {
      onChangeLayers();
    }
  }

  /// <summary>
  /// Assumes an Add...Command call has already created mpPreparedCommands.
  /// </summary>
  public void RemovePreparedAddLayersCommand(AddBuildingPriorityLayersUserCommand cmd) {
    mpPreparedCommands.Remove(cmd);
    if (onChangeLayers != null) {
      onChangeLayers();
    }
  }

  public void AddPreparedRemoveLayersCommand(RemoveBuildingPriorityLayersUserCommand cmd) {
    if (mpPreparedCommands == null) {
      mpPreparedCommands = new List<UserCommand>();
    }
    mpPreparedCommands.Add(cmd);
    if (onChangeLayers != null) {
      onChangeLayers();
    }
  }

  public void RemovePreparedRemoveLayersCommand(RemoveBuildingPriorityLayersUserCommand cmd) {
    mpPreparedCommands.Remove(cmd);
    if (onChangeLayers != null) {
      onChangeLayers();
    }
  }

  public void AddPreparedClearLayersCommand(ClearAllBuildingPriorityLayersUserCommand cmd) {
    if (mpPreparedCommands == null) {
      mpPreparedCommands = new List<UserCommand>();
    }
    mpPreparedCommands.Add(cmd);
    if (onChangeLayers != null) {
      onChangeLayers();
    }
  }

  public void RemovePreparedClearLayersCommand(ClearAllBuildingPriorityLayersUserCommand cmd) {
    mpPreparedCommands.Remove(cmd);
    if (onChangeLayers != null) {
      onChangeLayers();
    }
  }

  public bool CanAddPriorityLayer(FloorTileLayer layer, ref string invalidReason) {
    if (priorityLayersHash.Contains(layer)) {
      invalidReason = "Tile already set";
      return false;
    }
    // A layer is accepted only if it is not already listed, is LAND or ROAD_BRIDGE, is not below
    // water, and its tile belongs to the building's owner.
    if (layer.type != FloorTileLayer.Type.LAND && layer.type != FloorTileLayer.Type.ROAD_BRIDGE) {
      invalidReason = "Tile not land";
      return false;
    }
    if (layer.IsBelowWater()) {
      invalidReason = "Tile below water";
      return false;
    }
    if (layer.parentTile.owner != this.building.ownerData.owner) {
      invalidReason = "Tile not in territory";
      return false;
    }
    return true;
  }

  public bool TryAddPriorityLayers(List<FloorTileLayer> layers, bool shouldSort = true) {
    int count = priorityLayers.Count;
    // Walks the input from last to first and skips layers already in the set, so duplicates are
    // ignored and the call always returns true.
    for (int n = layers.Count, i = n-1; i >= 0; i--) {
      FloorTileLayer layer = layers[i];
      if (priorityLayersHash.Contains(layer)) {
        continue;
      }
      priorityLayers.Add(layer);
      priorityLayersHash.Add(layer);
      layer.parentTile.onOwnerChanged += ParentTile_onOwnerChanged;
      // Tree planters record each new coord in the owner's forestryLayersCoordsHash; the removal
      // paths take the coords out again.
      if (this.building.typeId.IsTreePlanter()) {
        this.building.ownerData.owner.forestryLayersCoordsHash.Add(layer.coord);
      }
    }
    if (shouldSort) {
      SortPriorityLayers();
    }
    // The advice check runs only when the list goes from empty to non-empty.
    if (count == 0 && priorityLayers.Count > 0) {
      building.ownerData.owner.ForceCheckAdvice(AdviceType.FORESTRY_NO_TILES);
    }
    building.ForceWorkerIdleCheck();
    if (this.onChangeLayers != null) {
      this.onChangeLayers();
    }
    return true;
  }

  private void SortPriorityLayers() {
    FloorIntVector2 entranceCoord = building.occupierData.GetMainEntranceLayer().coord;
    // Orders layers by distance from the main entrance, farthest first. With distances 2 and 5,
    // the comparer gives 5.CompareTo(2) = 1, so the layer at 5 comes first.
    priorityLayers.Sort((FloorTileLayer layer1, FloorTileLayer layer2) => FloorIntVector2.Distance(layer2.coord, entranceCoord).CompareTo(FloorIntVector2.Distance(layer1.coord, entranceCoord)));
  }

  public List<FloorTileLayer> GetPreparedLayers() {
    // Starts from a copy of the real list, so the replay below never changes priorityLayers.
    mergedPreparedLayers.Clear();
    mergedPreparedLayerHash.Clear();

    foreach (FloorTileLayer floorTileLayer in priorityLayers) {
      mergedPreparedLayers.Add(floorTileLayer);
      mergedPreparedLayerHash.Add(floorTileLayer);
    }

    if (mpPreparedCommands != null) {
      foreach (UserCommand userCommand in mpPreparedCommands) {
        // Replays commands in order. With [L1,L2] and the commands Add[L3], Clear, Add[L4], the
        // result is [L4], because a clear drops everything queued before it.
        if (userCommand is ClearAllBuildingPriorityLayersUserCommand) {
          mergedPreparedLayers.Clear();
          mergedPreparedLayerHash.Clear();
        }
        else {
          AddBuildingPriorityLayersUserCommand b = userCommand as AddBuildingPriorityLayersUserCommand;
          if (b != null) {
            foreach (FloorTileLayerRef targetFloorTileLayerRef in b.targetFloorTileLayerRefs) {
              FloorTileLayer layer = targetFloorTileLayerRef.GetLayer();
              // HashSet.Add returns false for a layer already present, which keeps duplicates out
              // of the merged list. Refs that resolve to null are skipped.
              if (layer != null && mergedPreparedLayerHash.Add(layer)) {
                mergedPreparedLayers.Add(layer);
              }
            }
          }
          else {
            RemoveBuildingPriorityLayersUserCommand c = userCommand as RemoveBuildingPriorityLayersUserCommand;
            if (c != null) {
              foreach (FloorTileLayerRef targetFloorTileLayerRef in c.targetFloorTileLayerRefs) {
                FloorTileLayer layer = targetFloorTileLayerRef.GetLayer();
                // Only layers present in the merged set are removed from the list.
                if (layer != null && mergedPreparedLayerHash.Remove(layer)) {
                  mergedPreparedLayers.Remove(layer);
                }
              }
            }
          }
        }
      }
    }

    return mergedPreparedLayers;
  }

  public List<FloorTileLayer> GetLayers() {
    // Returns the live list itself, so callers see later changes and must not edit it.
    return priorityLayers;
  }

  private void ParentTile_onOwnerChanged(FloorTile floorTile, Player newOwner) {
    // Acts only when the tile goes to another player. It removes the tile's highest-indexed listed
    // layer and then stops, so at most one layer leaves per event.
    if (newOwner != this.building.ownerData.owner) {
      for (int i = floorTile.layers.Count-1; i >= 0; i--) {
        if (this.TryRemovePriorityLayer(floorTile.layers[i])) {
          break;
        }
      }
    }
  }

  public bool TryRemovePriorityLayer(FloorTileLayer layer) {
    if (!priorityLayersHash.Contains(layer)) {
      return false;
    }

    // Unsubscribes before removing so that later owner changes on this tile no longer reach this
    // building.
    layer.parentTile.onOwnerChanged -= ParentTile_onOwnerChanged;
    priorityLayersHash.Remove(layer);
    priorityLayers.Remove(layer);
    if (building.typeId.IsTreePlanter()) {
      this.building.ownerData.owner.forestryLayersCoordsHash.Remove(layer.coord);
    }

    if (onChangeLayers != null) {
      onChangeLayers();
    }

    return true;
  }

  /// <summary>
  /// Raises onChangeLayers once after the loop, even if none of the layers were listed, and always
  /// returns true.
  /// </summary>
  public bool TryRemovePriorityLayers(List<FloorTileLayer> layers) {
    for (int i = layers.Count-1; i >= 0; i--) {
      FloorTileLayer layer = layers[i];
      if (priorityLayersHash.Contains(layer)) {
        layer.parentTile.onOwnerChanged -= ParentTile_onOwnerChanged;
        priorityLayersHash.Remove(layer);
        priorityLayers.Remove(layer);
        if (building.typeId.IsTreePlanter()) {
          this.building.ownerData.owner.forestryLayersCoordsHash.Remove(layer.coord);
        }
      }
    }

    if (onChangeLayers != null) {
      onChangeLayers();
    }

    return true;
  }

  public void ClearAllPriorityLayers() {
    int n = priorityLayers.Count;
    // Unhooks each tile and takes tree-planter coords out of the owner's hash before the
    // collections are cleared.
    for (int i = n - 1; i >= 0; i--) {
      if (building.typeId.IsTreePlanter()) {
        this.building.ownerData.owner.forestryLayersCoordsHash.Remove(priorityLayers[i].coord);
      }
      priorityLayers[i].parentTile.onOwnerChanged -= ParentTile_onOwnerChanged;
    }
    priorityLayers.Clear();
    priorityLayersHash.Clear();

    if (onChangeLayers != null) {
      onChangeLayers();
    }
  }

  public override int Serialise(byte[] buffer, int offset) {
    // Layers are saved as refs through GetRef, in list order, so the saved list keeps the sorted
    // order.
    var priorityLayerRefs = new List<FloorTileLayerRef>();
    for (int n = priorityLayers.Count, i = 0; i < n; i++) {
      priorityLayerRefs.Add(priorityLayers[i].GetRef());
    }
    offset = DataEncoder.EncodeList(priorityLayerRefs, buffer, offset);

    return base.Serialise(buffer, offset);
  }

  public override int Deserialise(byte[] buffer, int offset) {
    // Replaces ppPriorityLayerRefs; OnPostDeserialise later appends the resolved layers to
    // priorityLayers.
    offset = DataEncoder.DecodeList(out ppPriorityLayerRefs, buffer, offset);

    return base.Deserialise(buffer, offset);
  }
}
