/*
 * Drives a soldier unit's look from its state: the clip chosen for its soldier substate, the way
 * it faces its building's target, an angry face when firing or hit, and idle head and body turns.
 * InstantRefresh rebuilds the whole pose at once. ProcessEvent reacts to target, hit and arrival
 * events. CustomUpdate samples the current clip again each time the entity's animation is marked
 * dirty while the unit is worker processing. OnCreation must run first, because it computes the
 * loading loop length that CustomUpdate divides by.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class SoldierUnitRender : UnitRender {
    
    [Header("Custom Animations")]
    public AnimationClip gainTerritoryClp;
    public AnimationClip attackLoadingClp;
    public AnimationClip attackPreparingFireClp;
    public AnimationClip attackFiringClp;
    public AnimationClip hitClp;

    /// <summary>
    /// Length of the loading clip in ticks. OnCreation sets it, and CustomUpdate uses it as the
    /// loop period.
    /// </summary>
    private int attackLoadingAnimTickCount;

    [Header("Audio")]
    [SoundGroup]
    public string reloadingSFX;
    private PlaySoundResult curSoundRes;

    public override void OnCreation(Entity entity) {
        // Clip seconds times 60, rounded: a 1.5 s clip gives 90 ticks. It is set before
        // base.OnCreation runs.
        attackLoadingAnimTickCount = Mathf.RoundToInt(attackLoadingClp.length * 60f);

        base.OnCreation(entity);
    }
    protected override void InstantRefresh() {
        base.InstantRefresh();

        var soldierUnit = entity as Unit;
        // The null-conditional chain leaves targetBuilding null when there is no worker building
        // or no military data. Facing then stays as it is, and only the animation is set.
        var targetBuilding = soldierUnit.workerBuilding?.militaryData?.GetCurrentTargetEnemyBuilding();
        if (targetBuilding != null) {
            OnUpdateTarget(targetBuilding.militaryData.GetTargetFireLocation());
        }
        SetSoldierAnim(soldierUnit.subState);
    }
    public override void Reset() {
        if (curSoundRes != null) {
            curSoundRes.ActingVariation.Stop();
        }

        base.Reset();
    }
    protected override void RefreshHeightRoomNeeded() {
        base.RefreshHeightRoomNeeded();

        // Soldier Unit has a big heightRoomNeeded due to shooting animation
        // Must be last
        var unit = entity as Unit;
        if (unit.workerBuilding?.militaryData?.soldierUnit == entity) {
            // Only the soldier that its building records as soldierUnit gets the extra room. Other
            // units keep the base value.
            heightRoomNeeded = FloorData.unitHeightLeewayNeeded + 10;
        }
    }
    // Custom
    private void OnUpdateTarget(FloorVector3 targetPos) {
        // Setting the target's height to the soldier's own keeps LookAt to a turn around the
        // vertical axis, so the soldier never tilts up or down.
        targetPos.y = transform.position.y;
        transform.LookAt(targetPos.ToVector3());
    }
    private void OnTakeHit(bool isFirst) {
        ChangeFace(BotFace.FaceType.ANGRY);
    }
    /// <summary>
    /// Maps a soldier substate to its clip. Firing and hit also set the angry face, and any other
    /// substate falls back to the idle clip.
    /// </summary>
    private void SetSoldierAnim(Unit.SubState subState) {
        switch (subState) {
            case Unit.SubState.SOLDIER_GAINING_TERRITORY:
                SetToAnim(gainTerritoryClp);
                break;
            case Unit.SubState.SOLDIER_LOADING:
                SetToAnim(attackLoadingClp);
                break;
            case Unit.SubState.SOLDIER_PREPARING_FIRE:
                SetToAnim(attackPreparingFireClp);
                break;
            case Unit.SubState.SOLDIER_FIRING: {
                    ChangeFace(BotFace.FaceType.ANGRY);
                    SetToAnim(attackFiringClp);
                } break;
            case Unit.SubState.SOLDIER_HIT: {
                    ChangeFace(BotFace.FaceType.ANGRY);
                    SetToAnim(hitClp);
                } break;
            default: {
                SetToAnim(idleClp);
            } break;
        }
    }

    // Events
    public override bool ProcessEvent(EntityEvent entityEvent) {
        // Base handling comes first. These cases run only for events the base did not take, and
        // true is returned when the base or one of them handled the event.
        if (!base.ProcessEvent(entityEvent)) {
            switch (entityEvent.type) {
                case EntityEvent.Type.MilitaryChangeTarget: {
                        OnUpdateTarget((entityEvent as BuildingMilitaryChangeTargetEvent).pos);
                        return true;
                    }
                case EntityEvent.Type.MilitaryTakeHit: {
                        OnTakeHit((entityEvent as BuildingMilitaryTakeHitEvent).isFirst);
                        return true;
                    }
                case EntityEvent.Type.UnitSoldierArriveAtWork: {
                        // The soldierUnit check in RefreshHeightRoomNeeded depends on the
                        // building's assignment, so the room is worked out again when the soldier
                        // arrives.
                        RefreshHeightRoomNeeded();
                        return true;
                    }
            }
        } else {
            return true;
        }
        return false;
    }
    protected override void OnStartWorkerProcessing(EntityEvent entityEvent) {
        // The event's targetInt carries the soldier substate to show.
        SetSoldierAnim((Unit.SubState)entityEvent.targetInt);

        ResetHeadRotation();
    }
    protected override void OnCompleteWorkerProcessing() {
        ChangeFace(BotFace.FaceType.DEFAULT);
        OnSetToIdle(true);
    }
    protected override bool OnStartIdleAnim(Unit.SubState subState) {
        switch (subState) {
            case Unit.SubState.IDLING_1: {
                    startHeadRotationY = head.transform.localRotation.eulerAngles.y;
                    startHeadRotationX = targetHeadRotationX = head.transform.localRotation.eulerAngles.x;

                    // Seeding with the current game tick makes the chosen turn the same for a
                    // given tick. Next(-90, 90) yields -90 to 89 degrees.
                    GameRender.instance.rndGen = new System.Random(Game.instance.gameTick);
                    targetHeadRotationY = GameRender.instance.rndGen.Next(-90, 90);

                    return true;
                }
            case Unit.SubState.IDLING_2: {
                    startBodyRotation = transform.rotation.eulerAngles.y;

                    GameRender.instance.rndGen = new System.Random(Game.instance.gameTick);
                    // Same seeding by tick. Next(0, 360) yields a body heading from 0 to 359
                    // degrees.
                    targetBodyRotation = GameRender.instance.rndGen.Next(0, 360);

                    return true;
                }
            default: {
                    // Other idle substates are not handled here and return false.
                    return false;
                }
        }
    }
    // Update
    public override bool CustomUpdate() {
        if (base.CustomUpdate()) {
            // Poses are sampled only when the animation dirty flag is set and the unit is worker
            // processing.
            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION &&
                unit.state == Unit.State.WORKER_PROCESSING) {
                switch (unit.subState) {
                    case Unit.SubState.SOLDIER_LOADING: {
                            // Infinite Loop
                            var normalizedTime = (float)(Game.instance.gameTick - unit.startedProcessingTick) % attackLoadingAnimTickCount / attackLoadingAnimTickCount;
                            if (curAnimState != null) {
                                // Enabling the state, sampling it and disabling it again poses the
                                // model at exactly this time without letting the Animation
                                // component advance the state by itself.
                                curAnimState.enabled = true;
                                curAnimState.weight = 1;
                                curAnimState.normalizedTime = normalizedTime;
                                anim.Sample();
                                curAnimState.enabled = false;
                            }
                        } break;
                    case Unit.SubState.SOLDIER_GAINING_TERRITORY: {
                            // Play till Last Frame
                            if (curAnimState != null) {
                                curAnimState.enabled = true;
                                curAnimState.weight = 1;
                                curAnimState.normalizedTime = 1;
                                anim.Sample();
                                curAnimState.enabled = false;
                            }
                        } break;
                    case Unit.SubState.SOLDIER_PREPARING_FIRE: {
                            if (curAnimState != null) {
                                curAnimState.enabled = true;
                                curAnimState.weight = 1;
                                // Preparing fire follows the unit's processing progress, so
                                // progress 0 shows the first frame and 1 shows the last.
                                curAnimState.normalizedTime = unit.GetProgress();
                                anim.Sample();
                                curAnimState.enabled = false;
                            }

                        } break;
                    // No pose is sampled for firing in this update.
                    case Unit.SubState.SOLDIER_FIRING: {

                        } break;
                    case Unit.SubState.SOLDIER_HIT: {
                            if (curAnimState != null) {
                                curAnimState.enabled = true;
                                curAnimState.weight = 1;
                                // The hit clip also tracks processing progress.
                                curAnimState.normalizedTime = unit.GetProgress();
                                anim.Sample();
                                curAnimState.enabled = false;
                            }

                        } break;
                }
            }
            return true;
        }
        return false;
    }
}
