/*
 * Runs the scenario-picking window for three campaigns (base, DLC1 and co-op multiplayer), chosen
 * by the mode passed on open. ProcessOpen restores that mode's last pick from PlayerPrefs. If that
 * scenario is already completed, it moves to the lowest unlocked uncompleted one. RefreshScenarios
 * then sets up every icon and wires its selection back to SelectScenario. SelectScenario caches
 * the scenario, its core game and the player's score, saves the choice and calls RefreshPanel,
 * which rebuilds difficulties, best times, medals and rank and ends in SelectDifficulty for
 * NORMAL. Rankings come from cached scores or a fetch, and the play, host and join buttons lead
 * into gameplay or the multiplayer windows.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PlayScenario3Window : ProjectRomeWindow
{
    /// <summary>
    /// Open parameters; when they are absent or of another type, ProcessOpen falls back to
    /// Mode.Base.
    /// </summary>
    public class PlayScenario3WindowParams : MiroRix.UI.WindowParams
    {
        public Mode mode;
    }

    public enum Mode
    {
        Base, DLC1, MPCoop1
    }

    public TextMeshProUGUI headerTitleLbl;
    /// <summary>
    /// ProcessOpen switches these three group arrays so that only the current mode's objects are
    /// active.
    /// </summary>
    [FormerlySerializedAs("baseImgs")] public GameObject[] baseGrps;
    [FormerlySerializedAs("dlc1Imgs")] public GameObject[] dlc1Grps;
    public GameObject[] mpCoop1Grps; 
    public ToggleGroup toggleGrp;

    /// <summary>
    /// Each list pairs an icon with its scenario id; RefreshScenarios uses the current mode's list,
    /// and ToggleDebug applies the unlock override to it.
    /// </summary>
    [FormerlySerializedAs("scenarioSpecs")] public List<PlayScenario3WindowScenarioSpec> baseScenarioSpecs;
    [FormerlySerializedAs("dlcScenarioSpecs")] public List<PlayScenario3WindowScenarioSpec> dlc1ScenarioSpecs;
    public List<PlayScenario3WindowScenarioSpec> mpCoop1ScenarioSpecs;
    
    public GameObject baseContentGrp;
    public GameObject dlc1ContentGrp;
    public GameObject mpCoop1ContentGrp;

    [Header("Panel")]
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI bodyLbl;

    public GameObject militaryInfoGrp;
    public GameObject difficultyInfoGrp;
    public TextMeshProUGUI difficultyInfoLbl;

    public GameObject completedGrp;

    public GameObject difficultiesGrp;
    /// <summary>
    /// These five arrays are indexed by position in the CASUAL, NORMAL, HARD list built in
    /// RefreshPanel, so each needs at least three entries.
    /// </summary>
    public Toggle[] difficultyTgls;
    public TextMeshProUGUI[] bestTimeLbls;
    public GameObject[] medalGoldIcons;
    public GameObject[] medalSilverIcons;
    public GameObject[] medalBronzeIcons;

    public GameObject playBtn;
    public GameObject mpHostBtn;
    public GameObject mpJoinBtn;

    public TextMeshProUGUI playButtonLbl;

    public GameObject medalGrp;
    public TextMeshProUGUI medalGoldTargetLbl;
    public TextMeshProUGUI medalSilverTargetLbl;
    public TextMeshProUGUI medalBronzeTargetLbl;

    public GameObject subRankingsGrp;
    public TextMeshProUGUI subRankingRankLbl;

    [Header("Rankings")]
    public GameObject rankingsGrp;
    public GameObject rankingsMyRankingGrp;
    public TextMeshProUGUI rankingsMyRankingRankLbl;
    public TextMeshProUGUI rankingsMyRankingNameLbl;
    public TextMeshProUGUI rankingsMyRankingScoreLbl;
    public GameObject rankingsLoadingGrp;
    public ScrollRect mainContentScr;
    public Transform rankingsHolderTfm;

    [Header("Debug")]
    public GameObject mpCoopPreviewGrp;
    public Button unlockAllBtn;
    public int debugbestTime;

    /// <summary>
    /// SelectScenario sets this selection state; RefreshPanel, SelectDifficulty, the rankings
    /// methods and the play buttons read it.
    /// </summary>
    private ScenarioID selectedScenarioId;
    private ScenarioGame selectedScenarioGame;
    private ScenarioDifficulty currentScenarioDifficulty;
    /// <summary>
    /// Counts the difficulty toggles shown for the current scenario: 1 for non-military scenarios,
    /// 3 for military ones.
    /// </summary>
    private int currentDifficultyCount;
    private HighScoreEntry selectedHighScore;

    Mode mode;
    bool isUnlockAll;
    /// <summary>
    /// Each mode has its own PlayerPrefs key, so each campaign remembers its own last selection.
    /// </summary>
    string ppLastSelectedKey = "PP_lastSelectedScenarioId";
    string ppLastSelectedKey_DLC1 = "PP_lastSelectedDLC1ScenarioId";
    string ppLastSelectedKey_MPCoop1 = "PP_lastSelectedMPCoop1ScenarioId";

    protected override IEnumerator ProcessOpen(MiroRix.UI.WindowParams parameters)
    {
        var p = parameters as PlayScenario3WindowParams;
        mode = p != null ? p.mode : Mode.Base;

        baseContentGrp.SetActive(mode == Mode.Base);
        dlc1ContentGrp.SetActive(mode == Mode.DLC1);
        mpCoop1ContentGrp.SetActive(mode == Mode.MPCoop1);

        // The default arm keeps the existing header text for any value outside the three modes.
        headerTitleLbl.text = mode switch
        {
            Mode.Base => $"{LocalizationManager.GetTranslation("Campaign")}",
            Mode.DLC1 => $"{LocalizationManager.GetTranslation("DLC1_Campaign")}",
            Mode.MPCoop1 => $"{LocalizationManager.GetTranslation("MPCoop1_Campaign")}",
            _ => headerTitleLbl.text,
        };

        foreach (var i in baseGrps)
            i.SetActive(mode == Mode.Base);
        foreach (var i in dlc1Grps)
            i.SetActive(mode == Mode.DLC1);
        foreach (var i in mpCoop1Grps)
            i.SetActive(mode == Mode.MPCoop1);

        // The unlock-all debug button appears in every build type except Release.
        unlockAllBtn.gameObject.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.buildType != ProjectRomeSettings.BuildType.Release);
        mpCoopPreviewGrp.SetActive(mode == Mode.MPCoop1 && ResourceSingleton<ProjectRomeSettings>.Instance.isMPCoop1Preview);

        switch (mode)
        {
            case Mode.Base:
                // PlayerPrefs returns the stored int, or the mode's first scenario when nothing is
                // saved; the int is cast straight to ScenarioID.
                selectedScenarioId = (ScenarioID)PlayerPrefs.GetInt(ppLastSelectedKey, (int)ScenarioID.SCENARIO_A);
                break;
            case Mode.DLC1:
                selectedScenarioId = (ScenarioID)PlayerPrefs.GetInt(ppLastSelectedKey_DLC1, (int)ScenarioID.SCENARIO_DLC1_A);
                // Falls back to the first DLC1 scenario when the saved id is below the DLC1 range,
                // at or past SCENARIO_DLC1_EDITOR_A, or one of the two listed ids. For example, a
                // saved SCENARIO_DLC1_EDITOR_A is reset to SCENARIO_DLC1_A.
                if (selectedScenarioId == ScenarioID.SCENARIO_DLC1_J_MES_YO || selectedScenarioId == ScenarioID.SCENARIO_DLC1_M_CE_FOR_THREE || selectedScenarioId >= ScenarioID.SCENARIO_DLC1_EDITOR_A || selectedScenarioId < ScenarioID.SCENARIO_DLC1_A)
                {
                    selectedScenarioId = ScenarioID.SCENARIO_DLC1_A;
                }
                break;
            case Mode.MPCoop1:
                selectedScenarioId = (ScenarioID)PlayerPrefs.GetInt(ppLastSelectedKey_MPCoop1, (int)ScenarioID.SCENARIO_MPCOOP1_A);
                break;
        }
        Debug.LogFormat("--- selectedScenarioId: {0}", selectedScenarioId);
        // A completed last pick is replaced by the lowest unlocked uncompleted scenario, and
        // SelectScenario also writes that id back to PlayerPrefs.
        if (ProjectRomeUser.me.HasCompletedScenario(selectedScenarioId)) //start new scenario from last completed
        {
            switch (mode)
            {
                case Mode.Base:
                    SelectScenario(ProjectRomeUser.me.GetLowestUnlockedUncompletedBaseScenarioId());
                    break;
                case Mode.DLC1:
                    SelectScenario(ProjectRomeUser.me.GetLowestUnlockedUncompletedDLC1ScenarioId());
                    break;
                case Mode.MPCoop1:
                    SelectScenario(ProjectRomeUser.me.GetLowestUnlockedUncompletedMPCoop1ScenarioId());
                    break;
            }
        }

        // Hidden before RefreshScenarios so that the panel refresh it triggers does not reload the
        // rankings.
        rankingsGrp.SetActive(false);
        // RefreshScenarios calls SelectScenario for the icon whose id matches, so after the
        // completed-scenario branch above the panel can be refreshed a second time.
        RefreshScenarios();
        // Set after the icons are initialised; from here on the toggle group does not let every
        // toggle be switched off.
        toggleGrp.allowSwitchOff = false;
        return base.ProcessOpen(parameters);
    }
    void OnSelectScenario(ScenarioID scenarioId) => SelectScenario(scenarioId);

    protected override IEnumerator ProcessClose ()
    {
        ClearRankings();
        return base.ProcessClose();
    }

    void DoClose()
    {
        MiroRix.UI.WindowManager.instance.OpenWindow<MainMenuWindow>();
    }

    protected override void OnRightClick() =>DoClose();

    void RefreshScenarios(bool isAutoSelect = true)
	{
        // Picks the spec list that matches the mode; an unknown mode returns without touching any
        // icon.
        List<PlayScenario3WindowScenarioSpec> currentSpecs = mode switch
        {
            Mode.Base => baseScenarioSpecs,
            Mode.DLC1 => dlc1ScenarioSpecs,
            Mode.MPCoop1 => mpCoop1ScenarioSpecs,
            _ => null,
        };
        if (currentSpecs == null)
            return;

        foreach (var i in currentSpecs)
        {
            var scenarioGame = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(i.scenarioId);
            // An icon is enabled only when ScenarioManager has a core scenario for its id. It is
            // preselected when its id matches the current selection.
            i.iconUI.Init(i.scenarioId, selectedScenarioId == i.scenarioId, scenarioGame != null);

            // If no spec matches selectedScenarioId, nothing is selected here and the panel stays
            // as it was.
            if (selectedScenarioId == i.scenarioId)
                SelectScenario(i.scenarioId, isAutoSelect);

            // Clearing the delegate before adding keeps one handler per icon across repeated
            // opens; += alone would call SelectScenario once per open.
            i.iconUI.onSelectScenario = null;
            i.iconUI.onSelectScenario += OnSelectScenario;
        }
    }

    /// <summary>
    /// Each call rewrites the mode's PlayerPrefs key, so the next ProcessOpen starts from this
    /// scenario.
    /// </summary>
    void SelectScenario(ScenarioID scenarioId, bool isAutoSelect = true)
    {
        UnityEngine.Debug.LogFormat("SelectScenario() - scenarioId: {0}", scenarioId);
        selectedScenarioId = scenarioId;
        selectedScenarioGame = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(selectedScenarioId);
        // The score is read once here. The sub-ranking in the panel uses this cached value, while
        // RefreshRankings asks HighScoreManager again.
        selectedHighScore = ResourceSingleton<HighScoreManager>.Instance.GetMyScore(selectedScenarioId);

        switch (mode)
        {
            case Mode.Base:
                PlayerPrefs.SetInt(ppLastSelectedKey, (int)scenarioId);
                break;
            case Mode.DLC1:
                PlayerPrefs.SetInt(ppLastSelectedKey_DLC1, (int)scenarioId);
                break;
            case Mode.MPCoop1:
                PlayerPrefs.SetInt(ppLastSelectedKey_MPCoop1, (int)scenarioId);
                break;
        }

        RefreshPanel();
    }

    /// <summary>
    /// Expects selectedScenarioGame to be set, since every step reads its scenarioData.
    /// </summary>
    void RefreshPanel()
    {
        titleLbl.text = Lexicon.GetName(selectedScenarioGame.scenarioData.scenarioId);
        bodyLbl.text = Lexicon.GetDescription(selectedScenarioGame.scenarioData.scenarioId);

        completedGrp.SetActive(ProjectRomeUser.me.HasCompletedScenario(selectedScenarioGame.scenarioData.scenarioId));
        militaryInfoGrp.SetActive(ResourceSingleton<ScenarioManager>.Instance.IsMilitaryScenario(selectedScenarioGame.scenarioData.scenarioId));
        // The UI tutorial shows no difficulty row at all.
        if (selectedScenarioGame.scenarioData.scenarioId == ScenarioID.SCENARIO_TUTORIAL_UI)
            difficultiesGrp.SetActive(false);
        else
        {
            difficultiesGrp.SetActive(true);

            // Rebuilds the three toggles from scratch: NORMAL is always shown, while CASUAL and
            // HARD appear only for military scenarios. Each shown toggle is switched off first,
            // and the end of this method turns NORMAL back on.
            currentDifficultyCount = 0;
            var difficulties = new List<ScenarioDifficulty> { ScenarioDifficulty.CASUAL, ScenarioDifficulty.NORMAL, ScenarioDifficulty.HARD };
            for (var index = 0; index < difficulties.Count; index++)
            {
                var difficulty = difficulties[index];
                medalGoldIcons[index].SetActive(false);
                medalSilverIcons[index].SetActive(false);
                medalBronzeIcons[index].SetActive(false);

                if (difficulty == ScenarioDifficulty.NORMAL || selectedScenarioGame.scenarioData.IsMilitary())
                {
                    difficultyTgls[index].gameObject.SetActive(true);
                    difficultyTgls[index].isOn = false;

                    currentDifficultyCount++;

                    // A best time counts only if it is present and above zero; otherwise the label
                    // shows "-". Medals appear only for non-military scenarios, with the one icon
                    // that matches the medal type earned for that time.
                    var bestTimes = ProjectRomeUser.me.GetBestTimesDict(selectedScenarioGame.scenarioData.scenarioId);
                    if (bestTimes != null && bestTimes.ContainsKey(difficulty) && bestTimes[difficulty] > 0)
                    {
                        var time = bestTimes[difficulty];
                        bestTimeLbls[index].text = time.FormatGameTimeRoundedWordy();
                        if (!selectedScenarioGame.scenarioData.IsMilitary())
                        {
                            var medalType = selectedScenarioGame.scenarioData.GetVictoryMedalType(difficulty, time);
                            if (medalType == VictoryMedalType.GOLD)
                                medalGoldIcons[index].gameObject.SetActive(true);
                            else if (medalType == VictoryMedalType.SILVER)
                                medalSilverIcons[index].gameObject.SetActive(true);
                            else if (medalType == VictoryMedalType.BRONZE)
                                medalBronzeIcons[index].gameObject.SetActive(true);
                        }
                    }
                    else
                        bestTimeLbls[index].text = "-";
                }
                else
                    difficultyTgls[index].gameObject.SetActive(false);
            }
        }

        // The rank summary and the full rankings exist only for non-military scenarios other than
        // the UI tutorial.
        var isShowSubRankingsGrp = selectedScenarioId != ScenarioID.SCENARIO_TUTORIAL_UI && !selectedScenarioGame.scenarioData.IsMilitary();
        subRankingsGrp.gameObject.SetActive(isShowSubRankingsGrp);
        if (isShowSubRankingsGrp)
        {
            if (selectedHighScore == null)
                subRankingRankLbl.text = "-";
            else
                subRankingRankLbl.text = selectedHighScore.Rank.ToString();
        }

        // An open rankings list is refreshed for the new scenario, or hidden when the new scenario
        // has no rankings.
        if (!isShowSubRankingsGrp)
            rankingsGrp.SetActive(false);
        else if (rankingsGrp.gameObject.activeSelf)
            RefreshRankings();

        // Co-op multiplayer scenarios swap the single play button for the host and join buttons.
        var isMPC1 = selectedScenarioId.GetScenarioGameType() == ScenarioGame.Type.Core_Multiplayer_Coop1;
        playBtn.gameObject.SetActive(!isMPC1);
        mpHostBtn.gameObject.SetActive(isMPC1);
        mpJoinBtn.gameObject.SetActive(isMPC1);

        // Indexes the toggles by the enum's integer value, while the loop above indexes them by
        // list position. This reaches the NORMAL toggle only when NORMAL's value equals its
        // position, 1.
        difficultyTgls[(int)ScenarioDifficulty.NORMAL].isOn = true;
        SelectDifficulty(ScenarioDifficulty.NORMAL);
    }

    void SelectDifficulty(ScenarioDifficulty scenarioDifficulty)
    {
        currentScenarioDifficulty = scenarioDifficulty;

        // With several difficulties shown, the button names the choice: HARD gives the translation
        // key "MapPlayHARD". With only NORMAL shown, it reads "Play".
        if (currentDifficultyCount > 1)
            playButtonLbl.text = LocalizationManager.GetTranslation("MapPlay" + currentScenarioDifficulty.ToString());
        else 
            playButtonLbl.text = LocalizationManager.GetTranslation("Play");

        if (currentScenarioDifficulty == ScenarioDifficulty.CASUAL)
        {
            difficultyInfoGrp.SetActive(true);
            difficultyInfoLbl.text = LocalizationManager.GetTranslation("MapCasualAI");
        }
        else if (currentScenarioDifficulty == ScenarioDifficulty.HARD)
        {
            difficultyInfoGrp.SetActive(true);
            // This value is inserted into the translated "MapHardAI" string through FormatString.
            var hardAIPercent = "25";
            difficultyInfoLbl.text = LocalizationManager.GetTranslation("MapHardAI").FormatString(hardAIPercent);
        }
        else
            difficultyInfoGrp.SetActive(false);

        // Target times show only when the scenario has medal boundaries for this difficulty and is
        // not military. The lookups below then need the GOLD, SILVER and BRONZE keys all present,
        // or the indexer throws.
        var dictBoundaries = selectedScenarioGame.scenarioData.GetVictoryMedalBoundaries(currentScenarioDifficulty);
        var isShowMedals = dictBoundaries != null && dictBoundaries.Count > 0 && !ResourceSingleton<ScenarioManager>.Instance.IsMilitaryScenario(selectedScenarioGame.scenarioData.scenarioId);
        medalGrp.SetActive(isShowMedals);
        if (isShowMedals)
        {
            medalGoldTargetLbl.text = dictBoundaries[VictoryMedalType.GOLD].FormatGameTime();
            medalSilverTargetLbl.text = dictBoundaries[VictoryMedalType.SILVER].FormatGameTime();
            medalBronzeTargetLbl.text = dictBoundaries[VictoryMedalType.BRONZE].FormatGameTime();
        }
    }

    /// <summary>
    /// Opening loads the rankings before the group is shown. Closing only hides the group and keeps
    /// the pooled entries until the next refresh or close.
    /// </summary>
    void ToggleRankings(bool isOn)
    {
        if (isOn)
            RefreshRankings();
        rankingsGrp.SetActive(isOn);
    }

    /// <summary>
    /// Resets the pooled ranking entries. RefreshRankings calls this first so that entries do not
    /// pile up, and ProcessClose calls it when the window closes.
    /// </summary>
    void ClearRankings()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<PlayScenario3WindowRankingEntryUI>();
    }

    void RefreshRankings()
    {
        Debug.Log("RefreshRankings()");
        ClearRankings();
        rankingsLoadingGrp.SetActive(false);
        // A value of 1 scrolls the ScrollRect to its top.
        mainContentScr.verticalNormalizedPosition = 1;

        Debug.Log($"---HighScoreManager.Instance.HasLatestScoresByScenario({selectedScenarioId}):" + ResourceSingleton<HighScoreManager>.Instance.HasLatestScoresByScenario(selectedScenarioId));
        HighScoreEntry[] scores;
        // Cached scores are drawn at once; otherwise the list stays empty behind a loading panel
        // while a fetch runs.
        if (ResourceSingleton<HighScoreManager>.Instance.HasLatestScoresByScenario(selectedScenarioId))
            scores = ResourceSingleton<HighScoreManager>.Instance.GetScoresByScenario(selectedScenarioId);
        else
        {
            rankingsLoadingGrp.SetActive(true);
            rankingsMyRankingNameLbl.text = "";
            rankingsMyRankingRankLbl.text = "";
            rankingsMyRankingScoreLbl.text = "";

            // After a successful fetch the callback calls this method again. It reads
            // selectedScenarioId at that moment, so switching scenario while loading shows the new
            // one. A failed fetch only hides the loading panel.
            ResourceSingleton<HighScoreManager>.Instance
                .FetchScores(selectedScenarioId, (ServerResponse resp) =>
                {
                    if (resp.isSuccess)
                        RefreshRankings();
                    else
                        rankingsLoadingGrp.SetActive(false);
                })
                .Send();
            return;
        }

        // Ranks are numbered by position in the returned array, starting at 1, rather than read
        // from each entry.
        var i = 0;
        foreach (var j in scores)
        {
            var ui = ResourceSingleton<AssetPoolManager>.Instance.Get<PlayScenario3WindowRankingEntryUI>();
            ui.Init(i + 1, j);
            ui.Activate(rankingsHolderTfm, true);
            i++;
        }

        var me = ResourceSingleton<HighScoreManager>.Instance.GetMyScore(selectedScenarioId);
        // A two-player entry shows both names; without an entry, the user's own name is shown.
        if (me != null && !string.IsNullOrEmpty(me.Player2Name))
            rankingsMyRankingNameLbl.text = $"{me.PlayerName} & {me.Player2Name}";
        else
            rankingsMyRankingNameLbl.text = ProjectRomeUser.me.name;

        if (me == null)
        {
            rankingsMyRankingRankLbl.text = "";
            rankingsMyRankingScoreLbl.text = "-";
        }
        else
        {
            // A score string that does not parse as an int leaves time at 0, which is then
            // formatted.
            var time = 0;
            int.TryParse(me.Score, out time);
            rankingsMyRankingScoreLbl.text = time.FormatGameTime();
            rankingsMyRankingRankLbl.text = me.Rank.ToString();
        }
    }

    void ToggleDebug ()
    {
        isUnlockAll = !isUnlockAll;

        // The default arm covers Base. The override applies only to icons of the current mode, and
        // a second press removes it.
        foreach (var i in mode switch { Mode.DLC1 => dlc1ScenarioSpecs, Mode.MPCoop1 => mpCoop1ScenarioSpecs, _ => baseScenarioSpecs })
            i.iconUI.OverrideUnlocked(isUnlockAll);
    }

    public void ClickClose() =>DoClose();
    /// <summary>
    /// The difficulty handlers act only when a toggle is switched on; switching one off changes
    /// nothing.
    /// </summary>
    public void ClickTogglePlayCasual(bool isOn)
    {
        if (isOn)
            SelectDifficulty(ScenarioDifficulty.CASUAL);
    }
    public void ClickTogglePlayNormal(bool isOn)
    {
        if (isOn)
            SelectDifficulty(ScenarioDifficulty.NORMAL);
    }
    public void ClickTogglePlayHard(bool isOn)
    {
        if (isOn)
            SelectDifficulty(ScenarioDifficulty.HARD);
    }

    public void ClickPlayScenario()
    {
        // No map ships for the selected scenario: say so and stay.
        if (selectedScenarioGame == null)
        {
            MiroRix.UI.WindowManager.instance.OpenWindowOverlay<MiroRix.UI.AlertWindow>(new MiroRix.UI.AlertWindowParams { message = "Scenario not found: " + selectedScenarioId });
            return;
        }
        // Starting play with the chosen scenario and difficulty is handed to SetCloseFunc, and
        // then the window closes itself.
        SetCloseFunc(() =>
        {
            CoreManager.instance.PlayScenario(selectedScenarioGame, currentScenarioDifficulty, false, "", 0ul);
        });
        CloseSelf();
    }
    public void ClickHost()
    {
        // Builds private co-op settings stamped with the build's bundleVersion and version. It
        // fills campaign data from selectedScenarioGame, which must be set, then opens the
        // uploading window. Like play, this runs through SetCloseFunc before CloseSelf.
        SetCloseFunc(() =>
        {
            var multiplayerGameSettings = new MultiplayerGameSettings
            {
                scenarioGameType = ScenarioGame.Type.Core_Multiplayer_Coop1,
                scenarioId = selectedScenarioId,
                isPrivateGame = true,
                bundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion,
                version = ResourceSingleton<ProjectRomeSettings>.Instance.version
            };
            multiplayerGameSettings.InitCampaign(selectedScenarioGame.scenarioData);
            MiroRix.UI.WindowManager.instance.OpenWindow<HostMultiplayerUploadingWindow>(new HostMultiplayerUploadingWindowParams { multiplayerGameSettings = multiplayerGameSettings });
        });
        CloseSelf();
    }
    public void ClickJoin()
    {
        // Joining opens the join window directly, without going through SetCloseFunc or CloseSelf.
        MiroRix.UI.WindowManager.instance.OpenWindow<JoinMultiplayerGameWindow>();
    }
    public void ClickUnlockAll() => ToggleDebug();
    public void ClickRankings() => ToggleRankings(true);
    public void ClickBackToScenario() => ToggleRankings(false);
}
