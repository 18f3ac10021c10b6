/*
 * Drives the track-placement panel shown while the input mode is TRACK. Open maps every mode value
 * to its toggle and calls Refresh. Refresh finds a free north or south end on the source track
 * held by InputTrackState and fills in each proposal listed for that end with a rotation, layer,
 * direction and height. It then marks which toggles can be used. The Click handlers set one family
 * of modes and clear the families that conflict with it. OnModesUpdated then picks the proposal
 * that matches all four current modes, hands it to InputTrackState, and shows the place button or
 * an error.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrackConstructionPanel2UI : BaseMonoBehaviour
{
    public TextMeshProUGUI placementDesc2Lbl;
    public GameObject promptGrp;
    public GameObject placeTrackGrp;
    public Button placeTrackBtn;
    public GameObject placeTrackErrorGrp;
    public TextMeshProUGUI placeTrackLbl;
    public Button removeTrackBtn;
    public GameObject removeTrackErrorGrp;
    public TextMeshProUGUI removeTrackLbl;
    public UIMatchToggle trackDirectionStandardTgl;
    public UIMatchToggle trackDirectionLeftTgl;
    public UIMatchToggle trackDirectionRightTgl;
    public UIMatchToggle trackElevationFlatTgl;
    public UIMatchToggle trackElevationUpTgl;
    public UIMatchToggle trackElevationDownTgl;
    public UIMatchToggle trackStepDownTgl;
    public UIMatchToggle trackStepDownSmallTgl;
    public UIMatchToggle trackStepUpTgl;
    public UIMatchToggle trackStepUpSmallTgl;
    public UIMatchToggle trackSpecialSBendLeftTgl;
    public UIMatchToggle trackSpecialSBendRightTgl;
    public GameObject trackLandGrp;
    public UIMatchToggle trackLandLandTgl;
    public UIMatchToggle trackLandBridgeTgl;
    public UIMatchToggle trackLandBridgeSupportTgl;
    public GameObject unsupportedLengthGrp;
    public TextMeshProUGUI unsupportedLengthValueLbl;
    public TextMeshProUGUI unsupportedLengthMaxValueLbl;
    public GameObject supportHeightsGrp;
    public TextMeshProUGUI supportHeightsValueLbl;
    public TextMeshProUGUI supportHeightsMaxValueLbl;
    public TextMeshProUGUI debugLbl;
    
    /// <summary>
    /// Holds the direction, elevation, step and special toggles but not the land toggles. The reset
    /// at the end of OnModesUpdated therefore never disables or clears the land toggles.
    /// </summary>
    private List<UIMatchToggle> trackToggles = new List<UIMatchToggle>();
    
    /// <summary>
    /// Maps each mode value to its toggle. The maps stay empty until Open fills them, and Refresh
    /// looks up a toggle here for every key of the availability dictionaries, so it needs Open to
    /// have run first.
    /// </summary>
    private Dictionary<TrackDirectionMode, UIMatchToggle>   directionToggleDict  = new Dictionary<TrackDirectionMode, UIMatchToggle>();
    private Dictionary<TrackElevationMode, UIMatchToggle>   elevationToggleDict  = new Dictionary<TrackElevationMode, UIMatchToggle>();
    private Dictionary<TrackStepMode, UIMatchToggle>        stepToggleDict       = new Dictionary<TrackStepMode, UIMatchToggle>();
    private Dictionary<TrackSpecialMode, UIMatchToggle>     specialToggleDict    = new Dictionary<TrackSpecialMode, UIMatchToggle>();
    private Dictionary<TrackLandMode, UIMatchToggle>        landToggleDict       = new Dictionary<TrackLandMode, UIMatchToggle>();
    
    /// <summary>
    /// Availability flags, rebuilt on each Refresh: ClearModesAvailable resets them, each proposal
    /// sets its own modes to true, and the result becomes each toggle's interactable state.
    /// ClearModesAvailable writes a key for every enum value except _NONE, so every such value
    /// needs a matching toggle in Open.
    /// </summary>
    private Dictionary<TrackDirectionMode, bool> directionModeAvailableDict = new Dictionary<TrackDirectionMode, bool>(TrackDirectionModeComparer.instance) {
        { TrackDirectionMode.STANDARD, false },
        { TrackDirectionMode.SMALL_LEFT, false },
        { TrackDirectionMode.SMALL_RIGHT, false },
    };
    
    private Dictionary<TrackElevationMode, bool> elevationModeAvailableDict = new Dictionary<TrackElevationMode, bool>(TrackElevationModeComparer.instance) {
        { TrackElevationMode.FLAT, false },
        { TrackElevationMode.DOWN, false },
        { TrackElevationMode.UP, false }
    };
    
    private Dictionary<TrackStepMode, bool> stepModeAvailableDict = new Dictionary<TrackStepMode, bool>(TrackStepModeComparer.instance) {
        { TrackStepMode.SLOPE_STEP_DOWN, false },
        { TrackStepMode.SLOPE_STEP_DOWN_SMALL, false },
        { TrackStepMode.SLOPE_STEP_UP, false },
        { TrackStepMode.SLOPE_STEP_UP_SMALL, false }
    };
    
    private Dictionary<TrackSpecialMode, bool> specialModeAvailableDict = new Dictionary<TrackSpecialMode, bool>(TrackSpecialModeComparer.instance) {
        { TrackSpecialMode.SBEND_LEFT, false },
        { TrackSpecialMode.SBEND_RIGHT, false },
    };
    
    /// <summary>
    /// Land modes start as true and are reset to true, unlike the other families. Refresh only ever
    /// sets true, so the land toggles stay interactable whatever the proposals hold.
    /// </summary>
    private Dictionary<TrackLandMode, bool> landModeAvailableDict = new Dictionary<TrackLandMode, bool>(TrackLandModeComparer.instance) {
        { TrackLandMode.LAND, true },
        { TrackLandMode.BRIDGE, true },
        { TrackLandMode.BRIDGE_SUPPORT, true }
    };
    
    
    /// <summary>
    /// Keyed by track type id. Refresh overwrites entries but never clears them, so ids from
    /// earlier source tracks remain, and when two proposals share an id the later one wins.
    /// </summary>
    private Dictionary<TrackID, TrackProposal> availableTrackOrientationDict = new Dictionary<TrackID, TrackProposal>();
    /// <summary>
    /// Proposals for the current free end, filled in by Refresh. It is cleared on every Refresh,
    /// even when there is no source track. OnModesUpdated searches it in order, and an empty list
    /// means the track has no free end.
    /// </summary>
    private List<TrackProposal> availableTrackProposals = new List<TrackProposal>();
    
    /// <summary>
    /// The current selection in each family, where _NONE means nothing is chosen. OnModesUpdated
    /// needs all four values to equal a proposal's values exactly.
    /// </summary>
    private TrackDirectionMode  directionMode = TrackDirectionMode._NONE;
    private TrackElevationMode  elevationMode = TrackElevationMode._NONE;
    private TrackStepMode       stepMode = TrackStepMode._NONE;
    private TrackSpecialMode    specialMode = TrackSpecialMode._NONE;
    /// <summary>
    /// Has no initializer, so it starts at the enum's default value until a land toggle sets it.
    /// </summary>
    private TrackLandMode       landMode;

    /// <summary>
    /// Indexer assignment into the dictionaries overwrites, so calling Open again leaves them
    /// unchanged. trackToggles is appended to on each call, so it gains repeated entries, and the
    /// reset loop simply sets them twice.
    /// </summary>
    public void Open() {
        this.directionToggleDict[TrackDirectionMode.STANDARD] = this.trackDirectionStandardTgl;
        this.directionToggleDict[TrackDirectionMode.SMALL_LEFT] = this.trackDirectionLeftTgl;
        this.directionToggleDict[TrackDirectionMode.SMALL_RIGHT] = this.trackDirectionRightTgl;
        
        this.elevationToggleDict[TrackElevationMode.FLAT] = this.trackElevationFlatTgl;
        this.elevationToggleDict[TrackElevationMode.UP] = this.trackElevationUpTgl;
        this.elevationToggleDict[TrackElevationMode.DOWN] = this.trackElevationDownTgl;
        
        this.stepToggleDict[TrackStepMode.SLOPE_STEP_DOWN] = this.trackStepDownTgl;
        this.stepToggleDict[TrackStepMode.SLOPE_STEP_DOWN_SMALL] = this.trackStepDownSmallTgl;
        this.stepToggleDict[TrackStepMode.SLOPE_STEP_UP] = this.trackStepUpTgl;
        this.stepToggleDict[TrackStepMode.SLOPE_STEP_UP_SMALL] = this.trackStepUpSmallTgl;
        
        this.specialToggleDict[TrackSpecialMode.SBEND_LEFT] = this.trackSpecialSBendLeftTgl;
        this.specialToggleDict[TrackSpecialMode.SBEND_RIGHT] = this.trackSpecialSBendRightTgl;
        
        this.landToggleDict[TrackLandMode.LAND] = this.trackLandLandTgl;
        this.landToggleDict[TrackLandMode.BRIDGE] = this.trackLandBridgeTgl;
        this.landToggleDict[TrackLandMode.BRIDGE_SUPPORT] = this.trackLandBridgeSupportTgl;
        
        this.trackToggles.Add(this.trackDirectionStandardTgl);
        this.trackToggles.Add(this.trackDirectionLeftTgl);
        this.trackToggles.Add(this.trackDirectionRightTgl);
        this.trackToggles.Add(this.trackElevationFlatTgl);
        this.trackToggles.Add(this.trackElevationUpTgl);
        this.trackToggles.Add(this.trackElevationDownTgl);
        this.trackToggles.Add(this.trackStepDownTgl);
        this.trackToggles.Add(this.trackStepDownSmallTgl);
        this.trackToggles.Add(this.trackStepUpTgl);
        this.trackToggles.Add(this.trackStepUpSmallTgl);
        this.trackToggles.Add(this.trackSpecialSBendLeftTgl);
        this.trackToggles.Add(this.trackSpecialSBendRightTgl);
        
        // The translation is fetched through I2 Localization and passed through ParseGameText
        // before it is shown.
        this.placementDesc2Lbl.text = I2.Loc.LocalizationManager.GetTranslation("TrackPlacementGeneral2", true, 0, true, false, null, null).ParseGameText();

        // Refresh runs while the object may still be inactive, before OnEnable subscribes to the
        // InputTrackState events below.
        this.Refresh();
        
        // Runs after Refresh, so it hides any error group that OnModesUpdated or
        // RefreshRemoveButton has just shown. The groups appear again on the next mode change or
        // source-track change.
        this.placeTrackErrorGrp.SetActive(false);
        this.removeTrackErrorGrp.SetActive(false);
        
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Subscriptions to the static InputTrackState events, paired one for one with OnDisable.
    /// Without that pairing, a hidden or destroyed panel would keep receiving these events.
    /// </summary>
    private void OnEnable() {
        InputTrackState.onSourceTrackChanged += this.InputTrackState_onSourceTrackChanged;
        
        InputTrackState.onLandModeChanged += this.InputTrackState_onTerrainTypeChanged;
        InputTrackState.onUnsupportedBridgeLengthChanged += this.InputTrackState_onUnsupportedBridgeLengthChanged;
        InputTrackState.onBridgeSupportHeightChanged += this.InputTrackState_onBridgeSupportHeightChanged;
    }

    private void OnDisable() {
        InputTrackState.onSourceTrackChanged -= this.InputTrackState_onSourceTrackChanged;
        
        InputTrackState.onLandModeChanged -= this.InputTrackState_onTerrainTypeChanged;
        InputTrackState.onUnsupportedBridgeLengthChanged -= this.InputTrackState_onUnsupportedBridgeLengthChanged;
        InputTrackState.onBridgeSupportHeightChanged -= this.InputTrackState_onBridgeSupportHeightChanged;
    }

    private void InputTrackState_onTerrainTypeChanged(TrackLandMode obj) {
        this.RefreshTrackTerrainMode();
    }

    /// <summary>
    /// A change of source track rebuilds everything: proposals, availability, the selected proposal
    /// and the remove button.
    /// </summary>
    private void InputTrackState_onSourceTrackChanged(Track obj) {
        this.Refresh();
    }

    private void InputTrackState_onUnsupportedBridgeLengthChanged(float obj) {
        this.RefreshUnsupported();
    }

    /// <summary>
    /// The new height arrives as the event argument. The bridge length, by contrast, is read back
    /// from InputTrackState inside RefreshUnsupported.
    /// </summary>
    private void InputTrackState_onBridgeSupportHeightChanged(int currentHeight) {
        this.RefreshSupportHeights(currentHeight);
    }

    /// <summary>
    /// Writing through the indexer adds any missing key. The four exclusive families are reset to
    /// unavailable and the land family to available, ready for Refresh to mark what the proposals
    /// allow.
    /// </summary>
    private void ClearModesAvailable() {
        foreach (var mode in EnumUtil.GetValues<TrackDirectionMode>()) {
            if (mode == TrackDirectionMode._NONE) continue;
            
            this.directionModeAvailableDict[mode] = false;
        }
        foreach (var mode in EnumUtil.GetValues<TrackElevationMode>()) {
            if (mode == TrackElevationMode._NONE) continue;
            
            this.elevationModeAvailableDict[mode] = false;
        }
        foreach (var mode in EnumUtil.GetValues<TrackStepMode>()) {
            if (mode == TrackStepMode._NONE) continue;
            
            this.stepModeAvailableDict[mode] = false;
        }
        foreach (var mode in EnumUtil.GetValues<TrackSpecialMode>()) {
            if (mode == TrackSpecialMode._NONE) continue;
            
            this.specialModeAvailableDict[mode] = false;
        }
        
        foreach (var mode in EnumUtil.GetValues<TrackLandMode>()) {
            if (mode == TrackLandMode._NONE) continue;
            
            this.landModeAvailableDict[mode] = true;
        }
    }

    private void Refresh() {
        // Stays null unless the input mode is TRACK, which sends Refresh down the prompt branch.
        Track func = null;
        // When the mode is TRACK, the current state is treated as an InputTrackState through an
        // `as` cast.
        if (InputManager.instance.currentInputState.inputMode == InputManager.InputMode.TRACK) {
            func = (InputManager.instance.currentInputState as InputTrackState).GetSourceTrack();
        }
        // Cleared before the null check, so a missing source track also leaves OnModesUpdated
        // nothing to match.
        this.availableTrackProposals.Clear();
        if (func != null) {
            this.promptGrp.SetActive(false);
            this.placeTrackGrp.SetActive(true);
            this.ClearModesAvailable();
            
            TrackInfo trackInfo = func.GetInfo();
            // Starts with both ends as candidates. emptyConnections and floorIntVector2s are the
            // same list.
            List<FloorIntVector2> emptyConnections = new List<FloorIntVector2>();
            emptyConnections.Add(FloorIntVector2.NORTH);
            emptyConnections.Add(FloorIntVector2.SOUTH);
            List<FloorIntVector2> floorIntVector2s = emptyConnections;
            int floorIntVector2Count = floorIntVector2s.Count;
            // Walks backwards so that RemoveAt never shifts an index still to be visited. It
            // removes each end already found in neighbourTrackLocalConnections. Example: with
            // north connected, the list ends as [SOUTH]; with both ends free it stays [NORTH,
            // SOUTH] and north is used; with both ends connected it is empty and no proposals are
            // produced.
            while (floorIntVector2Count-- > 0) {
                if (!func.neighbourTrackLocalConnections.ContainsKey(floorIntVector2s[floorIntVector2Count])) {
                    continue;
                }
                floorIntVector2s.RemoveAt(floorIntVector2Count);
            }
            if (floorIntVector2s.Count > 0) {
                FloorIntVector2 item = floorIntVector2s[0];
                // TrackProposal is a reference type, so these are the same objects held in the
                // static InputTrackState.availableTrackProposals table, looked up by source type
                // id and then by free end. The fields set below are written into that shared table
                // and replaced on the next Refresh.
                foreach (TrackProposal availableTrackProposal in InputTrackState.availableTrackProposals[func.typeId][item]) {
                    TrackInfo infoInfo = availableTrackProposal.trackTypeId.ToInfo();
                    FloorIntVector2 floorIntVector21 = FloorIntVector2.ZERO;
                    // At the north end, the proposal faces the source track's rotation turned by
                    // the source's endRotation. If the proposal attaches by its own north end, it
                    // is turned back by its endRotation so that its north end meets the source.
                    // The base offset is the source's endOffset.
                    if (item == FloorIntVector2.NORTH) {
                        availableTrackProposal.worldRotation = FloorIntVector2.Rotate(func.occupierData.rotation, trackInfo.endRotation);
                        if (availableTrackProposal.localConnectionPoint == FloorIntVector2.NORTH) {
                            availableTrackProposal.worldRotation.Rotate(FloorIntVector2.ReverseRotationInt(infoInfo.endRotation));
                        }
                        floorIntVector21 = trackInfo.endOffset;
                    }
                    else if (item == FloorIntVector2.SOUTH) {
                        availableTrackProposal.worldRotation = func.occupierData.rotation;
                        if (availableTrackProposal.localConnectionPoint == FloorIntVector2.SOUTH) {
                            availableTrackProposal.worldRotation.Rotate(FloorIntVector2.ReverseRotationInt(infoInfo.endRotation));
                        }
                        else if (infoInfo.endRotation == 1 || infoInfo.endRotation == 3) {
                            availableTrackProposal.worldRotation.Rotate(FloorIntVector2.ReverseRotationInt(infoInfo.endRotation));
                        }
                        else {
                            availableTrackProposal.worldRotation.Rotate(infoInfo.endRotation);
                        }
                        floorIntVector21 = FloorIntVector2.SOUTH;
                    }
                    FloorIntVector2 floorIntVector22 = FloorIntVector2.ZERO;
                    // Only a proposal attaching by its north end gets an extra offset: its own
                    // sizeOffset turned by an amount chosen from the free end and from whether its
                    // endRotation is odd. This offset is added to the base offset.
                    if (availableTrackProposal.localConnectionPoint == FloorIntVector2.NORTH) {
                        if (item == FloorIntVector2.NORTH) {
                            if (infoInfo.endRotation == 1 || infoInfo.endRotation == 3) {
                                floorIntVector22 = FloorIntVector2.Rotate(infoInfo.sizeOffset, FloorIntVector2.ReverseRotationInt(infoInfo.endRotation));
                            }
                            else {
                                floorIntVector22 = FloorIntVector2.Rotate(infoInfo.sizeOffset, trackInfo.endRotation);
                            }
                        }
                        else if (item == FloorIntVector2.SOUTH) {
                            if (infoInfo.endRotation == 1 || infoInfo.endRotation == 3) {
                                floorIntVector22 = FloorIntVector2.Rotate(infoInfo.sizeOffset, infoInfo.endRotation);
                            }
                            else {
                                floorIntVector22 = FloorIntVector2.Rotate(infoInfo.sizeOffset, FloorIntVector2.ReverseRotationInt(infoInfo.endRotation));
                            }
                        }
                        floorIntVector21 = floorIntVector21 + floorIntVector22;
                    }
                    // The local offset is turned into world space by the source rotation. coord is
                    // the source's far corner and floorIntVector24 is the target cell. The layer
                    // is taken from the land at that cell, and the direction is the normalised
                    // step from coord to the target cell.
                    FloorIntVector2 floorIntVector23 = FloorIntVector2.Rotate(floorIntVector21, func.occupierData.rotation);
                    FloorIntVector2 coord = func.occupierData.mainBaseLayer.coord + FloorIntVector2.Rotate(trackInfo.sizeOffset, func.occupierData.rotation);
                    FloorIntVector2 floorIntVector24 = func.occupierData.mainBaseLayer.coord + floorIntVector23;
                    availableTrackProposal.layer = Game.instance.floorData.GetLandLayer(floorIntVector24);
                    availableTrackProposal.direction = FloorIntVector2.Normalise(floorIntVector24 - coord);
                    // Height is the proposal's starting height. Example: startHeight 3 at the
                    // north end with source endHeightChange +1 gives 4. A proposal attaching by
                    // its north end with endHeightChange +1 then gets 4 - 1 = 3, so its north end
                    // reaches 4 where the two tracks meet.
                    int heightChangeLocal = func.startHeight;
                    if (item == FloorIntVector2.NORTH) {
                        heightChangeLocal = heightChangeLocal + trackInfo.endHeightChange;
                    }
                    if (availableTrackProposal.localConnectionPoint == FloorIntVector2.NORTH) {
                        // A proposal attached by its north end runs away from the connection the
                        // other way, so its direction is rotated by 2.
                        availableTrackProposal.direction = FloorIntVector2.Rotate(availableTrackProposal.direction, 2);
                        heightChangeLocal = heightChangeLocal - infoInfo.endHeightChange;
                    }
                    availableTrackProposal.height = heightChangeLocal;
                    // Only modes a proposal actually uses become available; _NONE is skipped in
                    // every family.
                    if (availableTrackProposal.directionMode != TrackDirectionMode._NONE) {
                        this.directionModeAvailableDict[availableTrackProposal.directionMode] = true;
                    }
                    if (availableTrackProposal.elevationMode != TrackElevationMode._NONE) {
                        this.elevationModeAvailableDict[availableTrackProposal.elevationMode] = true;
                    }
                    if (availableTrackProposal.stepMode != TrackStepMode._NONE) {
                        this.stepModeAvailableDict[availableTrackProposal.stepMode] = true;
                    }
                    if (availableTrackProposal.specialMode != TrackSpecialMode._NONE) {
                        this.specialModeAvailableDict[availableTrackProposal.specialMode] = true;
                    }
                    if (availableTrackProposal.landMode != TrackLandMode._NONE) {
                        this.landModeAvailableDict[availableTrackProposal.landMode] = true;
                    }
                    this.availableTrackOrientationDict[availableTrackProposal.trackTypeId] = availableTrackProposal;
                    this.availableTrackProposals.Add(availableTrackProposal);
                }
            }
            
            // The keys come from the availability dictionaries, so each one must have a toggle
            // from Open or the lookup throws KeyNotFoundException.
            foreach (var kvp in this.directionModeAvailableDict) {
                this.directionToggleDict[kvp.Key].SetInteractable(kvp.Value);
            }
            foreach (var kvp in this.elevationModeAvailableDict) {
                this.elevationToggleDict[kvp.Key].SetInteractable(kvp.Value);
            }
            foreach (var kvp in this.stepModeAvailableDict) {
                this.stepToggleDict[kvp.Key].SetInteractable(kvp.Value);
            }
            foreach (var kvp in this.specialModeAvailableDict) {
                this.specialToggleDict[kvp.Key].SetInteractable(kvp.Value);
            }
            foreach (var kvp in this.landModeAvailableDict) {
                this.landToggleDict[kvp.Key].SetInteractable(kvp.Value);
            }
            // Switches on the direction and elevation toggles of the first proposal only. Step and
            // special toggles are left alone. This changes only the toggles; the directionMode and
            // elevationMode fields that OnModesUpdated reads are not assigned here.
            if (this.availableTrackProposals.Count > 0) {
                TrackProposal trackProposal = this.availableTrackProposals[0];
                if (trackProposal.directionMode != TrackDirectionMode._NONE) {
                    this.directionToggleDict[trackProposal.directionMode].toggle.isOn = true;
                }
                if (trackProposal.elevationMode != TrackElevationMode._NONE) {
                    this.elevationToggleDict[trackProposal.elevationMode].toggle.isOn = true;
                }
            }
            this.OnModesUpdated();
            // Runs only in the branch with a source track, which RefreshRemoveButton fetches again
            // and uses without a null check.
            this.RefreshRemoveButton();
        }
        else {
            // With no source track, only the prompt is shown. Availability and the toggle states
            // keep whatever they last held.
            this.promptGrp.SetActive(true);
            this.placeTrackGrp.SetActive(false);
        }
    }
    
    private void ChangeTrackType(TrackID trackTypeId) {
	    (InputManager.instance.currentInputState as InputTrackState).SetProposedTrack(this.availableTrackOrientationDict[trackTypeId]);
	    this.RefreshTrackTerrainMode();
    }

    /// <summary>
    /// Compares the float length with the integer limit. Example: limit 8 and length 8.5 gives red
    /// text "8.5"; a length of 8.0 prints as "8" under the "0.#" format.
    /// </summary>
    private void RefreshUnsupported() {
	    float currentUnsupportedBridgeLength = (InputManager.instance.currentInputState as InputTrackState).currentUnsupportedBridgeLength;
	    int maxUnsupportedBridgeLength = Game.instance.codex.globalInfo.maxUnsupportedBridgeLength;
	    // int.MaxValue marks the limit as lifted. The same value is checked below to hide the
	    // whole group.
	    if (Game.instance.isElevatedRailUnrestricted) {
		    maxUnsupportedBridgeLength = int.MaxValue;
	    }
	    
	    this.unsupportedLengthValueLbl.color = (currentUnsupportedBridgeLength > maxUnsupportedBridgeLength ? Color.red : Color.white);
		this.unsupportedLengthValueLbl.text = currentUnsupportedBridgeLength.ToString("0.#");

		// This also drives the group that OnModesUpdated shows only in BRIDGE land mode, so
		// whichever of the two runs last decides whether it is visible.
		this.unsupportedLengthGrp.SetActive(maxUnsupportedBridgeLength != int.MaxValue);
		this.unsupportedLengthMaxValueLbl.text = maxUnsupportedBridgeLength.ToString();
    }

    /// <summary>
    /// Same int.MaxValue rule as RefreshUnsupported, but the current value is never coloured. An
    /// int formatted with "0.#" prints as a plain whole number.
    /// </summary>
    private void RefreshSupportHeights(int currentSupportHeight) {
	    int maxBridgeSupportHeight = Game.instance.codex.globalInfo.maxBridgeSupportHeight;
	    if (Game.instance.isElevatedRailUnrestricted) {
		    maxBridgeSupportHeight = int.MaxValue;
	    }
		this.supportHeightsValueLbl.text = currentSupportHeight.ToString("0.#");

		this.supportHeightsGrp.SetActive(maxBridgeSupportHeight != int.MaxValue);
		this.supportHeightsMaxValueLbl.text = maxBridgeSupportHeight.ToString();
    }
    
    
    /// <summary>
    /// The remove button and its error group are always opposites. The label takes its reason from
    /// GetNoRemoveReason; the validity value returned through out is not used.
    /// </summary>
    private void RefreshRemoveButton() {
	    ValidityResultType validityResultType;
	    bool flag = (InputManager.instance.currentInputState as InputTrackState).GetSourceTrack().CanRemove(out validityResultType);
	    this.removeTrackBtn.gameObject.SetActive(flag);
	    this.removeTrackErrorGrp.SetActive(!flag);
	    if (!flag) {
		    this.removeTrackLbl.text = ReusableData.FormatString<string>(LocalizationManager.GetTranslation("TrackEditorCantRemove", true, 0, true, false, null, null), (InputManager.instance.currentInputState as InputTrackState).GetSourceTrack().GetNoRemoveReason());
	    }
    }

    /// <summary>
    /// Direction combines with elevation but excludes step and special modes. Without an elevation
    /// chosen, the FLAT toggle is switched on. Step and special fields are cleared to _NONE before
    /// OnModesUpdated, so the match looks for a proposal such as (SMALL_LEFT, elevation, _NONE,
    /// _NONE).
    /// </summary>
    private void SetDirectionMode(TrackDirectionMode directionMode) {
	    this.directionMode = directionMode;

	    if (this.elevationMode == TrackElevationMode._NONE) {
		    this.elevationToggleDict[TrackElevationMode.FLAT].toggle.isOn = true;
	    }
	    
	    this.TurnOffSteps();
	    this.TurnOffSpecials();
	    this.OnModesUpdated();
    }
    
    private void ToggleDirectionsEnabled(bool isEnabled) {
	    foreach (var toggle in this.directionToggleDict.Values) {
		    toggle.SetInteractable(isEnabled);
	    }
    }
    
    /// <summary>
    /// Used by the exclusive families. It resets the field to _NONE and switches every direction
    /// toggle off.
    /// </summary>
    private void TurnOffDirections() {
	    this.directionMode = TrackDirectionMode._NONE;
	    
	    foreach (var toggle in this.directionToggleDict.Values) {
		    toggle.toggle.isOn = false;
	    }
    }
    
    private void ToggleNonStraightDirections(bool isEnabled) {
        this.directionToggleDict[TrackDirectionMode.SMALL_LEFT].SetInteractable(isEnabled);
        this.directionToggleDict[TrackDirectionMode.SMALL_RIGHT].SetInteractable(isEnabled);
    }

    private void TurnOffNonStraightDirections() {
	    this.directionMode = TrackDirectionMode.STANDARD;
        this.directionToggleDict[TrackDirectionMode.SMALL_LEFT].toggle.isOn = false;
        this.directionToggleDict[TrackDirectionMode.SMALL_RIGHT].toggle.isOn = false;
    }

    /// <summary>
    /// The mirror of SetDirectionMode: choosing an elevation with no direction switches on the
    /// STANDARD toggle, then clears step and special modes before matching.
    /// </summary>
    private void SetElevationMode(TrackElevationMode elevationMode) {
	    this.elevationMode = elevationMode;
	    
	    if (this.directionMode == TrackDirectionMode._NONE) {
		    this.directionToggleDict[TrackDirectionMode.STANDARD].toggle.isOn = true;
	    }
	    
	    this.TurnOffSteps();
	    this.TurnOffSpecials();
	    this.OnModesUpdated();
    }
    
    private void ToggleElevationsEnabled(bool isEnabled) {
	    foreach (var toggle in this.elevationToggleDict.Values) {
		    toggle.SetInteractable(isEnabled);
	    }
    }

    private void TurnOffElevations() {
	    this.elevationMode = TrackElevationMode._NONE;
	    
	    foreach (var toggle in this.elevationToggleDict.Values) {
		    toggle.toggle.isOn = false;
	    }
    }

    /// <summary>
    /// Step modes stand alone. Direction, elevation and special are all cleared, so only a proposal
    /// whose other three modes are _NONE can match.
    /// </summary>
    private void SetStepMode(TrackStepMode stepMode) {
	    this.stepMode = stepMode;
	    
	    this.TurnOffDirections();
	    this.TurnOffElevations();
	    this.TurnOffSpecials();
	    this.OnModesUpdated();
    }
    
    private void ToggleStepsEnabled(bool isEnabled) {
	    foreach (var toggle in this.stepToggleDict.Values) {
		    toggle.SetInteractable(isEnabled);
	    }
    }

    private void TurnOffSteps() {
	    this.stepMode = TrackStepMode._NONE;
	    
	    foreach (var toggle in this.stepToggleDict.Values) {
		    toggle.toggle.isOn = false;
	    }
    }
    
    /// <summary>
    /// Special modes stand alone like step modes, clearing direction, elevation and step before
    /// matching.
    /// </summary>
    private void SetSpecialMode(TrackSpecialMode specialMode) {
	    this.specialMode = specialMode;
	    
	    this.TurnOffDirections();
	    this.TurnOffElevations();
	    this.TurnOffSteps();
	    this.OnModesUpdated();
    }
    
    private void ToggleSpecialsEnabled(bool isEnabled) {
	    foreach (var toggle in this.specialToggleDict.Values) {
		    toggle.SetInteractable(isEnabled);
	    }
    }

    private void TurnOffSpecials() {
	    this.specialMode = TrackSpecialMode._NONE;
	    
	    foreach (var toggle in this.specialToggleDict.Values) {
		    toggle.toggle.isOn = false;
	    }
    }
    
    /// <summary>
    /// The land mode does not take part in matching a proposal and clears nothing. It only re-runs
    /// OnModesUpdated so the matched proposal gets the new land and bridge settings.
    /// </summary>
    private void SetLandMode(TrackLandMode landMode) {
	    this.landMode = landMode;
	    
	    this.OnModesUpdated();
    }
    
    private void ToggleLandModesEnabled(bool isEnabled) {
	    foreach (var toggle in this.landToggleDict.Values) {
		    toggle.SetInteractable(isEnabled);
	    }
    }

    private void TurnOffLandModes() {
	    this.landMode = TrackLandMode.LAND;
	    
	    foreach (var toggle in this.landToggleDict.Values) {
		    toggle.toggle.isOn = false;
	    }
    }

    /// <summary>
    /// Picks the first proposal in list order whose four modes equal the current fields. A bridge
    /// or support mode gives the proposal a bridge id derived from its track type; LAND clears it
    /// to _NONE. The matched proposal is then handed to InputTrackState.
    /// </summary>
    private void OnModesUpdated() {
	    TrackProposal trackProposal = null;
	    
	    // Shows the length group only for BRIDGE and the height group only for BRIDGE_SUPPORT.
	    // RefreshUnsupported or RefreshSupportHeights may change this again when their events
	    // fire.
	    this.unsupportedLengthGrp.SetActive(this.landMode == TrackLandMode.BRIDGE);
	    this.supportHeightsGrp.SetActive(this.landMode == TrackLandMode.BRIDGE_SUPPORT);

	    foreach (TrackProposal trackProposal2 in this.availableTrackProposals) {
		    if (trackProposal2.directionMode != this.directionMode || trackProposal2.elevationMode != this.elevationMode || trackProposal2.stepMode != this.stepMode || trackProposal2.specialMode != this.specialMode) {
			    continue;
		    }
		    trackProposal = trackProposal2;
		    break;
	    }
	    
	    if (trackProposal != null) {
		    trackProposal.landMode = this.landMode;
		    if (this.landMode == TrackLandMode.BRIDGE || this.landMode == TrackLandMode.BRIDGE_SUPPORT) {
			    trackProposal.bridgeTypeId = trackProposal.trackTypeId.ToBridgeTypeId();
		    }
		    else {
			    trackProposal.bridgeTypeId = BridgeID._NONE;
		    }
		    (InputManager.instance.currentInputState as InputTrackState).SetProposedTrack(trackProposal);

		    // Read only after the proposal has been handed over with SetProposedTrack. The place
		    // button and the error group are opposites.
		    bool isValid = (InputManager.instance.currentInputState as InputTrackState).isValidTrackPlacement;
		    
		    this.placeTrackBtn.gameObject.SetActive(isValid);
		    this.placeTrackErrorGrp.SetActive(!isValid);
		    if (!isValid) {
			    // LAND uses the track message and both bridge modes use the bridge message. Each
			    // is formatted with InputTrackState's currentProposedMessage.
			    if (this.landMode == TrackLandMode.LAND) {
				    this.placeTrackLbl.text = ReusableData.FormatString<string>(LocalizationManager.GetTranslation("TrackEditorInvalidTrack", true, 0, true, false, null, null), (InputManager.instance.currentInputState as InputTrackState).currentProposedMessage);
			    }
			    else {
				    this.placeTrackLbl.text = ReusableData.FormatString<string>(LocalizationManager.GetTranslation("TrackEditorInvalidBridge", true, 0, true, false, null, null), (InputManager.instance.currentInputState as InputTrackState).currentProposedMessage);
			    }
		    }
	    }
	    else {
		    this.placeTrackBtn.gameObject.SetActive(false);
		    
		    this.placeTrackErrorGrp.SetActive(true);
		    // Proposals exist but none fits the current combination, so the wrong-combination
		    // message is shown. With no proposals at all, the track has no free end: every
		    // non-land toggle is disabled and switched off, and the connected message is shown.
		    if (this.availableTrackProposals.Count > 0) {
			    this.placeTrackLbl.text = LocalizationManager.GetTranslation("TrackEditorInvalidElevationDirection", true, 0, true, false, null, null);
		    }
		    else {
			    foreach (UIMatchToggle trackToggle in this.trackToggles) {
				    trackToggle.SetInteractable(false);
				    trackToggle.toggle.isOn = false;
			    }
			    this.placeTrackLbl.text = I2.Loc.LocalizationManager.GetTranslation("TrackEditorTrackConnected", true, 0, true, false, null, null);
		    }
	    }
    }

    private void RefreshTrackTerrainMode() {
    }

    /// <summary>
    /// Deactivating the object triggers OnDisable, which ends the event subscriptions.
    /// </summary>
    public void Close() {
	    this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the switch-on call acts. A false value, such as a toggle being turned off by the
    /// TurnOff methods, returns at once. The same guard applies to every Click handler below.
    /// </summary>
    public void ClickDirectionStandard(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetDirectionMode(TrackDirectionMode.STANDARD);
    }
    
    public void ClickDirectionLeft(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetDirectionMode(TrackDirectionMode.SMALL_LEFT);
    }
    
    public void ClickDirectionRight(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetDirectionMode(TrackDirectionMode.SMALL_RIGHT);
    }
    
    public void ClickElevationStandard(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetElevationMode(TrackElevationMode.FLAT);
    }
    
    public void ClickElevationUp(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetElevationMode(TrackElevationMode.UP);
    }
    
    public void ClickElevationDown(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetElevationMode(TrackElevationMode.DOWN);
    }

    /// <summary>
    /// A step choice clears all direction, elevation and special selections through SetStepMode.
    /// </summary>
    public void ClickStepDown(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetStepMode(TrackStepMode.SLOPE_STEP_DOWN);
    }
    
    public void ClickStepDownSmall(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetStepMode(TrackStepMode.SLOPE_STEP_DOWN_SMALL);
    }
    
    public void ClickStepUpSmall(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetStepMode(TrackStepMode.SLOPE_STEP_UP_SMALL);
    }
    
    public void ClickStepUp(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetStepMode(TrackStepMode.SLOPE_STEP_UP);
    }
    
    /// <summary>
    /// An S-bend choice clears direction, elevation and step selections through SetSpecialMode.
    /// </summary>
    public void ClickSpecialSBendLeft(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetSpecialMode(TrackSpecialMode.SBEND_LEFT);
    }
    
    public void ClickSpecialSBendRight(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetSpecialMode(TrackSpecialMode.SBEND_RIGHT);
    }

    /// <summary>
    /// Land choices keep the other selections and only re-apply the land and bridge settings to the
    /// matched proposal.
    /// </summary>
    public void ClickTypeLand(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetLandMode(TrackLandMode.LAND);
    }
    
    public void ClickTypeBridge(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetLandMode(TrackLandMode.BRIDGE);
    }
    
    public void ClickTypeBridgeSupport(bool isOn) {
	    if (!isOn) {
		    return;
	    }
	    this.SetLandMode(TrackLandMode.BRIDGE_SUPPORT);
    }

    /// <summary>
    /// Placement is left to InputTrackState, which uses the proposal last passed in by
    /// OnModesUpdated.
    /// </summary>
    public void ClickConfirmPlace() {
	    (InputManager.instance.currentInputState as InputTrackState).TryPlaceTrack();
    }
    
    public void ClickRemove() {
	    (InputManager.instance.currentInputState as InputTrackState).TryRemoveTrack();
    }
    
    /// <summary>
    /// Leaves track input by switching to SELECT mode. It does not call Close.
    /// </summary>
    public void ClickClose() {
	    InputManager.instance.SwitchInputMode(InputManager.InputMode.SELECT);
    }

}
