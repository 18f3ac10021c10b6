/*
 * One pile of a storage: a number of slots at an offset of its entity. A slot holds a stored
 * item, or is reserved for an item on its way (expected), or is free. Saved as part of its
 * storage (offset and capacity only); items put themselves back after loading. Written on its own
 * (as a dictionary key, say) a block is written as its StorageBlockRef.
 */
using System.Collections.Generic;

public class StorageBlock : ISerialisable
{
    /// <summary>
    /// Slots per shelf level when the storage offset gives no shelf slot count.
    /// </summary>
    public const int SLOTS_PER_LEVEL = 4;

    public EntityStorageData entityStorage;
    public int index;
    public StorageOffset storageOffset;
    /// <summary>
    /// The pile's offset in the entity's unrotated frame.
    /// </summary>
    public FloorIntVector2 coord;
    int slotCapacity;

    public int capacity
    {
        get { return slotCapacity; }
        set
        {
            slotCapacity = value;
            EnsureSlots(value);
        }
    }

    /// <summary>
    /// Stored and expected items by slot; a forced allocation can add slots beyond capacity.
    /// </summary>
    readonly List<Item> storedSlots = new List<Item>();
    readonly List<Item> expectedSlots = new List<Item>();

    public int storedCount { get; private set; }
    public int expectedCount { get; private set; }

    public StorageBlock()
    {
    }

    public StorageBlock(EntityStorageData entityStorage, int index, StorageOffset storageOffset)
    {
        this.entityStorage = entityStorage;
        this.index = index;
        this.storageOffset = storageOffset;
        coord = storageOffset != null ? storageOffset.coord : FloorIntVector2.ZERO;
        capacity = storageOffset != null ? storageOffset.height * SLOTS_PER_LEVEL : 0;
    }

    /// <summary>
    /// The lowest slot that is neither stored nor expected, or -1 when the block is full.
    /// </summary>
    public int nextAvailableSlotId
    {
        get
        {
            for (int i = 0; i < capacity; i++)
            {
                if (storedSlots[i] == null && expectedSlots[i] == null)
                    return i;
            }
            return -1;
        }
    }

    public int freeSlotCount
    {
        get { return System.Math.Max(0, capacity - storedCount - expectedCount); }
    }

    public bool HasRoom()
    {
        return nextAvailableSlotId >= 0;
    }

    /// <summary>
    /// Whether the block takes this item type at all (a pile may be kept for one type).
    /// </summary>
    public bool Accepts(ItemID itemTypeId)
    {
        return storageOffset == null || storageOffset.restrictedItemTypeId == ItemID._NONE || storageOffset.restrictedItemTypeId == itemTypeId;
    }

    void EnsureSlots(int count)
    {
        while (storedSlots.Count < count)
        {
            storedSlots.Add(null);
            expectedSlots.Add(null);
        }
    }

    /// <summary>
    /// Reserves a free slot for an item on its way. With isForced a full block grows a slot.
    /// Returns null when there is no room.
    /// </summary>
    public ItemStorageLocation ExpectItem(Item item, bool isForced = false)
    {
        int slotId = nextAvailableSlotId;
        if (slotId < 0)
        {
            if (!isForced)
                return null;
            slotId = storedSlots.Count;
            EnsureSlots(slotId + 1);
        }
        expectedSlots[slotId] = item;
        expectedCount++;
        return new ItemStorageLocation(this, slotId);
    }

    /// <summary>
    /// Frees the slot reserved for the item; nothing happens when it was not expected there.
    /// </summary>
    public void UnExpectItem(Item item, ItemStorageLocation location)
    {
        int slotId = location != null && location.storageBlock == this ? location.slotId : expectedSlots.IndexOf(item);
        if (slotId < 0 || slotId >= expectedSlots.Count || expectedSlots[slotId] != item)
        {
            slotId = expectedSlots.IndexOf(item);
            if (slotId < 0)
                return;
        }
        expectedSlots[slotId] = null;
        expectedCount--;
    }

    public bool IsExpecting(Item item)
    {
        return expectedSlots.Contains(item);
    }

    /// <summary>
    /// Puts the item into the slot (its reserved one, or any free one) and returns that location.
    /// </summary>
    public ItemStorageLocation StoreItem(Item item, int slotId)
    {
        if (slotId < 0 || slotId >= storedSlots.Count || storedSlots[slotId] != null)
        {
            slotId = expectedSlots.IndexOf(item);
            if (slotId < 0 || storedSlots[slotId] != null)
                slotId = nextAvailableSlotId;
            if (slotId < 0)
            {
                slotId = storedSlots.Count;
                EnsureSlots(slotId + 1);
            }
        }
        if (expectedSlots[slotId] == item)
        {
            expectedSlots[slotId] = null;
            expectedCount--;
        }
        storedSlots[slotId] = item;
        storedCount++;
        return new ItemStorageLocation(this, slotId);
    }

    public bool RemoveItem(Item item)
    {
        int slotId = storedSlots.IndexOf(item);
        if (slotId < 0)
            return false;
        storedSlots[slotId] = null;
        storedCount--;
        return true;
    }

    public void RestoreStoredItem(Item item, int slotId)
    {
        EnsureSlots(slotId + 1);
        if (storedSlots[slotId] == null)
            storedCount++;
        storedSlots[slotId] = item;
    }

    public void RestoreExpectedItem(Item item, int slotId)
    {
        EnsureSlots(slotId + 1);
        if (expectedSlots[slotId] == null)
            expectedCount++;
        expectedSlots[slotId] = item;
    }

    public void GetStoredItems(List<Item> items)
    {
        for (int i = 0; i < storedSlots.Count; i++)
        {
            if (storedSlots[i] != null)
                items.Add(storedSlots[i]);
        }
    }

    public void GetExpectedItems(List<Item> items)
    {
        for (int i = 0; i < expectedSlots.Count; i++)
        {
            if (expectedSlots[i] != null)
                items.Add(expectedSlots[i]);
        }
    }

    public StorageBlockRef GetRef()
    {
        return new StorageBlockRef
        {
            entityUId = entityStorage != null && entityStorage.entity != null ? entityStorage.entity.uid : -1,
            storageTypeId = entityStorage != null ? entityStorage.typeId : EntityDataComponent.TypeID.Storage,
            blockIndex = index,
        };
    }

    public override string ToString()
    {
        return ReusableData.FormatString("StorageBlock[{0} #{1} {2}/{3}]", entityStorage != null ? entityStorage.entity : null, index, storedCount, capacity);
    }

    /// <summary>
    /// Written as its ref, so that it reads back as a StorageBlockRef.
    /// </summary>
    public int Serialise(byte[] buffer, int offset)
    {
        return GetRef().Serialise(buffer, offset);
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        StorageBlockRef blockRef = new StorageBlockRef();
        offset = blockRef.Deserialise(buffer, offset);
        index = blockRef.blockIndex;
        return offset;
    }
}
