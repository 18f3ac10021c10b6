/// <summary>
/// Cargo car whose render and destroy-render also cover every item in its storage. Once the storage
/// component is assigned, it subscribes to storage add and remove events and reports added items as
/// train events. TryFindItemToUnload picks a free item of a given type for unloading.
/// ReachDestination does nothing here.
/// </summary>
public class TrainHopper : TrainEntity
{
    public TrainHopperID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (TrainHopperID)value; } }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override bool CreateRender()
    {
        if (base.CreateRender())
        {
            // tempItems is a shared scratch list, cleared before each fill; its contents are only
            // valid until the next method uses it.
            ReusableData.tempItems.Clear();
            storageData.GetAllStoredItems(ReusableData.tempItems);
            int i = ReusableData.tempItems.Count;
            while (i-- > 0)
            {
                ReusableData.tempItems[i].CreateRender();
            }

            return true;
        }

        return false;
    }

    public override void DestroyRender()
    {
        base.DestroyRender();

        ReusableData.tempItems.Clear();
        storageData.GetAllStoredItems(ReusableData.tempItems);
        int i = ReusableData.tempItems.Count;
        while (i-- > 0)
        {
            ReusableData.tempItems[i].DestroyRender();
        }
    }

    /// <summary>
    /// Scans from the end, so the chosen item is the last free match. For example, with matching
    /// items [A assigned, B free, C free], C is chosen and the counter rises by 1 for A. The
    /// counter is added to, not reset, and the method returns whether a free item was found.
    /// </summary>
    public bool TryFindItemToUnload(ItemID itemTypeId, out Item item, ref int assignedItemsLeftToUnload)
    {
        item = null;

        ReusableData.tempItems.Clear();
        storageData.GetAllStoredItems(ReusableData.tempItems);
        int i = ReusableData.tempItems.Count;
        while (i-- > 0)
        {
            Item newItem = ReusableData.tempItems[i];
            if (newItem.typeId == itemTypeId)
            {
                //If the item is already assigned to a unit, that means there's one on the way
                if (newItem.assignedUnit != null)
                {
                    assignedItemsLeftToUnload++;
                }

                if (item == null && newItem.assignedUnit == null)
                {
                    item = newItem;
                }
            }
        }

        return item != null;
    }

    protected virtual void StorageData_onAddItem(EntityStorageData storageData, Item item)
    {
        AddTrainItemAddedToStorageEvent(item, item.currentStorageLocation);
    }

    protected virtual void StorageData_onRemoveItem(EntityStorageData storageData, Item item, bool wasFull)
    {

    }

    protected override void AssignDataComponent(EntityDataComponent dataComp)
    {
        base.AssignDataComponent(dataComp);

        if (dataComp.typeId == EntityDataComponent.TypeID.Storage)
        {
            // Subscribes only when the storage component is assigned, so these handlers follow
            // that component.
            storageData.onAddItem += StorageData_onAddItem;
            storageData.onRemoveItem += StorageData_onRemoveItem;
        }
    }

    public void CustomUpdate(float speed)
    {
        trainLocomotorData.CustomUpdate(speed);
    }

    /// <summary>
    /// Left empty, so reaching a destination triggers nothing for a hopper.
    /// </summary>
    public override void ReachDestination()
    {
        
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}
