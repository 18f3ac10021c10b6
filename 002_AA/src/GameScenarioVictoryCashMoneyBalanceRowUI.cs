/*
 * Cash-balance victory section that lists one pooled row per team when the game has teams, or one
 * per player otherwise. Init sets the title from the condition's description and draws the rows.
 * While the object is enabled, it listens for "meCashMoneyChanged" and refreshes every row it
 * tracks. Deactivate returns all rows to the pool before dropping the condition.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameScenarioVictoryCashMoneyBalanceRowUI : AssetPoolItem
{
    public TextMeshProUGUI titleLbl;

    public Transform playerRowHolderTfm;

    private ScenarioVictoryCashMoneyBalanceInfo victoryCashMoneyBalanceInfo;

    public void Init(ScenarioVictoryCashMoneyBalanceInfo victoryCashMoneyBalanceInfo)
    {
        this.victoryCashMoneyBalanceInfo = victoryCashMoneyBalanceInfo;

        titleLbl.text = victoryCashMoneyBalanceInfo.GetDescription(false);

        // If this component is enabled and its parents are active, SetActive(true) runs OnEnable,
        // which subscribes to cash changes before the rows are drawn.
        gameObject.SetActive(true);
        DrawRows();
    }

    public override void Deactivate()
    {
        ClearRows();
        victoryCashMoneyBalanceInfo = null;
        base.Deactivate();
    }

    private void OnEnable()
    {
        GameEventAggregator.Listen(this, "meCashMoneyChanged", CashMoneyData_onCashChanged);
    }

    private void OnDisable()
    {
        GameEventAggregator.StopListening(this, "meCashMoneyChanged");
    }

    /// <summary>
    /// Team rows rebuild their nested player rows on every refresh, so each cash change also cycles
    /// those rows through the pool.
    /// </summary>
    private void CashMoneyData_onCashChanged()
    {
        foreach(GameScenarioVictoryCashMoneyBalanceRowEntryRowUI rowUI in rowUIs)
        {
            rowUI.Refresh();
        }
        foreach (GameScenarioVictoryCashMoneyBalanceRowEntryTeamRowUI rowUI in teamRowUIs)
        {
            rowUI.Refresh();
        }
    }

    private void ClearRows()
    {
        // Each list is walked from its end, returning rows to the pool, then emptied. Player rows
        // nested inside team rows are not in these lists; the team rows hold them.
        int i = rowUIs.Count;
        while (i-- > 0)
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem<GameScenarioVictoryCashMoneyBalanceRowEntryRowUI>(rowUIs[i]);
        rowUIs.Clear();

        i = teamRowUIs.Count;
        while (i-- > 0)
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem<GameScenarioVictoryCashMoneyBalanceRowEntryTeamRowUI>(teamRowUIs[i]);
        teamRowUIs.Clear();
    }


    /// <summary>
    /// Rows made directly by DrawRows. After a draw, only one of the two lists holds rows,
    /// depending on whether the game has teams.
    /// </summary>
    List<GameScenarioVictoryCashMoneyBalanceRowEntryRowUI> rowUIs =
        new List<GameScenarioVictoryCashMoneyBalanceRowEntryRowUI>();

    List<GameScenarioVictoryCashMoneyBalanceRowEntryTeamRowUI> teamRowUIs =
        new List<GameScenarioVictoryCashMoneyBalanceRowEntryTeamRowUI>();

    private void DrawRows()
    {
        ClearRows();

        // Teams take priority: when any team exists, players get no rows at this level and appear
        // only nested inside their team's row.
        if (Game.instance.playerManager.teams.Count > 0)
        {
            foreach (Team team in Game.instance.playerManager.teams)
            {
                GameScenarioVictoryCashMoneyBalanceRowEntryTeamRowUI rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryCashMoneyBalanceRowEntryTeamRowUI>();
                rowUI.Init(victoryCashMoneyBalanceInfo, team);
                rowUI.Activate(playerRowHolderTfm);
                teamRowUIs.Add(rowUI);
            }
        }
        else
        {
            foreach (Player player in Game.instance.playerManager.players)
            {
                GameScenarioVictoryCashMoneyBalanceRowEntryRowUI rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryCashMoneyBalanceRowEntryRowUI>();
                rowUI.Init(victoryCashMoneyBalanceInfo, player);
                rowUI.Activate(playerRowHolderTfm);
                rowUIs.Add(rowUI);
            }
        }
    }
}
