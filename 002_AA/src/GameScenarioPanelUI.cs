/*
 * Top-level scenario panel that, on each activation, hides every victory-type section and rebuilds
 * the sections from the game's current victory conditions. Each condition is routed by its typeId
 * to the matching section. Single-condition sections are initialised directly. Building conditions
 * are gathered with Add between Init and CompleteInit. UnInitGame passes teardown to every section
 * and to the task list before the base class runs.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GameScenarioPanelUI : CorePanelUI
{
    [Header("Header")]
    public TextMeshProUGUI titleLbl;

    [Header("Type Panels")]
    public GameScenarioPanelDominationUI dominationPanel;
    public GameScenarioPanelCashMoneyBalanceUI cashMoneyBalancePanel;
    public GameScenarioPanelConstructBuildingsUI constructBuildingsPanel;
    public GameScenarioPanelTechResearchUI techResearchPanel;
    public GameScenarioPanelTraderReputationUI traderReputationPanel;

    [Header("Task List")]
    public GameScenarioTaskListPanelUI taskListPanel;

    public override void Activate(float customRefreshDelay= -1.0f)
    {
        // The caller's delay is ignored; the base panel is always activated with a 1.0 refresh
        // delay.
        base.Activate(1.0f);

        Redraw();
    }

    public override void UnInitGame()
    {
        dominationPanel.UnInitGame();
        cashMoneyBalancePanel.UnInitGame();
        constructBuildingsPanel.UnInitGame();
        techResearchPanel.UnInitGame();
        traderReputationPanel.UnInitGame();
        taskListPanel.UnInitGame();
        base.UnInitGame();
    }

    private void Redraw()
    {
        // Sections are hidden first, so only those reactivated by their Init or CompleteInit stay
        // visible.
        dominationPanel.gameObject.SetActive(false);
        cashMoneyBalancePanel.gameObject.SetActive(false);
        constructBuildingsPanel.gameObject.SetActive(false);
        techResearchPanel.gameObject.SetActive(false);
        traderReputationPanel.gameObject.SetActive(false);

        // Init must come before the loop and CompleteInit after it, because construct-building
        // conditions can appear several times and are drawn together.
        constructBuildingsPanel.Init();
        foreach (ScenarioVictoryConditionInfo victoryConditionInfo in Game.instance.victoryData.victoryConditions)
        {
            // Condition types without a case here get no section.
            switch (victoryConditionInfo.typeId)
            {
                case ScenarioVictoryID.Domination:
                    dominationPanel.Init(victoryConditionInfo as ScenarioVictoryDominationInfo);
                    break;
                case ScenarioVictoryID.Cash_Money_Balance:
                    cashMoneyBalancePanel.Init(victoryConditionInfo as ScenarioVictoryCashMoneyBalanceInfo);
                    break;
                case ScenarioVictoryID.Construct_Building:
                    constructBuildingsPanel.Add(victoryConditionInfo as ScenarioVictoryConstructBuildingsInfo);
                    break;
                case ScenarioVictoryID.Researched_Tech:
                    techResearchPanel.Init(victoryConditionInfo as ScenarioVictoryResearchedTechInfo);
                    break;
                case ScenarioVictoryID.Trader_Reputation:
                    traderReputationPanel.Init(victoryConditionInfo as ScenarioVictoryTraderReputationInfo);
                    break;
            }
        }
        constructBuildingsPanel.CompleteInit();

        // The task list is always hidden after a redraw.
        taskListPanel.gameObject.SetActive(false);
    }
}
