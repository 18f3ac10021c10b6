/*
 * Lets the host set up a multiplayer game: the map, active mods, fog of war, a time limit, victory
 * condition groups and private mode. ProcessOpen first checks the scenario stored in the user's
 * multiplayerGameSettings. If it is not usable it switches to a fallback core map, or to a
 * two-player random map, and then RefreshAll redraws every section from those settings. Each click
 * handler changes one setting and redraws only the section it affects. Victory condition rows and
 * mod rows are pooled objects, so each redraw returns the old rows to the pool first. Hosting
 * saves the user and opens the upload window.
 */
using I2.Loc;
using MiroRix.Network;
using MiroRix.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HostMultiplayerWindow : ProjectRomeWindow
{
    public class Param : WindowParams
    {
        /// <summary>
        /// Sets the game's private flag when the window opens; with no Param the flag keeps its
        /// stored value.
        /// </summary>
        public bool isPrivate;               
    }

    /// <summary>
    /// Pooled rows for the victory condition groups now on screen; ClearVictoryConditions hands
    /// them back to the pool.
    /// </summary>
    List<HostMultiplayerVictoryConditionGroupRowUI> victoryConditionGroupRows = new List<HostMultiplayerVictoryConditionGroupRowUI>();
    /// <summary>
    /// Separator rows drawn between groups, one fewer than the group rows.
    /// </summary>
    List<HostMultiplayerVictoryConditionGroupSepRowUI> victoryConditionGroupSepRows = new List<HostMultiplayerVictoryConditionGroupSepRowUI>();

    [Header("Map Selection")]
    public MapTypeIconUI    mapTypeIconUI;
    public TextMeshProUGUI  scenarioIdLbl;
    public TextMeshProUGUI  playerCountLbl;

    [Header("Mods")]
    public TextMeshProUGUI  activeModCountLbl;
    public Transform        activeModRowHolderTfm;
    /// <summary>
    /// Pooled mod rows now on screen; ClearMods hands them back.
    /// </summary>
    List<HostMultiplayerActiveModRowUI> activeModRowUIs = new List<HostMultiplayerActiveModRowUI>();

    [Header("Fog of War")]
    public Toggle fogOfWarOnTgl;
    public Toggle fogOfWarOffTgl;

    [Header("Time Limit")]
    public TextMeshProUGUI  currentTimeLimitLbl;
    public Button           decreaseTimeLimitBtn;
    public Button           increaseTimeLimitBtn;  

    [Header("Victory Conditions")]
    public Transform    victoryConditionRowHolderTfm;
    public GameObject   emptyVictoryConditionsGrp;

    [Header("Private Game")]
    public GameObject       privatePrivateGrp;
    public GameObject       privatePublicGrp;
    public Toggle           privateOnTgl;
    public Toggle           privateOffTgl;
    public GameObject       privatePasswordGrp;
    public TextMeshProUGUI  privatePasswordValueLbl;

    [Header("Buttons")]
    public Button           hostBtn;
    public GameObject       hostGameErrorGrp;
    public TextMeshProUGUI  hostGameErrorLbl;
    public Color            disabledLabelCol;

    /// <summary>
    /// Set while the Refresh methods write the toggles, so a change event raised by those writes is
    /// ignored by the Change and Click handlers.
    /// </summary>
    bool                        isSettingToggles;

    /// <summary>
    /// Set from ProjectRomeUser.me in ProcessOpen; every setting this window edits goes through it.
    /// </summary>
    MultiplayerGameSettings     multiplayerGameSettings;
    
    void DoBack()
    {
        WindowManager.instance.OpenWindow<PlayMultiplayerWindow>();
    }

    protected override void OnRightClick()
    {
        DoBack();
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        Param param = parameters as Param;

        // Runs before the settings are read, so the mod list and count drawn below use the checked
        // selection.
        ProjectRomeUser.me.VerifyLastSelectedMultiplayerMods();

        multiplayerGameSettings = ProjectRomeUser.me.multiplayerGameSettings;

        // A new password is generated each time the window opens, whether or not the game is
        // private.
        multiplayerGameSettings.privateGamePassword = ResourceSingleton<MultiplayerManager>.Instance.GeneratePrivatePassword();

        if (param != null)
        {
            multiplayerGameSettings.isPrivateGame = param.isPrivate;
        }

        Debug.LogFormat("multiplayerGameSettings.scenarioId: {0}", multiplayerGameSettings.scenarioId);
        Debug.LogFormat("multiplayerGameSettings.scenarioGameType: {0}", multiplayerGameSettings.scenarioGameType);
        Debug.LogFormat("multiplayerGameSettings.scenarioName: {0}", multiplayerGameSettings.scenarioName);

        // A random map needs no scenario lookup and skips straight to RefreshAll.
        if (multiplayerGameSettings.scenarioGameType != ScenarioGame.Type.Random)
        {
            ScenarioGame scenarioGame = null;

            // Core types are found by scenario id and User types are loaded by file name. Any
            // other type, such as Workshop, leaves scenarioGame null, so the check below switches
            // to the fallback map.
            switch (multiplayerGameSettings.scenarioGameType)
            {
                case ScenarioGame.Type.Core:
                case ScenarioGame.Type.Core_Multiplayer:
                case ScenarioGame.Type.Core_Multiplayer_Coop1:
                    scenarioGame = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(multiplayerGameSettings.scenarioId);
                    break;

                case ScenarioGame.Type.User:
                    scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(ScenarioGame.Type.User, multiplayerGameSettings.scenarioFilename, "");
                    break;
            }

            // A scenario that loaded but is neither a core multiplayer nor a military scenario is
            // also replaced.
            if ((scenarioGame == null) ||
                (!ResourceSingleton<ScenarioManager>.Instance.IsCoreMultiplayerScenario(multiplayerGameSettings.scenarioId) &&
                !ResourceSingleton<ScenarioManager>.Instance.IsMilitaryScenario(multiplayerGameSettings.scenarioId)))
            {
                multiplayerGameSettings.scenarioId = ScenarioID.SCENARIO_MP_A;
                multiplayerGameSettings.scenarioGameType = ScenarioGame.Type.Core_Multiplayer;
                multiplayerGameSettings.scenarioName = Lexicon.GetName(multiplayerGameSettings.scenarioId);

                scenarioGame = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(multiplayerGameSettings.scenarioId);

                if (scenarioGame != null)
                {
                    // The stored groups belonged to the rejected map, so they are replaced with a
                    // single group holding clones of the fallback map's NORMAL difficulty
                    // conditions. Cloning keeps edits away from the scenario data.
                    multiplayerGameSettings.victoryConditionGroups.Clear();
                    multiplayerGameSettings.victoryConditionGroups.Add(new ScenarioVictoryConditionGroup());

                    foreach (ScenarioVictoryConditionInfo scenarioVictoryConditionInfo in scenarioGame.scenarioData.GetVictoryConditions(ScenarioDifficulty.NORMAL))
                    {
                        multiplayerGameSettings.victoryConditionGroups[0].victoryConditionInfos.Add(scenarioVictoryConditionInfo.Clone());
                    }
                }
            }

            if (scenarioGame != null)
            {
                // Player and team specs come from the scenario that was found or from the fallback
                // map.
                multiplayerGameSettings.ProcessScenarioPlayers(scenarioGame.scenarioData);
            }
            else
            {
                // No core multiplayer map ships: a random map for two players, as the choose
                // window's random panel makes it, on a copy of the user's map settings: the panel
                // adds its players to the user's own, which keep none.
                ProjectRomeUser.me.mapGenerationSettings.terrainGenVersion = 0;
                ProjectRomeUser.me.mapGenerationSettings.playerSpecs.Clear();
                // Serialising into the shared buffer and reading back into a new
                // MapGenerationSettings gives the game its own copy. The two player specs added
                // below then go only to the copy.
                byte[] buffer = ResourceSingleton<SaveGameManager>.Instance.tempMultiplayerUploadBuffer;
                SerialiseUtils.GetSerialisation(ProjectRomeUser.me.mapGenerationSettings, buffer);
                multiplayerGameSettings.mapGenerationSettings = new MapGenerationSettings();
                multiplayerGameSettings.mapGenerationSettings.Deserialise(buffer);
                multiplayerGameSettings.scenarioGameType = ScenarioGame.Type.Random;
                multiplayerGameSettings.scenarioName = multiplayerGameSettings.GetScenarioName();
                multiplayerGameSettings.teamSpecs.Clear();
                multiplayerGameSettings.playerSpecs.Clear();
                // Both player lists get one entry per player, so after the loop each holds two.
                for (int i = 0; i < 2; i++)
                {
                    multiplayerGameSettings.playerSpecs.Add(new MultiplayerPlayerSpec());
                    multiplayerGameSettings.mapGenerationSettings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
                }
            }
        }

        RefreshAll();

        yield return base.ProcessOpen(parameters);
    }

    public override void FinaliseDestroy()
    {
        // Pooled rows are handed back before the base teardown runs.
        ClearVictoryConditions();
        ClearMods();

        base.FinaliseDestroy();
    }

    // Refreshing
    void RefreshAll()
    {
        RefreshScenario();
        RefreshMods();
        RefreshFogOfWar();
        DrawVictoryConditions();
        RefreshPrivate();
        RefreshTimeLimit();
    }

    void RefreshScenario()
    {
        Debug.LogFormat("* multiplayerGameSettings.scenarioGameType: {0}", multiplayerGameSettings.scenarioGameType);
        // A non-null mapGenerationSettings marks a random map, whatever the type field holds.
        if (multiplayerGameSettings.mapGenerationSettings != null)
        {
            scenarioIdLbl.text = LocalizationManager.GetTranslation("RandomMap");
        }
        else if (multiplayerGameSettings.scenarioGameType == ScenarioGame.Type.User)
        {
            scenarioIdLbl.text = multiplayerGameSettings.scenarioName;
        }
        else if (multiplayerGameSettings.scenarioGameType == ScenarioGame.Type.Core)
        {
            Debug.LogFormat("*** multiplayerGameSettings.scenarioId : {0}", multiplayerGameSettings.scenarioId);
            scenarioIdLbl.text = ReusableData.FormatString("{0} {1} - {2}", LocalizationManager.GetTranslation("Mission"), ResourceSingleton<ScenarioManager>.Instance.GetScenarioIdNumber(multiplayerGameSettings.scenarioId), Lexicon.GetName(multiplayerGameSettings.scenarioId));
        }
        else if (multiplayerGameSettings.scenarioGameType == ScenarioGame.Type.Core_Multiplayer_Coop1)
        {
            Debug.LogFormat("*** multiplayerGameSettings.scenarioId : {0}", multiplayerGameSettings.scenarioId);
            scenarioIdLbl.text = ReusableData.FormatString("{0}", Lexicon.GetName(multiplayerGameSettings.scenarioId));
        }
        else if (multiplayerGameSettings.scenarioGameType == ScenarioGame.Type.Workshop)
        {
            scenarioIdLbl.text = multiplayerGameSettings.scenarioName;
        }


        mapTypeIconUI.Init(multiplayerGameSettings.scenarioGameType);

        

        // This assignment runs after every branch above, so the label ends up with this name.
        scenarioIdLbl.text = multiplayerGameSettings.GetScenarioName();

        // With one team, the solo text receives that team's player count. With teams of 2 and 3
        // players, the builder gives "2P", then the Vs text, then "3P". With no teams, the total
        // player count is shown.
        if (multiplayerGameSettings.teamSpecs.Count > 0)
        {
            if (multiplayerGameSettings.teamSpecs.Count == 1)
            {
                playerCountLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDescSolo"), multiplayerGameSettings.teamSpecs[0].playerSpecs.Count);
            }
            else
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

                for (int i = 0; i < multiplayerGameSettings.teamSpecs.Count; i++)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.AppendFormat(" {0} ", LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDescVs"));
                    }

                    stringBuilder.AppendFormat("{0}P", multiplayerGameSettings.teamSpecs[i].playerSpecs.Count.ToString());
                }

                playerCountLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDesc"), stringBuilder.ToString());
            }
        }
        else
        {
            playerCountLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("Multiplayer_PlayerDesc"), multiplayerGameSettings.playerSpecs.Count.ToString());
        }
    }

    void RefreshMods()
    {
        // The count covers every selected id, while DrawMods adds rows only for ids that
        // ModManager resolves, so fewer rows than the count can appear.
        activeModCountLbl.text = ReusableData.FormatString("[{0}]", ProjectRomeUser.me.GetLastSelectedMultiplayerModIds().Count.ToString());
        DrawMods();
    }

    void ClearMods()
    {
        // Walks the list from the end and hands each row back to the pool, then empties the list
        // so no reference to a pooled row remains.
        int c = activeModRowUIs.Count;
        while (c-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(activeModRowUIs[c]);
        }

        activeModRowUIs.Clear();
    }

    void DrawMods()
    {
        ClearMods();

        // Add the user mods
        foreach (string modWorkshopId in ProjectRomeUser.me.GetLastSelectedMultiplayerModIds())
        {
            // Ids that ModManager cannot resolve get no row.
            ModEntry modEntry = ResourceSingleton<ModManager>.Instance.GetMod(modWorkshopId, 0, ModManager.MultiplayerMode.None, "");
            if (modEntry != null)
            {
                modEntry.RefreshAll();

                HostMultiplayerActiveModRowUI activeModRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerActiveModRowUI>();
                activeModRowUI.Init(modEntry, modEntry.type);
                activeModRowUI.Activate(activeModRowHolderTfm);
                activeModRowUIs.Add(activeModRowUI);
            }
        }
        
    }

    void ClearVictoryConditions()
    {
        int c = victoryConditionGroupRows.Count;
        while (c-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(victoryConditionGroupRows[c]);
        }

        victoryConditionGroupRows.Clear();

        // The same counter is reused for the separator rows.
        c = victoryConditionGroupSepRows.Count;
        while (c-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(victoryConditionGroupSepRows[c]);
        }

        victoryConditionGroupSepRows.Clear();
    }

    void DrawVictoryConditions()
    {
        ClearVictoryConditions();

        // While a time limit is set, the time-limit groups are shown in place of the normal
        // groups. The same choice is made in RefreshHostInteractable.
        List<ScenarioVictoryConditionGroup> scenarioVictoryConditionGroup = multiplayerGameSettings.timeLimitInMonths > 0 ? multiplayerGameSettings.timeLimitVictoryConditionGroups : multiplayerGameSettings.victoryConditionGroups;

        int i = 0;

        foreach (ScenarioVictoryConditionGroup victoryConditionGroup in scenarioVictoryConditionGroup)
        {
            // A separator goes before every group except the first; three groups give three group
            // rows and two separators.
            if (i > 0)
            {
                HostMultiplayerVictoryConditionGroupSepRowUI victoryConditionGroupSepRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerVictoryConditionGroupSepRowUI>();
                victoryConditionGroupSepRowUI.Activate(victoryConditionRowHolderTfm);
                victoryConditionGroupSepRows.Add(victoryConditionGroupSepRowUI);
            }

            HostMultiplayerVictoryConditionGroupRowUI victoryConditionGroupRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerVictoryConditionGroupRowUI>();
            // The row receives the normal group list even when it shows a time-limit group.
            victoryConditionGroupRowUI.Init(multiplayerGameSettings.victoryConditionGroups, victoryConditionGroup, multiplayerGameSettings.timeLimitInMonths > 0, true);
            victoryConditionGroupRowUI.Activate(victoryConditionRowHolderTfm);
            victoryConditionGroupRowUI.onRemove += RowUIOnonRemove;
            victoryConditionGroupRows.Add(victoryConditionGroupRowUI);

            i++;
        }

        // Shows the empty placeholder when no group was drawn.
        emptyVictoryConditionsGrp.SetActive(i == 0);

        // Every redraw also checks whether the host button can be pressed.
        RefreshHostInteractable();
    }

    /// <summary>
    /// Removes the group from the shown group list and rebuilds all rows.
    /// </summary>
    void RowUIOnonRemove(HostMultiplayerVictoryConditionGroupRowUI obj)
    {
        // DrawVictoryConditions then hands back all current rows, including the one that raised
        // the event, and builds new ones.
        multiplayerGameSettings.GetVictoryConditionGroups().Remove(obj.victoryConditionGroup);
        DrawVictoryConditions();
    }

    void RefreshHostInteractable()
    {
        // Hosting is blocked when a shown group has no conditions or a condition has type None.
        // With no groups at all, the button stays enabled.
        bool isActive = true;

        foreach (var victoryConditionGroup in multiplayerGameSettings.timeLimitInMonths > 0 ? multiplayerGameSettings.timeLimitVictoryConditionGroups : multiplayerGameSettings.victoryConditionGroups)
        {
            if (victoryConditionGroup.victoryConditionInfos.Count == 0)
            {
                // Cant be empty
                isActive = false;
                break;
            }

            foreach (var victoryConditionInfo in victoryConditionGroup.victoryConditionInfos)
            {
                if (victoryConditionInfo.typeId == ScenarioVictoryID.None)
                {
                    // Cant be none selected
                    isActive = false;
                    break;
                }
            }
        }

        hostBtn.interactable = isActive;
        // The error group is shown exactly when the host button is disabled.
        hostGameErrorGrp.gameObject.SetActive(!isActive);
    }

    // Fog Of War
    void ChangeFogOfWar(bool isOn)
    {
        if (isSettingToggles) return;
        multiplayerGameSettings.fogOfWar = isOn ? GameSettingFogOfWar.ON : GameSettingFogOfWar.OFF;

        RefreshFogOfWar();
    }

    void RefreshFogOfWar()
    {
        Debug.LogFormat("!!! multiplayerGameSettings.fogOfWar: {0}", multiplayerGameSettings.fogOfWar);
        isSettingToggles = true;
        // Both toggles are written from the one stored value, so exactly one of them is on.
        fogOfWarOnTgl.SetIsOnWithoutNotify(multiplayerGameSettings.fogOfWar == GameSettingFogOfWar.ON);
        fogOfWarOffTgl.SetIsOnWithoutNotify(multiplayerGameSettings.fogOfWar == GameSettingFogOfWar.OFF);
        isSettingToggles = false;
    }

    // Private
    void ChangePrivate(bool isOn)
    {
        if (isSettingToggles) return;
        multiplayerGameSettings.isPrivateGame = isOn;

        RefreshPrivate();
    }

    void RefreshPrivate()
    {
        isSettingToggles = true;

        privatePrivateGrp.SetActive(multiplayerGameSettings.isPrivateGame);
        privatePublicGrp.SetActive(!multiplayerGameSettings.isPrivateGame);
        privateOnTgl.SetIsOnWithoutNotify(multiplayerGameSettings.isPrivateGame);
        privateOffTgl.SetIsOnWithoutNotify(!multiplayerGameSettings.isPrivateGame);
        privatePasswordGrp.SetActive(multiplayerGameSettings.isPrivateGame);
        // Shows the password generated in ProcessOpen, even while the password group is hidden.
        privatePasswordValueLbl.text = multiplayerGameSettings.privateGamePassword;
        isSettingToggles = false;
    }

    // Time Limit
    void ChangeTimeLimit(int changeAmount)
    {
        // The result is clamped to 0..120 months. At 120, an increase gives 121, which is set back
        // to 120. At 0, a decrease gives -1, which is set back to 0.
        multiplayerGameSettings.timeLimitInMonths += changeAmount;

        if (multiplayerGameSettings.timeLimitInMonths < 0)
        {
            multiplayerGameSettings.timeLimitInMonths = 0;
        }
        else if (multiplayerGameSettings.timeLimitInMonths > 120)
        {
            multiplayerGameSettings.timeLimitInMonths = 120;
        }

        // The first time a limit is set with no time-limit groups, one group with a most-cash
        // condition is added, so the list shown is never empty.
        if ((multiplayerGameSettings.timeLimitInMonths > 0) && (multiplayerGameSettings.timeLimitVictoryConditionGroups.Count == 0))
        {
            multiplayerGameSettings.timeLimitVictoryConditionGroups.Add(new ScenarioVictoryConditionGroup()
            {
                victoryConditionInfos = new List<ScenarioVictoryConditionInfo>()
                {
                    new ScenarioVictoryMostCashMoneyInfo()
                }
            });
        }

        DrawVictoryConditions();
        RefreshTimeLimit();
    }

    void RefreshTimeLimit()
    {
        if (multiplayerGameSettings.timeLimitInMonths <= 0)
        {
            currentTimeLimitLbl.text = LocalizationManager.GetTranslation("MultiplayerSettingsNoTimeLimit");
        }
        else
        {
            currentTimeLimitLbl.text = ReusableData.FormatString("{0} {1}", multiplayerGameSettings.timeLimitInMonths, multiplayerGameSettings.timeLimitInMonths == 1 ? LocalizationManager.GetTranslation("Month") : LocalizationManager.GetTranslation("Months"));
        }
    }

    void DoChooseScenario()
    {
        WindowManager.instance.OpenWindow<HostMultiplayerChooseScenarioWindow>(new HostMultiplayerChooseScenarioWindowParams()
        {
            multiplayerGameSettings = ProjectRomeUser.me.multiplayerGameSettings
        });
    }

    void DoHostGame()
    {
        if (isSettingToggles) return;
        // Nothing happens while the network manager reports busy.
        if (GameNetworkManager.instance.IsBusy()) return;

        ProjectRomeUser.me.multiplayerGameSettings.bundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion;
        ProjectRomeUser.me.multiplayerGameSettings.version = ResourceSingleton<ProjectRomeSettings>.Instance.version;
        // The stamped settings are saved before Init is called on them.
        ProjectRomeUser.me.Save();
        ProjectRomeUser.me.multiplayerGameSettings.Init();
        
        WindowManager.instance.OpenWindow<HostMultiplayerUploadingWindow>(new HostMultiplayerUploadingWindowParams()
        {
            multiplayerGameSettings = ProjectRomeUser.me.multiplayerGameSettings
        });
    }

    public void ClickClose()
    {
        DoBack();
    }

    public void ClickChooseScenario()
    {
        DoChooseScenario();
    }

    public void ClickActiveMods()
    {
        WindowManager.instance.OpenWindowOverlay<ModBrowserWindow>(new ModBrowserWindow.ModBrowserWindowParams()
        {
            sourceType = ModBrowserWindow.SourceType.Multiplayer,
            pageMode = ModBrowserWindow.PageMode.ChooseActive,
            closeFunc = RefreshMods
        });
    }

    public void ClickFogOfWarOn(bool isOn)
    {
        if (isSettingToggles) return;

        // Only the toggle turning on acts. The other toggle in the pair turning off raises false
        // and is ignored.
        if (isOn)
        {
            ChangeFogOfWar(true);
        }
    }

    public void ClickFogOfWarOff(bool isOn)
    {
        if (isSettingToggles) return;

        if (isOn)
        {
            ChangeFogOfWar(false);
        }
    }

    public void ClickIncreaseTimeLimit()
    {
        ChangeTimeLimit(1);
    }

    public void ClickDecreaseTimeLimit()
    {
        ChangeTimeLimit(-1);
    }

    public void ClickChangeVictoryConditions()
    {
        WindowManager.instance.OpenWindow<ManageVictoryConditionsWindow>();
    }

    public void ClickPrivateOn(bool isOn)
    {
        Debug.Log("CLICK PRIVATE ON, toggle: " + isOn);
        if (isSettingToggles) return;

        if (isOn)
        {
            // Only the toggle turning on acts, as with the fog of war toggles.
            ChangePrivate(true);
        }
    }

    public void ClickPrivateOff(bool isOn)
    {
        if (isSettingToggles) return;

        if (isOn)
        {
            ChangePrivate(false);
        }
    }

    public void ClickHostGame()
    {
        DoHostGame();
    }
}
