/*
 * Drives a train engine's visuals and sounds from its train's state. Creation starts the smoke and
 * the engine loop sound when the train is already travelling. Dock, undock and start/stop events
 * play one-shot sounds and switch the smoke and loop on or off. Each dirty update retunes the
 * loop's pitch and volume to the locomotive speed, while position and rotation come from the base
 * train render. A pooled in-world overlay panel is created on demand by expand or force-expand and
 * goes back to the pool on contract or Reset.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine.Serialization;

public class TrainEngineRender : TrainEntityRender {
  public Transform unitTransformHolder;
  public Transform[] fuelTransformHolders;
  public ParticleSystem smokePrt;
  public List<UnitMeshRendererMaterialRef> colouredMeshRendererRefs;
  public Transform firstPersonCamTfm;
  [Header("audio")]
  [SoundGroup]
  public string trainUndockSFX;
  [SoundGroup]
  public string trainDockSFX;
  [SoundGroup]
  public string trainLoopSFX;
  [SoundGroup]
  public string trainHissSFX;
  public float pitchVarRange = 20f;
  public float volumeVarRange = 33f;

  Train.State prevState;

  float prevTrainSpeed;
  /// <summary>
  /// Handle to the looping engine sound, null until moving effects first start, so CustomUpdate
  /// skips the retuning before then.
  /// </summary>
  PlaySoundResult currentEnginePSR;
  /// <summary>
  /// Scales engine pitch and volume; it is only refreshed when the new game speed is non-zero, so a
  /// pause keeps the last multiplier.
  /// </summary>
  float gameSpeedMultiplier;

  InWorldTrainOverlayHolderUI overlayHolder;

  public override void OnCreation(Entity entity) {
    base.OnCreation(entity);

    ParticleSystem.MainModule smokeMainModule = smokePrt.main;
    smokeMainModule.simulationSpeed = CoreManager.instance.GetGameSpeed();

    // An engine created away from a dock but with a current stop resumes its smoke and loop sound
    // at once instead of waiting for a start-moving event.
    if (!((TrainEngine)entity).parentTrain.IsDocked() && ((TrainEngine)entity).parentTrain.currentVehicleStop != null) {
      OnStartMovingEffects();
    }

    GameRender.instance.RegisterAnimatingEntityRender(this);
    GameRender.instance.RegisterParticleEffect(smokePrt);

    UpdateColour();
  }

  public override void Reset() {
    if (overlayHolder != null) {
      ResourceSingleton<AssetPoolManager>.Instance.ResetItem(overlayHolder);
    }
    overlayHolder = null;

    OnStopMovingEffects();
    MasterAudio.StopSoundGroupOfTransform(transform, trainLoopSFX);
    currentEnginePSR = null;
    
    GameRender.instance.DeregisterParticleEffect(smokePrt);
    GameRender.instance.DeregisterAnimatingEntityRender(this);
    
    base.Reset();
  }

  protected override void OnChangeColour() {
    UpdateColour();
  }

  void UpdateColour() {
    // The property block is shared, so it is cleared before this render's colour is written into
    // it.
    propertyBlock.Clear();
    Color colour = Color.white;
    ResourceSingleton<GlobalAssetManager>.Instance.playerColourPrimaryColDict.TryGetValue(entity.ownerData.owner.colourId, out colour);
    propertyBlock.SetColor("_Color", colour);

    foreach (UnitMeshRendererMaterialRef colouredMeshRendererRef in colouredMeshRendererRefs) {
      colouredMeshRendererRef.meshRenderer.SetPropertyBlock(propertyBlock, colouredMeshRendererRef.materialIndex);
    }
  }

  public override void OnUpdateGameSpeed(int gameSpeed) {
    if (gameSpeed != 0) {
      gameSpeedMultiplier = CoreManager.instance.GetAudioGameSpeed();
    }
    // Forces the next dirty update to see a speed change and reapply pitch and volume with the new
    // multiplier.
    prevTrainSpeed = -1f;
  }

  void CreateInWorldOverlayUI() {
    overlayHolder = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldTrainOverlayHolderUI>();
    overlayHolder.Init(((TrainEngine)entity).parentTrain, this);
    overlayHolder.Activate(GameUI.instance.inWorldOverlayHolder, true);
    overlayHolder.Redraw(InWorldTrainOverlayHolderUI.RefreshTypes._ALL);
  }

  public void ExpandOverlayHolder() {
    if (overlayHolder == null) {
      CreateInWorldOverlayUI();
    }
    overlayHolder.Expand();
  }

  public void ContractOverlayHolder() {
    // A force-expanded panel is kept; otherwise it returns to the pool and the next expand builds
    // a fresh one.
    if (overlayHolder != null && !overlayHolder.isForceExpand) {
      ResourceSingleton<AssetPoolManager>.Instance.ResetItem(overlayHolder);
      overlayHolder = null;
    }
  }

  public void ToggleForceExpandOverlayHolder(bool isForceOn) {
    if (overlayHolder == null) {
      CreateInWorldOverlayUI();
    }
    overlayHolder.ToggleForceExpand(isForceOn);
  }

  void OnStartMovingEffects() {
    smokePrt.Play();
    currentEnginePSR = MasterAudio.PlaySound3DFollowTransform(trainLoopSFX, transform);
  }

  void OnStopMovingEffects() {
    smokePrt.Stop();
  }

  void Undock() {
    MasterAudio.PlaySound3DAtVector3AndForget(trainUndockSFX, transform.position);
  }

  void Dock() {
    MasterAudio.PlaySound3DAtVector3AndForget(trainDockSFX, transform.position);
    MasterAudio.PlaySound3DAtVector3AndForget(trainHissSFX, transform.position);
  }

  void StartMoving() {
    OnStartMovingEffects();
  }

  void StopMoving() {
    MasterAudio.FadeOutSoundGroupOfTransform(transform, trainLoopSFX, 1f);
    OnStopMovingEffects();
  }

  /// <summary>
  /// The driver rides on the unit holder, at its origin, as a boat carries its captain.
  /// </summary>
  public void AddUnit(Unit unit) {
    EntityRender unitRender = unit?.GetRender();
    if (unitRender == null) {
      return;
    }
    unitRender.transform.SetParent(unitTransformHolder);
    unitRender.transform.localPosition = Vector3.zero;
    unitRender.transform.localRotation = Quaternion.identity;
  }

  /// <summary>
  /// A fuel item sits on its slot's holder, as a hopper holds its cargo.
  /// </summary>
  public void AddFuel(Item item, int slot) {
    EntityRender itemRender = item?.GetRender();
    if (itemRender == null) {
      return;
    }
    itemRender.transform.SetParent(fuelTransformHolders[slot]);
    itemRender.transform.localPosition = Vector3.zero;
    itemRender.transform.localRotation = Quaternion.identity;
  }

  public override bool ProcessEvent(EntityEvent entityEvent) {
    bool isHandled = base.ProcessEvent(entityEvent);
    if (isHandled == false) {
      // Docking plays the dock and hiss one-shots, then fades the engine loop over one second and
      // stops the smoke.
      if (entityEvent.type == EntityEvent.Type.TrainDock) {
        Dock();
        StopMoving();
        return true;
      } else if (entityEvent.type == EntityEvent.Type.TrainUndock) {
        Undock();
        return true;
      } else if (entityEvent.type == EntityEvent.Type.TrainStopMoving) {
        StopMoving();
        return true;
      } else if (entityEvent.type == EntityEvent.Type.TrainStartMoving) {
        StartMoving();
        return true;
      }
    }
    return isHandled;
  }

  public override bool CustomUpdate() {
    bool isDirty = base.CustomUpdate();
    if (isDirty) {
      float currentTrainSpeed = ((TrainEngine)entity).trainLocomotorData.GetSpeed();
      // Pitch and volume are rewritten only when the speed changes. For example, with
      // pitchVarRange 20, volumeVarRange 33 and multiplier 1, speed 0.02 gives pitch 0.02*20+0.5 =
      // 0.9 and volume 0.66, and speed 0 gives pitch 0.5 and volume 0.
      if (!Mathf.Approximately(currentTrainSpeed, prevTrainSpeed)) {
        if (currentEnginePSR != null) {
          currentEnginePSR.ActingVariation.VarAudio.pitch = (currentTrainSpeed * pitchVarRange + .5f) * gameSpeedMultiplier;

          currentEnginePSR.ActingVariation.VarAudio.volume = currentTrainSpeed * volumeVarRange * gameSpeedMultiplier;
        }
        prevTrainSpeed = currentTrainSpeed;
      }
      return true;
    }
    return false;
  }
}
