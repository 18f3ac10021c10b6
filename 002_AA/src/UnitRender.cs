using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base view of a bot. It follows the unit's locomotor position, poses clips by sampling them
/// (nothing plays freely), keeps the face and the sleep, blessing and energy effects, and turns
/// unit events into worker hooks. Subclasses handle only the events ProcessEvent leaves unhandled.
/// </summary>
public class UnitRender : EntityRender
{
    [Header("Unit")]
    public Animation anim;
    public AnimationClip idleClp;
    public AnimationClip walkClp;
    public Transform head;
    public List<UnitSkinnedMeshRendererMaterialRef> skinnedColourisedMeshRenderers = new List<UnitSkinnedMeshRendererMaterialRef>();
    /// <summary>
    /// Sound trigger groups, keyed by their unitState in animTriggerDict.
    /// </summary>
    public List<AnimationTriggerGroup> animTriggerGroups = new List<AnimationTriggerGroup>();

    protected Unit unit;
    protected AnimationState curAnimState;
    protected Dictionary<Unit.State, AnimationTriggerGroup> animTriggerDict = new Dictionary<Unit.State, AnimationTriggerGroup>();
    protected BotFace botFace;
    /// <summary>
    /// Height (floor units) the bot needs above the ground it stands on.
    /// </summary>
    protected int heightRoomNeeded;

    // Idle turns: the head (IDLING_1) or the body (IDLING_2) turns from start to target over the
    // idle step's progress.
    protected float startHeadRotationX, startHeadRotationY, targetHeadRotationX, targetHeadRotationY;
    protected float startBodyRotation, targetBodyRotation;
    bool isTurningHead, isTurningBody;

    UnitSleepingEffectRender sleepingEffect;
    UnitBlessingEffectRender blessingEffect;

    public void SetBotFace(BotFace botFace)
    {
        this.botFace = botFace;
    }

    public override void OnCreation(Entity entity)
    {
        unit = entity as Unit;
        base.OnCreation(entity);

        animTriggerDict.Clear();
        foreach (AnimationTriggerGroup group in animTriggerGroups)
        {
            group.Init();
            animTriggerDict[group.unitState] = group;
        }

        RefreshHeightRoomNeeded();
        OnChangeColour();
        InstantRefresh();
        if (unit.isSleeping)
            ToggleSleeping(true);
    }

    public override void Reset()
    {
        ToggleSleeping(false);
        ToggleBlessing(false);
        foreach (AnimationTriggerGroup group in animTriggerDict.Values)
            group.OnDestroy();
        ChangeFace(BotFace.FaceType.DEFAULT);
        curAnimState = null;
        isTurningHead = isTurningBody = false;
        unit = null;

        base.Reset();
    }

    /// <summary>
    /// Puts the bot where its unit is and poses it for its state at once. A processing pose chosen
    /// by a subclass is kept.
    /// </summary>
    protected virtual void InstantRefresh()
    {
        OnPositionUpdated();
        if (unit.state != Unit.State.WORKER_PROCESSING && unit.state != Unit.State.CONSTRUCTION_PROCESSING && unit.state != Unit.State.DECONSTRUCTION_PROCESSING)
        {
            if (unit.locomotorData != null && unit.locomotorData.isMoving && walkClp != null)
                SetToAnim(walkClp);
            else
                OnSetToIdle(true);
        }
    }

    protected override void OnPositionUpdated()
    {
        EntityLocomotorData loco = unit.locomotorData;
        if (loco == null || loco.currentLayer == null)
            return;
        FloorVector3 pos = loco.pos2.ToWorldFloorVector3FromLocoPos();
        pos.y = loco.currentLayer.avgUpperHeight;
        transform.position = pos.ToWorldVector3();
        transform.rotation = Quaternion.Euler(0f, loco.direction.ConvertToDegrees(), 0f);
        UpdateHeight();
    }

    /// <summary>
    /// Stands the bot on its current layer's ground.
    /// </summary>
    protected virtual void UpdateHeight()
    {
        UpdateHeightByGround();
    }

