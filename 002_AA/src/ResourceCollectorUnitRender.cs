/*
 * Renders a resource collector that can carry one of several natural-resource models, each a child
 * tagged with its NaturalResourceID. On creation the tagged items are indexed by type and hidden,
 * then the carried item and the carry or idle pose are set from the unit; UnitToggleRawMaterial
 * events repeat that step. While processing, the work clip is posed from job progress across the
 * trigger group's rounds. Each chop trigger spawns a pooled pickaxe effect (clay or generic, by
 * the building's target resource), plays its sound and sets a struggling face. A power pack
 * follows colour and fuel as in the other worker renders.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class ResourceCollectorUnitRender : UnitRender {
    [Header("Resource Collector")]
    public Transform axeStrikeHolder;

    /// <summary>
    /// Each item's naturalResourceTypeId becomes its dictionary key; if two items share a type, the
    /// later one in the list takes the entry.
    /// </summary>
    public List<ResourceCollectorUnitRenderNaturalResourceItem> naturalResourceItems;
    public UnitPowerPackHolder powerPack;
    /// <summary>
    /// Filled in OnCreation; keys are compared through NaturalResourceIDComparer.instance.
    /// </summary>
    private Dictionary<NaturalResourceID, ResourceCollectorUnitRenderNaturalResourceItem> naturalResourceItemDict = new Dictionary<NaturalResourceID, ResourceCollectorUnitRenderNaturalResourceItem>(NaturalResourceIDComparer.instance);

    private NaturalResourceID targetNaturalResourceTypeId;

    private const string ANIM_IDLE = "ResourceCollector_Idle";
    private const string ANIM_CARRYING_ITEM = "ResourceCollector_Carry";
    
    #region Implementation
    protected override void OnChangeColour() {
        base.OnChangeColour();
        
        powerPack.UpdateColour();
    }

    protected override void InstantRefresh() {
        base.InstantRefresh();
        // Only turns the carried item on; items already showing are not hidden here.
        if ( ((ResourceCollectorUnit) entity).IsCarryingRawMaterial()) {
            ToggleNaturalResource(true,  ((ResourceCollectorUnit) entity).GetCarryingNaturalResourceTypeId());
        }
    }

    /// <summary>
    /// Resets the trigger group when the job completes, before any later job checks triggers again.
    /// </summary>
    protected override void OnCompleteWorkerProcessing() {
        base.OnCompleteWorkerProcessing();
        animTriggerDict[Unit.State.WORKER_PROCESSING].Reset();
        ChangeFace(BotFace.FaceType.HAPPY);
    }
    #endregion

    #region Custom
    /// <summary>
    /// Turning on shows only the item indexed for the given type, if there is one, and leaves the
    /// other items as they were; an unindexed type shows nothing. Turning off hides every item,
    /// whatever type is passed.
    /// </summary>
    private void ToggleNaturalResource(bool isOn, NaturalResourceID naturalResourceTypeId) {
        if (isOn) {
            if (naturalResourceItemDict.ContainsKey(naturalResourceTypeId)) {
                naturalResourceItemDict[naturalResourceTypeId].gameObject.SetActive(isOn);
            }
        } else {
            foreach (var item in naturalResourceItems) {
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Because turning on never hides other items, only a refresh while not carrying clears a model
    /// that was shown before.
    /// </summary>
    private void RefreshRawMaterial() {
        var u = (ResourceCollectorUnit)entity;
        bool isCarrying = u.IsCarryingRawMaterial();
        NaturalResourceID naturalResourceTypeId = u.GetCarryingNaturalResourceTypeId();
        ToggleNaturalResource(isCarrying, naturalResourceTypeId);
        
        if (isCarrying) {
            curAnimState = anim[ANIM_CARRYING_ITEM];
        } else {
            curAnimState = anim[ANIM_IDLE];
        }
        
        ResetToCurrentAnim();
    }
    #endregion

    #region Callbacks
    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        // Indexing happens after base.OnCreation. Every item starts hidden until
        // RefreshRawMaterial shows the carried one, and a repeat creation overwrites the same
        // keys.
        foreach (var item in naturalResourceItems) {
            naturalResourceItemDict[item.naturalResourceTypeId] = item;
            item.gameObject.SetActive(false);
        }
        var wb = ((ResourceCollectorUnit)entity)?.workerBuilding;
        var data = wb?.fuelConsumptionData;
        powerPack.Init(entity.ownerData?.owner, data);
        RefreshRawMaterial();
    }
    public override void Reset() {
        base.Reset();
        
        // Items are hidden straight from the list, so this works whether or not the dictionary has
        // been filled.
        foreach (var item in naturalResourceItems) {
            item.gameObject.SetActive(false);
        }
        
        powerPack.Reset();
    }
    protected override bool IsValidEnergyEffect() {
        return true;
    }
    public override bool ProcessEvent(EntityEvent entityEvent) {
        if (!base.ProcessEvent(entityEvent)) {
            switch (entityEvent.type) {
                case EntityEvent.Type.UnitToggleRawMaterial:
                    RefreshRawMaterial();
                    return true;
                case EntityEvent.Type.UnitOnWorkerBuildingFuelUpdated:
                    powerPack.CustomUpdate();
                    return true;
            }
        } else {
            return true;
        }
        return false;
    }

    public override bool CustomUpdate() {

        if (base.CustomUpdate()) {
            powerPack.CustomUpdate();
            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                if (unit.state == Unit.State.WORKER_PROCESSING) {
                    // Progress times numRounds places the pose across several plays of the clip:
                    // numRounds 4 and progress 0.3 give 1.2, a fifth of the way into the second
                    // round.
                    AnimationTriggerGroup processAnimTriggers =
                        animTriggerDict[Unit.State.WORKER_PROCESSING];

                    float animPercent = (unit.GetProgress()) * processAnimTriggers.numRounds;
                    curAnimState = anim[processAnimTriggers.animClip.name];
                    // Enabled only around Sample, so game progress alone sets the pose and the
                    // Animation component does not advance it between updates.
                    if (curAnimState != null) {
                        curAnimState.enabled = true;
                        curAnimState.weight = 1f;
                        curAnimState.normalizedTime = animPercent;
                        anim.Sample();
                        curAnimState.enabled = false;
                    }

                    // A trigger fires once animPercent passes its round plus its percent, at most
                    // one per update. Trigger ids other than the collector chop are processed
                    // without effects.
                    if (animPercent > processAnimTriggers.currentCheckTrigger.percent +
                        processAnimTriggers.currentCheckTrigger.round) {
                        if (processAnimTriggers.currentCheckTrigger.id ==
                            AnimationTrigger.ID.UNIT_RESOURCE_COLLECTOR_CHOP) {
                            EffectMultiRender resourceHitFx;
                            // The clay effect is used only when the worker building targets CLAY;
                            // every other target gets the generic pickaxe effect, placed at
                            // axeStrikeHolder without setting its rotation.
                            if (((ResourceCollectorUnit) entity).workerBuilding.productionData
                                    .targetNaturalResourceTypeId == NaturalResourceID.CLAY) {
                                resourceHitFx = ResourceSingleton<AssetPoolManager>.Instance.Get<PickAxeStrikeClayEffectRender>();
                            } else {
                                resourceHitFx = ResourceSingleton<AssetPoolManager>.Instance.Get<PickAxeStrikeEffectRender>();
                            }

                            resourceHitFx.Activate();
                            resourceHitFx.transform.position = axeStrikeHolder.transform.position;
                            resourceHitFx.AutoPlayAndDestroy();
                            if (processAnimTriggers.currentCheckTrigger.triggerSFX != null) {
                                MasterAudio.PlaySound3DAtVector3AndForget(
                                    processAnimTriggers.currentCheckTrigger.triggerSFX, transform.position,
                                    pitch: CoreManager.instance.GetAudioGameSpeed());
                            }

                            ChangeFace(BotFace.FaceType.STRUGGLING);
                        }

                        // Runs for every fired trigger, chop or not.
                        processAnimTriggers.ProcessTrigger();
                    }
                }
            }

            return true;
        }

        return false;
    }
    #endregion
}
