/*
 * Lets a host pick the map for a multiplayer match by writing the choice into the
 * MultiplayerGameSettings held by the window parameters, then returning to HostMultiplayerWindow.
 * Filter toggles call ChangeFilter, which clears mapGenerationSettings (but for Random) and
 * redraws the pooled rows. The rows are core scenarios filtered by type and player count, the
 * user's own files newest first, or subscribed workshop items that arrive later through
 * WorkshopManager.onSearchCompleted; the Random filter shows the random-map panel instead.
 * Picking a row fills in the scenario identity, name, players, fog of war and one victory
 * condition group, then saves the user. In random mode each counter change rebuilds teamSpecs or
 * playerSpecs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HostMultiplayerChooseScenarioWindow : ProjectRomeWindow
{
    /// <summary>
    /// Which list the window shows; ChangeFilter sets it, and DrawScenarioRows and the workshop
    /// callback read it.
    /// </summary>
    private enum FilterType
    {
        Official,
        Campaign,
        User,
        Workshop,
        Random,
    }
    
    [Header("Rows")]
    public Toggle officialTgl;
    public Toggle campaignTgl;
    public Toggle userMapsTgl;
    public Toggle workshopTgl;
    public Toggle randomTgl;
    [Header("Rows")]
    public Transform resolutionRowHolder;
    public GameObject togglesGrp;
    public GameObject scrollViewGrp;
    [Header("Random")]
    public GameObject randomTeamCountGrp;
    public TextMeshProUGUI randomTeamCountLbl;
    public Button randomIncreaseTeamCountBtn;
    public Button randomDecreaseTeamCountBtn;
    public GameObject randomTeamPlayerCountGrp;
    public TextMeshProUGUI randomTeamPlayerCountLbl;
    public Button randomIncreaseTeamPlayerCountBtn;
    public Button randomDecreaseTeamPlayerCountBtn;
    public GameObject randomPvPPlayerCountGrp;
    public TextMeshProUGUI randomPvpPlayerCountLbl;
    public Button randomIncreasePvPPlayerCountBtn;
    public Button randomDecreasePvPPlayerCountBtn;
    public GameObject randomGameGrp;
    public Toggle randomTeamTgl;
    public Toggle randomPvPTgl;
    public RandomGamePanelUI randomGamePanelUI;

    private FilterType filterType;
    /// <summary>
    /// Set from the open parameters in ProcessOpen; every selection and counter change writes into
    /// its multiplayerGameSettings, so none of them work before the window has opened.
    /// </summary>
    private HostMultiplayerChooseScenarioWindowParams param;
    /// <summary>
    /// True when the random panel builds teams, false for free-for-all players; it decides whether
    /// RefreshMultiplayerPlayerSpecs fills teamSpecs or playerSpecs.
    /// </summary>
    private bool randomIsTeamMode;
    
    #region Random Panel

    /// <summary>
    /// Counters for the random panel; ProcessOpen reseeds all three from the incoming settings, so
    /// these starting values last only until then.
    /// </summary>
    private int currentTeamCount = 1;
    private int currentTeamPlayerCount = 2;
    private int currentPvPPlayerCount = 2;
    
    /// <summary>
    /// Bounds are applied by RefreshTeamInfo, which disables the increase and decrease buttons at
    /// each limit; the click handlers step the counters by one and rely on those buttons.
    /// </summary>
    private const int MIN_TEAM_COUNT = 1;
    private const int MAX_TEAM_COUNT = 4;
    
    private const int MIN_TEAM_PLAYER_COUNT = 2;
    private const int MAX_TEAM_PLAYER_COUNT = 4;
    
    private const int MIN_PVP_PLAYER_COUNT = 2;
    private const int MAX_PVP_PLAYER_COUNT = 8;

    #endregion
    
    /// <summary>
    /// Returns every PlaySandboxChooseScenarioRowUI and workshop HostMultiplayerChooseScenarioRowUI
    /// to the pool; used before each redraw and on destroy.
    /// </summary>
    private void ClearScenarioRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<PlaySandboxChooseScenarioRowUI>();
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<HostMultiplayerChooseScenarioRowUI>();
    }
    
    private void DrawScenarioRows()
    {
        ClearScenarioRows();
        // Both panels start hidden, so afterwards only the one for the chosen filter is shown.
        scrollViewGrp.SetActive(false);
        randomGameGrp.SetActive(false);
        
        switch (filterType)
        {
            case FilterType.Campaign:
                scrollViewGrp.SetActive(true);
                foreach (var scenarioGame in ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarios())
                {
                    // Only campaign maps with at least two players are listed.
                    if (scenarioGame.type == ScenarioGame.Type.Core && scenarioGame.scenarioData.players.Count >= 2)
                    {
                        var rowUi = ResourceSingleton<
                                        AssetPoolManager>.Instance
                                        .Get<
                                            PlaySandboxChooseScenarioRowUI>();
                        rowUi.Init(scenarioGame);
                        rowUi.Activate(resolutionRowHolder, true);
                        rowUi.onSelectCoreScenario += SelectCoreScenario;
                    }
                }
                break;
            
            case FilterType.Official:
                scrollViewGrp.SetActive(true);
                foreach (var scenarioGame in ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarios())
                {
                    // An official multiplayer map qualifies with two or more players or with at
                    // least one team, so a map whose players are all in teams still appears.
                    if ((scenarioGame.type == ScenarioGame.Type.Core_Multiplayer) &&
                        (scenarioGame.scenarioData.players.Count >= 2 || scenarioGame.scenarioData.teams.Count >= 1))
                    {
                        var rowUi = ResourceSingleton<
                                        AssetPoolManager>.Instance
                                        .Get<
                                            PlaySandboxChooseScenarioRowUI>();
                        rowUi.Init(scenarioGame);
                        rowUi.Activate(resolutionRowHolder, true);
                        rowUi.onSelectCoreScenario += SelectCoreScenario;
                    }
                }
                break;
            
            case FilterType.User:
                scrollViewGrp.SetActive(true);
                // Refreshes the user scenarios before reading them, so the list reflects the
                // current files.
                ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.User);
                var userFiles = ResourceSingleton<ScenarioManager>.Instance.GetUserScenarioFiles();
                // Comparing game2 to game1 sorts by timestamp in descending order: files stamped
                // 20 and 10 come out as 20 then 10, newest first.
                userFiles.Sort(
                    delegate(ScenarioFile game1, ScenarioFile game2) { return game2.timestamp.CompareTo(game1.timestamp); }
                );
                foreach (var userFile in userFiles)
                {
                    var rowUi = ResourceSingleton<
                                    AssetPoolManager>.Instance
                                    .Get<
                                        PlaySandboxChooseScenarioRowUI>();
                    rowUi.Init(userFile);
                    rowUi.Activate(resolutionRowHolder, true);
                    rowUi.onSelectFile += SelectScenarioFile;
                }
                break;
            
            case FilterType.Workshop:
                scrollViewGrp.SetActive(true);
                // Only starts a query for subscribed items with the tags Map and Military. Rows
                // appear later in WorkshopManagerOnonSearchCompleted, and the list stays empty
                // until then.
                ResourceSingleton<WorkshopManager>.Instance.QueryUserListType(
                    EUserUGCList.k_EUserUGCList_Subscribed,
                    1,
                    new List<string>
                    {
                        "Map",
                        "Military"
                    });
                break;

            case FilterType.Random:
                randomGameGrp.SetActive(true);
                
                // Team mode follows the current settings: any team spec means team mode.
                randomIsTeamMode = param.multiplayerGameSettings.teamSpecs.Count > 0;
                // SetIsOnWithoutNotify skips the toggles' change listeners, so showing the panel
                // does not itself switch the team mode.
                randomTeamTgl.SetIsOnWithoutNotify(randomIsTeamMode);
                randomPvPTgl.SetIsOnWithoutNotify(!randomIsTeamMode);

                RefreshTeamInfo();

                randomGamePanelUI.Init(ProjectRomeUser.me.mapGenerationSettings, true);
                
                break;
            
            default:
                break;
        }
    }
    
    /// <summary>
    /// Fills the settings from a built-in scenario. Id, type and name come from the ScenarioID and
    /// players from the scenario data. Fog of war is always on for these maps, whatever the
    /// scenario's own flag says.
    /// </summary>
    private void SelectCoreScenario(ScenarioID scenarioId)
    {
        var scenarioGame = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(scenarioId);
        
        param.multiplayerGameSettings.scenarioId = scenarioId;
        param.multiplayerGameSettings.scenarioGameType = scenarioId.GetScenarioGameType();
        param.multiplayerGameSettings.scenarioName = scenarioId.GetName();
        param.multiplayerGameSettings.ProcessScenarioPlayers(scenarioGame.scenarioData);
        param.multiplayerGameSettings.fogOfWar = GameSettingFogOfWar.ON;
        // Victory conditions are replaced, not merged: one group is rebuilt with a Clone of each
        // NORMAL difficulty condition; the two other selection methods do the same.
        param.multiplayerGameSettings.victoryConditionGroups.Clear();
        param.multiplayerGameSettings.victoryConditionGroups.Add(new ScenarioVictoryConditionGroup());
        foreach (var victoryCondtionInfo in scenarioGame.scenarioData.GetVictoryConditions(ScenarioDifficulty.NORMAL))
        {
            param.multiplayerGameSettings.victoryConditionGroups[0].victoryConditionInfos.Add(victoryCondtionInfo.Clone());
        }

        // Saves the user profile before returning to the host window.
        ProjectRomeUser.me.Save();
        WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
    }

    /// <summary>
    /// Fills the settings from one of the user's own files. The filename identifies the map, and
    /// the loaded scenario supplies the title, the players and its own fog of war flag.
    /// </summary>
    private void SelectScenarioFile(ScenarioFile scenarioFile)
    {
        param.multiplayerGameSettings.scenarioGameType = ScenarioGame.Type.User;
        param.multiplayerGameSettings.scenarioFilename = scenarioFile.filename;
        var scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(scenarioFile);
        param.multiplayerGameSettings.scenarioName = scenarioGame.title;
        Debug.LogFormat("%%% param.multiplayerGameSettings.scenarioName: {0}", param.multiplayerGameSettings.scenarioName);
        param.multiplayerGameSettings.fogOfWar = scenarioGame.scenarioData.isTerritoryFogOfWarEnabled ? GameSettingFogOfWar.ON : GameSettingFogOfWar.OFF;
        param.multiplayerGameSettings.ProcessScenarioPlayers(scenarioGame.scenarioData);
        
        Debug.LogFormat("%%% param.multiplayerGameSettings.teamSpecs: {0}", param.multiplayerGameSettings.teamSpecs.Count);
        Debug.LogFormat("%%% param.multiplayerGameSettings.playerSpecs: {0}", param.multiplayerGameSettings.playerSpecs.Count);
        
        param.multiplayerGameSettings.victoryConditionGroups.Clear();
        param.multiplayerGameSettings.victoryConditionGroups.Add(new ScenarioVictoryConditionGroup());
        foreach (var victoryCondtionInfo in scenarioGame.scenarioData.GetVictoryConditions(ScenarioDifficulty.NORMAL))
        {
            param.multiplayerGameSettings.victoryConditionGroups[0].victoryConditionInfos.Add(victoryCondtionInfo.Clone());
        }
        
        ProjectRomeUser.me.Save();
        WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
    }

    /// <summary>
    /// Fills the settings from a subscribed workshop item. The published file id and filename
    /// identify it, and the scenario is loaded from that item's workshop folder. The name stored is
    /// the workshop title, not the scenario's.
    /// </summary>
    private void SelectWorkshopScenarioFile(SteamUGCDetails_t details, string filename)
    {
        param.multiplayerGameSettings.scenarioGameType = ScenarioGame.Type.Workshop;
        param.multiplayerGameSettings.scenarioPublishedFileId = details.m_nPublishedFileId.m_PublishedFileId;
        var workshopFolder = ResourceSingleton<WorkshopManager>.Instance.GetWorkshopFolder(details.m_nPublishedFileId);
        var scenario = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(
            ScenarioGame.Type.Workshop, filename, workshopFolder);
        param.multiplayerGameSettings.scenarioName = details.m_rgchTitle;
        param.multiplayerGameSettings.scenarioFilename = filename;
        Debug.LogFormat("param.multiplayerGameSettings.scenarioFilename: {0}", param.multiplayerGameSettings.scenarioFilename);
        Debug.LogFormat("scenario: {0}", scenario);
        Debug.LogFormat("scenario.scenarioData: {0}", scenario.scenarioData);
        Debug.LogFormat("scenario.scenarioData.players: {0}", scenario.scenarioData.players.PrintList());
        param.multiplayerGameSettings.ProcessScenarioPlayers(scenario.scenarioData);
        // Fog of war follows the scenario's flag, as it does for user files.
        param.multiplayerGameSettings.fogOfWar = scenario.scenarioData.isTerritoryFogOfWarEnabled ? GameSettingFogOfWar.ON : GameSettingFogOfWar.OFF;
        param.multiplayerGameSettings.victoryConditionGroups.Clear();
        param.multiplayerGameSettings.victoryConditionGroups.Add(new ScenarioVictoryConditionGroup());
        foreach (var victoryCondtionInfo in scenario.scenarioData.GetVictoryConditions(ScenarioDifficulty.NORMAL))
        {
            param.multiplayerGameSettings.victoryConditionGroups[0].victoryConditionInfos.Add(victoryCondtionInfo.Clone());
        }
        
        ProjectRomeUser.me.Save();
        WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
    }

    public override void FinaliseDestroy()
    {
        // Returns the scenario rows to the pool before the window itself is torn down.
        ClearScenarioRows();
        base.FinaliseDestroy();
    }
    
    /// <summary>
    /// onConfirm is attached here and detached in Disable; the workshop search handler is attached
    /// in ProcessOpen but is also detached in Disable.
    /// </summary>
    protected override void Enable()
    {
        randomGamePanelUI.onConfirm += RandomGamePanelUI_onConfirm;
        base.Enable();
    }

    protected override void Disable()
    {
        randomGamePanelUI.onConfirm -= RandomGamePanelUI_onConfirm;
        WorkshopManager.onSearchCompleted -= WorkshopManagerOnonSearchCompleted;
        base.Disable();
    }

    /// <summary>
    /// Confirming the random panel turns the choice into a generated map. The user's map settings,
    /// with terrainGenVersion set to 0, become the match's mapGenerationSettings, and the type
    /// becomes Random.
    /// </summary>
    private void RandomGamePanelUI_onConfirm()
    {
        ProjectRomeUser.me.mapGenerationSettings.terrainGenVersion = 0;
        param.multiplayerGameSettings.mapGenerationSettings = ProjectRomeUser.me.mapGenerationSettings;
        param.multiplayerGameSettings.scenarioGameType = ScenarioGame.Type.Random;
        
        // One map PlayerSpec for each seat of the match, the teams' seats included, in place of any
        // an earlier confirm or game left; for example, three free-for-all players or two teams of
        // two give three or four entries.
        ProjectRomeUser.me.mapGenerationSettings.playerSpecs.Clear();
        for (int i = 0; i < param.multiplayerGameSettings.GetPlayerCount(); i++)
        {
            ProjectRomeUser.me.mapGenerationSettings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
        }

        WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
    }

    private void WorkshopManagerOnonSearchCompleted()
    {
        // The search finishes later; if the player has switched to another filter in the meantime,
        // the results are dropped so they do not overwrite that list.
        if (filterType != FilterType.Workshop)
        {
            return;
        }
        
        ClearScenarioRows();

        // Workshop scenarios are refreshed before rows are built from the search results.
        ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.Workshop);
        
        
        foreach (var contentDetails in ResourceSingleton<WorkshopManager>.Instance.GetSearchResults())
        {
            var rowUi = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerChooseScenarioRowUI>();
            rowUi.Init(contentDetails);
            rowUi.Activate(resolutionRowHolder, true);
            // Rows here are HostMultiplayerChooseScenarioRowUI, and selecting one passes the Steam
            // details and filename to SelectWorkshopScenarioFile.
            rowUi.onSelectWorkshopItem += SelectWorkshopScenarioFile;
        }
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // The cast requires the window to be opened with
        // HostMultiplayerChooseScenarioWindowParams; any other parameter type throws here.
        param = (HostMultiplayerChooseScenarioWindowParams)parameters;

        togglesGrp.SetActive(true);
        
        // Workshop is supported in desktop build only
        if (ResourceSingleton<ProjectRomeSettings>.Instance.platformType != ProjectRomeSettings.PlatformType.StandaloneWindows)
        {
            workshopTgl.gameObject.SetActive(false);
        }
        
        // Subscribed on every open and removed again in Disable.
        WorkshopManager.onSearchCompleted += WorkshopManagerOnonSearchCompleted;

        // The random toggle is hidden; the Random filter is selected below when the settings
        // already carry mapGenerationSettings.
        randomTgl.gameObject.SetActive(false);
        // Counters are seeded from the incoming settings. Two teams of three give currentTeamCount
        // 2 and currentTeamPlayerCount 3; the team size is read from the first team only.
        currentTeamCount = param.multiplayerGameSettings.teamSpecs.Count;
        randomIsTeamMode = currentTeamCount > 0;
        if (currentTeamCount > 0)
        {
            currentTeamPlayerCount = param.multiplayerGameSettings.teamSpecs[0].playerSpecs.Count;
        }
        else
        {
            // With no teams, the team counters fall back to one team of two, so switching to team
            // mode starts within the bounds.
            currentTeamCount = 1;
            currentTeamPlayerCount = 2;
        }
        // Team settings hold no free-for-all players, so the PvP counter then starts at its minimum.
        currentPvPPlayerCount = Mathf.Max(MIN_PVP_PLAYER_COUNT, param.multiplayerGameSettings.playerSpecs.Count);
        
        // The filter is picked from what the settings already hold, in this order: generated map,
        // workshop map, user map, otherwise official maps.
        if (param.multiplayerGameSettings.mapGenerationSettings != null)
        {
            randomTgl.isOn = true;
            ChangeFilter(FilterType.Random);
        }
        else if (param.multiplayerGameSettings.scenarioGameType == ScenarioGame.Type.Workshop)
        {
            workshopTgl.isOn = true;
            ChangeFilter(FilterType.Workshop);
        }
        else if (param.multiplayerGameSettings.scenarioGameType == ScenarioGame.Type.User)
        {
            userMapsTgl.isOn = true;
            ChangeFilter(FilterType.User);
        }
        else
        {
            officialTgl.isOn = true;
            ChangeFilter(FilterType.Official);
        }

        return base.ProcessOpen(parameters);
    }
    
    protected override void OnRightClick()
    {
        DoBack();
    }
    
    private void DoBack()
    {
        WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
    }
    
    /// <summary>
    /// Every change to a filter other than Random clears mapGenerationSettings;
    /// RandomGamePanelUI_onConfirm sets it again.
    /// </summary>
    private void ChangeFilter(FilterType filterType)
    {
        this.filterType = filterType;
        if (filterType != FilterType.Random)
        {
            param.multiplayerGameSettings.mapGenerationSettings = null;
        }
        DrawScenarioRows();
    }

    private void ChangeTeamMode(bool isOn)
    {
        randomIsTeamMode = isOn;
        RefreshMultiplayerPlayerSpecs();
    }

    /// <summary>
    /// Rebuilds the specs from the counters and discards the existing ones. Team mode fills
    /// teamSpecs with currentTeamCount teams of currentTeamPlayerCount fresh players and leaves
    /// playerSpecs empty; PvP mode does the reverse. For example, 3 teams of 2 give three team
    /// specs holding six players in total.
    /// </summary>
    private void RefreshMultiplayerPlayerSpecs()
    {
        param.multiplayerGameSettings.teamSpecs.Clear();
        param.multiplayerGameSettings.playerSpecs.Clear();

        if (randomIsTeamMode)
        {
            for (int t = 0; t < currentTeamCount; t++)
            {
                var teamSpec = new MultiplayerTeamSpec();
                for (int pt = 0; pt < currentTeamPlayerCount; pt++)
                {
                    teamSpec.playerSpecs.Add(new MultiplayerPlayerSpec());
                }
                param.multiplayerGameSettings.teamSpecs.Add(teamSpec);
            }
        }
        else
        {
            for (int p = 0; p < currentPvPPlayerCount; p++)
            {
                param.multiplayerGameSettings.playerSpecs.Add(new MultiplayerPlayerSpec());
            }
        }
        
        RefreshTeamInfo();
    }

    /// <summary>
    /// Shows the team counters or the PvP counter depending on the mode and disables each button at
    /// its bound; for example, a PvP count of 8 disables increase, and 2 disables decrease.
    /// </summary>
    private void RefreshTeamInfo()
    {
        randomTeamCountGrp.SetActive(randomIsTeamMode);
        randomTeamPlayerCountGrp.SetActive(randomIsTeamMode);
        randomPvPPlayerCountGrp.SetActive(!randomIsTeamMode);
        randomTeamCountLbl.text = currentTeamCount.ToString();
        randomTeamPlayerCountLbl.text = currentTeamPlayerCount.ToString();
        randomPvpPlayerCountLbl.text = currentPvPPlayerCount.ToString();
        randomIncreaseTeamCountBtn.interactable = currentTeamCount < MAX_TEAM_COUNT;
        randomDecreaseTeamCountBtn.interactable = currentTeamCount > MIN_TEAM_COUNT;
        randomIncreaseTeamPlayerCountBtn.interactable = currentTeamPlayerCount < MAX_TEAM_PLAYER_COUNT;
        randomDecreaseTeamPlayerCountBtn.interactable = currentTeamPlayerCount > MIN_TEAM_PLAYER_COUNT;
        randomIncreasePvPPlayerCountBtn.interactable = currentPvPPlayerCount < MAX_PVP_PLAYER_COUNT;
        randomDecreasePvPPlayerCountBtn.interactable = currentPvPPlayerCount > MIN_PVP_PLAYER_COUNT;
    }

    public void ClickBack()
    {
        DoBack();
    }

    /// <summary>
    /// The filter handlers ignore a toggle turning off, so moving between filters redraws once, for
    /// the newly selected filter.
    /// </summary>
    public void OnToggleFilterOfficial(bool isOn)
    {
        if (isOn)
        {
            ChangeFilter(FilterType.Official);
        }
    }
    
    public void OnToggleFilterCampaign(bool isOn)
    {
        if (isOn)
        {
            ChangeFilter(FilterType.Campaign);
        }
    }
    
    public void OnToggleFilterUser(bool isOn)
    {
        if (isOn)
        {
            ChangeFilter(FilterType.User);
        }
    }

    public void OnToggleFilterWorkshop(bool isOn)
    {
        if (isOn)
        {
            ChangeFilter(FilterType.Workshop);
        }
    }

    public void OnToggleFilterRandom(bool isOn)
    {
        if (isOn)
        {
            ChangeFilter(FilterType.Random);
        }
    }

    /// <summary>
    /// Only a switch to on changes the mode, so an off event from the other toggle does not rebuild
    /// the specs a second time.
    /// </summary>
    public void OnToggleTeamModeTeam(bool isOn)
    {
        if (isOn == false)
        {
            return;
        }
        ChangeTeamMode(true);
    }

    public void OnToggleTeamModePvP(bool isOn)
    {
        if (isOn == false)
        {
            return;
        }
        ChangeTeamMode(false);
    }

    /// <summary>
    /// Each counter click steps by one and rebuilds the specs; the range depends on RefreshTeamInfo
    /// having disabled the button at the limit.
    /// </summary>
    public void ClickIncreaseTeamCount()
    {
        currentTeamCount++;
        RefreshMultiplayerPlayerSpecs();
    }
    
    public void ClickDecreaseTeamCount()
    {
        currentTeamCount--;
        RefreshMultiplayerPlayerSpecs();
    }
    
    public void ClickIncreaseTeamPlayerCount()
    {
        currentTeamPlayerCount++;
        RefreshMultiplayerPlayerSpecs();
    }
    
    public void ClickDecreaseTeamPlayerCount()
    {
        currentTeamPlayerCount--;
        RefreshMultiplayerPlayerSpecs();
    }
    
    public void ClickIncreasePvPPlayerCount()
    {
        currentPvPPlayerCount++;

        RefreshMultiplayerPlayerSpecs();
    }
    
    public void ClickDecreasePvPPlayerCount()
    {
        currentPvPPlayerCount--;
        RefreshMultiplayerPlayerSpecs();
    }
}
