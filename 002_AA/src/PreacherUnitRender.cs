/*
 * Renders a preacher that, while processing, loops its process clip by game ticks, blinks, and
 * plays a blessing sound attached to its head. Completion restores the default face, returns the
 * unit to idle and stops that head's sound group. The sceptre particle system is registered with
 * GameRender on creation and deregistered on reset, so the two calls stay paired.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
public class PreacherUnitRender : UnitRender {
    public AnimationClip processClp;
    private int processAnimTickCount;

    [SoundGroup]
    public string blessLoopSFX;
    public ParticleSystem sceptrePrt;
    
    #region Callbacks
    public override void OnCreation(Entity entity) {
        // Set before the base call. Clip seconds times 60, rounded, so a 2 s clip loops every 120
        // ticks; the value must be nonzero, because CustomUpdate divides by it.
        processAnimTickCount = Mathf.RoundToInt(processClp.length * 60);

        // A unit created in the middle of a job starts with the process clip and a blinking face,
        // without waiting for a start event.
        if (((Unit) entity).state == Unit.State.WORKER_PROCESSING) {
            curAnimState = anim[processClp.name];
            botFace.ChangeFace(BotFace.FaceType.BLINK);
        }
        
        GameRender.instance.RegisterParticleEffect(sceptrePrt);
        
        base.OnCreation(entity);
    }
    public override void Reset() {
        base.Reset();
        
        GameRender.instance.DeregisterParticleEffect(sceptrePrt);
    }
    protected override void OnStartWorkerProcessing(EntityEvent entityEvent) {
        base.OnStartWorkerProcessing(entityEvent);
        
        botFace.ChangeFace(BotFace.FaceType.BLINK);
        curAnimState = anim[processClp.name];

        // The sound is tied to head, which is the same transform StopSoundGroupOfTransform uses
        // when the job completes.
        MasterAudio.PlaySound3DAtTransformAndForget(blessLoopSFX, head);
    }

    protected override void OnCompleteWorkerProcessing() {
        base.OnCompleteWorkerProcessing();

        botFace.ChangeFace(BotFace.FaceType.DEFAULT);
        OnSetToIdle(true);
        
        MasterAudio.StopSoundGroupOfTransform(head, blessLoopSFX);
    }
    public override bool CustomUpdate() {
        if (base.CustomUpdate()) {
            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                // As in the other looping renders, the pose is (ticks since startedProcessingTick
                // modulo processAnimTickCount) divided by processAnimTickCount.
                if (unit.state == Unit.State.WORKER_PROCESSING) {
                    // Loop animation
                    float animPercent = ((float)(Game.instance.gameTick - unit.startedProcessingTick) % processAnimTickCount) / processAnimTickCount;
                    if (curAnimState != null) {
                        curAnimState.enabled = true;
                        curAnimState.weight = 1f;
                        curAnimState.normalizedTime = animPercent;
                        anim.Sample();
                        curAnimState.enabled = false;
                    }
                }
            }

            return true;
        }
        return false;
    }
    #endregion
}
