/*
 * Shows a hopper car's cargo by reparenting each stored item's render under the hopper's item
 * holder at its storage slot position. Creation places every item already stored; an item-added
 * event places one more as a live add.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainHopperRender : TrainEntityRender {
  public Transform itemTransformHolder;

  public override void OnCreation(Entity entity) {
    base.OnCreation(entity);
    // ReusableData.tempItems is a shared scratch list, so it is cleared before being filled.
    ReusableData.tempItems.Clear();
    ((TrainHopper)entity).storageData.GetAllStoredItems(ReusableData.tempItems);
    UpdateItems(ReusableData.tempItems);
    InstantRefresh();
  }

  public override bool ProcessEvent(EntityEvent entityEvent) {
    bool isHandled = base.ProcessEvent(entityEvent);
    if (isHandled == false) {
      switch (entityEvent.type) {
        case EntityEvent.Type.TrainItemAddedToStorage:
          UpdateItem(((TrainItemAddedToStorageEvent)entityEvent).item, ((TrainItemAddedToStorageEvent)entityEvent).itemStorageLocation, true);
          return true;
        default:
          break;
      }
    }

    return isHandled;
  }

  public static void ResolveItem(TrainHopperRender trainHopperRender, EntityRender itemRender, ItemStorageLocation itemStorageLocation, bool isLiveAdd) {
    itemRender.transform.SetParent(trainHopperRender.itemTransformHolder);
    itemRender.transform.localPosition = ItemRender.GetStoragePosition(itemStorageLocation, false, Space.Self, itemRender.entity as Item);
    // Items placed outside a live add are squared up: their x and z tilt is removed and their yaw
    // snaps to the nearest multiple of 90 degrees, so 130 becomes 90 and 160 becomes 180. A live
    // add keeps its rotation.
    if (isLiveAdd == false) {
      Vector3 rotationToUse = itemRender.transform.localRotation.eulerAngles;
      rotationToUse.x = 0f;

      float rmdy = rotationToUse.y % 90;
      if (rmdy < 45f) {
        rotationToUse.y -= rmdy;
      } else {
        rotationToUse.y += 90f - rmdy;
      }

      rotationToUse.z = 0f;
      itemRender.transform.localRotation = Quaternion.Euler(rotationToUse);
    }
  }

  public override Vector3 GetTransformPoint(Vector3 pos) {
    return itemTransformHolder.TransformPoint(pos);
  }

  void UpdateItems(List<Item> dirtyItems) {
    int dirtySlotsCount = dirtyItems.Count;
    for (int i = 0; i < dirtySlotsCount; i++) {
      UpdateItem(dirtyItems[i], dirtyItems[i].currentStorageLocation, false);
    }
  }

  void UpdateItem(Item item, ItemStorageLocation storageLocation, bool isLiveAdd) {
    EntityRender itemRender = item?.GetRender();
    // A null item, or one with no render, is skipped.
    if (itemRender == null) {
      return;
    }

    TrainHopperRender.ResolveItem(this, itemRender, storageLocation, isLiveAdd);
  }
}
