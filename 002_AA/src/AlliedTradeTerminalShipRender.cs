/*
 * Positions an allied trade terminal's ship model and poses it by sampling the landing clip
 * against the terminal data's progress, rather than letting the clip play in real time.
 * ProcessChildren finds the notification anchor, the Animation and the landing and departure
 * particle systems from child object names, so it has to run before Init, ProcessEvent or
 * CustomUpdate touch those fields. Init places and rotates the ship from the data info, mirroring
 * it for flipped buildings, and then snaps the pose to the stored ship state. ProcessEvent reacts
 * to trade and ship sub-action events, CustomUpdate scrubs the pose while the ship is landing or
 * departing, and Reset stops every effect and drops the building and data references.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlliedTradeTerminalShipRender : BaseMonoBehaviour {
    //Transform
    public Transform actionNotificationTfm;
    //anim
    public Animation shipAnim;
    /// <summary>
    /// Clip names used as keys on shipAnim; if a clip is absent the lookup gives a null
    /// AnimationState and each sampling block below is skipped.
    /// </summary>
    private const string ANIM_SHIP_IDLE = "TradeTerminal_Idle";
    private const string ANIM_SHIP_LANDING = "TradeTerminal_Landing";
    //vfx
    public ParticleSystem[] landingParticleEffects;
    public ParticleSystem[] departureParticleEffects;

    //
    private Building building;
    /// <summary>
    /// Supplies shipState and progress to InstantRefresh and CustomUpdate; it is null after Reset,
    /// so neither may run again until the next Init.
    /// </summary>
    private BuildingAlliedTradeTerminalData alliedTradeTerminalData;
    //
    protected AnimationState curAnimState;

    /// <summary>
    /// Scans only the direct children of this transform. "action_tfm" is matched ignoring case, and
    /// the "_landing_pfx" and "_departure_pfx" suffixes are also matched ignoring case, so a child
    /// named "Engine_Landing_PFX" counts as a landing effect. If several children match a
    /// single-value field, the last one wins.
    /// </summary>
    public void ProcessChildren() {
        List<ParticleSystem> tmpLandingParticleList = new List<ParticleSystem>();
        List<ParticleSystem> tmpDepartureParticleList = new List<ParticleSystem>();
        //
        foreach(Transform childTfm in transform) {
            string[] qualiferArr = childTfm.name.Split('_');
            if(string.Equals(childTfm.name, "action_tfm", System.StringComparison.OrdinalIgnoreCase)) {
                actionNotificationTfm = childTfm;
            }
            Animation childAnim;
            // Unlike the other name checks, this is an exact, case-sensitive match, and it also
            // requires an Animation component on that child.
            if(string.Equals(childTfm.name, "main_anm") &&
                childTfm.TryGetComponent<Animation>(out childAnim) && childAnim != null
            ) {
                shipAnim = childAnim;
            }
            //particles
            if(childTfm.name.EndsWith("_landing_pfx", System.StringComparison.OrdinalIgnoreCase)) {
                // Collects every ParticleSystem on the matching child itself; systems on that
                // child's own descendants are not included.
                ParticleSystem[] landingParticles = childTfm.GetComponents<ParticleSystem>();
                if(landingParticles != null) {
                    foreach(ParticleSystem landingParticle in landingParticles) {
                        tmpLandingParticleList.Add(landingParticle);
                    }
                }
            }
            if(childTfm.name.EndsWith("_departure_pfx", System.StringComparison.OrdinalIgnoreCase)) {
                ParticleSystem[] departureParticles = childTfm.GetComponents<ParticleSystem>();
                if(departureParticles != null) { 
                    foreach(ParticleSystem departureParticle in departureParticles) {
                        tmpDepartureParticleList.Add(departureParticle);
                    }
                }
            }
        }
        // Assigning fresh arrays means a second call rescans from scratch instead of appending
        // duplicates.
        landingParticleEffects = tmpLandingParticleList.ToArray();
        departureParticleEffects = tmpDepartureParticleList.ToArray();
    }

    /// <summary>
    /// The entity must be a Building, because the `as` cast gives null otherwise and the first
    /// building member access then throws.
    /// </summary>
    public void Init(Entity entity, BuildingAlliedTradeTerminalData alliedTradeTerminalData) {
        building = entity as Building;
        this.alliedTradeTerminalData = alliedTradeTerminalData;
        //
        BuildingTradeTerminalDataInfo info = alliedTradeTerminalData.GetInfo<BuildingTradeTerminalDataInfo>();
        FloorIntVector2 floorCoord = info.floorCoord;
        FloorVector2 floorCoordOffset = info.floorCoordOffset;
        //
        if(building.isFlipped) {
            floorCoord.Flip();
        }
        if(building.isFlipped) {
            floorCoordOffset.Flip();
        }
        //
        FloorTileLayer floorTileLayer = building.occupierData.GetAdditionalLayerByOffset(floorCoord);
        GameRender.instance.floorRender.SetGroundLocationDirect(transform, floorTileLayer, -1);
        //
        transform.localPosition += floorCoordOffset.ToFloorVector3().ToVector3();
        //
        FloorIntVector2 floorRotation = info.floorRotation;
        //
        if(building.isFlipped) {
            if(floorRotation == FloorIntVector2.EAST) {
                floorRotation = FloorIntVector2.WEST;
            }
            else if(floorRotation == FloorIntVector2.WEST) {
                floorRotation = FloorIntVector2.EAST;
            }
        }
        // The facing is turned into a yaw in degrees about the Y axis.
        transform.localRotation = Quaternion.Euler(new Vector3(0f, (float)floorRotation.ConvertToDegrees(), 0f));
        //
        if((entity as Building).state == Building.State.TEMPORARY) {
            shipAnim.gameObject.SetActive(false);
        }
        else {
            shipAnim.gameObject.SetActive(true);
        }
        //
        InstantRefresh();
    }

    /// <summary>
    /// Stops and deregisters every landing and departure effect whether or not it was playing, then
    /// clears both references so the component can be initialised again later.
    /// </summary>
    public void Reset() {
        foreach(ParticleSystem landingParticleEffectPrt in landingParticleEffects) {
            landingParticleEffectPrt.Stop();
            GameRender.instance.DeregisterParticleEffect(landingParticleEffectPrt);
        }
        foreach(ParticleSystem departureParticleEffectPrt in departureParticleEffects) {
            departureParticleEffectPrt.Stop();
            GameRender.instance.DeregisterParticleEffect(departureParticleEffectPrt);
        }
        //
        building = null;
        alliedTradeTerminalData = null;
    }

    /// <summary>
    /// Snaps to a static pose for WAITING (idle first frame, hidden) or SHIP_LANDED (last landing
    /// frame, shown); any other state is left for CustomUpdate to scrub.
    /// </summary>
    private void InstantRefresh() {
        BuildingAlliedTradeTerminalData.ShipState shipDataState = alliedTradeTerminalData.shipState;
        //
        switch(shipDataState) {
            case BuildingAlliedTradeTerminalData.ShipState.WAITING: {
                SetToWaiting();
            } break;
            case BuildingAlliedTradeTerminalData.ShipState.SHIP_LANDED: {
                SetToLanded();
            } break;
        }
    }

    /// <summary>
    /// The clip is enabled, sampled once at frame 0 and disabled again, so the pose holds without
    /// the Animation playing on by itself; the object is hidden only after this sampling.
    /// </summary>
    private void SetToWaiting() {
        curAnimState = shipAnim[ANIM_SHIP_IDLE];
        if(curAnimState != null) {
            curAnimState.enabled = true;
            curAnimState.weight = 1f;
            curAnimState.normalizedTime = 0f;
            shipAnim.Sample();
            curAnimState.enabled = false;
        }
        shipAnim.gameObject.SetActive(false);
    }

    private void SetToLanded() {
        curAnimState = shipAnim[ANIM_SHIP_LANDING];
        if(curAnimState != null) {
            curAnimState.enabled = true;
            curAnimState.weight = 1f;
            // A normalized time of 1 is the final landing frame, which is the ship resting on the
            // pad.
            curAnimState.normalizedTime = 1f;
            shipAnim.Sample();
            curAnimState.enabled = false;
        }
        shipAnim.gameObject.SetActive(true);
    }

    /// <summary>
    /// The trade cases cast to BuildingItemTradedEvent and open an overlay at
    /// actionNotificationTfm, so ProcessChildren must have found "action_tfm" beforehand.
    /// </summary>
    public void ProcessEvent(EntityEvent entityEvent) {
        switch(entityEvent.type) {
            case EntityEvent.Type.BuildingItemWithdrawn: {
                BuildingItemTradedEvent biTradedEvent = entityEvent as BuildingItemTradedEvent;
                //
                GameUI.instance.CreateInWorldItemPurchaseOverlay(
                    biTradedEvent.itemTypeId, 
                    biTradedEvent.price, 
                    actionNotificationTfm.transform.position,
                    0.5f
                );
            } break;
            case EntityEvent.Type.BuildingItemContributed: {
                BuildingItemTradedEvent biTradedEvent = entityEvent as BuildingItemTradedEvent;
                //
                GameUI.instance.CreateInWorldItemSaleOverlay(
                    biTradedEvent.itemTypeId, 
                    biTradedEvent.price, 
                    actionNotificationTfm.transform.position,
                    0f
                );
            } break;
            case EntityEvent.Type.SpacePortShipAction: {
                // targetInt carries the sub-action as its enum value.
                BuildingTradeTerminalData.SubAction action = (BuildingTradeTerminalData.SubAction)entityEvent.targetInt;
                switch(action) {
                    // Landing start shows the ship, then plays the landing particles and registers
                    // them with GameRender.
                    case BuildingTradeTerminalData.SubAction.ShipLandingStarted: {
                        shipAnim.gameObject.SetActive(true);
                        //activate vfx
                        foreach(ParticleSystem landingParticleEffectPrt in landingParticleEffects) {
                            landingParticleEffectPrt.Play();
                            GameRender.instance.RegisterParticleEffect(landingParticleEffectPrt);
                        }
                    } break;
                    // Landing completion only deregisters the landing particles; stopping them is
                    // left to Reset.
                    case BuildingTradeTerminalData.SubAction.ShipLandingCompleted: {
                        shipAnim.gameObject.SetActive(true);
                        //
                        foreach(ParticleSystem landingParticleEffectPrt in landingParticleEffects) {
                            GameRender.instance.DeregisterParticleEffect(landingParticleEffectPrt);
                        }
                    } break;
                    case BuildingTradeTerminalData.SubAction.ShipDepartureStarted: {
                        shipAnim.gameObject.SetActive(true);
                        //activate vfx
                        foreach(ParticleSystem departureParticleEffectPrt in departureParticleEffects) {
                            departureParticleEffectPrt.Play();
                            GameRender.instance.RegisterParticleEffect(departureParticleEffectPrt);
                        }
                    } break;
                    // Departure completion hides the ship and deregisters the departure particles.
                    case BuildingTradeTerminalData.SubAction.ShipDepartureCompleted: {
                        shipAnim.gameObject.SetActive(false);
                        //
                        foreach(ParticleSystem departureParticleEffectPrt in departureParticleEffects) {
                            GameRender.instance.DeregisterParticleEffect(departureParticleEffectPrt);
                        }
                    } break;
                }
            } break;
        }
    }

    /// <summary>
    /// Reads progress on each call. While the ship is landing, the landing clip is sampled at that
    /// progress; while it is departing, the same clip is sampled in reverse, so progress 0.25 gives
    /// normalizedTime 0.75. Any other state leaves the pose untouched.
    /// </summary>
    public void CustomUpdate() {
        float progressRatio = alliedTradeTerminalData.GetProgress();
        //
        if(alliedTradeTerminalData.shipState == BuildingAlliedTradeTerminalData.ShipState.SHIP_LANDING) {
            curAnimState = shipAnim[ANIM_SHIP_LANDING];
            if(curAnimState != null) {
                curAnimState.enabled = true;
                curAnimState.weight = 1f;
                curAnimState.normalizedTime = progressRatio;
                shipAnim.Sample();
                curAnimState.enabled = false;
            }
        }
        else if(alliedTradeTerminalData.shipState == BuildingAlliedTradeTerminalData.ShipState.SHIP_DEPARTING) {
            curAnimState = shipAnim[ANIM_SHIP_LANDING];
            if(curAnimState != null) {
                curAnimState.enabled = true;
                curAnimState.weight = 1f;
                curAnimState.normalizedTime = 1f - progressRatio;
                shipAnim.Sample();
                curAnimState.enabled = false;
            }
        }
    }
}
