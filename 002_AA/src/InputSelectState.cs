/*
 * Handles the default select mode: each frame Update tracks which entity render is under the
 * pointer, expands or adds rollovers on it and collapses the one from the last frame, while
 * OnLeftMouseDown turns clicks into construction-panel jumps, hotkey commands or panel selection.
 * The two render fields carry hover state between frames: Update compares them to detect a change
 * and ends by copying current into previous, and Exit and UnInitGame null them. isLeftMouseDown
 * links the mouse callbacks to Update, which pins grid coordinates while the coordinate hotkey and
 * the button are both held. Enter must run before Update, since it caches the coordinate hotkey
 * and subscribes to rebinds, and Exit drops that subscription.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Allows player to select an entity and use selection hotkeys on it
/// </summary>
public class InputSelectState : InputBaseState
{
    /// <summary>
    /// Set true on press and false on release, Enter and Exit; while the coordinate hotkey is held,
    /// Update calls OnClickShowingCoord on every frame this stays true, so dragging with the button
    /// down pins each tile passed over.
    /// </summary>
    private bool isLeftMouseDown;

    /// <summary>
    /// Only forwards both arguments to the base state; this state sets up its own fields in Enter.
    /// </summary>
    public InputSelectState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    #region API

    /// <summary>
    /// Clears the press flag so no press from before entry carries over, then reads the coordinate
    /// key binding and subscribes for later rebinds.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        isLeftMouseDown = false;

        // Reads the binding now rather than waiting for a hotKeysChanged event, so
        // hotKeyShowGridCoord does not sit at the KeyCode default (None) until one arrives.
        OnHotKeysChanged();
        GameEventAggregator.Listen(CoreManager.instance, "hotKeysChanged", OnHotKeysChanged);
    }

    /// <summary>
    /// Caches the key so Update can poll it with Input.GetKey each frame; the dictionary indexer
    /// throws KeyNotFoundException if ShowGridCoord has no entry.
    /// </summary>
    private void OnHotKeysChanged()
    {
        hotKeyShowGridCoord = HotKeys.hotkeyDict[HotKeyID.ShowGridCoord];
    }

    /// <summary>
    /// Undoes the hover effect the last Update left on previousEntityRender before the references
    /// are nulled, since after that this state can no longer reach it.
    /// </summary>
    public override void Exit()
    {
        if (previousEntityRender != null && previousEntityRender.entity != null)
        {
            // Same dispatch as the cleanup in Update: buildings drop a rollover, flags, boats and
            // engines contract their overlay, a hopper contracts its train's engine render, and a
            // bridge segment acts on the bridge's middle segment render, because those are the
            // renders Update expanded.
            if (previousEntityRender.entity.type == EntityInfo.Type.BUILDING)
                (previousEntityRender as BuildingRender).overlayHolder?.RemoveEntityRenderRollover();
            else if (previousEntityRender.entity.type == EntityInfo.Type.FLAG)
                (previousEntityRender as FlagRender).ContractOverlayHolder();
            else if (previousEntityRender.entity.type == EntityInfo.Type.BOAT)
                (previousEntityRender as BoatRender).ContractOverlayHolder();
            else if (previousEntityRender.entity.type == EntityInfo.Type.TRAIN_ENGINE)
                (previousEntityRender as TrainEngineRender).ContractOverlayHolder();
            else if (previousEntityRender.entity.type == EntityInfo.Type.TRAIN_HOPPER && ((TrainHopper)previousEntityRender.entity).parentTrain.TryGetRender(out EntityRender previousEngineRender))
                (previousEngineRender as TrainEngineRender).ContractOverlayHolder();
            else if (previousEntityRender.entity.type == EntityInfo.Type.ROAD_BRIDGE_SEGMENT)
                (((RoadBridgeSegment)previousEntityRender.entity).parentRoadBridge.GetMiddleSegment().GetRender() as RoadBridgeSegmentRender).overlayHolder?.RemoveEntityRenderRollover();
        }

        // Nulled after the cleanup so that on the next Enter the first hovered render counts as a
        // change and gets its overlay.
        currentEntityRender = null;
        previousEntityRender = null;

        // Reset together with the overlay so the next frame that sees the hotkey forces a redraw
        // through UpdateGridOverlay(!isShowingCoord).
        isShowingCoord = false;
        ClearGridOverlay();

        isLeftMouseDown = false;

        // Pairs with the Listen call in Enter, keyed by the same instance and event name.
        GameEventAggregator.StopListening(CoreManager.instance, "hotKeysChanged");

        base.Exit();
    }

    /// <summary>
    /// Drops both render references without touching their overlays, then defers to the base.
    /// </summary>
    public override void UnInitGame()
    {
        currentEntityRender = null;
        previousEntityRender = null;
        base.UnInitGame();
    }

    public override void OnLeftMouseUp()
    {
        base.OnLeftMouseUp();
        isLeftMouseDown = false;
    }

    /// <summary>
    /// Resolves a click in this order: control-click construction-panel jumps, then the first held
    /// selection hotkey in the order upgrade, prioritisation, copy, paste, track, then plain
    /// selection. The flag is set before any early return so every press is recorded, even one made
    /// off terrain.
    /// </summary>
    public override void OnLeftMouseDown()
    {
        isLeftMouseDown = true;

        if (currentLayerHit != MapLayerID.TERRAIN) return;

        // May be null: the hovered render's entity wins, then the tile occupier, then the tile's
        // first road.
        Entity entity = GetCurrentEntity();

        #region controll keystroke
        // Each entity branch applies only to the player's own, non-prepared entity and returns
        // after acting; an entity that fails the ownership test falls through to the hotkey and
        // selection code below.
        if (IsControlPressed())
        {
            // For example, control-clicking a finished building the player owns passes its typeId
            // and age to JumpToBuild and stops; an unowned building skips the later tile branch
            // too, because this else-if chain has already matched.
            if (entity != null && entity.type == EntityInfo.Type.BUILDING && !entity.IsPreparedEntity())
            {
                Building building = entity as Building;
                if (building.ownerData.owner.IsMe())
                {
                    GameUI.instance.constructionPanelUI.JumpToBuild(building.typeId, building.age);
                    return;
                }
            }
            else if (entity != null && entity.type == EntityInfo.Type.FLAG && !entity.IsPreparedEntity())
            {
                if (entity.ownerData.owner.IsMe())
                {
                    // Prepares the road input state with the flag's main base layer as its auto
                    // start, then opens the dirt road entry in the construction panel.
                    InputManager.instance.GetInputState<InputRoadState>(InputManager.InputMode.ROAD).SetAutoStart(entity.occupierData.mainBaseLayer);
                    GameUI.instance.constructionPanelUI.JumpToLandRoute(LandRouteID.DIRT_ROAD);
                    return;
                }

            }
            else if (entity != null && entity.type == EntityInfo.Type.TRACK && !entity.IsPreparedEntity())
            {
                if (entity.ownerData.owner.IsMe())
                {
                    // Forwards the track hotkey to the panel, and only if the input manager is
                    // then in TRACK mode is the clicked track handed over as the source track.
                    GameUI.instance.constructionPanelUI.ReceiveHotkey(HotKeyID.SelectionTrack);
                    if (InputManager.instance.currentInputState.inputMode == InputManager.InputMode.TRACK)
                    {
                        InputManager.instance.GetInputState<InputTrackState>(InputManager.InputMode.TRACK).SetSourceTrack(entity as Track);
                    }
                    return;
                }
            }
            else if (entity != null && entity.type == EntityInfo.Type.ROAD_BRIDGE_SEGMENT && !entity.IsPreparedEntity())
            {
                if (entity.ownerData.owner.IsMe())
                {
                    GameUI.instance.constructionPanelUI.JumpToRoadBridge(((RoadBridgeSegment)entity).parentRoadBridge.typeId);
                    return;
                }
            }
            else if (currentFloorTileLayer != null)
            {
                // Reached when no entity branch above matched, for example when the pointer hits
                // no entity; this branch has no return, so the click goes on to the hotkey and
                // selection code.
                if (currentFloorTileLayer.landRouteTypeId.IsPath() || currentFloorTileLayer.landRouteTypeId.IsRoad())
                {
                    if (currentFloorTileLayer.parentTile.owner.IsMe())
                    {
                        InputManager.instance.GetInputState<InputPathState>(InputManager.InputMode.PATH).SetAutoStart(currentFloorTileLayer);
                        GameUI.instance.constructionPanelUI.JumpToLandRoute(currentFloorTileLayer.landRouteTypeId);
                    }

                }
            }
        }
        #endregion

        // Empty clicks and tracks stop here, after any control-click handling.
        if (entity == null || entity.type == EntityInfo.Type.TRACK) return;
        // shortcut modifier
        if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionUpgrade]))
        {
            #region Building
            // Only buildings respond to the upgrade modifier; for other types nothing happens and
            // no plain selection follows, because the click branch below runs only when none of
            // the selection hotkeys is held.
            if (entity.type == EntityInfo.Type.BUILDING)
            {
                Building building = entity as Building;
                if (building.ownerData.owner.IsMe())
                {
                    if (building.CanUpgrade())
                    {
                        // The command is recorded for Player.me and the sound plays only when
                        // CanUpgrade allows it; a building that cannot upgrade still consumes the
                        // click.
                        Game.instance.RecordUserCommand(new ChangeBuildingUpgradeUserCommand(building, true), Player.me);
                        MasterAudio.PlaySoundAndForget(AudioManager.instance.upgradeSFX);
                    }
                }
                return;
            }
            #endregion
        }
        else if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionTogglePrioritisation]))
        {
            #region Building
            if (entity.type == EntityInfo.Type.BUILDING)
            {
                Building building = entity as Building;
                if (building.ownerData.owner.IsMe())
                {
                    // The command carries the negation of the current isPrioritised value, so each
                    // click flips it: a prioritised building is sent false, an unprioritised one
                    // true.
                    Game.instance.RecordUserCommand(new ChangeBuildingPrioritisationUserCommand(building.uid, !building.isPrioritised), building.ownerData.owner);
                    MasterAudio.PlaySoundAndForget(AudioManager.instance.togglePrioritiseSFX);
                }
                return;
            }
            #endregion
        }
        else if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionCopySettings]))
        {
            #region Building
            // Copying needs no ownership. All three clipboard sets are cleared first so a copy
            // replaces the last one instead of merging with it.
            if (entity.type == EntityInfo.Type.BUILDING)
            {
                Building building = entity as Building;
                Player.me.clipboardExportBuildingUIdHash.Clear();
                Player.me.clipboardImportBuildingUIdHash.Clear();
                Player.me.clipboardConstructionImportBuildingUIdHash.Clear();

                var exportBuildingUIds = building.GetExportBuildings();
                // A building with temporaryStorageData copies only its drop-off import sources;
                // any other building copies sources of all types.
                var importBuildingUIds = building.GetImportBuildings(
                    building.temporaryStorageData != null ? ItemDemandBase.SourceType.DROP_OFF : ItemDemandBase.SourceType.ALL
                    );
                var constructionImportBuildingUIds = building.GetConstructionImportBuildings();

                if (exportBuildingUIds != null)
                {
                    foreach (Building managedBuilding in exportBuildingUIds)
                    {
                        // The copied building's own uid is left out of each set, so the clipboard
                        // holds only the buildings it links to.
                        if (managedBuilding == building) continue;
                        Player.me.clipboardExportBuildingUIdHash.Add(managedBuilding.uid);
                    }
                }

                if (importBuildingUIds != null)
                {
                    foreach (Building managedBuilding in importBuildingUIds)
                    {
                        if (managedBuilding == building) continue;
                        Player.me.clipboardImportBuildingUIdHash.Add(managedBuilding.uid);
                    }
                }

                if (constructionImportBuildingUIds != null)
                {
                    foreach (Building managedBuilding in constructionImportBuildingUIds)
                    {
                        if (managedBuilding == building) continue;
                        Player.me.clipboardConstructionImportBuildingUIdHash.Add(managedBuilding.uid);
                    }
                }
                MasterAudio.PlaySoundAndForget(AudioManager.instance.copySettingsSFX);
                return;
            }
            #endregion
            #region Flag
            else if (entity.type == EntityInfo.Type.FLAG)
            {
                // Copying a flag also needs no ownership; each of the four item sets is cleared
                // and refilled from the matching flag list, and a null list leaves its set empty,
                // so the flag's settings replace the previous clipboard in full.
                Flag flag = entity as Flag;
                Player.me.clipboardBlacklistItemTypeIdHash.Clear();
                Player.me.clipboardBlacklistExcStorageItemTypeIdHash.Clear();
                Player.me.clipboardWhitelistItemTypeIdHash.Clear();
                Player.me.clipboardWhitelistStorageOnlyItemTypeIdHash.Clear();

                if (flag.bannedFullItemTypeIds != null)
                {
                    foreach (ItemID id in flag.bannedFullItemTypeIds)
                    {
                        Player.me.clipboardBlacklistItemTypeIdHash.Add(id);
                    }
                }

                if (flag.bannedExceptStorageItemTypeIds != null)
                {
                    foreach (ItemID id in flag.bannedExceptStorageItemTypeIds)
                    {
                        Player.me.clipboardBlacklistExcStorageItemTypeIdHash.Add(id);
                    }
                }

                if (flag.allowedFullItemTypeIds != null)
                {
                    foreach (ItemID id in flag.allowedFullItemTypeIds)
                    {
                        Player.me.clipboardWhitelistItemTypeIdHash.Add(id);
                    }
                }

                if (flag.allowedOnlyStorageItemTypeIds != null)
                {
                    foreach (ItemID id in flag.allowedOnlyStorageItemTypeIds)
                    {
                        Player.me.clipboardWhitelistStorageOnlyItemTypeIdHash.Add(id);
                    }
                }

                MasterAudio.PlaySoundAndForget(AudioManager.instance.copySettingsSFX);
                return;
            }
            #endregion
        }
        else if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionPasteSettings]))
        {
            #region Building
            if (entity.type == EntityInfo.Type.BUILDING)
            {
                Building building = entity as Building;
                if (building.ownerData.owner.IsMe())
                {
                    // Unlike copy, paste requires the target to be the player's own; the command
                    // receives the building uid and the three clipboard sets built by the last
                    // copy.
                    Game.instance.RecordUserCommand(new ChangeBuildingSettingsUserCommand(building.uid, Player.me.clipboardExportBuildingUIdHash, Player.me.clipboardImportBuildingUIdHash, Player.me.clipboardConstructionImportBuildingUIdHash), Player.me);
                    MasterAudio.PlaySoundAndForget(AudioManager.instance.pasteSettingsSFX);
                }
                return;
            }
            #endregion
            #region Flag
            else if (entity.type == EntityInfo.Type.FLAG)
            {
                Flag flag = entity as Flag;
                if (flag.ownerData.owner.IsMe())
                {
                    // Same ownership rule for flags; the four item sets are passed in the same
                    // order they were filled during copy.
                    Game.instance.RecordUserCommand(new ChangeFlagSettingsUserCommand(flag,
                        Player.me.clipboardBlacklistItemTypeIdHash, Player.me.clipboardBlacklistExcStorageItemTypeIdHash,
                        Player.me.clipboardWhitelistItemTypeIdHash, Player.me.clipboardWhitelistStorageOnlyItemTypeIdHash),
                        Player.me);
                    MasterAudio.PlaySoundAndForget(AudioManager.instance.pasteSettingsSFX);
                }
                return;
            }
            #endregion
        }
        else if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionTrack]))
        {
            #region Track
            if (entity.type == EntityInfo.Type.TRACK)
            {
                Track track = entity as Track;
                if (track.ownerData.owner.IsMe())
                {
                    // Switches input mode first so that the current input state is the track state
                    // when it is cast below, after the panel has been forced to its build view and
                    // track list.
                    InputManager.instance.SwitchInputMode(InputManager.InputMode.TRACK);

                    GameUI.instance.constructionPanelUI.ForceToMode(ConstructionPanelUI.Mode.Build);
                    GameUI.instance.constructionPanelUI.buildingGridUI.ForceToTracks();

                    (InputManager.instance.currentInputState as InputTrackState).SetSourceTrack(track);
                }
                return;
            }
            #endregion
        }
        else
        {
            // click
            if (entity.ownerData.owner == null && GameUI.instance != null)
            {
                // An entity whose owner is null is selected here; unless its ownerData is null or
                // dev tools are on, the condition below fails for it, so this is its only
                // selection.
                GameUI.instance.SelectEntity(entity, EntityInfo2PanelUI.Section._AUTO);
            }

            // Plain selection covers the player's own entities, and any owned entity while dev
            // tools are on. Train parts select their train, bridge segments their bridge and
            // structures their building, and anything else selects itself.
            if (entity.ownerData == null || ((entity.ownerData.owner != null && entity.ownerData.owner.IsMe()) || (entity.ownerData.owner != null && ResourceSingleton<DevTools>.Instance.isOn)))
            {
                #region train selection
                if (entity.type == EntityInfo.Type.TRAIN_ENGINE)
                {
                    // With dev tools on, clicking a train part also turns on debug for its
                    // locomotor data before the train is selected.
                    if (ResourceSingleton<DevTools>.Instance.isOn)
                    {
                        (entity as TrainEngine).trainLocomotorData.ToggleDebug(true);
                    }
                    if (GameUI.instance != null)
                    {
                        GameUI.instance.SelectEntity((entity as TrainEngine).parentTrain, EntityInfo2PanelUI.Section._AUTO);
                    }
                    return;
                }
                else if (entity.type == EntityInfo.Type.TRAIN_HOPPER)
                {
                    if (ResourceSingleton<DevTools>.Instance.isOn)
                    {
                        (entity as TrainHopper).trainLocomotorData.ToggleDebug(true);
                    }
                    if (GameUI.instance != null)
                    {
                        GameUI.instance.SelectEntity((entity as TrainHopper).parentTrain, EntityInfo2PanelUI.Section._AUTO);
                    }
                    return;
                }
                #endregion
                #region road bridge selection
                else if (entity.type == EntityInfo.Type.ROAD_BRIDGE_SEGMENT)
                {
                    // A segment with no parent bridge is not selected at all, because this else-if
                    // has already matched and the final branch is skipped.
                    if ((entity as RoadBridgeSegment).parentRoadBridge != null && GameUI.instance != null)
                    {
                        GameUI.instance.SelectEntity((entity as RoadBridgeSegment).parentRoadBridge, EntityInfo2PanelUI.Section._AUTO);
                        return;
                    }
                }
                #endregion
                #region structure
                else if (entity.type == EntityInfo.Type.STRUCTURE)
                {
                    if ((entity as Structure).parentBuilding != null && GameUI.instance != null)
                    {
                        GameUI.instance.SelectEntity((entity as Structure).parentBuilding, EntityInfo2PanelUI.Section._AUTO);
                        return;
                    }
                }
                #endregion
                else if (GameUI.instance != null)
                {
                    GameUI.instance.SelectEntity(entity, EntityInfo2PanelUI.Section._AUTO);
                }

            }
        }
    }

    /// <summary>
    /// currentEntityRender holds the render hit this frame and previousEntityRender the one from
    /// the last completed Update; the click handler reads the current one through GetCurrentEntity.
    /// </summary>
    private EntityRender currentEntityRender;
    private EntityRender previousEntityRender;
    /// <summary>
    /// Example: hovering a building render returns that building; over a bare tile with no occupier
    /// but two roads, it returns roads[0]; over an empty tile, null.
    /// </summary>
    private Entity GetCurrentEntity()
    {
        if (currentEntityRender != null)
        {
            return currentEntityRender.entity;
        }
        else
        {
            if (currentFloorTileLayer != null)
            {
                if (currentFloorTileLayer.occupier != null)
                    return currentFloorTileLayer.occupier;
                else if (currentFloorTileLayer.roads.Count > 0)
                    return currentFloorTileLayer.roads[0];
            }
        }

        return null;
    }

    public override InputManager.TerrainHitMode GetTerrainHitMode()
    {
        return InputManager.TerrainHitMode.BOTH;
    }
    #endregion

    #region update
    /// <summary>
    /// Per frame: leave if the pointer is off terrain, let the held coordinate hotkey override
    /// everything, then handle hover over a render or, failing that, over the bare tile, and
    /// finally remember this frame's render.
    /// </summary>
    public override void Update()
    {

        #region out of bounds
        // Returns before the final assignment, so previousEntityRender keeps last frame's render
        // for the next comparison.
        if (currentLayerHit != MapLayerID.TERRAIN)
        {
            Tooltip2UI.instance.Deactivate();
            return;
        }
        #endregion

        #region show coord
        if (Input.GetKey(hotKeyShowGridCoord))
        {
            if (currentFloorTileLayer != null)
            {
                // Forced on the first frame the key is held because isShowingCoord is still false;
                // on later frames the overlay is redrawn only when hasFloorTileLayerChanged, while
                // the tooltip text is refreshed every frame.
                UpdateGridOverlay(!isShowingCoord);
                Tooltip2UI.instance.Activate(currentFloorTileLayer.coord.ToString(), Tooltip2UI.State.DEFAULT);
                isShowingCoord = true;
            }
            // Pinning needs isShowingCoord, so it only happens once a tile has been under the
            // pointer while the key was held.
            if (isShowingCoord && isLeftMouseDown)
            {
                OnClickShowingCoord();
            }

            // While the key is held the hover logic below is skipped and previousEntityRender is
            // not updated.
            return;
        }
        else if (isShowingCoord)
        {
            // Runs on the first frame after the key is released, removing this state's coordinate
            // overlay once.
            ClearGridOverlay();
            isShowingCoord = false;
        }
        #endregion

        // The out argument writes straight into the field, so currentEntityRender is replaced even
        // on the frames that return early below, where previousEntityRender is left unchanged.
        if (GetEntityRenderAtInputPosition(out currentEntityRender))
        {

            if (currentEntityRender.entity == null) return;

            // The two ifs nest without braces: entities outside the listed types (resource, flora,
            // natural resource, water content, building) must belong to Player.me or the tooltip
            // is hidden and the hover stops here. For example, another player's flag gets no
            // overlay, while an enemy building continues.
            if (!(currentEntityRender.entity.type == EntityInfo.Type.RESOURCE || currentEntityRender.entity.type == EntityInfo.Type.FLORA || currentEntityRender.entity.type == EntityInfo.Type.NATURAL_RESOURCE || currentEntityRender.entity.type == EntityInfo.Type.WATER_CONTENT || currentEntityRender.entity.type == EntityInfo.Type.BUILDING))
            if (currentEntityRender.entity.ownerData.owner != Player.me || currentEntityRender.entity.ownerData.owner == null)
            {
                Tooltip2UI.instance.Deactivate();
                return;
            }

            #region previous != current
            // Runs once per hover change. Each handled type expands its overlay or adds a rollover
            // and hides the tooltip; other types show the entity tooltip, except tracks,
            // structures, bridges and mountains, of which only MountainNaturalResourceMine still
            // gets one.
            if (currentEntityRender != previousEntityRender)
            {
                // A building whose overlayHolder is null skips this branch and reaches the last
                // one, so it gets the tooltip instead.
                if (currentEntityRender.entity.type == EntityInfo.Type.BUILDING && (currentEntityRender as BuildingRender).overlayHolder != null)
                {
                    (currentEntityRender as BuildingRender).overlayHolder.AddEntityRenderRollover();
                    Tooltip2UI.instance.Deactivate();
                }
                else if (currentEntityRender.entity.type == EntityInfo.Type.FLAG)
                {
                    (currentEntityRender as FlagRender).ExpandOverlayHolder();
                    Tooltip2UI.instance.Deactivate();
                }
                else if (currentEntityRender.entity.type == EntityInfo.Type.BOAT)
                {
                    (currentEntityRender as BoatRender).ExpandOverlayHolder();
                    Tooltip2UI.instance.Deactivate();
                }
                else if (currentEntityRender.entity.type == EntityInfo.Type.ROAD_BRIDGE_SEGMENT)
                {
                    (((RoadBridgeSegment)currentEntityRender.entity).parentRoadBridge.GetMiddleSegment().GetRender() as RoadBridgeSegmentRender).overlayHolder?.AddEntityRenderRollover();
                    Tooltip2UI.instance.Deactivate();
                }
                else if (currentEntityRender.entity.type == EntityInfo.Type.TRAIN_ENGINE)
                {
                    (currentEntityRender as TrainEngineRender).ExpandOverlayHolder();
                    Tooltip2UI.instance.Deactivate();
                }
                else if (currentEntityRender.entity.type == EntityInfo.Type.TRAIN_HOPPER)
                {
                    EntityRender engineRender = null;
                    // A hopper expands the overlay of its train's engine render, so hovering any
                    // car of a train shows the engine's overlay.
                    if (((currentEntityRender as TrainHopperRender).entity as TrainHopper).parentTrain.TryGetRender(out engineRender))
                    {
                        (engineRender as TrainEngineRender).ExpandOverlayHolder();
                    }
                    Tooltip2UI.instance.Deactivate();
                }
                else if (currentEntityRender.entity.type != EntityInfo.Type.TRACK && currentEntityRender.entity.type != EntityInfo.Type.STRUCTURE && currentEntityRender.entity.type != EntityInfo.Type.BRIDGE)
                {
                    if (!(currentEntityRender.entity is Mountain) || (currentEntityRender.entity is MountainNaturalResourceMine))
                    {
                        Tooltip2UI.instance.Activate(currentEntityRender.entity, Tooltip2UI.State.DEFAULT, "", false);
                    }
                }
            }
            #endregion
            // The previous render is collapsed after the new one was expanded. A hopper's engine
            // stays open when the current render is that engine or a hopper of the same train, and
            // a bridge keeps its rollover when moving between its own segments.
            if (previousEntityRender != currentEntityRender && previousEntityRender != null && previousEntityRender.entity != null)
            {
                if (previousEntityRender.entity.type == EntityInfo.Type.BUILDING)
                    (previousEntityRender as BuildingRender).overlayHolder?.RemoveEntityRenderRollover();
                else if (previousEntityRender.entity.type == EntityInfo.Type.FLAG)
                    (previousEntityRender as FlagRender).ContractOverlayHolder();
                else if (previousEntityRender.entity.type == EntityInfo.Type.BOAT)
                    (previousEntityRender as BoatRender).ContractOverlayHolder();
                else if (previousEntityRender.entity.type == EntityInfo.Type.TRAIN_ENGINE)
                    (previousEntityRender as TrainEngineRender).ContractOverlayHolder();
                else if (previousEntityRender.entity.type == EntityInfo.Type.TRAIN_HOPPER)
                {
                    if (((TrainHopper)previousEntityRender.entity).parentTrain.TryGetRender(out EntityRender previousEngineRender) && previousEngineRender != currentEntityRender
                        && (currentEntityRender.entity.type != EntityInfo.Type.TRAIN_HOPPER || ((TrainHopper)currentEntityRender.entity).parentTrain != ((TrainHopper)previousEntityRender.entity).parentTrain))
                        (previousEngineRender as TrainEngineRender).ContractOverlayHolder();
                }
                else if (previousEntityRender.entity.type == EntityInfo.Type.ROAD_BRIDGE_SEGMENT && (
                    currentEntityRender.entity.type != EntityInfo.Type.ROAD_BRIDGE_SEGMENT || ((RoadBridgeSegment)currentEntityRender.entity).parentRoadBridge != ((RoadBridgeSegment)previousEntityRender.entity).parentRoadBridge))
                    (((RoadBridgeSegment)previousEntityRender.entity).parentRoadBridge.GetMiddleSegment().GetRender() as RoadBridgeSegmentRender).overlayHolder?.RemoveEntityRenderRollover();
            }
        }
        else
        {
            // No render hit: the tile's occupier decides; an own building gets its rollover, and
            // an own plantable or tree field shows its tooltip, which this flag keeps from being
            // hidden below.
            bool usedTooltip2 = false;
            if (currentFloorTileLayer != null)
            {
                if (currentFloorTileLayer.occupier != null && currentFloorTileLayer.occupier.ownerData.owner != null && currentFloorTileLayer.occupier.ownerData.owner.IsMe()
                    && currentFloorTileLayer.occupier.type == EntityInfo.Type.BUILDING)
                {
                    // Stored as the current render so the last line saves it as previous and the
                    // next change removes its rollover.
                    currentEntityRender = currentFloorTileLayer.occupier.GetRender();
                    if (currentEntityRender != null && (currentEntityRender != previousEntityRender))
                    {
                        (currentEntityRender as BuildingRender).overlayHolder.AddEntityRenderRollover();
                    }
                }
                else if (currentFloorTileLayer.occupier != null && currentFloorTileLayer.occupier.ownerData.owner != null && currentFloorTileLayer.occupier.ownerData.owner.IsMe()
                    && (currentFloorTileLayer.occupier is PlantableField || currentFloorTileLayer.occupier is TreeField))
                {
                    Tooltip2UI.instance.Activate(currentFloorTileLayer.occupier, Tooltip2UI.State.DEFAULT, "", true);
                    usedTooltip2 = true;
                }

                if (!usedTooltip2)
                {
                    Tooltip2UI.instance.Deactivate();
                }
            }

            // On a change, collapses the previous render the same way Exit does and hides the
            // tooltip unless a field tooltip was just shown; the null here is replaced by the
            // assignment at the end.
            if (currentEntityRender != previousEntityRender)
            {
                if (previousEntityRender != null && previousEntityRender.entity != null)
                {
                    if (previousEntityRender.entity.type == EntityInfo.Type.BUILDING)
                        (previousEntityRender as BuildingRender).overlayHolder?.RemoveEntityRenderRollover();
                    else if (previousEntityRender.entity.type == EntityInfo.Type.FLAG)
                        (previousEntityRender as FlagRender).ContractOverlayHolder();
                    else if (previousEntityRender.entity.type == EntityInfo.Type.BOAT)
                        (previousEntityRender as BoatRender).ContractOverlayHolder();
                    else if (previousEntityRender.entity.type == EntityInfo.Type.TRAIN_ENGINE)
                        (previousEntityRender as TrainEngineRender).ContractOverlayHolder();
                    else if (previousEntityRender.entity.type == EntityInfo.Type.TRAIN_HOPPER && ((TrainHopper)previousEntityRender.entity).parentTrain.TryGetRender(out EntityRender previousEngineRender))
                        (previousEngineRender as TrainEngineRender).ContractOverlayHolder();
                    else if (previousEntityRender.entity.type == EntityInfo.Type.ROAD_BRIDGE_SEGMENT)
                        (((RoadBridgeSegment)previousEntityRender.entity).parentRoadBridge.GetMiddleSegment().GetRender() as RoadBridgeSegmentRender).overlayHolder?.RemoveEntityRenderRollover();
                }
                previousEntityRender = null;
                if (!usedTooltip2)
                {
                    Tooltip2UI.instance.Deactivate();
                }

            }
        }

        // Only reached when Update does not return early, so previousEntityRender always names a
        // render whose overlay this state may still have to collapse.
        previousEntityRender = currentEntityRender;
    }
    #endregion

    #region show coord

    /// <summary>
    /// Reused buffer for the single coordinate passed to DrawOverlay, compared through
    /// FloorIntVector2IDComparer.
    /// </summary>
    private HashSet<FloorIntVector2> tempCoords = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
    /// <summary>
    /// Ignores unexplored tiles; with Shift held the hovered coordinate is removed from the
    /// player's fixed coordinate overlays, otherwise it is added.
    /// </summary>
    private void OnClickShowingCoord()
    {
        if (currentFloorTileLayer == null) return;

        if (currentFloorTileLayer.parentTile.GetFogOfWar(Player.me) == FloorTile.FogOfWar.UNEXPLORED) return;

        if (IsShiftPressed())
        {
            Player.me.RemoveFixedCoordGridOverlay(currentFloorTileLayer.coord);
            return;
        }

        Player.me.AddFixedCoordGridOverlay(currentFloorTileLayer.coord);
    }

    /// <summary>
    /// Clears this state's overlay by id and resets the id, so at most one coordinate overlay from
    /// this state exists at a time.
    /// </summary>
    private void ClearGridOverlay()
    {
        GameRender.instance.floorRender.gridOverlayRenderManager.ClearById(currentGridId);
        currentGridId = 0;
    }

    private KeyCode hotKeyShowGridCoord;
    private bool isShowingCoord;
    private int currentGridId = 0;
    /// <summary>
    /// Redraws only when the floor tile under the pointer changed or the caller forces it; the old
    /// overlay is cleared before the null check, so it also disappears when the pointer leaves the
    /// tiles.
    /// </summary>
    private void UpdateGridOverlay(bool isForce = false)
    {
        if (!hasFloorTileLayerChanged && !isForce) return;

        ClearGridOverlay();

        if (currentFloorTileLayer == null) return;

        FloorIntVector2 topleftCoord = currentFloorTileLayer.coord;

        // The set is emptied and then given only the hovered coordinate, so the overlay always
        // marks a single tile.
        tempCoords.Clear();
        tempCoords.Add(topleftCoord);

        // The returned id is kept so ClearGridOverlay can remove exactly this overlay later.
        currentGridId = GameRender.instance.floorRender.gridOverlayRenderManager.DrawOverlay(GridOverlayRender.Type.CoordOverlay, tempCoords);
    }
    #endregion
}
