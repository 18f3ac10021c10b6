/// <summary>
/// One slot of a storage block: where an item is stored, or where it is expected. Saved as the
/// block's ref and the slot; after loading the item puts itself back into the block.
/// </summary>
public class ItemStorageLocation : ISerialisable
{
    public StorageBlock storageBlock;
    public int slotId;

    StorageBlockRef ppStorageBlockRef;

    public ItemStorageLocation()
    {
    }

    public ItemStorageLocation(StorageBlock storageBlock, int slotId)
    {
        this.storageBlock = storageBlock;
        this.slotId = slotId;
    }

    /// <summary>
    /// Resolves the block and registers the item in it again: stored when this is the item's
    /// current location, expected otherwise (unless the item is already stored in that slot).
    /// </summary>
    public void OnPostDeserialise(Item item)
    {
        if (ppStorageBlockRef != null)
            storageBlock = ppStorageBlockRef.GetStorageBlock();
        ppStorageBlockRef = null;
        if (storageBlock == null)
            return;
        ItemStorageLocation current = item.currentStorageLocation;
        if (current == this)
            storageBlock.RestoreStoredItem(item, slotId);
        else if (current == null || current.storageBlock != storageBlock || current.slotId != slotId)
            storageBlock.RestoreExpectedItem(item, slotId);
    }

    /// <summary>
    /// The floor layer a unit goes to for the item: the layer under the pile for a placed entity,
    /// the current layer of a boat or train car.
    /// </summary>
    public FloorTileLayer GetLayer()
    {
        Entity entity = storageBlock != null && storageBlock.entityStorage != null ? storageBlock.entityStorage.entity : null;
        if (entity == null)
            return null;
        Boat boat = entity as Boat;
        if (boat != null)
            return boat.boatLocomotorData.currentLayer;
        TrainEntity trainEntity = entity as TrainEntity;
        if (trainEntity != null)
            return trainEntity.trainLocomotorData.currentTrackSubLoc.track.occupierData.mainBaseLayer;
        if (entity.occupierData == null)
            return null;
        return entity.occupierData.GetAdditionalLayerByOffset(storageBlock.coord) ?? entity.occupierData.mainBaseLayer;
    }

    /// <summary>
    /// Which shelf of the pile the slot is on: each level holds the block's shelf slot count (four
    /// when the storage offset sets none).
    /// </summary>
    public int GetShelfLevel()
    {
        int perLevel = storageBlock != null && storageBlock.storageOffset != null && storageBlock.storageOffset.shelfItemSlotCount > 0 ? storageBlock.storageOffset.shelfItemSlotCount : StorageBlock.SLOTS_PER_LEVEL;
        return slotId / perLevel;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("ItemStorageLocation[{0} slot:{1}]", storageBlock, slotId);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeObj(storageBlock != null ? storageBlock.GetRef() : null, buffer, offset);
        offset = DataEncoder.Encode(slotId, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeObj(out ppStorageBlockRef, buffer, offset);
        offset = DataEncoder.Decode(out slotId, buffer, offset);
        return offset;
    }
}
