/*
 * The items an entity holds (a flag, a boat, a train hopper, a building's storages). The storage
 * is made of blocks, one per storage offset of its info, each with a number of slots. An item
 * bound here is first allocated a slot (reserved: it is expected) and then added, which stores it
 * in that slot; removing it frees the slot. Saves keep the blocks' layout only: items write their
 * own storage locations and put themselves back after loading.
 */
using System;
using System.Collections.Generic;

public class EntityStorageData : EntityDataComponent
{
    /// <summary>
    /// What a storage is for. Saved in infos: values must not change.
    /// </summary>
    public enum StorageType
    {
        None = 0,
        Undefined = None,
        Storage = 1,
        Incoming = 2,
        Outgoing = 3,
        Temporary = 4,
        Construction = 5,
        Construction_Incoming = 6,
        Production = 7,
        Production_Incoming = 8,
        Harbour_Expedition = 9,
        Special = 10,
        Transport_Buffer = 11,
        Transport_Incoming = 12,
        Transport_Outgoing = 13,
        Trade_Ship_Sale = 14,
        Trade_Ship_Purchase = 15,
        Allied_Resource_Exchange_Incoming = 16,
        Allied_Resource_Exchange_Outgoing = 17,
        Road_Bridge_Construction_Yard = 18,
    }

    public List<StorageBlock> storageBlocks = new List<StorageBlock>();

    /// <summary>
    /// Raised after an item was stored here.
    /// </summary>
    public event Action<EntityStorageData, Item> onAddItem;
    /// <summary>
    /// Raised after an item left; the flag tells whether the storage was full before.
    /// </summary>
    public event Action<EntityStorageData, Item, bool> onRemoveItem;
    /// <summary>
    /// Raised when the stored amount of an item type changed in bulk (see ForceItemCountChange).
    /// </summary>
    public event Action<EntityStorageData, ItemID> onItemCountChanged;

    public EntityStorageData()
    {
        typeId = TypeID.Storage;
    }

    public int capacity
    {
        get
        {
            int total = 0;
            for (int i = 0; i < storageBlocks.Count; i++)
                total += storageBlocks[i].capacity;
            return total;
        }
    }

    public int storedItemCount
    {
        get
        {
            int total = 0;
            for (int i = 0; i < storageBlocks.Count; i++)
                total += storageBlocks[i].storedCount;
            return total;
        }
    }

    #region CREATION

    public override void OnCreation(Entity entity)
    {
        base.OnCreation(entity);
        if (storageBlocks.Count == 0)
            CreateBlocks(GetStorageInfo());
    }

    /// <summary>
    /// The storage settings of the entity's info; for a building those of its current age first.
    /// </summary>
    protected EntityStorageDataInfo GetStorageInfo()
    {
        Building building = entity as Building;
        if (building != null)
            return building.GetInfo() != null ? building.GetCompInfo<EntityStorageDataInfo>(typeId) : null;
        EntityInfo info = entity.GetInfo<EntityInfo>();
        return info != null ? info.GetCompInfo<EntityStorageDataInfo>(typeId) : null;
    }

    void CreateBlocks(EntityStorageDataInfo info)
    {
        storageBlocks.Clear();
        if (info == null)
            return;
        for (int i = 0; i < info.storageOffsets.Count; i++)
            storageBlocks.Add(new StorageBlock(this, i, info.storageOffsets[i]));
    }

    /// <summary>
    /// Stored items leave with the storage.
    /// </summary>
    public override void OnDestroy()
    {
        List<Item> items = new List<Item>();
        GetAllStoredItems(items);
        foreach (Item item in items)
        {
            if (!item.isDestroyed && Game.instance != null)
                Game.instance.DestroyItem(entity.ownerData != null ? entity.ownerData.owner : null, item, false);
        }
        base.OnDestroy();
    }

    #endregion

    #region ROOM

