/*
 * Renders the headquarters, tinting its ship in the owner's two colours and running the opening
 * landing sequence for the local player's HQ. An HQSpecialInit event reaches OnEventSpecialHQInit,
 * which either starts DoLandCo with the DoCheckSkipLandCo skip poll or settles the HQ at once. The
 * landing hides the flag, its road status and the stored items, then plays the rocket and a
 * captain close-up. EndLandCo reverses those changes, restores or zooms out the camera, and starts
 * the game for the local owner; the skip keys and a gameResumed event reach it early.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using UnityEngine;

public class HeadquartersRender : BuildingRender {
    [Header("Headquarters")]
    public Transform rocketTfm;
    public Transform rocketInternalTfm;
    public Transform camCloseUp;
    public Transform camCloseUpTargetTfm;
    public CaptainUnitRender captainUnit;
    public BotFace captainFace;
    public List<ParticleSystem> particleSystems;
    public Animator rocketAnim;
    public List<UnitMeshRendererMaterialRef> colouredMeshRendererRefs;
    public List<UnitMeshRendererMaterialRef> mainShipMeshRendererRefs;

    [Header("audio")]
    [SoundGroup]
    public string buildingHQLandingSFX;
    
    PlaySoundResult damageSoundResult;
    Headquarters headquarters;
    bool isLandingCo;
    Coroutine landCo;
    Coroutine checkSkipLandCo;
    /// <summary>
    /// Camera pose restored by EndLandCo on a forced stop; DoLandCo saves it at the start and saves
    /// it again when the close-up begins.
    /// </summary>
    Vector3 prevWorldPos;
    Quaternion prevWorldRot;
    /// <summary>
    /// The flag's land route status from before DoLandCo blanks it; EndLandCo writes it back.
    /// </summary>
    FloorTileLayer.RoadPathNeighbourStatus prevPathStatus;
    int currentDamageId;

    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        headquarters = entity as Headquarters;
    }

    protected override void OnChangeColour() {
        base.OnChangeColour();
        
        // The first colour goes to colouredMeshRendererRefs and the second to
        // mainShipMeshRendererRefs; each batch of SetPropertyBlock calls follows the matching
        // _Color write, so this order decides which refs get which colour.
        propertyBlock.Clear();
        var colo1 = building.ownerData.owner.colourId.ToColour1();
        var colo2 = building.ownerData.owner.colourId.ToColour2();
        propertyBlock.SetColor("_Color", colo1);
        foreach (var unitMeshRendererMaterialRef in colouredMeshRendererRefs) {
            unitMeshRendererMaterialRef.meshRenderer.SetPropertyBlock(propertyBlock, unitMeshRendererMaterialRef.materialIndex);
        }
        propertyBlock.SetColor("_Color", colo2);
        foreach (var unitMeshRendererMaterialRef in mainShipMeshRendererRefs) {
            unitMeshRendererMaterialRef.meshRenderer.SetPropertyBlock(propertyBlock, unitMeshRendererMaterialRef.materialIndex);
        }
    }

    protected override void OnOwnerChanged() {
        base.OnOwnerChanged(); 
        OnChangeColour();
    }

    void OnEventSpecialHQInit() {
        Debug.LogFormat("OnEventSpecialHQInit");
        CameraManager.instance.InitCam();
        
        if (headquarters.ownerData.owner == Player.me) {
            // Only Play mode at tick 0 or earlier gets the landing; another playback mode or a
            // later tick goes straight to the settled state with the captain removed.
            if (Game.instance.playbackMode == Game.PlaybackMode.Play && Game.instance.gameTick <= 0) {
                landCo = StartCoroutine(DoLandCo());
                checkSkipLandCo = StartCoroutine(DoCheckSkipLandCo());    
            } else {
                InputManager.instance.ClearIntroSequence();
                CameraManager.instance.ClearIntroSequence();
                headquarters.occupierData.RefreshFloor();
                if (headquarters.flag != null) {
                    headquarters.flag.occupierData.RefreshFloor();
                }
                Destroy(captainUnit.gameObject);
            }
        } else {
            // Another player's HQ never shows the landing, so its captain and landing particles
            // are destroyed.
            Destroy(captainUnit.gameObject);
            foreach (var particleSystem in particleSystems) {
                Destroy(particleSystem.gameObject);
            }
        }
    }

    IEnumerator DoCheckSkipLandCo() {
        // Polls input every frame and never ends by itself; EndLandCo stops it. Escape or Space
        // skips only in LOCAL network mode and while StoryIntroWindow is not the current window.
        while (true) {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Space)) {
                if (Game.instance.networkMode == Game.NetworkMode.LOCAL) {
                    if (WindowManager.instance.GetCurrentWindow() == null || !(WindowManager.instance.GetCurrentWindow() is StoryIntroWindow)) {
                        EndLandCo();
                    }
                }
            }
            yield return null;
        }
    }

    IEnumerator DoLandCo() {
        InputManager.instance.StartIntroSequence();
        prevWorldPos = CameraManager.instance.cam.transform.position;
        prevWorldRot = CameraManager.instance.cam.transform.rotation;
        
        Vector3 targetPos = transform.position;
        targetPos.y += 30f;
        
        CameraManager.instance.cam.transform.LookAt(targetPos);

        if (Game.instance.scenarioData.scenarioId == ScenarioID.TUTORIAL) {
            WindowManager.instance.OpenWindow<StoryIntroWindow>();
            // In the tutorial the landing waits first for a window to become current and then for
            // none to be, so the rocket starts only after the story intro closes.
            while (WindowManager.instance.GetCurrentWindow() == null) {
                yield return null;
            }
            while (WindowManager.instance.GetCurrentWindow() != null) {
                yield return null;
            }
        }
        
        rocketAnim.SetTrigger("Start");
        
        // A gameResumed event ends the landing early with the default forced stop; EndLandCo
        // removes this listener.
        GameEventAggregator.Listen(this, "gameResumed", () => {
            EndLandCo();
        });
        
        CameraManager.instance.introSequencer.SetTarget(rocketTfm);
        MasterAudio.PlaySoundAndForget(buildingHQLandingSFX);
        
        for (int i = 0; i < particleSystems.Count; i++) {
            particleSystems[i].Play();
        }
        CameraManager.instance.introSequencer.ChangeMode(IntroSequencer.Mode.LANDING);
        CameraManager.instance.introSequencer.InitiateRotation();
        
        ResourceSingleton<GlobalAssetManager>.Instance.DisableLandRouteFloor();
        headquarters.occupierData.ResetLayers();
        headquarters.flag.GetRender().Hide();
        headquarters.flag.occupierData.ResetLayers();
        prevPathStatus = headquarters.flag.occupierData.mainBaseLayer.landRouteNeighbourStatus;
        // The flag is hidden and its land route status blanked while the rocket lands; EndLandCo
        // restores both.
        headquarters.flag.occupierData.mainBaseLayer.landRouteNeighbourStatus = FloorTileLayer.RoadPathNeighbourStatus.BLANK;
        botGeneratorRender.gameObject.SetActive(false);

        // One frame passes before the stored items get EntityToggleVisibility with 0; EndLandCo
        // later sends 1 to the same items. The shared tempItems list is cleared before each fill.
        yield return null;
        ReusableData.tempItems.Clear();
        headquarters.specialStorageData.GetAllStoredItems(ReusableData.tempItems);
        int i2 = ReusableData.tempItems.Count;
        while (i2-- > 0) {
            ReusableData.tempItems[i2].AddEvent(EntityEvent.Type.EntityToggleVisibility, 0);
        }
        
        yield return new WaitForSeconds(5f);
        
        CameraManager.instance.introSequencer.ChangeMode(IntroSequencer.Mode.CLOSE_UP);
        
        captainUnit.RefreshColour(entity.ownerData.owner.colourId);
        captainUnit.animator.SetTrigger("Start");

        // This pose replaces the one saved at the start, so a forced stop after this point returns
        // the camera to the close-up's starting pose rather than to the pre-landing one.
        prevWorldPos = CameraManager.instance.cam.transform.position;
        prevWorldRot = CameraManager.instance.cam.transform.rotation;
        
        CameraManager.instance.cam.transform.position = camCloseUp.TransformPoint(Vector3.zero);
        CameraManager.instance.introSequencer.SetTarget(camCloseUpTargetTfm);

        yield return new WaitForSeconds(5.5f);

        // After 5 s of landing and 5.5 s of close-up the sequence ends by itself. A networked game
        // forces the stop and restores the camera; a local one zooms out from the rocket.
        EndLandCo(Game.instance.networkMode == Game.NetworkMode.NETWORKED);
    }

    /// <summary>
    /// Undoes what DoLandCo set up, whether the landing finished, was skipped or was cut short by
    /// gameResumed. isForceStop defaults to true, so callers other than DoLandCo restore the saved
    /// camera pose instead of zooming out.
    /// </summary>
    void EndLandCo(bool isForceStop = true) {
        GameEventAggregator.StopListening(this, "gameResumed");

        rocketAnim.SetTrigger("Finish");
        MasterAudio.FadeOutAllOfSound(buildingHQLandingSFX, 2f);

        // Both coroutines are stopped so the skip poll cannot reach this method again.
        if (landCo != null) {
            StopCoroutine(landCo);
        }

        if (checkSkipLandCo != null) {
            StopCoroutine(checkSkipLandCo);
        }
        
        headquarters.flag.GetRender().Show();
        headquarters.SetState(Building.State.ACTIVE);
        headquarters.occupierData.RefreshFloor();

        ReusableData.tempItems.Clear();
        headquarters.specialStorageData.GetAllStoredItems(ReusableData.tempItems);
        int i = ReusableData.tempItems.Count;
        while (i-- > 0) {
            ReusableData.tempItems[i].AddEvent(EntityEvent.Type.EntityToggleVisibility, 1);
        }

        if (isForceStop) {
            InputManager.instance.ClearIntroSequence();
            CameraManager.instance.ClearIntroSequence(false);
            CameraManager.instance.SetCamPosition(prevWorldPos, prevWorldRot);
        } else {
            CameraManager.instance.introSequencer.StartZoomOut(rocketTfm);
        }
        ResourceSingleton<GlobalAssetManager>.Instance.EnableLandRouteFloor();
        headquarters.flag.occupierData.RefreshFloor();
        headquarters.flag.occupierData.mainBaseLayer.landRouteNeighbourStatus = prevPathStatus;
        botGeneratorRender.gameObject.SetActive(true);
        Destroy(captainUnit.gameObject);

        ReusableData.tempItems.Clear();
        (building as Headquarters).specialStorageData.GetAllStoredItems(ReusableData.tempItems);
        foreach (var item in ReusableData.tempItems) {
            item.CreateRender();
        }
        
        foreach (var particleSystem in particleSystems) {
            Destroy(particleSystem.gameObject);
        }

        if (headquarters.ownerData.owner.IsMe()) {
            CoreManager.instance.StartGame();    
        }
    }

    public override bool ProcessEvent(EntityEvent entityEvent) {
        if (!base.ProcessEvent(entityEvent)) {
            switch (entityEvent.type) {
                case EntityEvent.Type.HQSpecialInit:
                    OnEventSpecialHQInit();
                    return true;
            }
        } else {
            return true;
        }
        
        return false;
    }
}
