/*
 * Top-level cash panel. Init sets the title from the victory info, shows or hides the background
 * and header, activates the object and builds the rows. DrawRows creates one team row per team
 * when teams exist, and otherwise one entry row per player. All rows are parented under
 * playerRowHolderTfm and tracked so ClearRows can return them to the pool. While enabled, the
 * panel listens for "meCashMoneyChanged" and refreshes every row it holds.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameScenarioVictoryMostCashMoneyRowUI : AssetPoolItem {

    #region Properties

    [Header("Groups")]
    public GameObject backgroundGrp;
    public GameObject headerGrp;

    [Header("Label")]
    public TextMeshProUGUI titleLbl;

    [Header("Holders")]
    public Transform playerRowHolderTfm;

    ScenarioVictoryMostCashMoneyInfo victoryMostCashMoneyInfo;

    List<GameScenarioVictoryMostCashMoneyRowEntryRowUI> rowUIs = new List<GameScenarioVictoryMostCashMoneyRowEntryRowUI>();
    List<GameScenarioVictoryMostCashMoneyRowEntryTeamRowUI> teamRowUIs = new List<GameScenarioVictoryMostCashMoneyRowEntryTeamRowUI>();

    #endregion

    #region Init

    public void Init(ScenarioVictoryMostCashMoneyInfo victoryMostCashMoneyInfo, bool isFull = true) {
        this.victoryMostCashMoneyInfo = victoryMostCashMoneyInfo;
        // Passing false for isFull hides the background and header, leaving only the title and
        // rows.
        backgroundGrp.SetActive(isFull);
        headerGrp.SetActive(isFull);
        titleLbl.text = victoryMostCashMoneyInfo.GetDescription();
        
        // If the object was inactive, enabling it runs OnEnable, which subscribes to cash changes
        // before the rows are drawn.
        gameObject.SetActive(true);
        DrawRows();
    }

    /// <summary>
    /// Child rows go back to the pool before this item's own base deactivation runs.
    /// </summary>
    public override void Deactivate() {
        ClearRows();
        victoryMostCashMoneyInfo = null;
        base.Deactivate();
    }
    #endregion

    #region Events

    void OnEnable() {
        // cash money
        GameEventAggregator.Listen(this, "meCashMoneyChanged", CashMoneyData_onCashChanged);
    }

    /// <summary>
    /// Pairs with OnEnable, so the panel gets no cash events while inactive.
    /// </summary>
    void OnDisable() {
        GameEventAggregator.StopListening(this, "meCashMoneyChanged");
    }

    /// <summary>
    /// DrawRows fills only one of the two lists, so one of these loops always does nothing.
    /// </summary>
    void CashMoneyData_onCashChanged() {
        foreach (var rowUI in rowUIs) {
            rowUI.Refresh();
        }
        foreach (var teamRowUI in teamRowUIs) {
            teamRowUI.Refresh();
        }
    }

    void ClearRows() {
        int rowCount = rowUIs.Count;
        while (rowCount-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(rowUIs[rowCount]);
        }
        rowUIs.Clear();

        rowCount = teamRowUIs.Count;
        while (rowCount-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(teamRowUIs[rowCount]);
        }
        teamRowUIs.Clear();
    }

    void DrawRows() {
        ClearRows();
        // Having any team decides the layout. With teams, players appear only inside their team
        // rows.
        if (Game.instance.playerManager.teams.Count > 0) {
            foreach (var team in Game.instance.playerManager.teams) {
                var teamRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostCashMoneyRowEntryTeamRowUI>();
                teamRowUI.Init(victoryMostCashMoneyInfo, team);
                teamRowUI.Activate(playerRowHolderTfm);
                teamRowUIs.Add(teamRowUI);
            }
        } else {
            foreach (var player in Game.instance.playerManager.players) {
                var rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostCashMoneyRowEntryRowUI>();
                rowUI.Init(victoryMostCashMoneyInfo, player);
                rowUI.Activate(playerRowHolderTfm);
                rowUIs.Add(rowUI);
            }
        }
    }
    #endregion
}
