/*
 * Places a building's view on its real or temporary main layer, with rotation and mirroring. It
 * maps building events to overridable hooks: production start and stop, trigger-group resets,
 * burning and ruin effects, hits, damage, owner change and sub-actions. It keeps pooled helpers,
 * namely the in-world overlay holder and a blessing effect. InstantRefresh decides whether the
 * overlay exists from the state and owner. Reset returns every pooled piece before the building
 * reference is dropped. CustomUpdate drives the production clip only while the first worker is
 * processing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base view of a building. It stands on the building's main layer, turns building events into
/// worker, destruction, military and owner hooks, and keeps the in-world overlay holder of an own,
/// placed building. Subclasses handle only the events ProcessEvent here leaves unhandled.
/// </summary>
public class BuildingRender : EntityRender
{
    [Header("Building")]
    public Transform customAudioTfm;
    public BuildingProductionRender productionRender;
    public BotGeneratorRender botGeneratorRender;
    public BuildingRenderDestructionComp destructionComp;
    public BuildingRenderDestructionCompleteComp destructionCompleteComp;
    /// <summary>
    /// Sound trigger groups, keyed by their buildingState in animTriggerDict.
    /// </summary>
    public List<AnimationTriggerGroup> animTriggerGroups = new List<AnimationTriggerGroup>();

    protected Building building;
    /// <summary>
    /// Rebuilt in OnCreation; if two groups share a state, the later one in the list wins.
    /// </summary>
    protected Dictionary<Building.State, AnimationTriggerGroup> animTriggerDict = new Dictionary<Building.State, AnimationTriggerGroup>();

    /// <summary>
    /// Taken from the asset pool and non-null only for a placed, undestroyed building owned by the
    /// local player.
    /// </summary>
    public InWorldEntityOverlayHolderUI overlayHolder { get; private set; }

    /// <summary>
    /// Pooled effect, non-null exactly while the blessing is shown.
    /// </summary>
    BuildingBlessingEffectRender blessingEffect;

    public override void OnCreation(Entity entity)
    {
        building = entity as Building;
        base.OnCreation(entity);

        if (customAudioTfm == null)
            customAudioTfm = transform;

        // Cleared so that a render created again after Reset holds only this creation's groups.
        animTriggerDict.Clear();
        foreach (AnimationTriggerGroup group in animTriggerGroups)
        {
            group.Init();
            animTriggerDict[group.buildingState] = group;
        }

        if (productionRender != null)
            productionRender.Init(this);

        // A TEMPORARY building is still being placed, so it follows the temporary occupier data.
        if (building.state == Building.State.TEMPORARY)
            OnTempPositionUpdated();
        else
            OnPositionUpdated();

        InstantRefresh();
    }

    public override void Reset()
    {
        // Pooled pieces go back before the building reference is cleared.
        ReleaseOverlayHolder();
        ToggleBlessing(false);
        if (productionRender != null)
            productionRender.Reset();
        foreach (AnimationTriggerGroup group in animTriggerDict.Values)
            group.OnDestroy();
        if (destructionComp != null)
            destructionComp.Reset();
        if (destructionCompleteComp != null)
            destructionCompleteComp.Reset();
        building = null;

        base.Reset();
    }

    /// <summary>
    /// Brings the render in line with the building's current state in one step; the overlay
    /// holder exists only for the local player's placed buildings.
    /// </summary>
    protected virtual void InstantRefresh()
    {
        if (productionRender != null)
            productionRender.InstantRefresh();

        // Every condition must hold. A destroyed building, a foreign or ownerless building, or one
        // still being placed loses its overlay.
        bool needsOverlay = building.state != Building.State.TEMPORARY && !building.isDestroyed
            && building.ownerData != null && building.ownerData.owner != null && building.ownerData.owner.IsMe();
        // An existing holder is kept, so repeated refreshes do not create a second one.
        if (needsOverlay && overlayHolder == null)
        {
            overlayHolder = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldEntityOverlayHolderUI>();
            overlayHolder.Init(building, this);
            overlayHolder.Activate(GameUI.instance.inWorldOverlayHolder, true);
            overlayHolder.Redraw(InWorldEntityOverlayHolderUI.RefreshTypes._ALL);
        }
        else if (!needsOverlay)
        {
            ReleaseOverlayHolder();
        }
    }

    void ReleaseOverlayHolder()
    {
        if (overlayHolder == null)
            return;
        // Returns the holder to the pool; the property is then cleared so it is never reused from
        // here.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItem(overlayHolder);
        overlayHolder = null;
    }

    protected override void OnPositionUpdated()
    {
        if (building.occupierData != null && building.occupierData.mainBaseLayer != null)
            PlaceOnLayer(building.occupierData.mainBaseLayer, building.occupierData.rotation);
    }

    protected override void OnTempPositionUpdated()
    {
        if (building.tempOccupierData != null && building.tempOccupierData.mainBaseLayer != null)
            PlaceOnLayer(building.tempOccupierData.mainBaseLayer, building.tempOccupierData.rotation);
    }

    void PlaceOnLayer(FloorTileLayer layer, FloorIntVector2 rotation)
    {
        GameRender.instance.floorRender.SetGroundLocationDirect(transform, layer);
        // The rotation becomes a turn about the vertical axis. A flipped building is mirrored by a
        // negative x scale.
        transform.rotation = Quaternion.Euler(0f, rotation.ConvertToDegrees(), 0f);
        transform.localScale = building.isFlipped ? new Vector3(-1f, 1f, 1f) : Vector3.one;
    }

    protected override void OnEventStateChange()
    {
        InstantRefresh();
    }

    /// <summary>
    /// A building placed as a construction site raises dust where it stands.
    /// </summary>
    protected override void OnEventCreation()
    {
        // Only buildings created as construction sites raise dust; the effect returns itself to
        // the pool once played.
        if (building.state != Building.State.UNDER_CONSTRUCTION)
            return;
        PlaceBuildingDustEffectRender dust = ResourceSingleton<AssetPoolManager>.Instance.Get<PlaceBuildingDustEffectRender>();
        dust.Activate();
        dust.transform.position = transform.position;
        dust.AutoPlayAndDestroy();
    }

    void ToggleBlessing(bool isOn)
    {
        // Calling with the current state does nothing, so repeated blessing events cannot stack
        // effects.
        if (isOn && blessingEffect == null)
        {
            blessingEffect = ResourceSingleton<AssetPoolManager>.Instance.Get<BuildingBlessingEffectRender>();
            blessingEffect.Activate(transform, true);
            blessingEffect.AutoPlay();
        }
        else if (!isOn && blessingEffect != null)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(blessingEffect);
            blessingEffect = null;
        }
    }

    protected virtual void OnStartWorkerProcessing()
    {
        if (productionRender != null)
            productionRender.OnStartWorkerProcessing();
    }

    protected virtual void OnStopWorkerProcessing()
    {
        if (productionRender != null)
            productionRender.OnStopWorkerProcessing();
    }

    /// <summary>
    /// One work cycle ended; the trigger groups start their rounds again.
    /// </summary>
    protected virtual void OnCompleteWorkerProcessing()
    {
        // Each trigger group starts its round again for the next cycle.
        foreach (AnimationTriggerGroup group in animTriggerDict.Values)
            group.Reset();
    }

    /// <summary>
    /// Shows the burning of a destroyed building; a building torn down while still under
    /// construction does not burn.
    /// </summary>
    public virtual void OnStartDestruction(bool isUnderConstruction, bool isStarting)
    {
        // A site torn down during construction shows no burning.
        if (!isUnderConstruction && destructionComp != null)
            destructionComp.Activate(isStarting);
    }

    protected virtual void OnDestructionComplete()
    {
        // The burning stops before the ruin effect starts.
        if (destructionComp != null)
            destructionComp.Deactivate();
        if (destructionCompleteComp != null)
            destructionCompleteComp.Activate();
    }

    protected virtual void OnEventTakeHit(FloorVector3 pos, bool isFirst)
    {
    }

    protected virtual void OnEventTakeDamage(int amount)
    {
    }

    protected virtual void OnOwnerChanged()
    {
        // The old holder is released first, so InstantRefresh creates a fresh one only if the new
        // owner is the local player.
        ReleaseOverlayHolder();
        InstantRefresh();
    }

    protected virtual void OnSubActionEvent(EntityEvent entityEvent)
    {
    }

    public override bool ProcessEvent(EntityEvent entityEvent)
    {
        // The base class gets the first chance; an event it handles is not seen here.
        if (base.ProcessEvent(entityEvent))
            return true;

        switch (entityEvent.type)
        {
            case EntityEvent.Type.BuildingStartProcessing: OnStartWorkerProcessing(); return true;
            // The cycle's trigger reset runs before production stops.
            case EntityEvent.Type.BuildingCompleteProcessing: OnCompleteWorkerProcessing(); OnStopWorkerProcessing(); return true;
            case EntityEvent.Type.BuildingCancelProcessing: OnStopWorkerProcessing(); return true;
            case EntityEvent.Type.BuildingConstructionCompleted:
            // A finished construction or upgrade can change what the overlay needs, so the render
            // refreshes fully.
            case EntityEvent.Type.BuildingUpgradeCompleted: InstantRefresh(); return true;
            case EntityEvent.Type.BuildingStartDestruction1: OnStartDestruction(building.IsUnderConstruction(), true); return true;
            case EntityEvent.Type.BuildingDestructionComplete: OnDestructionComplete(); return true;
            case EntityEvent.Type.BuildingChangedOwner: OnOwnerChanged(); return true;
            case EntityEvent.Type.BuildingSubAction: OnSubActionEvent(entityEvent); return true;
            // targetInt 1 means blessed.
            case EntityEvent.Type.BuildingBlessingChanged: ToggleBlessing(entityEvent.targetInt == 1); return true;
            case EntityEvent.Type.MilitaryTakeHit:
                BuildingMilitaryTakeHitEvent hitEvent = (BuildingMilitaryTakeHitEvent)entityEvent;
                OnEventTakeHit(hitEvent.pos, hitEvent.isFirst);
                return true;
            // targetInt carries the damage taken.
            case EntityEvent.Type.MilitaryTakeDamage: OnEventTakeDamage(entityEvent.targetInt); return true;
        }
        // Unhandled events return false, leaving them to subclasses.
        return false;
    }

    /// <summary>
    /// The production clip follows the first worker while it processes, on frames flagged for
    /// animation.
    /// </summary>
    public override bool CustomUpdate()
    {
        // Stops here when the base update declines or the render has no building.
        if (!base.CustomUpdate() || building == null)
            return false;

        // Runs only on frames flagged for animation and while the first worker is processing.
        if (productionRender != null && (entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION
            && building.workerUnits.Count > 0 && building.workerUnits[0].state == Unit.State.WORKER_PROCESSING)
        {
            productionRender.CustomUpdate();
        }
        return true;
    }
}
