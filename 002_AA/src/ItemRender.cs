using UnityEngine;

/// <summary>
/// View of an item: it sits in its storage slot, or rides on the unit carrying it.
/// </summary>
public class ItemRender : EntityRender
{
    /// <summary>
    /// Items on one shelf lie in a grid two wide; each shelf is this high (world units).
    /// </summary>
    const float ITEM_HEIGHT = 0.12f;
    const float DEFAULT_SLOT_OFFSET = 0.25f;
    static readonly Vector3 carryOffset = new Vector3(0f, 0.5f, 0f);

    protected Item item;

    public override void OnCreation(Entity entity)
    {
        item = entity as Item;
        base.OnCreation(entity);
        Refresh();
    }

    public override void Reset()
    {
        item = null;
        base.Reset();
    }

    void Refresh()
    {
        if (item.currentStorageLocation != null)
            PlaceInStorage(item.currentStorageLocation);
        else if (item.assignedUnit != null && item.assignedUnit.GetRender() != null)
            AttachTo(item.assignedUnit.GetRender());
    }

    void PlaceInStorage(ItemStorageLocation location)
    {
        // An event dispatched after the item moved on may name a slot it has already left.
        if (location == null || location.storageBlock == null)
            return;
        transform.SetParent(GameRender.instance.effectsHolder);
        transform.position = GetStoragePosition(location, false, Space.World, item);
    }

    void AttachTo(EntityRender carrier)
    {
        transform.SetParent(carrier.transform);
        transform.localPosition = carryOffset;
        transform.localRotation = Quaternion.identity;
    }

    public override bool ProcessEvent(EntityEvent entityEvent)
    {
        if (base.ProcessEvent(entityEvent))
            return true;

        switch (entityEvent.type)
        {
            case EntityEvent.Type.ItemAddedToStorage:
                PlaceInStorage(((ItemAddedToStorageEvent)entityEvent).itemStorageLocation);
                return true;
            case EntityEvent.Type.ItemPickedUp:
                Refresh();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Where an item in the slot lies: Space.Self gives the position relative to the storing
    /// entity's origin, Space.World passes it through that entity's render (or its layer's ground
    /// when it has none). isDropStart gives the point one shelf above, where a drop begins.
    /// </summary>
    public static Vector3 GetStoragePosition(ItemStorageLocation location, bool isDropStart, Space space, Item item)
    {
        StorageBlock block = location.storageBlock;
        StorageOffset offset = block.storageOffset;
        int perLevel = offset != null && offset.shelfItemSlotCount > 0 ? offset.shelfItemSlotCount : StorageBlock.SLOTS_PER_LEVEL;
        int slot = location.slotId % perLevel;
        int level = location.GetShelfLevel() + (isDropStart ? 1 : 0);
        float slotOffset = offset != null && offset.slotOffset > 0f ? offset.slotOffset : DEFAULT_SLOT_OFFSET;

        Vector3 local = new Vector3(block.coord.x + ((slot % 2) - 0.5f) * slotOffset, level * ITEM_HEIGHT, block.coord.y + ((slot / 2) - 0.5f) * slotOffset);
        if (offset != null)
        {
            local.x += offset.centreOffset.x;
            local.z += offset.centreOffset.y;
            local.y += offset.heightOffset;
        }
        if (space == Space.Self)
            return local;

        Entity holder = block.entityStorage != null ? block.entityStorage.entity : null;
        EntityRender holderRender = holder != null ? holder.GetRender() : null;
        if (holderRender != null)
            return holderRender.GetTransformPoint(local);

        FloorTileLayer layer = location.GetLayer();
        if (layer == null)
            return local;
        Vector3 ground = GameRender.instance.floorRender.GetGroundLocation(layer);
        return ground + new Vector3(local.x - block.coord.x, local.y, local.z - block.coord.y);
    }
}