    void UpdateHeightByGround()
    {
        EntityLocomotorData loco = unit.locomotorData;
        if (loco == null || loco.currentLayer == null)
            return;
        Vector3 pos = transform.position;
        pos.y = GameRender.instance.floorRender.GetGroundLocation(loco.currentLayer).y;
        transform.position = pos;
    }

    /// <summary>
    /// Stands the bot on whatever collider lies below it (e.g. a building's deck), else on the
    /// ground of its layer.
    /// </summary>
    protected void UpdateHeightByCollider()
    {
        RaycastHit hit;
        Vector3 origin = transform.position + Vector3.up * 100f;
        if (Physics.Raycast(origin, Vector3.down, out hit, 200f))
        {
            Vector3 pos = transform.position;
            pos.y = hit.point.y;
            transform.position = pos;
        }
        else
        {
            UpdateHeightByGround();
        }
    }

    protected virtual void RefreshHeightRoomNeeded()
    {
        heightRoomNeeded = FloorData.unitHeightLeewayNeeded;
    }

    protected override void OnChangeColour()
    {
        if (unit.ownerData != null && unit.ownerData.owner != null)
            RefreshColour(unit.ownerData.owner.colourId);
    }

    /// <summary>
    /// Tints the colour slot of each skinned mesh with the player colour (also used for bots shown
    /// without a unit, e.g. the landing captain).
    /// </summary>
    public void RefreshColour(PlayerColourId colourId)
    {
        if (propertyBlock == null)
            propertyBlock = new MaterialPropertyBlock();
        propertyBlock.Clear();
        propertyBlock.SetColor("_Color", colourId.ToColour1());
        foreach (UnitSkinnedMeshRendererMaterialRef materialRef in skinnedColourisedMeshRenderers)
            materialRef.skinnedMeshRenderer.SetPropertyBlock(propertyBlock, materialRef.materialIndex);
    }

    protected void ChangeFace(BotFace.FaceType faceType)
    {
        if (botFace != null)
            botFace.ChangeFace(faceType);
    }

    /// <summary>
    /// Poses the model at the start of the given clip.
    /// </summary>
    protected void SetToAnim(AnimationClip clip)
    {
        if (clip == null || anim == null)
            return;
        curAnimState = anim[clip.name];
        ResetToCurrentAnim();
    }

    protected void ResetToCurrentAnim()
    {
        if (curAnimState == null)
            return;
        curAnimState.enabled = true;
        curAnimState.weight = 1f;
        curAnimState.normalizedTime = 0f;
        anim.Sample();
        curAnimState.enabled = false;
    }

    /// <summary>
    /// Back to the idle pose; isInstant also drops any idle turn in progress.
    /// </summary>
    protected void OnSetToIdle(bool isInstant)
    {
        if (isInstant)
        {
            isTurningHead = isTurningBody = false;
            ResetHeadRotation();
        }
        SetToAnim(idleClp);
    }

    protected void ResetHeadRotation()
    {
        isTurningHead = false;
        startHeadRotationX = targetHeadRotationX = 0f;
        startHeadRotationY = targetHeadRotationY = 0f;
        if (head != null)
            head.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Picks the turn of an idle step; returns true when the sub state has one. The base turns the
    /// head (IDLING_1) or the body (IDLING_2) to a heading drawn from the game tick.
    /// </summary>
    protected virtual bool OnStartIdleAnim(Unit.SubState subState)
    {
        GameRender.instance.rndGen = new System.Random(Game.instance.gameTick);
        switch (subState)
        {
            case Unit.SubState.IDLING_1:
                if (head == null)
                    return false;
                startHeadRotationY = head.localRotation.eulerAngles.y;
                startHeadRotationX = targetHeadRotationX = head.localRotation.eulerAngles.x;
                targetHeadRotationY = GameRender.instance.rndGen.Next(-60, 60);
                return true;
            case Unit.SubState.IDLING_2:
                startBodyRotation = transform.rotation.eulerAngles.y;
                targetBodyRotation = GameRender.instance.rndGen.Next(0, 360);
                return true;
        }
        return false;
    }

    protected virtual void OnStartWorkerProcessing(EntityEvent entityEvent)
    {
        AnimationTriggerGroup group;
        if (animTriggerDict.TryGetValue(Unit.State.WORKER_PROCESSING, out group))
            group.Reset();
    }

    protected virtual void OnCompleteWorkerProcessing()
    {
    }

    /// <summary>
    /// Whether this bot shows the energy effect when its building is supplied.
    /// </summary>
    protected virtual bool IsValidEnergyEffect()
    {
        return false;
    }

    void ToggleSleeping(bool isOn)
    {
        if (isOn && sleepingEffect == null)
        {
            sleepingEffect = ResourceSingleton<AssetPoolManager>.Instance.Get<UnitSleepingEffectRender>();
            sleepingEffect.Activate(head != null ? head : transform, true);
            sleepingEffect.AutoPlay();
            ChangeFace(BotFace.FaceType.SLEEPY);
        }
        else if (!isOn && sleepingEffect != null)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(sleepingEffect);
            sleepingEffect = null;
            ChangeFace(BotFace.FaceType.DEFAULT);
        }
    }

