/*
 * Top-level crashed-colony-ship panel. Init sets the title from the info, activates the object and
 * builds rows: team rows when teams exist, or else one player row per player showing recovered
 * over total. While enabled, it listens for "meCrashedColonyShipRecovered" and refreshes the
 * player rows it holds. ClearRows returns every row to the pool on redraw and on Deactivate.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioVictoryRecoverCrashedColonyShipRowUI : AssetPoolItem {

    #region Properties

    [Header("Labels")]
    public TextMeshProUGUI titleLbl;

    [Header("Holders")]
    public Transform playerRowHolderTfm;

    /// <summary>
    /// Holds the info passed to Init and hands it to every row DrawRows creates.
    /// </summary>
    ScenarioVictoryRecoverCrashedColonyShipInfo victoryDominationInfo;

    List<GameScenarioVictoryRecoverCrashedColonyShipRowEntryRowUI> rowUIs = new List<GameScenarioVictoryRecoverCrashedColonyShipRowEntryRowUI>();
    List<GameScenarioVictoryRecoverCrashedColonyShipRowEntryTeamRowUI> teamRowUIs = new List<GameScenarioVictoryRecoverCrashedColonyShipRowEntryTeamRowUI>();

    #endregion

    #region Init

    public void Init(ScenarioVictoryRecoverCrashedColonyShipInfo recoverCrashedColonyShipInfo) {
        victoryDominationInfo = recoverCrashedColonyShipInfo;
        titleLbl.text = recoverCrashedColonyShipInfo.GetDescription();
        
        // If the object was inactive, enabling it runs OnEnable, which subscribes to recovery
        // events before the rows are drawn.
        gameObject.SetActive(true);
        DrawRows();
    }

    public override void Deactivate() {
        ClearRows();
        victoryDominationInfo = null;
        base.Deactivate();
    }
    #endregion

    #region Events

    void OnEnable() {
        GameEventAggregator.Listen(this, "meCrashedColonyShipRecovered", OnCrashedColonyShipRecovered);
    }

    void OnDisable() {
        GameEventAggregator.StopListening(this, "meCrashedColonyShipRecovered");
    }

    /// <summary>
    /// Solo player rows refresh here. Rows under team rows live in those team rows' own lists,
    /// so team rows are redrawn instead.
    /// </summary>
    void OnCrashedColonyShipRecovered() {
        if (teamRowUIs.Count > 0) {
            DrawRows();
            return;
        }
        foreach (var rowUI in rowUIs) {
            rowUI.RefreshState();
        }
    }

    /// <summary>
    /// Team rows are returned first, then player rows, and each list is emptied after its items are
    /// reset.
    /// </summary>
    void ClearRows() {
        int teamRowUIsCount = teamRowUIs.Count;
        while (teamRowUIsCount-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(teamRowUIs[teamRowUIsCount]);
        }
        teamRowUIs.Clear();
        int playerRowUIsCount = rowUIs.Count;
        while (playerRowUIsCount-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(rowUIs[playerRowUIsCount]);
        }
        rowUIs.Clear();
    }

    void DrawRows() {
        ClearRows();
        if (Game.instance.playerManager.teams.Count > 0) {
            foreach (var team in Game.instance.playerManager.teams) {
                var teamRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryRecoverCrashedColonyShipRowEntryTeamRowUI>();
                teamRowUI.Init(victoryDominationInfo, team);
                teamRowUI.Activate(playerRowHolderTfm);
                teamRowUIs.Add(teamRowUI);
            }
        } else {
            foreach (var player in Game.instance.playerManager.players) {
                var rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryRecoverCrashedColonyShipRowEntryRowUI>();
                // Passing false makes each row show recovered over total, such as "1/4".
                rowUI.Init(victoryDominationInfo, player, false);
                rowUI.Activate(playerRowHolderTfm);
                rowUIs.Add(rowUI);
            }
        }
    }
    #endregion
}
