/// <summary>
/// A saved pointer to a storage block: the entity that owns it, the type id of the storage
/// component on that entity, and the block's index in that component.
/// </summary>
public class StorageBlockRef : ISerialisable
{
    public int entityUId = -1;
    public EntityDataComponent.TypeID storageTypeId;
    public int blockIndex;

    /// <summary>
    /// The live block, or null when the entity, its storage or the block is gone.
    /// </summary>
    public StorageBlock GetStorageBlock()
    {
        Entity entity = Game.instance.GetEntityByUId<Entity>(entityUId);
        if (entity == null)
            return null;
        EntityStorageData storage = entity.GetDataComponent<EntityStorageData>(storageTypeId);
        return storage != null ? storage.FindStorageBlockByRef(this) : null;
    }

    public override bool Equals(object obj)
    {
        StorageBlockRef other = obj as StorageBlockRef;
        return other != null && other.entityUId == entityUId && other.storageTypeId == storageTypeId && other.blockIndex == blockIndex;
    }

    public override int GetHashCode()
    {
        return (entityUId * 397 ^ (int)storageTypeId) * 31 + blockIndex;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("StorageBlockRef[{0}:{1}:{2}]", entityUId, storageTypeId, blockIndex);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(entityUId, buffer, offset);
        offset = DataEncoder.Encode(storageTypeId, buffer, offset);
        offset = DataEncoder.Encode(blockIndex, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out entityUId, buffer, offset);
        offset = DataEncoder.Decode(out storageTypeId, buffer, offset);
        offset = DataEncoder.Decode(out blockIndex, buffer, offset);
        return offset;
    }
}
