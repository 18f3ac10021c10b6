/*
 * Plays a blacksmith's work animation in step with game ticks rather than real time. While the
 * unit is processing, each dirty animation update derives the loop count and progress from the
 * ticks since processing began, samples the clip at that point and fires the group's next trigger
 * once its point in the loop is passed. Finishing work resets the triggers and returns the unit to
 * idle.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class BlacksmithUnitRender : UnitRender {
  public AnimationClip activityClip;
  int activityAnimTickCount;

  public override void OnCreation(Entity entity) {
    // Converts clip seconds at 60 ticks each, so a 2-second clip gives 120 ticks; the result must
    // be at least one tick, since the modulo below divides by it.
    activityAnimTickCount = Mathf.RoundToInt(activityClip.length * 60f);

    if (((Unit)entity).state == Unit.State.WORKER_PROCESSING) {
      curAnimState = anim[activityClip.name];
    }

    base.OnCreation(entity);
  }

  protected override void OnStartWorkerProcessing(EntityEvent entityEvent) {
    base.OnStartWorkerProcessing(entityEvent);

    curAnimState = anim[activityClip.name];
  }

  protected override void OnCompleteWorkerProcessing() {
    base.OnCompleteWorkerProcessing();

    animTriggerDict[Unit.State.WORKER_PROCESSING].Reset();

    OnSetToIdle(true);
  }

  public override bool CustomUpdate() {
    bool isDirty = base.CustomUpdate();
    if (isDirty) {
      if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
        if (unit.state == Unit.State.WORKER_PROCESSING) {
          AnimationTriggerGroup animTriggers = animTriggerDict[Unit.State.WORKER_PROCESSING];
          int animWorkTickCount = Game.instance.gameTick - unit.startedProcessingTick;
          // With 120 ticks per loop, 150 ticks of work gives round 2 and progress 30/120 = 0.25,
          // so a trigger at 0.2 still on round 1 fires and moves to round 2.
          int currentRound = Mathf.CeilToInt((float)animWorkTickCount / (float)activityAnimTickCount);
          float currentProgress = (animWorkTickCount % activityAnimTickCount) / (float)activityAnimTickCount;
          
          if (curAnimState != null) {
            curAnimState.enabled = true;
            curAnimState.weight = 1f;
            curAnimState.normalizedTime = currentProgress;
            this.anim.Sample();
            curAnimState.enabled = false;
          }

          if (currentProgress > animTriggers.currentCheckTrigger.percent && animTriggers.currentCheckTrigger.round < currentRound) {
            // Only triggers with the UNIT_BUILDER_HIT id and a sound group play a sound, but every
            // passed trigger still advances.
            if (animTriggers.currentCheckTrigger.id == AnimationTrigger.ID.UNIT_BUILDER_HIT && animTriggers.currentCheckTrigger.triggerSFX != null) {
              MasterAudio.PlaySound3DAtVector3AndForget(animTriggers.currentCheckTrigger.triggerSFX, transform.position);
            }
            animTriggers.ProcessTrigger();
          }
        }
      }
      return true;
    }
    return false;
  }
}
