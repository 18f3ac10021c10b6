/*
 * Boat builders use the same tick-driven sampling with a building clip. A refresh or the start of
 * processing selects the building clip. Each dirty animation update samples it at the progress
 * derived from ticks since processing began and fires passed triggers, with hit sounds pitched by
 * the audio game speed. Finishing work resets the triggers and returns the unit to idle.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class BoatBuilderUnitRender : UnitRender {
  [Header("Builder")]
  public AnimationClip buildingClip;
  int buildAnimTickCount;

  public override void OnCreation(Entity entity) {
    // At 60 ticks per clip second, a 1.5-second clip gives 90 ticks; the result must be at least
    // one tick, since the modulo below divides by it.
    buildAnimTickCount = Mathf.RoundToInt(buildingClip.length * 60f);

    base.OnCreation(entity);
  }

  protected override void InstantRefresh() {
    base.InstantRefresh();

    if (((Unit)entity).state == Unit.State.WORKER_PROCESSING) {
      curAnimState = anim[buildingClip.name];
    }
  }

  protected override void OnStartWorkerProcessing(EntityEvent entityEvent) {
    base.OnStartWorkerProcessing(entityEvent);

    curAnimState = anim[buildingClip.name];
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
          int currentRound = Mathf.CeilToInt((float)animWorkTickCount / (float)buildAnimTickCount);
          float currentProgress = (animWorkTickCount % buildAnimTickCount) / (float)buildAnimTickCount;
          
          curAnimState = anim[buildingClip.name];
          if (curAnimState != null) {
            // The state is enabled just for Sample, so the pose comes from the tick-derived time,
            // then disabled so the Animation component does not advance it on its own.
            curAnimState.enabled = true;
            curAnimState.weight = 1f;
            curAnimState.normalizedTime = currentProgress;
            anim.Sample();
            curAnimState.enabled = false;
          }
          
          if (currentProgress > animTriggers.currentCheckTrigger.percent && animTriggers.currentCheckTrigger.round < currentRound) {
            if (animTriggers.currentCheckTrigger.id == AnimationTrigger.ID.UNIT_BUILDER_HIT && animTriggers.currentCheckTrigger.triggerSFX != null) {
            	// Plays at full volume, with pitch from the audio game speed so the hit keeps pace
            	// with faster play.
            	MasterAudio.PlaySound3DAtVector3AndForget(animTriggers.currentCheckTrigger.triggerSFX, transform.position, 1f, CoreManager.instance.GetAudioGameSpeed());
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
