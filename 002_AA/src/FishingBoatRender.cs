/*
 * Extends the boat render for fishing boats. It shows fish or lobster models for the current catch
 * and for the active fishing process, and poses the boat through two animation clips without
 * playing them. When the boat stops fishing it is snapped to the idle clip's first frame. When the
 * entity is flagged ANIMATION dirty, the unload clip is sampled at the boat's unload progress.
 * Catch and process visibility are set on creation and again on their own events.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishingBoatRender : BoatRender
{
    public Animation anim;
    public AnimationClip unloadClip;
    public AnimationClip idleClip;

    protected AnimationState curAnimState;

    public GameObject fishCatchGrp;
    public GameObject fishProcessGrp;
    public GameObject lobsterCatchGrp;
    public GameObject lobsterProcessGrp;

    public override void OnCreation(Entity entity)
    {
        base.OnCreation(entity);
        ToggleCatchVisibility();
        ToggleProcessVisibility();
    }

    private void ToggleCatchVisibility()
    {
        List<ItemStack> catches = (entity as FishingBoat).GetCatchResourceStacks();

        // Each group shows when any catch stack holds that item type, so both can show at once.
        bool hasFish = catches.Find(_obj => _obj.itemTypeId == ItemID.FISH) != null;
        bool hasLobster = catches.Find(_obj => _obj.itemTypeId == ItemID.LOBSTER) != null;

        fishCatchGrp.SetActive(hasFish);
        lobsterCatchGrp.SetActive(hasLobster);
    }

    private void ToggleProcessVisibility()
    {
        ItemID itemTypeId = (entity as FishingBoat).GetTargetCatchItemTypeId();
        bool isFishing = (entity as FishingBoat).IsFishing();
        // A process group shows only while fishing and only for the current target catch type.
        fishProcessGrp.SetActive(isFishing && itemTypeId == ItemID.FISH);
        lobsterProcessGrp.SetActive(isFishing && itemTypeId == ItemID.LOBSTER);
        if (!isFishing)
        {
            SetToIdle();
        }
    }

    private void SetToIdle()
    {
        // Posing is skipped when the Animation has no state for the clip name.
        curAnimState = anim[idleClip.name];
        if (curAnimState != null)
        {
            // The state is enabled with full weight, sampled at time 0 and then disabled. This
            // applies a single pose without leaving the clip playing.
            curAnimState.enabled = true;
            curAnimState.weight = 1;
            curAnimState.normalizedTime = 0;
            anim.Sample();
            curAnimState.enabled = false;
        }
    }

    public override bool ProcessEvent(EntityEvent entityEvent)
    {
        if (base.ProcessEvent(entityEvent))
        {
            return true;
        }

        switch (entityEvent.type)
        {
            case EntityEvent.Type.FishingBoatToggleCatch:
                ToggleCatchVisibility();
                return true;
            case EntityEvent.Type.FishingBoatProcessChange:
                ToggleProcessVisibility();
                return true;
        }

        return false;
    }

    public override bool CustomUpdate()
    {
        if (base.CustomUpdate())
        {
            // Only an ANIMATION-dirty entity is re-posed.
            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION)
            {
                // Unload progress is used as normalised clip time, so 0.5 poses the boat halfway
                // through the unload clip.
                float animProgress = (entity as FishingBoat).GetUnloadProgress();

                curAnimState = anim[unloadClip.name];
                if (curAnimState != null)
                {
                    curAnimState.enabled = true;
                    curAnimState.weight = 1;
                    curAnimState.normalizedTime = animProgress;
                    anim.Sample();
                    curAnimState.enabled = false;
                }
            }
            return true;
        }
        return false;
    }
}