    void ToggleBlessing(bool isOn)
    {
        if (isOn && blessingEffect == null)
        {
            blessingEffect = ResourceSingleton<AssetPoolManager>.Instance.Get<UnitBlessingEffectRender>();
            blessingEffect.Activate(transform, true);
            blessingEffect.AutoPlay();
        }
        else if (!isOn && blessingEffect != null)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(blessingEffect);
            blessingEffect = null;
        }
    }

    public override bool ProcessEvent(EntityEvent entityEvent)
    {
        if (base.ProcessEvent(entityEvent))
            return true;

        switch (entityEvent.type)
        {
            case EntityEvent.Type.UnitStartWorkerProcessing: OnStartWorkerProcessing(entityEvent); return true;
            case EntityEvent.Type.UnitCompleteWorkerProcessing: OnCompleteWorkerProcessing(); return true;
            case EntityEvent.Type.UnitCancelWorkerProcessing: OnSetToIdle(true); return true;
            case EntityEvent.Type.UnitInstantRefresh: InstantRefresh(); return true;
            case EntityEvent.Type.UnitStartIdle:
                OnSetToIdle(false);
                isTurningHead = unit.subState == Unit.SubState.IDLING_1 && OnStartIdleAnim(unit.subState);
                isTurningBody = unit.subState == Unit.SubState.IDLING_2 && OnStartIdleAnim(unit.subState);
                return true;
            case EntityEvent.Type.UnitCompleteIdle: isTurningHead = isTurningBody = false; return true;
            case EntityEvent.Type.UnitStartSleep: ToggleSleeping(true); return true;
            case EntityEvent.Type.UnitEndSleep: ToggleSleeping(false); return true;
            // targetInt 1 means blessed.
            case EntityEvent.Type.UnitBlessingChanged: ToggleBlessing(entityEvent.targetInt == 1); return true;
            case EntityEvent.Type.UnitEnergySupplied:
                if (IsValidEnergyEffect())
                {
                    UnitEnergySuppliedEffectRender effect = ResourceSingleton<AssetPoolManager>.Instance.Get<UnitEnergySuppliedEffectRender>();
                    effect.Activate(transform, true);
                    effect.AutoPlayAndDestroy();
                }
                return true;
        }
        return false;
    }

    /// <summary>
    /// Follows the unit on frames flagged for position, and carries an idle turn along the idle
    /// step's progress.
    /// </summary>
    public override bool CustomUpdate()
    {
        if (!base.CustomUpdate() || unit == null)
            return false;

        if ((entity.dirtyTypes & EntityDirtyType.POSITION) == EntityDirtyType.POSITION)
            OnPositionUpdated();

        if (isTurningHead || isTurningBody)
        {
            float t = unit.GetProgress();
            if (isTurningHead && head != null)
                head.localRotation = Quaternion.Euler(Mathf.LerpAngle(startHeadRotationX, targetHeadRotationX, t), Mathf.LerpAngle(startHeadRotationY, targetHeadRotationY, t), 0f);
            if (isTurningBody)
                transform.rotation = Quaternion.Euler(0f, Mathf.LerpAngle(startBodyRotation, targetBodyRotation, t), 0f);
        }
        return true;
    }
}
