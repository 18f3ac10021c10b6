/*
 * Base of every thing on the map: a uid, its kind (EntityInfo.Type) and byte type id, its info
 * record, and a list of data components (owner, occupier, timestamps, storage, locomotor, ...) that
 * it creates, saves and loads. Subclasses write their own fields and then call base.Serialise, so
 * the entity's own part (uid, then the components) is the last part of each record. Each component
 * is saved as its byte type id followed by its data, so loading can build it before reading it.
 * Events for the render are queued with the render manager (GameRender), which hands them to the
 * entity's render at the end of the frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Entity : IExtSerialisable
{
    /// <summary>
    /// Preview (temporary) entities take uids counted down from these, one per type id, so they
    /// never meet the uids of real entities, which count up from 0.
    /// </summary>
    public const int UID_TEMP_FLORA = int.MaxValue - 100000;
    public const int UID_TEMP_UTILITY = int.MaxValue - 101000;
    public const int UID_TEMP_BUILDING = int.MaxValue - 102000;

    public int uid = -1;
    public EntityInfo.Type type = EntityInfo.Type._NONE;
    /// <summary>
    /// Set on creation; after loading it is looked up again from the codex on first use.
    /// </summary>
    public EntityInfo info;
    public bool isDestroyed { get; private set; }
    public bool isCreated { get; private set; }
    public EntityDirtyType dirtyTypes;

    public List<EntityDataComponent> dataComponents = new List<EntityDataComponent>();
    public EntityOwnerData ownerData;
    public EntityOccupierData occupierData;
    public EntityTimestampData timestampData;
    public EntityCustomMetaData customMetaData;
    public EntityStorageData storageData;
    public EntityLocomotorData locomotorData;
    public EntityDirectLocomotorData directLocomotorData;

    public event Action<Entity> onDestroyed;

    EntityRender render;
    bool isPreparedDestroy;

    public virtual byte byteTypeId { get; set; }

    #region CREATION

    /// <summary>
    /// Makes an entity of the class that fits T and the type id (a Tree for a tree flora id, a
    /// LumberjackUnit for the lumberjack unit id, ...), with its kind, type id and info set.
    /// </summary>
    public static T GenerateObject<T>(byte byteTypeId) where T : Entity
    {
        Type entityClass = EntityClassResolver.Resolve(typeof(T), byteTypeId);
        T entity = (T)Activator.CreateInstance(entityClass);
        entity.byteTypeId = byteTypeId;
        entity.type = EntityInfo.GetEntityType(entity);
        entity.info = null;
        return entity;
    }

    /// <summary>
    /// Runs last in every subclass creation: components finish their setup, caches are built and
    /// the creation event is sent.
    /// </summary>
    public virtual void OnCreation()
    {
        if (type == EntityInfo.Type._NONE)
            type = EntityInfo.GetEntityType(this);
        isCreated = true;
        for (int i = 0; i < dataComponents.Count; i++)
            dataComponents[i].OnPostCreation();
        CacheAndListeners();
        AddEvent(EntityEvent.Type.OnCreation);
    }

    public virtual void OnPostDeserialise()
    {
        if (type == EntityInfo.Type._NONE)
            type = EntityInfo.GetEntityType(this);
        isCreated = true;
        for (int i = 0; i < dataComponents.Count; i++)
            dataComponents[i].OnPostDeserialise(this);
        CacheAndListeners();
    }

    void CacheAndListeners()
    {
        OnCacheAndListeners();
        for (int i = 0; i < dataComponents.Count; i++)
            dataComponents[i].OnCacheAndListeners();
    }

    protected virtual void OnCacheAndListeners()
    {
    }

    /// <summary>
    /// Called by the game when the entity leaves the world.
    /// </summary>
    /// <summary>
    /// Starts the entity's removal, caused by destroyer (null: nobody). An entity without a
    /// destruction process of its own (see overrides) is removed at once.
    /// </summary>
    public virtual void StartDestruction(Player destroyer = null)
    {
        Game.instance.DestroyEntity(this);
    }

    public void Destroy()
    {
        if (isDestroyed)
            return;
        isDestroyed = true;
        OnDestroy();
        AddEvent(EntityEvent.Type.EntityDestroyed);
        onDestroyed?.Invoke(this);
    }

    protected virtual void OnDestroy()
    {
        for (int i = dataComponents.Count; i-- > 0;)
            dataComponents[i].OnDestroy();
    }

    #endregion

    #region INFO

    public T GetInfo<T>() where T : EntityInfo
    {
        if (info == null && Game.instance != null && Game.instance.codex != null)
            info = Game.instance.codex.GetEntityInfo(type == EntityInfo.Type._NONE ? EntityInfo.GetEntityType(this) : type, byteTypeId);
        return info as T;
    }

    public virtual string GetName()
    {
        if (customMetaData != null && !string.IsNullOrEmpty(customMetaData.name))
            return customMetaData.name;
        EntityInfo entityInfo = GetInfo<EntityInfo>();
        return entityInfo != null ? entityInfo.GetName() : GetType().Name;
    }

    public virtual string GetStatus()
    {
        return "";
    }

    /// <summary>True once the player has named this entity.</summary>
    public bool HasCustomName()
    {
        return customMetaData != null && customMetaData.isCustom;
    }

    public virtual void SetName(string name, bool isCustom)
    {
        if (customMetaData == null)
            CreateDataComponent(new EntityCustomMetaData());
        customMetaData.SetName(name, isCustom);
    }

    public bool Is(StructureID structureTypeId)
    {
        return this is Structure structure && structure.typeId == structureTypeId;
    }

    public bool Is(WaterContentID waterContentTypeId)
    {
        return this is WaterContent waterContent && waterContent.typeId == waterContentTypeId;
    }

    /// <summary>
    /// A preview made for a prepared command; only previews carry temporary occupier data.
    /// </summary>
    public bool IsPreparedEntity()
    {
        return GetDataComponent<EntityTemporaryOccupierData>(EntityDataComponent.TypeID.Temp_Occupier) != null;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("[{0}({1})]", GetType().Name, uid);
    }

    #endregion

    #region OWNER / OCCUPIER

    public void SetOwner(Player owner)
    {
        if (ownerData == null)
            CreateDataComponent(new EntityOwnerData());
        ownerData.SetOwner(owner);
    }

    public void SetOccupier(FloorTileLayer.OccupierType occupierType, FloorTileLayer mainBaseLayer, FloorIntVector2 mainBaseCoord, FloorIntVector2 rotation, List<FloorTileLayer> additionalBaseLayers, List<FloorTileLayer> entranceLayers = null)
    {
        if (occupierData == null)
            CreateDataComponent(new EntityOccupierData());
        occupierData.SetLayers(occupierType, mainBaseLayer, mainBaseCoord, rotation, additionalBaseLayers, entranceLayers);
    }

    public virtual bool CanRemove(out ValidityResultType resultType)
    {
        resultType = ValidityResultType.None;
        if (isDestroyed)
            return false;
        if (isPreparedDestroy)
        {
            resultType = ValidityResultType.CantDestroy_CommandPrepared;
            return false;
        }
        return true;
    }

    public virtual void SetPreparedDestroy()
    {
        isPreparedDestroy = true;
    }

    public virtual void UnsetPreparedDestroy()
    {
        isPreparedDestroy = false;
    }

    public virtual bool CanDeconstruct()
    {
        return false;
    }

    public virtual bool IsDeconstructing()
    {
        return false;
    }

    #endregion

    #region DATA COMPONENTS

    public EntityDataComponent CreateDataComponent(EntityDataComponent dataComp)
    {
        dataComponents.Add(dataComp);
        // Linked before OnCreation: some components read their info before calling base.
        dataComp.entity = this;
        dataComp.OnCreation(this);
        AssignDataComponent(dataComp);
        // Components added to a live entity get the hooks the others had at creation.
        if (isCreated)
        {
            dataComp.OnPostCreation();
            dataComp.OnCacheAndListeners();
        }
        return dataComp;
    }

    public void CreateDataComponents(List<EntityDataComponent> dataComps)
    {
        for (int i = 0; i < dataComps.Count; i++)
            CreateDataComponent(dataComps[i]);
    }

    /// <summary>
    /// Keeps typed references to the common components; subclasses add their own.
    /// </summary>
    protected virtual void AssignDataComponent(EntityDataComponent dataComp)
    {
        switch (dataComp.typeId)
        {
            case EntityDataComponent.TypeID.Owner: ownerData = (EntityOwnerData)dataComp; break;
            case EntityDataComponent.TypeID.Occupier: occupierData = (EntityOccupierData)dataComp; break;
            case EntityDataComponent.TypeID.Timestamp: timestampData = (EntityTimestampData)dataComp; break;
            case EntityDataComponent.TypeID.Custom_Meta: customMetaData = (EntityCustomMetaData)dataComp; break;
            case EntityDataComponent.TypeID.Storage: storageData = (EntityStorageData)dataComp; break;
            case EntityDataComponent.TypeID.Locomotor: locomotorData = (EntityLocomotorData)dataComp; break;
            case EntityDataComponent.TypeID.Direct_Locomotor: directLocomotorData = (EntityDirectLocomotorData)dataComp; break;
        }
    }

    public T GetDataComponent<T>(EntityDataComponent.TypeID typeId) where T : EntityDataComponent
    {
        for (int i = 0; i < dataComponents.Count; i++)
        {
            if (dataComponents[i].typeId == typeId)
                return dataComponents[i] as T;
        }
        return null;
    }

    /// <summary>
    /// The block a saved ref points at, from this entity's storage component of the ref's type.
    /// </summary>
    public StorageBlock FindStorageBlockByRef(StorageBlockRef storageBlockRef)
    {
        EntityStorageData storage = GetDataComponent<EntityStorageData>(storageBlockRef.storageTypeId);
        return storage != null ? storage.FindStorageBlockByRef(storageBlockRef) : null;
    }

    public void RemoveDataComponent(EntityDataComponent dataComp)
    {
        if (dataComponents.Remove(dataComp))
            dataComp.OnDestroy();
    }

    public void CreateTimestampData()
    {
        if (timestampData == null)
            CreateDataComponent(new EntityTimestampData());
    }

    public void CreateStorage()
    {
        if (storageData == null)
            CreateDataComponent(new EntityStorageData());
    }

    public void CreateLocomotor(FloorTileLayer layer, FloorIntVector2 direction)
    {
        if (locomotorData == null)
            CreateDataComponent(new EntityLocomotorData());
        locomotorData.SetInstantlyToLayer(layer, direction);
    }

    public void CreateDirectLocomotor()
    {
        if (directLocomotorData == null)
            CreateDataComponent(new EntityDirectLocomotorData());
    }

    /// <summary>
    /// A timestamp of this entity fell due. Returns true when the action was handled.
    /// </summary>
    public virtual bool ProcessAction(int action)
    {
        return false;
    }

    public virtual void ReachDestination()
    {
    }

    public virtual void CustomUpdate()
    {
        if (locomotorData != null)
            locomotorData.CustomUpdate();
    }

    #endregion

    #region DIRTY / EVENTS / RENDER

    public void SetDirty(EntityDirtyType dirtyType)
    {
        dirtyTypes |= dirtyType;
    }

    public void UnsetDirty(EntityDirtyType dirtyType)
    {
        dirtyTypes &= ~dirtyType;
    }

    public void ClearDirty()
    {
        dirtyTypes = EntityDirtyType.NONE;
    }

    /// <summary>
    /// Queues an event for this entity's render. A prepared event (a subclass carrying more data) is
    /// filled in and sent instead of a plain one.
    /// </summary>
    public void AddEvent(EntityEvent.Type eventType, int targetInt = 0, EntityEvent presetEvent = null)
    {
        EntityEvent entityEvent = presetEvent ?? new EntityEvent();
        entityEvent.entityUId = uid;
        entityEvent.type = eventType;
        entityEvent.targetInt = targetInt;
        entityEvent.tick = Game.instance != null ? Game.instance.gameTick : 0;
        if (GameRender.instance != null)
            GameRender.instance.QueueEntityEvent(this, entityEvent);
    }

    public void AddBuildingRemovedEvent(List<FloorIntVector2> removedLayerCoords)
    {
        BuildingRemovedEvent entityEvent = new BuildingRemovedEvent();
        entityEvent.floorCoords = new List<FloorIntVector2>(removedLayerCoords);
        AddEvent(EntityEvent.Type.BuildingRemoved, 0, entityEvent);
    }

    public void AddItemAddedToStorageEvent(ItemStorageLocation itemStorageLocation)
    {
        AddEvent(EntityEvent.Type.ItemAddedToStorage, 0, new ItemAddedToStorageEvent { itemStorageLocation = itemStorageLocation });
    }

    public void AddItemDroppedWithinStorageEvent(ItemStorageLocation itemStorageLocation)
    {
        AddEvent(EntityEvent.Type.ItemStartDropWithinStorage, 0, new ItemDroppedWithinStorageEvent { storageLocation = itemStorageLocation });
    }

    public void AddItemNudgedWithinStorageEvent(ItemStorageLocation fromLocation, ItemStorageLocation toLocation)
    {
        AddEvent(EntityEvent.Type.ItemStartMoveWithinStorage, 0, new ItemNudgedWithinStorageEvent { fromStorageLocation = fromLocation, toStorageLocation = toLocation });
    }

    public void AddBoatItemAddedToStorageEvent(Item item, ItemStorageLocation itemStorageLocation)
    {
        AddEvent(EntityEvent.Type.BoatItemAddedToStorage, 0, new BoatItemAddedToStorageEvent { item = item, itemStorageLocation = itemStorageLocation });
    }

    public void AddTrainItemAddedToStorageEvent(Item item, ItemStorageLocation itemStorageLocation)
    {
        AddEvent(EntityEvent.Type.TrainItemAddedToStorage, 0, new TrainItemAddedToStorageEvent { item = item, itemStorageLocation = itemStorageLocation });
    }

    public void AddVegetableFieldHarvestTileEvent(FloorIntVector2 coord)
    {
        AddEvent(EntityEvent.Type.FieldHarvestTile, 0, new FieldHarvestTileEvent { coord = coord });
    }

    public void AddVictoryPointScoredEvent(EntityEvent.Type eventType, Player player, int amount)
    {
        AddEvent(eventType, amount, new VictoryPointScoredEvent { player = player, amount = amount, sourceEntity = this });
    }

    /// <summary>
    /// Makes the render of this entity (see EntityClassResolver.ResolveRender), standing on the
    /// entity's tile. Returns false when a render already exists or none fits.
    /// </summary>
    public virtual bool CreateRender()
    {
        if (render != null || isDestroyed)
            return false;
        Type renderType = EntityClassResolver.ResolveRender(this);
        if (renderType == null)
            return false;
        // The render prefab (a placeholder with its serialized parts when no asset exists).
        render = (EntityRender)UnityEngine.Object.Instantiate(Resources.Load(renderType.Name, renderType), GameRender.instance.transform);
        FloorTileLayer layer = GetRenderLayer();
        if (layer != null)
            GameRender.instance.floorRender.SetGroundLocationDirect(render.transform, layer);
        render.OnCreation(this);
        return true;
    }

    /// <summary>
    /// The tile the entity stands on: its placed or previewed main tile, else where it walks.
    /// </summary>
    FloorTileLayer GetRenderLayer()
    {
        if (occupierData != null && occupierData.mainBaseLayer != null)
            return occupierData.mainBaseLayer;
        EntityTemporaryOccupierData tempOccupierData = GetDataComponent<EntityTemporaryOccupierData>(EntityDataComponent.TypeID.Temp_Occupier);
        if (tempOccupierData != null && tempOccupierData.mainBaseLayer != null)
            return tempOccupierData.mainBaseLayer;
        return locomotorData != null ? locomotorData.currentLayer : null;
    }

    public virtual void DestroyRender()
    {
        if (render == null)
            return;
        EntityRender oldRender = render;
        render = null;
        oldRender.Reset();
        UnityEngine.Object.Destroy(oldRender.gameObject);
    }

    public EntityRender GetRender()
    {
        return render;
    }

    public bool TryGetRender(out EntityRender entityRender)
    {
        entityRender = render;
        return entityRender != null;
    }

    public bool TryGetRender<T>(out T entityRender) where T : EntityRender
    {
        entityRender = render as T;
        return entityRender != null;
    }

    #endregion

    #region SERIALISE

    public virtual int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(uid, buffer, offset);
        offset = DataEncoder.Encode(dataComponents.Count, buffer, offset);
        for (int i = 0; i < dataComponents.Count; i++)
        {
            offset = DataEncoder.Encode(dataComponents[i].byteTypeId, buffer, offset);
            offset = dataComponents[i].Serialise(buffer, offset);
        }
        return offset;
    }

    public virtual int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out uid, buffer, offset);
        int count;
        offset = DataEncoder.Decode(out count, buffer, offset);
        dataComponents.Clear();
        for (int i = 0; i < count; i++)
        {
            byte compTypeId;
            offset = DataEncoder.Decode(out compTypeId, buffer, offset);
            EntityDataComponent dataComp = SerialiseFactory.Create<EntityDataComponent>(compTypeId);
            offset = dataComp.Deserialise(buffer, offset);
            dataComp.entity = this;
            dataComponents.Add(dataComp);
            AssignDataComponent(dataComp);
        }
        return offset;
    }

    #endregion
}
