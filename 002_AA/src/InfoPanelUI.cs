/*
 * Fills an in-game information panel from the state of the running game and keeps it current. Each
 * time the panel is activated, it rebuilds four sections in turn: session details, victory goals
 * with time limit and measurements, medal times, and the active mod list. RefreshScenarioInfo
 * hides every session group and then shows exactly one branch, picked in a fixed priority order.
 * RedrawScenarioGoals and DrawActiveMods take rows from the shared AssetPoolManager and must
 * return them before drawing again, so redraws never stack rows. InitGame and UnInitGame attach
 * and detach the Workshop, achievement and dev-tools listeners as a matched pair, and the click
 * handlers open windows, overlays or a content reload.
 */
using System.Collections.Generic;
using MiroRix;
using MiroRix.UI;
using I2.Loc;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// Unlike the rest of the panel, this content is rebuilt on every Activate rather than once at
/// InitGame, so it reflects whatever Game.instance holds at that moment.
/// </summary>
public class InfoPanelUI : CorePanelUI
{
    /// <summary>
    /// Groups under these headers are toggled only by RefreshScenarioInfo, which switches all of
    /// them off before turning one session branch on.
    /// </summary>
    [Header("Mission Info - Campaign")]
    public GameObject campaignGrp;
    public TextMeshProUGUI campaignTitleLbl;
    public TextMeshProUGUI campaignNameLbl;
    public TextMeshProUGUI aiDifficultyLevelLbl;
    /// <summary>
    /// Hidden for military scenarios; the campaign leaderboard click handler reads its title key
    /// and scenario number separately from the label above.
    /// </summary>
    public Button campaignLeaderboardBtn;

    [Header("Mission Info - Challenge")]
    public GameObject challengeGrp;
    public TextMeshProUGUI challengeTitleLbl;
    public TextMeshProUGUI challengeDescriptionLbl;

    [Header("Mission Info - Sandbox")]
    public GameObject sandboxGrp;

    [Header("Mission Info - Frontier")]
    public GameObject frontierGrp;
    public TextMeshProUGUI frontierTitleLbl;
    /// <summary>
    /// Shown only when the frontier is no longer active, the reverse of the rank row and
    /// leaderboard button.
    /// </summary>
    public GameObject frontierEndedGrp;
    public TextMeshProUGUI frontierBestTimeValueLbl;
    public TextMeshProUGUI frontierBestScoreValueLbl;
    public TextMeshProUGUI frontierRankValueLbl;
    public GameObject frontierTimeScoreGrp;
    /// <summary>
    /// Exactly one of the best-time and best-score rows is shown, chosen by
    /// Game.instance.frontierScoreMode (0 for time, 1 for score).
    /// </summary>
    public GameObject frontierBestTimeGrp;
    public GameObject frontierBestScoreGrp;
    public GameObject frontierRankGrp;
    public Button frontierLeaderboardBtn;

    [Header("Mission Info - Random")]
    public GameObject randomGrp;
    public TextMeshProUGUI randomSeedLbl;
    public TextMeshProUGUI randomSizeLbl;
    public TextMeshProUGUI randomBiomeLbl;
    public TextMeshProUGUI randomWaterLbl;
    public TextMeshProUGUI randomTreesLbl;
    public TextMeshProUGUI randomNaturalResourcesLbl;
    public TextMeshProUGUI randomFishLbl;

    [Header("Mission Info - Workshop")]
    public GameObject workshopGrp;
    public TextMeshProUGUI workshopNameLbl;
    /// <summary>
    /// Filled by RefreshWorkshopInfo, either at once from cached details or later when
    /// WorkshopManager raises onDetailsUpdated.
    /// </summary>
    public TextMeshProUGUI workshopCreatorLbl;

    [Header("Mission Info - Map Editor Test")]
    public GameObject mapEditorTestGrp;
    public TextMeshProUGUI mapEditorTestNameLbl;

    [Header("Mission Info - Multiplayer")]
    public GameObject multiplayerGrp;
    /// <summary>
    /// FormerlySerializedAs keeps the reference assigned in existing scenes and prefabs after the
    /// rename, so the Inspector link survives.
    /// </summary>
    [FormerlySerializedAs("scenarioNameLbl")] public TextMeshProUGUI multiplayerScenarioNameLbl;

    [Header("Time Limit")]
    public GameObject timeLimitGrp;
    /// <summary>
    /// Closed from both Close and UnInitGame, and re-initialised with the tick limit on every goals
    /// redraw.
    /// </summary>
    public GameScenarioPanelTimeLimitRowUI timeLimitPanel;

    [Header("Measurements")]
    public GameObject measurementsGrp;
    public GameScenarioPanelMeasurementCashMoneyUI measurementCashMoneyPanel;

