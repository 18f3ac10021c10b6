/*
 * Shows a train driver riding its train's engine. While the train is blocked, the driver gets a
 * pooled blocked particle effect and an angry face; while docked, a happy face. OnCreation starts
 * the effect at once when the train is already blocked, ProcessEvent toggles it on later events,
 * and Reset returns it to the pool.
 */
using UnityEngine;

public class TrainDriverUnitRender : UnitRender {

    /// <summary>
    /// Pooled effect instance. It is non-null exactly while the blocked effect is shown, which
    /// stops a second one from being taken.
    /// </summary>
    private CarrierUnitBlockedEffectRender blockedVFX;

    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);

        if (((entity as TrainDriverUnit).parentEntity as TrainEntity)?.parentTrain?.isBlocked == true) {
            OnStartBlockedEffect(true);
        }
    }
    public override void Reset() {
        ClearBlockedEffect();
        base.Reset();
    }
    protected override void InstantRefresh() {
        var parentEntity = unit.parentEntity;
        var parentEntityRender = parentEntity?.GetRender();
        if (parentEntityRender != null) {
            // Reparenting to the engine's unit holder with zero local position and rotation makes
            // the driver move with the engine.
            transform.SetParent((parentEntityRender as TrainEngineRender).unitTransformHolder);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
    }

    // Render
    private void ClearBlockedEffect() {
        if (blockedVFX != null) {
            blockedVFX.mainParticleSystem.Stop();
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(blockedVFX);
            blockedVFX = null;

            // The face is reset only when an effect was actually cleared.
            ChangeFace(BotFace.FaceType.DEFAULT);
        }
    }
    private void OnStartBlockedEffect(bool isInstant = false) {
        if (blockedVFX == null) {
            blockedVFX = ResourceSingleton<AssetPoolManager>.Instance.Get<CarrierUnitBlockedEffectRender>();
            blockedVFX.Activate(head, true);
            var localPos = blockedVFX.transform.localPosition;
            // Raises the effect 0.2 above the head anchor.
            localPos.y = 0.2f;
            blockedVFX.transform.localPosition = localPos;
            blockedVFX.mainParticleSystem.Play();
            if (isInstant) {
                // Fast-forwards 10 seconds, so a driver already blocked at creation shows a
                // running effect instead of one just starting.
                blockedVFX.mainParticleSystem.Simulate(10);
            }

            ChangeFace(BotFace.FaceType.ANGRY);
        }
    }
    // Events
    public override bool ProcessEvent(EntityEvent entityEvent) {
        if (!base.ProcessEvent(entityEvent)) {
            switch (entityEvent.type) {
                case EntityEvent.Type.UnitTrainDriverToggleBlocked: {
                        // targetInt 1 means blocked. Any other value clears the effect.
                        var isBlocked = entityEvent.targetInt == 1;
                        if (isBlocked) {
                            OnStartBlockedEffect();
                        } else {
                            ClearBlockedEffect();
                        }
                        return true;
                    }
                case EntityEvent.Type.UnitTrainDriverToggleDocked: {
                        var isDocked = entityEvent.targetInt == 1;
                        if (isDocked) {
                            ChangeFace(BotFace.FaceType.HAPPY);
                        } else {
                            ChangeFace(BotFace.FaceType.DEFAULT);
                        }
                        return true;
                    }
            }
        } else {
            return true;
        }
        return false;
    }
}