    public bool HasRoom()
    {
        for (int i = 0; i < storageBlocks.Count; i++)
        {
            if (storageBlocks[i].HasRoom())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Whether every item of the group fits at once.
    /// </summary>
    public bool HasRoom(ItemStackGroup group)
    {
        int needed = 0;
        if (group != null && group.stacks != null)
        {
            foreach (ItemStack stack in group.stacks)
                needed += stack.quantity;
        }
        int free = 0;
        for (int i = 0; i < storageBlocks.Count; i++)
            free += storageBlocks[i].freeSlotCount;
        return free >= needed;
    }

    /// <summary>
    /// How many of this item type the storage can hold; storages with rules narrow it.
    /// </summary>
    public virtual int GetCapacityForItem(ItemID itemTypeId)
    {
        int total = 0;
        for (int i = 0; i < storageBlocks.Count; i++)
        {
            if (storageBlocks[i].Accepts(itemTypeId))
                total += storageBlocks[i].capacity;
        }
        return total;
    }

    public virtual int GetCapacityForItem(Item.Category itemCategory)
    {
        return capacity;
    }

    StorageBlock FindBlockWithRoom(ItemID itemTypeId)
    {
        for (int i = 0; i < storageBlocks.Count; i++)
        {
            if (storageBlocks[i].Accepts(itemTypeId) && storageBlocks[i].HasRoom())
                return storageBlocks[i];
        }
        return null;
    }

    #endregion

    #region ITEMS

    /// <summary>
    /// Reserves a slot here for an item that will come. The slot becomes the item's destination
    /// location (isDestination) or its next location. A given block is used instead of searching;
    /// isForced takes a slot even when the storage is full. Returns the slot, or null.
    /// </summary>
    public ItemStorageLocation AllocateItem(Item item, bool isDestination = false, StorageBlock storageBlock = null, bool isForced = false)
    {
        StorageBlock block = storageBlock ?? FindBlockWithRoom(item.typeId);
        if (block == null && isForced && storageBlocks.Count > 0)
            block = storageBlocks[storageBlocks.Count - 1];
        if (block == null)
            return null;
        ItemStorageLocation location = block.ExpectItem(item, isForced);
        if (location == null)
            return null;
        if (isDestination)
            item.destinationStorageLocation = location;
        else
            item.nextStorageLocation = location;
        return location;
    }

    /// <summary>
    /// Stores an item that reached this storage, in the slot reserved for it (or a free one). A
    /// plain add drops the item into place; an instant one shows it there at once.
    /// </summary>
    public void AddItem(Item item, bool isInstant = false)
    {
        ItemStorageLocation reserved = null;
        if (item.nextStorageLocation != null && item.nextStorageLocation.storageBlock != null && item.nextStorageLocation.storageBlock.entityStorage == this)
            reserved = item.nextStorageLocation;
        else if (item.destinationStorageLocation != null && item.destinationStorageLocation.storageBlock != null && item.destinationStorageLocation.storageBlock.entityStorage == this)
            reserved = item.destinationStorageLocation;
        StorageBlock block = reserved != null ? reserved.storageBlock : (FindBlockWithRoom(item.typeId) ?? (storageBlocks.Count > 0 ? storageBlocks[storageBlocks.Count - 1] : null));
        if (block == null)
            return;
        ItemStorageLocation location = block.StoreItem(item, reserved != null ? reserved.slotId : -1);
        if (item.nextStorageLocation == reserved)
            item.nextStorageLocation = null;
        item.currentStorageLocation = location;
        item.lastCurrentStorageSetTick = Game.instance != null ? Game.instance.gameTick : 0;
        if (isInstant || Game.instance == null)
            item.AddItemAddedToStorageEvent(location);
        else
            item.DropWithinStorageLocation();
        onAddItem?.Invoke(this, item);
    }

    /// <summary>
    /// Allocates and adds at once. Returns false when there is no room.
    /// </summary>
    public bool AutoAddItem(Item item)
    {
        if (AllocateItem(item) == null)
            return false;
        AddItem(item, true);
        return true;
    }

    public void RemoveItem(Item item)
    {
        bool wasFull = !HasRoom();
        bool isRemoved = false;
        if (item.currentStorageLocation != null && item.currentStorageLocation.storageBlock != null && item.currentStorageLocation.storageBlock.entityStorage == this)
            isRemoved = item.currentStorageLocation.storageBlock.RemoveItem(item);
        for (int i = 0; !isRemoved && i < storageBlocks.Count; i++)
            isRemoved = storageBlocks[i].RemoveItem(item);
        if (!isRemoved)
            return;
        if (item.currentStorageLocation != null && item.currentStorageLocation.storageBlock != null && item.currentStorageLocation.storageBlock.entityStorage == this)
            item.currentStorageLocation = null;
        onRemoveItem?.Invoke(this, item, wasFull);
    }

    /// <summary>
    /// Appends the stored items to the list (which is not cleared).
    /// </summary>
    public void GetAllStoredItems(List<Item> items)
    {
        for (int i = 0; i < storageBlocks.Count; i++)
            storageBlocks[i].GetStoredItems(items);
    }

    /// <summary>
    /// Appends the stored items no unit has been sent for.
    /// </summary>
    public void GetUnassignedItems(List<Item> items)
    {
        List<Item> stored = new List<Item>();
        GetAllStoredItems(stored);
        foreach (Item item in stored)
        {
            if (item.assignedUnit == null)
                items.Add(item);
        }
    }

    public int GetStoredItemCount()
    {
        return storedItemCount;
    }

    /// <summary>
    /// Items on their way here.
    /// </summary>
    public int GetDestinedItemCount()
    {
        int total = 0;
        for (int i = 0; i < storageBlocks.Count; i++)
            total += storageBlocks[i].expectedCount;
        return total;
    }

    public int GetStoredAmountOfItem(ItemID itemTypeId)
    {
        List<Item> items = new List<Item>();
        GetAllStoredItems(items);
        return items.FindAll(item => item.typeId == itemTypeId).Count;
    }

    public int GetStoredAmountOfItem(Item.Category itemCategory)
    {
        List<Item> items = new List<Item>();
        GetAllStoredItems(items);
        return items.FindAll(item => item.category == itemCategory).Count;
    }

    /// <summary>
    /// Stored and expected items of the type.
    /// </summary>
    public int GetAmountOfItem(ItemID itemTypeId)
    {
        return CountItems(item => item.typeId == itemTypeId);
    }

    public int GetAmountOfItem(Item.Category itemCategory)
    {
        return CountItems(item => item.category == itemCategory);
    }

    int CountItems(Predicate<Item> match)
    {
        List<Item> items = new List<Item>();
        for (int i = 0; i < storageBlocks.Count; i++)
        {
            storageBlocks[i].GetStoredItems(items);
            storageBlocks[i].GetExpectedItems(items);
        }
        return items.FindAll(match).Count;
    }

    /// <summary>
    /// A stored item of the type, preferring one no unit is fetching.
    /// </summary>
    public bool TryFindStoredItem(ItemID itemTypeId, out Item item)
    {
        return TryFindStoredItem(candidate => candidate.typeId == itemTypeId, out item);
    }

    public bool TryFindStoredItem(Item.Category itemCategory, out Item item)
    {
        return TryFindStoredItem(candidate => candidate.category == itemCategory, out item);
    }

    bool TryFindStoredItem(Predicate<Item> match, out Item item)
    {
        List<Item> items = new List<Item>();
        GetAllStoredItems(items);
        item = items.Find(candidate => match(candidate) && candidate.assignedUnit == null) ?? items.Find(match);
        return item != null;
    }

    /// <summary>
    /// Destroys the stored items (only those of the given types when a set is given). With
    /// shouldRedemand the buildings they were meant for ask for them again.
    /// </summary>
    public void DestroyStoredItems(bool shouldRedemand, HashSet<ItemID> itemTypeIds)
    {
        List<Item> items = new List<Item>();
        GetAllStoredItems(items);
        foreach (Item item in items)
        {
            if (itemTypeIds != null && !itemTypeIds.Contains(item.typeId))
                continue;
            item.OnPreDestroy(shouldRedemand);
            Game.instance.DestroyItem(entity.ownerData != null ? entity.ownerData.owner : null, item, true);
        }
    }

    /// <summary>
    /// Tells listeners that the amount of an item type changed in bulk (items made in place).
    /// </summary>
    public void ForceItemCountChange(ItemID itemTypeId)
    {
        onItemCountChanged?.Invoke(this, itemTypeId);
    }

    public StorageBlock FindStorageBlockByRef(StorageBlockRef storageBlockRef)
    {
        if (storageBlockRef == null || storageBlockRef.storageTypeId != typeId || storageBlockRef.blockIndex < 0 || storageBlockRef.blockIndex >= storageBlocks.Count)
            return null;
        return storageBlocks[storageBlockRef.blockIndex];
    }

    #endregion

    #region SERIALISE

    /// <summary>
    /// The blocks' layout (offset and capacity) before the base data; items are saved by
    /// themselves.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(storageBlocks.Count, buffer, offset);
        for (int i = 0; i < storageBlocks.Count; i++)
        {
            offset = DataEncoder.EncodeObj(storageBlocks[i].storageOffset, buffer, offset);
            offset = DataEncoder.Encode(storageBlocks[i].capacity, buffer, offset);
        }
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        int count;
        offset = DataEncoder.Decode(out count, buffer, offset);
        storageBlocks.Clear();
        for (int i = 0; i < count; i++)
        {
            StorageOffset storageOffset;
            int blockCapacity;
            offset = DataEncoder.DecodeObj(out storageOffset, buffer, offset);
            offset = DataEncoder.Decode(out blockCapacity, buffer, offset);
            StorageBlock block = new StorageBlock(this, i, storageOffset);
            block.capacity = blockCapacity;
            storageBlocks.Add(block);
        }
        return base.Deserialise(buffer, offset);
    }

    #endregion
}