    [Header("Mission Goals")]
    public GameObject goalsGrp;
    public GameScenarioPanelDominationUI dominationPanel;
    public GameScenarioPanelCashMoneyBalanceUI cashMoneyBalancePanel;
    public GameScenarioPanelConstructBoatsUI constructBoatsPanel;
    public GameScenarioPanelConstructBuildingsUI constructBuildingsPanel;
    public GameScenarioPanelTechResearchUI techResearchPanel;
    public GameScenarioPanelTraderReputationUI traderReputationPanel;
    public GameScenarioPanelResourceStorageUI resourceStoragePanel;
    /// <summary>
    /// FormerlySerializedAs keeps the serialized reference under its old name; this panel only
    /// receives Add calls on the legacy ungrouped path.
    /// </summary>
    [FormerlySerializedAs("objectInTerritoryPanel")] public GameScenarioPanelObjectInTerritoryUI holdEntityInTerritoryPanel;
    /// <summary>
    /// Parent transform for every pooled victory row and group separator drawn by
    /// RedrawScenarioGoals.
    /// </summary>
    public Transform victoryConditionGroupRowHolderTfm;
    /// <summary>
    /// These lists record every pooled row currently on screen, one list per row type, so
    /// ClearVictoryConditionGroupRows can hand each back to the AssetPoolManager before a redraw.
    /// </summary>
    List<GameScenarioVictoryCashMoneyBalanceRowUI> cashMoneyBalanceRowUIs = new List<GameScenarioVictoryCashMoneyBalanceRowUI>();
    List<GameScenarioVictoryConstructBuildingsRowUI> constructBuildingsRowUIs = new List<GameScenarioVictoryConstructBuildingsRowUI>();
    List<GameScenarioVictoryDominationRowUI> dominationRowUIs = new List<GameScenarioVictoryDominationRowUI>();
    List<GameScenarioVictoryRecoverCrashedColonyShipRowUI> recoverCrashedColonyShipRowUIs = new List<GameScenarioVictoryRecoverCrashedColonyShipRowUI>();
    List<GameScenarioVictoryMostCashMoneyRowUI> mostCashMoneyRowUIs = new List<GameScenarioVictoryMostCashMoneyRowUI>();
    List<GameScenarioVictoryMostVictoryPointsRowUI> mostVictoryPointsRowUIs = new List<GameScenarioVictoryMostVictoryPointsRowUI>();
    List<GameScenarioVictoryGroupSepRowUI> groupSepRowUIs = new List<GameScenarioVictoryGroupSepRowUI>();

    [Header("Challenge Goals")]
    public GameObject challengeGoalsGrp;
    /// <summary>
    /// One goals widget per known challenge id 0 to 3; RefreshScenarioInfo hides all four and then
    /// shows only the one that matches the running challenge.
    /// </summary>
    public GameScenarioPanelChallenge0GoalsUI challenge0GoalsUI;
    public GameScenarioPanelChallenge1GoalsUI challenge1GoalsUI;
    public GameScenarioPanelChallenge2GoalsUI challenge2GoalsUI;
    public GameScenarioPanelChallenge3GoalsUI challenge3GoalsUI;

    [Header("Medals")]
    public GameObject medalsGrp;
    /// <summary>
    /// Each medal row is shown only when the victory data has a time boundary for that medal.
    /// </summary>
    public GameScenarioPanelMedalTimeRowUI goldMedalTimeRowUI;
    public GameScenarioPanelMedalTimeRowUI silverMedalTimeRowUI;
    public GameScenarioPanelMedalTimeRowUI bronzeMedalTimeRowUI;

    [Header("Challenge Levels")]
    public GameObject challengeLevelsGrp;
    /// <summary>
    /// Initialised with indices 0, 1 and 2 in that order, matching the first three entries of the
    /// challenge's achievement list.
    /// </summary>
    public GameScenarioPanelChallengeLevelRowUI legendaryTimeRowUI;
    public GameScenarioPanelChallengeLevelRowUI championTimeRowUI;
    public GameScenarioPanelChallengeLevelRowUI expertTimeRowUI;

    [Header("Mods")]
    public GameObject modsGrp;
    public Transform modRowHolderTfm;
    /// <summary>
    /// Visible only when DrawActiveMods drew at least one mod whose type is Local.
    /// </summary>
    public GameObject modReloadCodexGrp;

    /// <summary>
    /// Visibility follows the dev-tools switch, both when the panel is activated and when the
    /// devToolsToggled event fires.
    /// </summary>
    public GameObject modShowDetailTextureGrp;
    public TextMeshProUGUI detailTextureButtonTxt;

    /// <summary>
    /// The base activation runs first, and then every section is rebuilt from the current game
    /// state.
    /// </summary>
    public override void Activate(float customRefreshDelay = -1)
    {
        base.Activate(customRefreshDelay);
        RefreshScenarioInfo();
        RedrawScenarioGoals();
        DrawMedalTimeRows();
        DrawActiveMods();
        // The dev-tools event only reports later changes, so the current state is applied here to
        // start the debug group in the right visibility.
        OnDevModeToggled(ResourceSingleton<DevTools>.Instance.isOn);
    }

    /// <summary>
    /// Must be matched by UnInitGame, which removes the same Workshop delegate and event listeners;
    /// a missing removal would leave callbacks into a panel that has been torn down.
    /// </summary>
    public override void InitGame()
    {
        // Workshop details can arrive after the panel first shows "..." for the map name and
        // creator, and this handler fills them in when they do.
        WorkshopManager.onDetailsUpdated += WorkshopManager_onDetailsUpdated;
        
        challenge0GoalsUI.InitGame();
        challenge1GoalsUI.InitGame();
        challenge2GoalsUI.InitGame();
        challenge3GoalsUI.InitGame();

        GameEventAggregator.Listen(this, "ACHIEVEMENT_ACHIEVED", OnAchievementAchieved);
        GameEventAggregator.Listen<bool>(this, "devToolsToggled", OnDevModeToggled);

        // The base InitGame runs last, after the challenge widgets and listeners are ready.
        base.InitGame();
    }

    /// <summary>
    /// Undoes InitGame and the goal panels' state, in the reverse order: children first, then
    /// subscriptions, then the base class.
    /// </summary>
    public override void UnInitGame()
    {
        dominationPanel.UnInitGame();
        cashMoneyBalancePanel.UnInitGame();
        constructBoatsPanel.UnInitGame();
        constructBuildingsPanel.UnInitGame();
        techResearchPanel.UnInitGame();
        traderReputationPanel.UnInitGame();
        resourceStoragePanel.UnInitGame();
        timeLimitPanel.Close();

        challenge0GoalsUI.UnInitGame();
        challenge1GoalsUI.UnInitGame();
        challenge2GoalsUI.UnInitGame();
        challenge3GoalsUI.UnInitGame();

        WorkshopManager.onDetailsUpdated -= WorkshopManager_onDetailsUpdated;
        GameEventAggregator.StopListening(this, "ACHIEVEMENT_ACHIEVED");
        GameEventAggregator.StopListening(this, "devToolsToggled");

        base.UnInitGame();
    }

