/*
 * Section for the trader-reputation victory condition. Init stores the condition, sets its
 * description without progress, shows the section and draws its rows. UnInitGame drops the
 * condition and returns the rows to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioPanelTraderReputationUI : BaseMonoBehaviour
{
    public TextMeshProUGUI descriptionLbl;

    public Transform rowHolder;

    List<GameScenarioPanelTraderReputationRowUI> rows = new List<GameScenarioPanelTraderReputationRowUI>();
    private GameScenarioPanelTimeLimitRowUI timeLimitRow;

    private ScenarioVictoryTraderReputationInfo traderReputationInfo;
    public void Init(ScenarioVictoryTraderReputationInfo traderReputationInfo)
    {
        this.traderReputationInfo = traderReputationInfo;
        descriptionLbl.text = traderReputationInfo.GetDescription();

        gameObject.SetActive(true);
        Draw();
    }
    public void UnInitGame()
    {
        traderReputationInfo = null;
        ClearRows();
    }
    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameScenarioPanelTraderReputationRowUI>();
        // The rows list is emptied together with the pool reset, so it never points at returned
        // rows.
        rows.Clear();
    }
    private void Draw()
    {
        ClearRows();

        int maxRows = 1;
        for (int i = 0; i < maxRows; i++)
        {
            GameScenarioPanelTraderReputationRowUI rowUI =
                ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioPanelTraderReputationRowUI>();
            // Each row takes the condition's single traderReputation, so with maxRows at 1 exactly
            // one row is built.
            rowUI.Init(traderReputationInfo.traderReputation);
            rowUI.Activate(rowHolder);
            rows.Add(rowUI);
        }
    }
}
