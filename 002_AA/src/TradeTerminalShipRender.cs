/*
 * Shows the ship of a trade terminal or allied trade terminal. ProcessChildren first finds the
 * notification point, ship Animation and particle groups by child name. Init then places and turns
 * the ship on the building's floor layer, picks the landing clip for the terminal kind and poses
 * the stored ship state. After that, ProcessEvent reacts to landing and departure steps and to
 * trades, while CustomUpdate scrubs the landing clip forward or backward from the terminal's
 * progress. Only one of the two data fields is set by each Init, and Reset clears both and stops
 * all particles.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

using DarkTonic.MasterAudio;

public class TradeTerminalShipRender : BaseMonoBehaviour {
    public Transform actionNotificationTfm;
    public Animation shipAnim;
    public ParticleSystem[] landingParticleEffects;
    public ParticleSystem[] departureParticleEffects;
    public List<UnitMeshRendererMaterialRef> colouredMeshRendererRefs;

    private const string ANIM_SHIP_IDLE = "TradeTerminal_Idle";
    private const string ANIM_SHIP_LANDING = "TradeTerminal_Landing";
    private const string ANIM_ALLIED_SHIP_LANDING = "AlliedTradeTerminal_Landing";

    private Building building;
    private BuildingTradeTerminalData tradeTerminalData;
    private BuildingAlliedTradeTerminalData alliedTradeTerminalData;
    protected AnimationState curAnimState;
    private string landingAnim;

    /// <summary>
    /// Scans direct children only, by naming convention. For action_tfm and main_anm, the last
    /// matching child wins, and every ParticleSystem on a child ending in _landing_pfx or
    /// _departure_pfx is collected.
    /// </summary>
    public void ProcessChildren() {
        var prtLst = new List<ParticleSystem>();
        var prtLst2 = new List<ParticleSystem>();
        foreach (Transform child in transform) {
            var arr = child.name.Split('_');
            // Matched ignoring case, whereas main_anm below must match exactly.
            if (string.Equals(child.name, "action_tfm", System.StringComparison.OrdinalIgnoreCase)) {
                actionNotificationTfm = child;
            }

            Animation tempAnim;
            if (string.Equals(child.name, "main_anm") && child.TryGetComponent(out tempAnim)) {
                if (tempAnim != null) {
                    shipAnim = tempAnim;
                }
            }

            if (child.name.EndsWith("_landing_pfx", System.StringComparison.OrdinalIgnoreCase)) {
                var prtArr = child.GetComponents<ParticleSystem>();
                if (prtArr != null) {
                    foreach (var prt in prtArr) {
                        prtLst.Add(prt);
                    }
                }
            }

            if (child.name.EndsWith("_departure_pfx", System.StringComparison.OrdinalIgnoreCase)) {
                var prtArr = child.GetComponents<ParticleSystem>();
                if (prtArr != null) {
                    foreach (var prt in prtArr) {
                        prtLst2.Add(prt);
                    }
                }
            }
        }
        // Replaces any earlier arrays, so running this again does not duplicate effects.
        landingParticleEffects = prtLst.ToArray();
        departureParticleEffects = prtLst2.ToArray();
    }

    /// <summary>
    /// Used for the player's own terminal, which takes the plain landing clip and gets no owner
    /// colouring.
    /// </summary>
    public void Init(Entity entity, BuildingTradeTerminalData tradeTerminalData) {
        building = entity as Building;
        this.tradeTerminalData = tradeTerminalData;

        var info = tradeTerminalData.GetInfo<BuildingTradeTerminalDataInfo>();

        var floorCoordOffset = info.floorCoordOffset;
        var floorRotation = info.floorRotation;
        var floorLayerCoord = info.floorCoord;

        // Mirrored buildings mirror both the floor layer coordinate and the offset, so the ship
        // stays on the same part of the footprint.
        if (building.isFlipped) {
            floorLayerCoord.Flip();
        }

        if (building.isFlipped) {
            floorCoordOffset.Flip();
        }

        // Snaps the ship to that extra floor layer's ground position first; the offset is then
        // added on top of that position.
        var floorLayer = building.occupierData.GetAdditionalLayerByOffset(floorLayerCoord);
        GameRender.instance.floorRender.SetGroundLocationDirect(transform, floorLayer);
        transform.localPosition += floorCoordOffset.ToFloorVector3().ToVector3();

        var rotationFloorVector = floorRotation;
        // Flipping swaps only EAST and WEST; for example a NORTH-facing ship still faces NORTH on
        // a mirrored building.
        if (building.isFlipped) {
            if (rotationFloorVector == FloorIntVector2.EAST) {
                rotationFloorVector = FloorIntVector2.WEST;
            } else if (rotationFloorVector == FloorIntVector2.WEST) {
                rotationFloorVector = FloorIntVector2.EAST;
            }
        }

        transform.localRotation = Quaternion.Euler(new Vector3(0, rotationFloorVector.ConvertToDegrees(), 0));

        landingAnim = ANIM_SHIP_LANDING;

        // Ships of temporary buildings stay hidden; otherwise InstantRefresh decides visibility
        // from the ship state.
        if ((entity as Building).state == Building.State.TEMPORARY) {
            shipAnim.gameObject.SetActive(false);
        } else {
            shipAnim.gameObject.SetActive(true);
        }

        InstantRefresh();
    }

    /// <summary>
    /// Same placement as the other Init, but it uses the allied landing clip and tints the coloured
    /// meshes with the owner's colour.
    /// </summary>
    public void Init(Entity entity, BuildingAlliedTradeTerminalData alliedTradeTerminalData) {
        building = entity as Building;
        this.alliedTradeTerminalData = alliedTradeTerminalData;

        var info = alliedTradeTerminalData.GetInfo<BuildingAlliedTradeTerminalDataInfo>();

        var floorCoordOffset = info.floorCoordOffset;
        var floorRotation = info.floorRotation;
        var floorLayerCoord = info.floorCoord;

        if (building.isFlipped) {
            floorLayerCoord.Flip();
        }

        if (building.isFlipped) {
            floorCoordOffset.Flip();
        }

        var floorLayer = building.occupierData.GetAdditionalLayerByOffset(floorLayerCoord);
        GameRender.instance.floorRender.SetGroundLocationDirect(transform, floorLayer);
        transform.localPosition += floorCoordOffset.ToFloorVector3().ToVector3();

        var rotationFloorVector = floorRotation;
        if (building.isFlipped) {
            if (rotationFloorVector == FloorIntVector2.EAST) {
                rotationFloorVector = FloorIntVector2.WEST;
            } else if (rotationFloorVector == FloorIntVector2.WEST) {
                rotationFloorVector = FloorIntVector2.EAST;
            }
        }

        transform.localRotation = Quaternion.Euler(new Vector3(0, rotationFloorVector.ConvertToDegrees(), 0));

        landingAnim = ANIM_ALLIED_SHIP_LANDING;

        if ((entity as Building).state == Building.State.TEMPORARY) {
            shipAnim.gameObject.SetActive(false);
        } else {
            shipAnim.gameObject.SetActive(true);
        }

        UpdateColour();
        InstantRefresh();
    }

    /// <summary>
    /// Stops and deregisters both particle groups so none keep running or stay registered after the
    /// render is released.
    /// </summary>
    public void Reset() {
        foreach (var prt in landingParticleEffects) {
            prt.Stop();
            GameRender.instance.DeregisterParticleEffect(prt);
        }

        foreach (var prt in departureParticleEffects) {
            prt.Stop();
            GameRender.instance.DeregisterParticleEffect(prt);
        }

        building = null;
        tradeTerminalData = null;
        alliedTradeTerminalData = null;
    }

    public void OnChangeColour(PlayerColourId playerColourId) {
        UpdateColour();
    }

    /// <summary>
    /// The shared static property block is cleared first so values set by another render do not
    /// leak into these meshes.
    /// </summary>
    private void UpdateColour() {
        EntityRender.propertyBlock.Clear();

        Color col;
        // If the owner's colour id is missing from the dictionary, the renderers receive a block
        // with no colour override.
        if (ResourceSingleton<GlobalAssetManager>.Instance.playerColourPrimaryColDict.TryGetValue(building.ownerData.owner.colourId, out col)) {
            EntityRender.propertyBlock.SetColor("_Color", col);
        }

        // Each reference targets one material slot of its renderer, so only the tinted parts of
        // the ship change colour.
        foreach (var rendererRef in colouredMeshRendererRefs) {
            rendererRef.meshRenderer.SetPropertyBlock(EntityRender.propertyBlock, rendererRef.materialIndex);
        }
    }

    /// <summary>
    /// Landed and waiting ships get a fixed pose here; landing and departing states are left for
    /// CustomUpdate to scrub each frame.
    /// </summary>
    private void InstantRefresh() {
        if (tradeTerminalData != null) {
            if (tradeTerminalData.shipState == BuildingTradeTerminalData.ShipState.NONE) {
                SetToWaiting();
            } else if (tradeTerminalData.shipState == BuildingTradeTerminalData.ShipState.SHIP_LANDED) {
                SetToLanded();
            }
        } else if (alliedTradeTerminalData != null) {
            if (alliedTradeTerminalData.shipState == BuildingAlliedTradeTerminalData.ShipState.NONE) {
                SetToWaiting();
            } else if (alliedTradeTerminalData.shipState == BuildingAlliedTradeTerminalData.ShipState.SHIP_LANDED) {
                SetToLanded();
            }
        }
    }

    /// <summary>
    /// Rewinds to the idle clip's first frame, then hides the ship, since no ship is present in
    /// this state.
    /// </summary>
    private void SetToWaiting() {
        curAnimState = shipAnim[ANIM_SHIP_IDLE];
        if (curAnimState != null) {
            curAnimState.enabled = true;
            curAnimState.weight = 1;
            curAnimState.normalizedTime = 0;
            shipAnim.Sample();
            curAnimState.enabled = false;
        }
        shipAnim.gameObject.SetActive(false);
    }

    /// <summary>
    /// Poses the last frame of the landing clip, with the ship down, and shows it.
    /// </summary>
    private void SetToLanded() {
        curAnimState = shipAnim[landingAnim];
        if (curAnimState != null) {
            curAnimState.enabled = true;
            curAnimState.weight = 1;
            curAnimState.normalizedTime = 1;
            shipAnim.Sample();
            curAnimState.enabled = false;
        }
        shipAnim.gameObject.SetActive(true);
    }

    /// <summary>
    /// Allied terminals also send their ship steps through BuildingTradeTerminalData.SubAction
    /// values carried in targetInt.
    /// </summary>
    public void ProcessEvent(EntityEvent entityEvent) {
        switch (entityEvent.type) { 
            case EntityEvent.Type.SpacePortShipAction: {
                var action = (BuildingTradeTerminalData.SubAction)entityEvent.targetInt;
                switch (action) {
                    case BuildingTradeTerminalData.SubAction.ShipLandingStarted:
                        shipAnim.gameObject.SetActive(true);
                        foreach (var prt in landingParticleEffects) {
                            prt.Play();
                            GameRender.instance.RegisterParticleEffect(prt);
                        }
                        break;
                    // Landing particles are only deregistered here, without Stop; Reset is where
                    // they are stopped.
                    case BuildingTradeTerminalData.SubAction.ShipLandingCompleted:
                        shipAnim.gameObject.SetActive(true);
                        foreach (var prt in landingParticleEffects) {
                            GameRender.instance.DeregisterParticleEffect(prt);
                        }
                        break;
                    case BuildingTradeTerminalData.SubAction.ShipDepartureStarted:
                        shipAnim.gameObject.SetActive(true);
                        foreach (var prt in departureParticleEffects) {
                            prt.Play();
                            GameRender.instance.RegisterParticleEffect(prt);
                        }
                        break;
                    // The ship is hidden once it has left, matching SetToWaiting.
                    case BuildingTradeTerminalData.SubAction.ShipDepartureCompleted:
                        shipAnim.gameObject.SetActive(false);
                        foreach (var prt in departureParticleEffects) {
                            GameRender.instance.DeregisterParticleEffect(prt);
                        }
                        break;
                }
                break;
            }
            case EntityEvent.Type.BuildingItemPurchased: {
                var evt = entityEvent as BuildingItemTradedEvent;
                // Trade notices appear at the action_tfm child. Purchases pass 0.5 as the last
                // argument, while sales pass 0.
                GameUI.instance.CreateInWorldItemPurchaseOverlay(evt.itemTypeId, evt.price, actionNotificationTfm.transform.position, 0.5f);
                break;
            }
            case EntityEvent.Type.BuildingItemSold: {
                var evt = entityEvent as BuildingItemTradedEvent;
                GameUI.instance.CreateInWorldItemSaleOverlay(evt.itemTypeId, evt.price, actionNotificationTfm.transform.position, 0);
                break;
            }
        }
    }

    /// <summary>
    /// Progress is read from whichever terminal data Init set, and stays 0 when neither is set.
    /// </summary>
    public void CustomUpdate() {
        float progress = 0;
        if (tradeTerminalData != null) {
            progress = tradeTerminalData.GetProgress();
        } else if (alliedTradeTerminalData != null) {
            progress = alliedTradeTerminalData.GetProgress();
        }

        // The null-conditional comparison is false when that data field is unset, so only the
        // active terminal kind can match.
        if (tradeTerminalData?.shipState == BuildingTradeTerminalData.ShipState.SHIP_LANDING ||
            alliedTradeTerminalData?.shipState == BuildingAlliedTradeTerminalData.ShipState.SHIP_LANDING) {
            curAnimState = shipAnim[landingAnim];
            if (curAnimState != null) {
                curAnimState.enabled = true;
                curAnimState.weight = 1;
                curAnimState.normalizedTime = progress;
                shipAnim.Sample();
                curAnimState.enabled = false;
            }
        }

        if (tradeTerminalData?.shipState == BuildingTradeTerminalData.ShipState.SHIP_DEPARTING ||
            alliedTradeTerminalData?.shipState == BuildingAlliedTradeTerminalData.ShipState.SHIP_DEPARTING) {
            curAnimState = shipAnim[landingAnim];
            if (curAnimState != null) {
                curAnimState.enabled = true;
                curAnimState.weight = 1;
                // Departure plays the landing clip backwards; for example a progress of 0.25 poses
                // frame time 0.75.
                curAnimState.normalizedTime = 1 - progress;
                shipAnim.Sample();
                curAnimState.enabled = false;
            }
        }
    }
}