    /// <summary>
    /// The time limit panel is closed together with this panel so it stops while the panel is
    /// hidden.
    /// </summary>
    public override void Close()
    {
        timeLimitPanel.Close();
        base.Close();
    }

    void WorkshopManager_onDetailsUpdated(SteamUGCDetails_t obj)
    {
        RefreshWorkshopInfo(obj);
    }

    /// <summary>
    /// An achievement can change the session info, so the info is redrawn whenever one is reported.
    /// </summary>
    void OnAchievementAchieved()
    {
        RefreshScenarioInfo();
    }

    void OnDevModeToggled(bool isOn)
    {
        modShowDetailTextureGrp.SetActive(isOn);
    }

    /// <summary>
    /// Resets every session group and then shows exactly one, testing in this order: sandbox,
    /// challenge, frontier, random map, Workshop map, map editor test, networked game, campaign
    /// mission. The first condition that holds wins, so a networked game on a Workshop map shows
    /// the Workshop branch. If nothing matches, for example with no scenario assigned, every
    /// session group stays hidden.
    /// </summary>
    void RefreshScenarioInfo()
    {
        campaignGrp.SetActive(false);
        challengeGrp.SetActive(false);
        sandboxGrp.SetActive(false);
        frontierGrp.SetActive(false);
        randomGrp.SetActive(false);
        workshopGrp.SetActive(false);
        mapEditorTestGrp.SetActive(false);
        multiplayerGrp.SetActive(false);
        challengeGoalsGrp.SetActive(false);
        challengeLevelsGrp.SetActive(false);

        // A sandbox session on a random map shows both the sandbox group and the random-map
        // details.
        if (Game.instance.isSandbox)
        {
            sandboxGrp.SetActive(true);

            if (Game.instance.scenarioData.scenarioId == ScenarioID._RANDOM)
            {
                randomGrp.SetActive(true);
                randomSeedLbl.text = Game.instance.settings.seed.ToString();
                // The size text combines a key built from the size enum's integer value with the
                // actual size from GetSize; for example, sizeType 2 gives the key
                // "RandomMap_Size2", and the size fills that translation's format placeholder.
                randomSizeLbl.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("RandomMap_Size" + (int)Game.instance.mapGenerationSettings.sizeType), Game.instance.mapGenerationSettings.GetSize().ToString());
                randomBiomeLbl.text = I2.Loc.LocalizationManager.GetTranslation(string.Format("Biome_{0}", (int)Game.instance.mapGenerationSettings.biomeType));
                randomWaterLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_Water" + (int)Game.instance.mapGenerationSettings.waterAmountType);
                randomTreesLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_Trees" + (int)Game.instance.mapGenerationSettings.treeAmountType);
                randomNaturalResourcesLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_NaturalResources" + (int)Game.instance.mapGenerationSettings.naturalResourceAmountType);
                randomFishLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_Fish" + (int)Game.instance.mapGenerationSettings.fishAmountType);
            }
        }
        else if (Game.instance.isChallengeEnabled)
        {
            challengeGrp.SetActive(true);
            challengeGoalsGrp.SetActive(true);

            int challengeId;
            // The challenge id is found through the scenario id; a scenario with no entry in the
            // dictionary falls through to the error text below.
            if (ChallengeData.scenarioChallengeDict.TryGetValue(Game.instance.scenarioData.scenarioId, out challengeId))
            {
                challengeTitleLbl.text = I2.Loc.LocalizationManager.GetTranslation("Challenge_" + challengeId + "_Name");
                challengeDescriptionLbl.text = I2.Loc.LocalizationManager.GetTranslation("Challenge_" + challengeId + "_Task");
                
                // Each level row gets the time limit of one achievement: entries 0, 1 and 2 of the
                // challenge's achievement list are looked up in AchievementTimeLimits, so the list
                // needs at least three entries that all have limits.
                legendaryTimeRowUI.Init(0, AchievementTimeLimits.timeLimitDict[ChallengeData.challengeAchievementDict[challengeId][0]]);
                championTimeRowUI.Init(1, AchievementTimeLimits.timeLimitDict[ChallengeData.challengeAchievementDict[challengeId][1]]);
                expertTimeRowUI.Init(2, AchievementTimeLimits.timeLimitDict[ChallengeData.challengeAchievementDict[challengeId][2]]);

                challenge0GoalsUI.gameObject.SetActive(false);
                challenge1GoalsUI.gameObject.SetActive(false);
                challenge2GoalsUI.gameObject.SetActive(false);
                challenge3GoalsUI.gameObject.SetActive(false);

                // Ids outside 0 to 3 show no goals widget, but the challenge levels group is still
                // shown.
                switch (challengeId)
                {
                    case 0:
                        challenge0GoalsUI.Init(BoatID.Clipper, 1);
                        challenge0GoalsUI.gameObject.SetActive(true);
                        break;
                    case 1:
                        challenge1GoalsUI.Init();
                        challenge1GoalsUI.gameObject.SetActive(true);
                        break;
                    case 2:
                        challenge2GoalsUI.Init();
                        challenge2GoalsUI.gameObject.SetActive(true);
                        break;
                    case 3:
                        challenge3GoalsUI.Init();
                        challenge3GoalsUI.gameObject.SetActive(true);
                        break;
                }

                challengeLevelsGrp.SetActive(true);
            }
            else
            {
                // The challenge levels group stays hidden here because it was switched off at the
                // start of this method.
                challengeTitleLbl.text = "Error: Unknown Challenge";
                challengeDescriptionLbl.text = "";
            }
        }
        else if (!string.IsNullOrEmpty(Game.instance.activeFrontierId))
        {
            frontierGrp.SetActive(true);
            frontierTitleLbl.text = I2.Loc.LocalizationManager.GetTranslation("Frontiers") + " - " + Game.instance.activeFrontierId.ToFrontierTitle();

            // IsActiveFrontier decides the split: an active frontier shows rank and leaderboard,
            // and an ended one shows the ended notice instead.
            var isActiveFrontier = Game.instance.activeFrontierId.IsActiveFrontier();
            frontierEndedGrp.SetActive(!isActiveFrontier);
            frontierTimeScoreGrp.gameObject.SetActive(true);
            frontierBestTimeGrp.gameObject.SetActive(Game.instance.frontierScoreMode == 0);
            frontierBestScoreGrp.gameObject.SetActive(Game.instance.frontierScoreMode == 1);              
            frontierRankGrp.gameObject.SetActive(isActiveFrontier);
            frontierLeaderboardBtn.gameObject.SetActive(isActiveFrontier);

            // The leaderboard entry is fetched up front because it is used twice: as a fallback
            // source for the best value, and for the rank.
            var score = ResourceSingleton<HighScoreManager>.Instance.GetMyScore(Game.instance.activeFrontierId.ToFrontierRankingsId());

            var frontierBestTime = ProjectRomeUser.me.GetBestFrontierTime(Game.instance.activeFrontierId.ToFrontierRankingsId());
            // A locally recorded best time takes priority, and -1 or less means none is recorded.
            // Only then is the leaderboard score string parsed.
            if (frontierBestTime > -1)
            {
                if (Game.instance.frontierScoreMode == 0)
                {
                    frontierBestTimeValueLbl.text = frontierBestTime.FormatGameTimeWordy();
                }
                else
                {
                    // Score mode stores the value as int.MaxValue minus the score, so reversing
                    // the subtraction recovers it; a stored 2147483547 displays as "$100".
                    frontierBestScoreValueLbl.text = "$" + (int.MaxValue - frontierBestTime).ToString();
                }                
            }
            else if (score != null)
            {
                if (int.TryParse(score.Score, out int timeScoreValue))
                {
                    if (Game.instance.frontierScoreMode == 0)
                    {
                        frontierBestTimeValueLbl.text = timeScoreValue.FormatGameTimeWordy();
                    }
                    else
                    {
                        frontierBestScoreValueLbl.text = "$" + (int.MaxValue - timeScoreValue).ToString();
                    }
                }
                else
                {
                    frontierBestTimeValueLbl.text = "-";
                    frontierBestScoreValueLbl.text = "-";
                }
            }
            else
            {
                frontierBestTimeValueLbl.text = "-";
                frontierBestScoreValueLbl.text = "-";
            }

            if (score != null)
            {
                // The rank comes only from the leaderboard entry, even when the best value above
                // came from the local record.
                frontierRankValueLbl.text = "#" + score.Rank.ToString();
            }
            else
            {
                frontierRankValueLbl.text = "-";
            }
        }
        else if (Game.instance.scenarioData.scenarioId == ScenarioID._RANDOM)
        {
            randomGrp.SetActive(true);
            randomSeedLbl.text = Game.instance.settings.seed.ToString();
            randomSizeLbl.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("RandomMap_Size" + (int)Game.instance.mapGenerationSettings.sizeType), Game.instance.mapGenerationSettings.GetSize().ToString());
            randomBiomeLbl.text = I2.Loc.LocalizationManager.GetTranslation(string.Format("Biome_{0}", (int)Game.instance.mapGenerationSettings.biomeType));
            randomWaterLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_Water" + (int)Game.instance.mapGenerationSettings.waterAmountType);
            randomTreesLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_Trees" + (int)Game.instance.mapGenerationSettings.treeAmountType);
            randomNaturalResourcesLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_NaturalResources" + (int)Game.instance.mapGenerationSettings.naturalResourceAmountType);
            randomFishLbl.text = I2.Loc.LocalizationManager.GetTranslation("RandomMap_Fish" + (int)Game.instance.mapGenerationSettings.fishAmountType);
        }
        else if (Game.instance.publishedFileId > 0)
        {
            workshopGrp.SetActive(true);

            SteamUGCDetails_t steamUgcDetails;
            // Details already held by WorkshopManager are shown at once; otherwise placeholders
            // are shown and a query is started, whose answer arrives through onDetailsUpdated.
            if (ResourceSingleton<WorkshopManager>.Instance.TryGetDetailExists(Game.instance.publishedFileId, out steamUgcDetails))
            {
                RefreshWorkshopInfo(steamUgcDetails);
            }
            else
            {
                workshopNameLbl.text = "...";
                workshopCreatorLbl.text = "...";

                ResourceSingleton<WorkshopManager>.Instance.QueryItem(Game.instance.publishedFileId);
            }
        }
        else if (Game.instance.isScenarioTest)
        {
            mapEditorTestGrp.SetActive(true);
            mapEditorTestNameLbl.text = Game.instance.currentGameplayScenarioGame.title;
        }
        else if (Game.instance.networkMode == Game.NetworkMode.NETWORKED)
        {
            multiplayerGrp.SetActive(true);
            multiplayerScenarioNameLbl.text = Game.instance.multiplayerGameSettings.scenarioName;
        }
        // default to missions
        else if (Game.instance.scenarioData.scenarioId != ScenarioID._NO_SCENARIO &&
                 Game.instance.scenarioData.scenarioId != ScenarioID._UNASSIGNED &&
                 Game.instance.scenarioData.scenarioId != ScenarioID._RANDOM)
        {
            campaignGrp.SetActive(true);

            // The numbered title is hidden by default and shown only for Core and Core_DLC1
            // scenario game types, each with its own translation key.
            campaignTitleLbl.gameObject.SetActive(false);
            switch (Game.instance.scenarioData.scenarioId.GetScenarioGameType())
            {
                case ScenarioGame.Type.Core:
                {
                    campaignTitleLbl.gameObject.SetActive(true);
                    campaignTitleLbl.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("CampaignMissionTitleNumber"),
                                                          ResourceSingleton<ScenarioManager>.Instance.GetScenarioIdNumber(Game.instance.scenarioData.scenarioId));
                    break;
                }
                case ScenarioGame.Type.Core_DLC1:
                {
                    campaignTitleLbl.gameObject.SetActive(true);
                    campaignTitleLbl.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("DLCCampaignMissionTitleNumber"),
                                                          ResourceSingleton<ScenarioManager>.Instance.GetScenarioIdNumber(Game.instance.scenarioData.scenarioId));
                    break;
                }
            }
            campaignNameLbl.text = Game.instance.scenarioData.scenarioId.GetName();

            campaignLeaderboardBtn.gameObject.SetActive(!ResourceSingleton<ScenarioManager>.Instance.IsMilitaryScenario(Game.instance.scenarioData.scenarioId));
            
            if (Game.instance.scenarioData.IsMilitary())
            {
                aiDifficultyLevelLbl.gameObject.SetActive(true);
                aiDifficultyLevelLbl.text = Game.instance.scenarioData.difficulty.GetName();
            }
            else
            {
                aiDifficultyLevelLbl.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The title always comes straight from the Workshop details; the creator name depends on
    /// whether Steam already holds that user's persona data.
    /// </summary>
    void RefreshWorkshopInfo(SteamUGCDetails_t details)
    {
        workshopNameLbl.text = details.m_rgchTitle;
        
        // With the name-only flag set, Steamworks returns false when the persona data is already
        // available, and then the name can be read at once; a true return means a request is in
        // flight, so a placeholder is shown.
        bool cached = SteamFriends.RequestUserInformation(new CSteamID(details.m_ulSteamIDOwner), true);
        if (!cached)
        {
            workshopCreatorLbl.text = SteamFriends.GetFriendPersonaName(new CSteamID(details.m_ulSteamIDOwner));
        }
        else
        {
            workshopCreatorLbl.text = "...";
        }
    }

    /// <summary>
    /// Returns every pooled victory row to the AssetPoolManager and empties the tracking lists.
    /// Without this, each call to RedrawScenarioGoals, including the one from
    /// ClickResetVictoryConditions, would add a second copy of each row under the holder.
    /// </summary>
    void ClearVictoryConditionGroupRows()
    {
        // Each loop counts down from Count to 0, resetting items from the last index to the first,
        // and then clears the list only after every row has been returned.
        int i = cashMoneyBalanceRowUIs.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(cashMoneyBalanceRowUIs[i]);
        }
        cashMoneyBalanceRowUIs.Clear();

        i = constructBuildingsRowUIs.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(constructBuildingsRowUIs[i]);
        }
        constructBuildingsRowUIs.Clear();

        i = dominationRowUIs.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(dominationRowUIs[i]);
        }
        dominationRowUIs.Clear();

        i = recoverCrashedColonyShipRowUIs.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(recoverCrashedColonyShipRowUIs[i]);
        }
        recoverCrashedColonyShipRowUIs.Clear();

        i = mostCashMoneyRowUIs.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(mostCashMoneyRowUIs[i]);
        }
        mostCashMoneyRowUIs.Clear();

        i = mostVictoryPointsRowUIs.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(mostVictoryPointsRowUIs[i]);
        }
        mostVictoryPointsRowUIs.Clear();
        
        i = groupSepRowUIs.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(groupSepRowUIs[i]);
        }
        groupSepRowUIs.Clear();
    }

    /// <summary>
    /// Rebuilds goals, time limit and measurements from Game.instance.victoryData. The aggregating
    /// panels (boats, buildings, resource storage) need Init before any Add and CompleteInit after
    /// the last one, so the calls are ordered that way around the condition loops.
    /// </summary>
    void RedrawScenarioGoals()
    {
        dominationPanel.gameObject.SetActive(false);
        cashMoneyBalancePanel.gameObject.SetActive(false);
        constructBoatsPanel.gameObject.SetActive(false);
        constructBuildingsPanel.gameObject.SetActive(false);
        techResearchPanel.gameObject.SetActive(false);
        traderReputationPanel.gameObject.SetActive(false);
        resourceStoragePanel.gameObject.SetActive(false);

        // Challenges use their own goals widget, so the generic goals group is hidden for them
        // even when victory conditions exist.
        goalsGrp.SetActive(!Game.instance.isChallengeEnabled && Game.instance.victoryData.victoryConditions.Count > 0);

        constructBoatsPanel.Init();
        constructBuildingsPanel.Init();
        resourceStoragePanel.Init();

        Debug.LogFormat("Game.instance.victoryData.victoryConditions: {0}", Game.instance.victoryData.victoryConditions.PrintList());
        Debug.LogFormat("Game.instance.victoryData.victoryConditionGroups: {0}", Game.instance.victoryData.victoryConditionGroups.PrintList());

        // Pooled rows from the previous draw are released before new ones are fetched.
        ClearVictoryConditionGroupRows(); // for victory condition groups
        // A null group list means the data uses the flat victoryConditions list, drawn in the else
        // branch. An empty but non-null group list draws no rows at all.
        if (Game.instance.victoryData.victoryConditionGroups != null)
        {
            bool first = true;
            foreach (var vcg in Game.instance.victoryData.victoryConditionGroups)
            {
                // A separator goes before every group except the first, so three groups produce
                // two separators.
                if (!first)
                {
                    var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryGroupSepRowUI>();
                    r.Activate(victoryConditionGroupRowHolderTfm, true);
                    groupSepRowUIs.Add(r);
                }
                first = false;

                // Inside groups, only types drawn as pooled rows are handled; other condition
                // types in a group are silently skipped.
                foreach (var info in vcg.victoryConditionInfos)
                {
                    switch (info.typeId)
                    {
                        case ScenarioVictoryID.Domination:
                        {
                            var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryDominationRowUI>();
                            r.Init(info as ScenarioVictoryDominationInfo);
                            r.Activate(victoryConditionGroupRowHolderTfm, true);
                            dominationRowUIs.Add(r);
                            break;
                        }
                        case ScenarioVictoryID.Cash_Money_Balance:
                        {
                            var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryCashMoneyBalanceRowUI>();
                            r.Init(info as ScenarioVictoryCashMoneyBalanceInfo);
                            r.Activate(victoryConditionGroupRowHolderTfm, true);
                            cashMoneyBalanceRowUIs.Add(r);
                            break;
                        }
                        case ScenarioVictoryID.Construct_Building:
                        {
                            var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryConstructBuildingsRowUI>();
                            r.Init(info as ScenarioVictoryConstructBuildingsInfo);
                            r.Activate(victoryConditionGroupRowHolderTfm, true);
                            constructBuildingsRowUIs.Add(r);
                            break;
                        }
                        case ScenarioVictoryID.Recover_Crashed_Colony_Ship:
                        {
                            var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryRecoverCrashedColonyShipRowUI>();
                            r.Init(info as ScenarioVictoryRecoverCrashedColonyShipInfo);
                            r.Activate(victoryConditionGroupRowHolderTfm, true);
                            recoverCrashedColonyShipRowUIs.Add(r);
                            break;
                        }
                        case ScenarioVictoryID.Most_Cash_Money:
                        {
                            var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostCashMoneyRowUI>();
                            // The extra true argument passed to Init for the most-cash and
                            // most-victory-points rows is forwarded unchanged; its meaning lies
                            // inside the row classes.
                            r.Init(info as ScenarioVictoryMostCashMoneyInfo, true);
                            r.Activate(victoryConditionGroupRowHolderTfm, true);
                            mostCashMoneyRowUIs.Add(r);
                            break;
                        }
                        case ScenarioVictoryID.Most_Victory_Points:
                        {
                            var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostVictoryPointsRowUI>();
                            r.Init(info as ScenarioVictoryMostVictoryPointsInfo, true);
                            r.Activate(victoryConditionGroupRowHolderTfm, true);
                            mostVictoryPointsRowUIs.Add(r);
                            break;
                        }
                    }
                }
            }
        }
        else // old non-group victory
        {
            foreach (var info in Game.instance.victoryData.victoryConditions)
            {
                switch (info.typeId)
                {
                    case ScenarioVictoryID.Domination:
                    {
                        var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryDominationRowUI>();
                        r.Init(info as ScenarioVictoryDominationInfo);
                        r.Activate(victoryConditionGroupRowHolderTfm, true);
                        dominationRowUIs.Add(r);
                        break;
                    }
                    case ScenarioVictoryID.Cash_Money_Balance:
                    {
                        var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryCashMoneyBalanceRowUI>();
                        r.Init(info as ScenarioVictoryCashMoneyBalanceInfo);
                        r.Activate(victoryConditionGroupRowHolderTfm, true);
                        cashMoneyBalanceRowUIs.Add(r);
                        break;
                    }
                    // Boats, tech, reputation, resource storage and territory conditions feed the
                    // fixed panels, not pooled rows; the Add calls collect entries between Init
                    // and CompleteInit.
                    case ScenarioVictoryID.Construct_Boat:
                        constructBoatsPanel.Add(info as ScenarioVictoryConstructBoatsInfo);
                        break;
                    case ScenarioVictoryID.Construct_Building:
                    {
                        var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryConstructBuildingsRowUI>();
                        r.Init(info as ScenarioVictoryConstructBuildingsInfo);
                        r.Activate(victoryConditionGroupRowHolderTfm, true);
                        constructBuildingsRowUIs.Add(r);
                        break;
                    }
                    case ScenarioVictoryID.Researched_Tech:
                        techResearchPanel.Init(info as ScenarioVictoryResearchedTechInfo);
                        break;
                    case ScenarioVictoryID.Trader_Reputation:
                        traderReputationPanel.Init(info as ScenarioVictoryTraderReputationInfo);
                        break;
                    case ScenarioVictoryID.Resource_Storage:
                        resourceStoragePanel.Add(info as ScenarioVictoryResourceStorageInfo);
                        break;
                    case ScenarioVictoryID.Hold_Entity_In_Territory:
                        holdEntityInTerritoryPanel.Add(info as ScenarioVictoryHoldEntityInTerritoryInfo);
                        break;
                    case ScenarioVictoryID.Recover_Crashed_Colony_Ship:
                    {
                        var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryRecoverCrashedColonyShipRowUI>();
                        r.Init(info as ScenarioVictoryRecoverCrashedColonyShipInfo);
                        r.Activate(victoryConditionGroupRowHolderTfm, true);
                        recoverCrashedColonyShipRowUIs.Add(r);
                        break;
                    }
                    case ScenarioVictoryID.Most_Cash_Money:
                    {
                        var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostCashMoneyRowUI>();
                        r.Init(info as ScenarioVictoryMostCashMoneyInfo, true);
                        r.Activate(victoryConditionGroupRowHolderTfm, true);
                        mostCashMoneyRowUIs.Add(r);
                        break;
                    }
                    case ScenarioVictoryID.Most_Victory_Points:
                    {
                        var r = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostVictoryPointsRowUI>();
                        r.Init(info as ScenarioVictoryMostVictoryPointsInfo, true);
                        r.Activate(victoryConditionGroupRowHolderTfm, true);
                        mostVictoryPointsRowUIs.Add(r);
                        break;
                    }
                    // These condition types are recognised but have no visual here.
                    case ScenarioVictoryID.zzz_Item_Horder:
                        break;
                    case ScenarioVictoryID.Export_Items:
                        break;
                    case ScenarioVictoryID.zzz_Happy_Residences:
                        break;
                    case ScenarioVictoryID.Tutorial_Complete:
                        break;
                }
            }
        }

        constructBoatsPanel.CompleteInit();
        constructBuildingsPanel.CompleteInit();
        resourceStoragePanel.CompleteInit();

        // A tick limit of int.MaxValue or 0 both count as no limit and hide the group, but the
        // panel is still initialised with the value.
        timeLimitGrp.SetActive(!Game.instance.isChallengeEnabled && Game.instance.gameTickLimit != int.MaxValue && Game.instance.gameTickLimit != 0);
        timeLimitPanel.Init(Game.instance.gameTickLimit);

        // Only the cash-money measurement type has a panel; any other measurement type is ignored.
        measurementsGrp.SetActive(!Game.instance.isChallengeEnabled && Game.instance.victoryData.victoryMeasurements.Count > 0);
        foreach (var measurement in Game.instance.victoryData.victoryMeasurements)
        {
            switch (measurement.typeId)
            {
                case ScenarioVictoryMeasurementId.Cash_Money:
                {
                    measurementCashMoneyPanel.Init(measurement as ScenarioVictoryMeasurementCashMoneyInfo);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Medals appear only for economic scenarios outside sandbox and challenge sessions; when
    /// shown, each of the three rows is shown or hidden by its own key in the boundary dictionary.
    /// </summary>
    void DrawMedalTimeRows()
    {
        bool showMedals = ResourceSingleton<ScenarioManager>.Instance.IsEconomicScenario(Game.instance.scenarioData.scenarioId) && !Game.instance.isSandbox && !Game.instance.isChallengeEnabled;
        medalsGrp.SetActive(showMedals);
        if (showMedals)
        {
            var medalDict = Game.instance.victoryData.victoryMedalTimeBoundariesDict;
            if (medalDict.ContainsKey(VictoryMedalType.GOLD))
            {
                goldMedalTimeRowUI.gameObject.SetActive(true);
                goldMedalTimeRowUI.Init(VictoryMedalType.GOLD, medalDict[VictoryMedalType.GOLD]);
            }
            else
            {
                goldMedalTimeRowUI.gameObject.SetActive(false);
            }

            if (medalDict.ContainsKey(VictoryMedalType.SILVER))
            {
                silverMedalTimeRowUI.gameObject.SetActive(true);
                silverMedalTimeRowUI.Init(VictoryMedalType.SILVER, medalDict[VictoryMedalType.SILVER]);
            }
            else
            {
                silverMedalTimeRowUI.gameObject.SetActive(false);
            }

            if (medalDict.ContainsKey(VictoryMedalType.BRONZE))
            {
                bronzeMedalTimeRowUI.gameObject.SetActive(true);
                bronzeMedalTimeRowUI.Init(VictoryMedalType.BRONZE, medalDict[VictoryMedalType.BRONZE]);
            }
            else
            {
                bronzeMedalTimeRowUI.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets all pooled active-mod rows of this type in one call, rather than tracking them in a
    /// list like the victory rows.
    /// </summary>
    void ClearActiveMods()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameScenarioPanelPanelActiveModRowUI>();
    }

    /// <summary>
    /// Clears the old rows, then draws one row per active mod except Core ones, and finally shows
    /// the mods group only if at least one row was drawn.
    /// </summary>
    void DrawActiveMods()
    {
        ClearActiveMods();

        bool hasActiveMods = Game.instance.activeModInstances.Count > 0;
        // The group starts hidden so an early return leaves it hidden when no mods are active.
        modsGrp.SetActive(false);

        if (!hasActiveMods)
        {
            return;
        }

        bool hasCoreMod = false;
        int drawCount = 0;

        Debug.LogFormat("Game.instance.activeModInstances: {0}", Game.instance.activeModInstances.PrintList());

        for (int i = 0, count = Game.instance.activeModInstances.Count; i < count; i++)
        {
            var row = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioPanelPanelActiveModRowUI>();
            // In a networked game, mods are looked up in host mode under the multiplayer game id;
            // otherwise the lookup is keyed by the Workshop file id, which is 0 outside Workshop
            // maps.
            var modEntry = Game.instance.networkMode == Game.NetworkMode.NETWORKED ?
                ResourceSingleton<ModManager>.Instance.GetMod(Game.instance.activeModInstances[i].id, 0, ModManager.MultiplayerMode.Host, Game.instance.multiplayerGameSettings.gameId) :
                ResourceSingleton<ModManager>.Instance.GetMod(Game.instance.activeModInstances[i].id, Game.instance.publishedFileId);

            // do not draw core mods
            if (modEntry == null || modEntry.type != ModEntry.Type.Core)
            {
                // Mods that cannot be found (null entry) are still drawn, and the row is
                // initialised with null.
                if (modEntry != null &&
                    modEntry.type == ModEntry.Type.Local)
                {
                    // A drawn Local mod switches on the codex reload group; for example, with
                    // three active mods, one Core and one Local, two rows are drawn and the reload
                    // group is shown.
                    hasCoreMod = true;
                }
                row.Init(modEntry, Game.instance.activeModInstances[i].id);
                row.Activate(modRowHolderTfm, true);
                drawCount++;
            }
        }

        modsGrp.SetActive(hasActiveMods && drawCount > 0);
        modReloadCodexGrp.SetActive(hasCoreMod);
    }

    /// <summary>
    /// Teardown comes first, then the codex is regenerated, then init runs again, because the asset
    /// and UI settings managers are rebuilt from the codex. The tech overview categories and
    /// construction panel are refreshed last so they read the new data.
    /// </summary>
    void ReloadCodex()
    {
        ResourceSingleton<GlobalAssetManager>.Instance.UnInitGame();
        ResourceSingleton<UISettingsManager>.Instance.Reset();

        Game.instance.GenerateLatestCodex(forceReloaded: true);

        ResourceSingleton<GlobalAssetManager>.Instance.InitGame();
        ResourceSingleton<UISettingsManager>.Instance.InitGame();

        GameUI.instance.techResearchOverview2PanelUI.CalculateCategories();
        GameUI.instance.constructionPanelUI.Reload();
    }

    /// <summary>
    /// Reassigns victory conditions from the latest scenario game data and redraws; the row
    /// clearing inside the redraw keeps old rows from piling up.
    /// </summary>
    public void ClickResetVictoryConditions()
    {
        Game.instance.victoryData.ReassignVictoryConditionsFromLatestScenarioGame();
        RedrawScenarioGoals();
    }

    public void ClickEditSandboxSettings()
    {
        WindowManager.instance.OpenWindowOverlay<EditSandboxWindow>();
    }

    public void ClickOpenInWorkshop()
    {
        // Opens the Steam overlay browser on this map's Workshop item page, built from the
        // published file id.
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/filedetails/?id=" + Game.instance.publishedFileId.ToString());
    }

    public void ClickReturnToMapEditor()
    {
        CoreManager.instance.ReturnFromTestScenario();
    }

    public void ClickOpenFrontierLeaderboard()
    {
        WindowManager.instance.OpenWindowOverlay<RankingsWindow>(new RankingsWindowParams()
        {
            frontierId = Game.instance.activeFrontierId,
            frontierScoreMode = Game.instance.frontierScoreMode //clicking the leaderboard button opens the leaderboard with the current frontier score mode. time vs score
        });
    }

    public void ClickOpenCustomMapLeaderboard()
    {
        // The leaderboard title reuses whatever the Workshop name label shows, which can still be
        // "..." if details have not arrived.
        WindowManager.instance.OpenWindowOverlay<RankingsWindow>(new RankingsWindowParams()
        {
            customMapId = Game.instance.publishedFileId,
            presetTitle = workshopNameLbl.text
        });
    }

    public void ClickOpenCampaignLeaderboard()
    {
        // The title is always built with the core campaign key, even for scenarios whose panel
        // title used the DLC key.
        WindowManager.instance.OpenWindowOverlay<RankingsWindow>(new RankingsWindowParams()
        {
            scenarioId = Game.instance.scenarioData.scenarioId,
            presetTitle = string.Format(I2.Loc.LocalizationManager.GetTranslation("CampaignMissionTitleNumber"), ResourceSingleton<ScenarioManager>.Instance.GetScenarioIdNumber(Game.instance.scenarioData.scenarioId))
        });
    }

    // mod list
    public void ClickReloadCodex()
    {
        ReloadCodex();
    }

    public void ClickReloadCodexHelp()
    {
        WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
        {
            title = I2.Loc.LocalizationManager.GetTranslation("ReloadCodexHelpTitle"),
            message = I2.Loc.LocalizationManager.GetTranslation("ReloadCodexHelpBody")
        });
    }

    /// <summary>
    /// Dev-only action: deletes the main texture, fetches the debug texture, shows it through
    /// GameUI, and writes its properties to the button text, or "-" when there is none.
    /// </summary>
    public void ClickShowDebugMainDetailTexture()
    {
        ResourceSingleton<GlobalAssetManager>.Instance.DebugDeleteMainTexture();
        var debugTex = ResourceSingleton<GlobalAssetManager>.Instance.GetDebugTexture();
        GameUI.instance.SetDebugMainDetailTexture(debugTex);
        GameUI.instance.SetDebugMainDetailTextureVis(debugTex != null);
        // The first placeholder shows the manager's debug counter modulo 5, followed by the
        // texture's filter mode, size, streaming flag, formats and requested mip level.
        detailTextureButtonTxt.text = debugTex != null ? string.Format("Debug: {0} - {1}, {2}x{3}, {4}, {5}, {6} {7}", (ResourceSingleton<GlobalAssetManager>.Instance.debugCount % 5).ToString(), debugTex.filterMode, debugTex.width, debugTex.height, debugTex.streamingMipmaps, debugTex.format, debugTex.graphicsFormat, debugTex.requestedMipmapLevel) : "-";
    }

    public void ClickEditMods()
    {
        // Opens the mod browser in choose-active mode on the current active mod ids; when it
        // closes, the codex is regenerated and the mod list redrawn so the panel matches the new
        // selection.
        WindowManager.instance.OpenWindow<ModBrowserWindow>(new ModBrowserWindow.ModBrowserWindowParams()
        {
            sourceType = ModBrowserWindow.SourceType.InGame,
            activeModIds = Game.instance.activeModIds,
            pageMode = ModBrowserWindow.PageMode.ChooseActive,
            closeFunc = () => {
                Game.instance.GenerateLatestCodex(forceReloaded: true);
                DrawActiveMods();
            }
        });
    }
}
