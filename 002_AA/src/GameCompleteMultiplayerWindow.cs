/*
 * Runs the end-of-match screen for multiplayer games. On open it selects the summary tab and fills
 * the title from who won. It builds pooled victory-condition rows for each scenario group,
 * switches on the 3D game-over bot and fills the stats labels. The tab buttons only change which
 * content group is active and which button can be pressed. Rows taken from the shared
 * AssetPoolManager are held in per-type lists so they can be returned both when quitting to the
 * main menu and when the window is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using I2.Loc;
using MiroRix.UI;

public class GameCompleteMultiplayerWindow : ProjectRomeWindow {
    /// <summary>
    /// Selects which content group is visible. LEADERBOARD has no group of its own here, so
    /// choosing it hides both groups and leaves both tab buttons interactable.
    /// </summary>
    enum Mode
    {
        SUMMARY,
        STATS,
        LEADERBOARD
    }

    [Header("Summary")]
    public GameObject summaryGrp;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI summaryLbl;
    public Transform victoryConditionGroupRowHolderTfm;

    /// <summary>
    /// Each list holds the rows of one type currently taken from the pool, so
    /// ClearVictoryConditionGroupRows can hand every one back with the matching ResetItem call.
    /// </summary>
    List<GameScenarioVictoryCashMoneyBalanceRowUI> cashMoneyBalanceRowUIs = new List<GameScenarioVictoryCashMoneyBalanceRowUI>();
    List<GameScenarioVictoryConstructBuildingsRowUI> constructBuildingsRowUIs = new List<GameScenarioVictoryConstructBuildingsRowUI>();
    List<GameScenarioVictoryDominationRowUI> dominationRowUIs = new List<GameScenarioVictoryDominationRowUI>();
    List<GameScenarioVictoryMostCashMoneyRowUI> mostCashMoneyRowUIs = new List<GameScenarioVictoryMostCashMoneyRowUI>();
    List<GameScenarioVictoryMostVictoryPointsRowUI> mostVictoryPointsRowUIs = new List<GameScenarioVictoryMostVictoryPointsRowUI>();
    /// <summary>
    /// Separators sit between groups only, so this list holds one fewer entry than there are
    /// groups, or none when there is one group or none.
    /// </summary>
    List<GameScenarioVictoryGroupSepRowUI> groupSepRowUIs = new List<GameScenarioVictoryGroupSepRowUI>();

    [Header("Stats")]
    public GameObject statsGrp;
    public TextMeshProUGUI averageProductivityLbl;
    public TextMeshProUGUI maximumProductionRateLbl;
    public TextMeshProUGUI maximumBlockedRoadsLbl;
    public TextMeshProUGUI botPopulationLbl;
    public TextMeshProUGUI totalResourcesProducedLbl;

    [Header("Buttons")]
    public Button statsBtn;
    public Button summaryBtn;
    public Button mainMenuBtn;

    /// <summary>
    /// Current tab, reset to SUMMARY on every open.
    /// </summary>
    Mode mode;
    bool showUsernamePopup;
    string mapId;
    bool isLeaderboardValid;

    /// <summary>
    /// Gates DoQuitMainMenu: the quit goes ahead only while this is zero.
    /// </summary>
    int tempCount;

    #region Base Methods
    /// <summary>
    /// Subscribes while enabled; Disable removes the same handler so the static event does not keep
    /// calling a disabled window.
    /// </summary>
    protected override void Enable()
    {
        base.Enable();

        DevTools.onToggled += DevTools_onToggled;
    }
    protected override void Disable()
    {
        base.Disable();

        DevTools.onToggled -= DevTools_onToggled;
    }
    #endregion 

    private void DevTools_onToggled(bool isOn)
    {
        
    }

    #region Window Custom Settings
    private void DoQuitMainMenu()
    {
        // Rows go back to the pool before QuitGame starts unloading; FinaliseDestroy clears again
        // later, which does nothing once the lists are empty.
        if (tempCount == 0)
        {
            ClearVictoryConditionGroupRows();
            CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToMainMenu);
        }
    }
    #endregion

    #region Main Content

    /// <summary>
    /// The parameter shadows the field, hence the explicit this.mode.
    /// </summary>
    void ChangeMainContentMode(Mode mode)
    {
        this.mode = mode;
        RefreshMainContent();
    }
    /// <summary>
    /// Only toggles visibility and button state; the labels and rows were already filled by
    /// RefreshSummary and RefreshStats on open.
    /// </summary>
    void RefreshMainContent()
    {
        // Groups.
        summaryGrp.SetActive(mode == Mode.SUMMARY);
        statsGrp.SetActive(mode == Mode.STATS);

        // Buttons.
        statsBtn.interactable = mode != Mode.STATS;
        summaryBtn.interactable = mode != Mode.SUMMARY;
    }
    void RefreshSummary()
    {
        // The main menu button stays hidden while the title and rows are built and is shown again
        // afterwards.
        mainMenuBtn.gameObject.SetActive(false);

        // Check if the player has won.
        bool isPlayerWinner = Player.me.gameCompleteData.IsWinner();

        // Title.
        if (!isPlayerWinner)
        {
            // Find returns the first winner in player-list order, or null if nobody won. So the
            // title is Won for the local winner, PlayerWon with that player's name when someone
            // else won, and Lost when there is no winner at all.
            Player p = Game.instance.playerManager.players.Find((Player _p) =>
            {
                return _p.gameCompleteData.IsWinner();
            });

            titleLbl.text = p != default ? 
                ReusableData.FormatString(LocalizationManager.GetTranslation("GameComplete_MP_PlayerWon"), p.name) : 
                LocalizationManager.GetTranslation("GameComplete_MP_Lost");
        }
        else 
        {
            titleLbl.text = LocalizationManager.GetTranslation("GameComplete_MP_Won");
        }

        // Main content.
        summaryLbl.text = LocalizationManager.GetTranslation("GameComplete_Default");

        // Set Buttons.
        mainMenuBtn.gameObject.SetActive(true);

        // Create and refresh victory condition group rows.
        DrawVictoryConditionGroupRows();

        // Enable bot group obect.
        GameRender.instance.botCamera.enabled = true;
        // The bot's pose follows whether the local player won, and its colour is the local
        // player's colour id.
        GameRender.instance.gameOverBot.SetState(isPlayerWinner, false);
        GameRender.instance.gameOverBot.SetColour(Player.me.colourId);
        GameRender.instance.botGrp.SetActive(true);
    }
    void RefreshStats()
    {
        // Divides the accumulated productivity by its sample count and scales it to a whole
        // percentage, so a mean of 0.754 is shown as 75.
        averageProductivityLbl.text = Mathf.RoundToInt((Player.me.wholeGameGlobalProductivityValue / Player.me.wholeGameGlobalProductivityCount) * 100f).ToString();
        // Formatted to one decimal place, so 12.36 is shown as "12.4".
        maximumProductionRateLbl.text = Player.me.highestGlobalResourceProductionRate.ToString("0.0");
        maximumBlockedRoadsLbl.text = Player.me.maxBlockedRoadsCount.ToString();
    }
    /// <summary>
    /// Returns every pooled row of each type and then empties its list. When the lists are already
    /// empty it does nothing, so the repeated calls from DoQuitMainMenu,
    /// DrawVictoryConditionGroupRows and FinaliseDestroy do not conflict.
    /// </summary>
    void ClearVictoryConditionGroupRows()
    {
        int count = cashMoneyBalanceRowUIs.Count;
        // Post-decrement walks the list backwards: with a Count of 3 the body sees indices 2, 1
        // and 0, then the test on 0 ends the loop.
        while (count-- > 0) 
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(cashMoneyBalanceRowUIs[count]);

        }
        cashMoneyBalanceRowUIs.Clear();

        count = constructBuildingsRowUIs.Count;
        while (count-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(constructBuildingsRowUIs[count]);
        }
        constructBuildingsRowUIs.Clear();

        count = dominationRowUIs.Count;
        while (count-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(dominationRowUIs[count]);
        }
        dominationRowUIs.Clear();

        count = mostCashMoneyRowUIs.Count;
        while (count-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(mostCashMoneyRowUIs[count]);
        }
        mostCashMoneyRowUIs.Clear();

        count = mostVictoryPointsRowUIs.Count;
        while (count-- > 0) 
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(mostVictoryPointsRowUIs[count]);
        }
        mostVictoryPointsRowUIs.Clear();

        count = groupSepRowUIs.Count;
        while (count-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(groupSepRowUIs[count]);
        }
        groupSepRowUIs.Clear();
    }
    void DrawVictoryConditionGroupRows()
    {
        // Remove previous rows.
        ClearVictoryConditionGroupRows();

        // Add rows for each of the victory condition groups.
        bool firstGroup = true;
        // Rows are appended to the holder in the order of the groups and their infos, and that
        // order is the display order. With three groups, two separators are added, one before each
        // group after the first.
        foreach (ScenarioVictoryConditionGroup victoryConditionGroup in Game.instance.victoryData.victoryConditionGroups)
        {
            // Group separator.
            if (!firstGroup)
            {
                var sepRow = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryGroupSepRowUI>();
                sepRow.Activate(victoryConditionGroupRowHolderTfm, true);

                groupSepRowUIs.Add(sepRow);
            }

            firstGroup = false;

            // Add victory condition group rows.
            foreach (ScenarioVictoryConditionInfo victoryConditionInfo in victoryConditionGroup.victoryConditionInfos)
            {
                // The typeId picks the row type, and the info is cast with as to the matching info
                // type for Init. A typeId with no case here adds no row.
                switch (victoryConditionInfo.typeId)
                {
                    case ScenarioVictoryID.Domination:

                        var dominationRow = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryDominationRowUI>();

                        // Initialise the victory condition info
                        dominationRow.Init(victoryConditionInfo as ScenarioVictoryDominationInfo);

                        // Place row into container
                        dominationRow.Activate(victoryConditionGroupRowHolderTfm, true);

                        dominationRowUIs.Add(dominationRow);

                        break;

                    case ScenarioVictoryID.Cash_Money_Balance:

                        var cashMoneyBalanceRow = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryCashMoneyBalanceRowUI>();

                        // Initialise the victory condition info
                        cashMoneyBalanceRow.Init(victoryConditionInfo as ScenarioVictoryCashMoneyBalanceInfo);

                        // Place row into container
                        cashMoneyBalanceRow.Activate(victoryConditionGroupRowHolderTfm, true);

                        cashMoneyBalanceRowUIs.Add(cashMoneyBalanceRow);

                        break;

                    case ScenarioVictoryID.Construct_Building:

                        var constructBuildingsRow = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryConstructBuildingsRowUI>();

                        // Initialise the victory condition info
                        constructBuildingsRow.Init(victoryConditionInfo as ScenarioVictoryConstructBuildingsInfo);

                        // Place row into container
                        constructBuildingsRow.Activate(victoryConditionGroupRowHolderTfm, true);

                        constructBuildingsRowUIs.Add(constructBuildingsRow);

                        break;

                    case ScenarioVictoryID.Most_Cash_Money:

                        var mostCashMoneyRow = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostCashMoneyRowUI>();

                        // Initialise the victory condition info
                        mostCashMoneyRow.Init(victoryConditionInfo as ScenarioVictoryMostCashMoneyInfo, true);

                        // Place row into container
                        mostCashMoneyRow.Activate(victoryConditionGroupRowHolderTfm, true);

                        mostCashMoneyRowUIs.Add(mostCashMoneyRow);

                        break;

                    case ScenarioVictoryID.Most_Victory_Points:

                        var mostVictoryPointsRow = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostVictoryPointsRowUI>();

                        // Initialise the victory condition info
                        mostVictoryPointsRow.Init(victoryConditionInfo as ScenarioVictoryMostVictoryPointsInfo, true);

                        // Place row into container
                        mostVictoryPointsRow.Activate(victoryConditionGroupRowHolderTfm, true);

                        mostVictoryPointsRowUIs.Add(mostVictoryPointsRow);

                        break;
                }

            }
        }
    }
    #endregion

    #region Base Methods
    /// <summary>
    /// The mode is set before RefreshMainContent so the visible group matches it. Both the summary
    /// and the stats are filled here, which lets later tab switches skip any refresh. The base
    /// coroutine is returned rather than run inside this method.
    /// </summary>
    protected override System.Collections.IEnumerator ProcessOpen(WindowParams parameters)
    {
        DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);

        mode = Mode.SUMMARY;

        // Main content.
        RefreshMainContent();
        RefreshSummary();
        RefreshStats();

        return base.ProcessOpen(parameters);
    }

    /// <summary>
    /// Undoes what RefreshSummary switched on for the bot display and returns all pooled rows
    /// before the base teardown runs.
    /// </summary>
    public override void FinaliseDestroy()
    {
        GameRender.instance.botCamera.enabled = false;
        GameRender.instance.botGrp.SetActive(false);

        ClearVictoryConditionGroupRows();

        base.FinaliseDestroy();
    }
    #endregion

    #region Click Methods
    public void ClickContinue()
    {
        // Resumes play at speed 1 before handing the screen back to the game UI.
        CoreManager.instance.SetGameSpeed(1, false);

        // Revert the UI to the game mode.
        GameUI.instance.RevertToGameUI();

        // The continue sound is played after the window has asked to close itself.
        CloseSelf();

        AudioManager.instance.OnGameCompleteContinue();
    }
    public void ClickMainMenu()
    {
        // The quit sound plays even when DoQuitMainMenu skips the quit because tempCount is not
        // zero.
        DoQuitMainMenu();

        AudioManager.instance.OnGameCompleteQuit();
    }
    public void ClickSummary()
    {
        ChangeMainContentMode(Mode.SUMMARY);
    }
    public void ClickStats()
    {
        ChangeMainContentMode(Mode.STATS);
    }
    /// <summary>
    /// Sets the LEADERBOARD mode, which per RefreshMainContent hides both content groups.
    /// </summary>
    public void ClickLeaderboard()
    {
        ChangeMainContentMode(Mode.LEADERBOARD);
    }
    #endregion
}
