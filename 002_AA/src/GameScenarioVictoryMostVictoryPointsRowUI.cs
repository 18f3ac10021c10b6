/*
 * Top-level victory-points panel. Init sets the title and the background and header visibility,
 * activates the object and builds rows. DrawRows builds team rows when teams exist, or else player
 * rows seeded with runestone totals. While enabled, the panel listens for point changes and
 * runestone control changes. Point changes go to every team and player row so each can highlight
 * and refresh. Runestone changes recount the totals and push them to the player rows.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameScenarioVictoryMostVictoryPointsRowUI : AssetPoolItem {

    #region Properties

    [Header("Groups")]
    public GameObject backgroundGrp;
    public GameObject headerGrp;

    [Header("Label")]
    public TextMeshProUGUI titleLbl;

    [Header("Holders")]
    public Transform playerRowHolderTfm;

    ScenarioVictoryMostVictoryPointsInfo victoryMostVictoryPointsInfo;

    List<GameScenarioVictoryMostVictoryPointsRowEntryRowUI> rowUIs = new List<GameScenarioVictoryMostVictoryPointsRowEntryRowUI>();
    List<GameScenarioVictoryMostVictoryPointsRowEntryTeamRowUI> teamRowUIs = new List<GameScenarioVictoryMostVictoryPointsRowEntryTeamRowUI>();

    #endregion

    #region Init

    public void Init(ScenarioVictoryMostVictoryPointsInfo victoryMostVictoryPointsInfo, bool isFull = true) {
        this.victoryMostVictoryPointsInfo = victoryMostVictoryPointsInfo;
        backgroundGrp.SetActive(isFull);
        headerGrp.SetActive(isFull);
        // When isFull is false, the background and header are hidden, but the title is still set.
        titleLbl.text = victoryMostVictoryPointsInfo.GetDescription();
        
        gameObject.SetActive(true);
        DrawRows();
    }

    public override void Deactivate() {
        ClearRows();
        victoryMostVictoryPointsInfo = null;
        base.Deactivate();
    }
    #endregion

    #region Events

    void OnEnable() {
        // victorypoint changed event
        GameEventAggregator.Listen<Player>(this, "meVictoryPointsChanged", VictoryPointsData_onPointsChanged);
        // The Runestone passed with the event is not read. The handler recounts from every player
        // instead.
        GameEventAggregator.Listen<Runestone>(this, "runestoneControlChanged", OnRunestoneControlChanged);
    }

    /// <summary>
    /// Only rowUIs receive the new totals. In team mode that list is empty, and team rows pass
    /// totals to their members only when they next refresh.
    /// </summary>
    void OnRunestoneControlChanged(Runestone obj) {
        var totalSmallRunestonesAmount = 0;
        var totalLargeRunestonesAmount = 0;
        foreach (var player in Game.instance.playerManager.players) {
            // A player with no entry for a size contributes 0, because TryGetValue sets the out
            // value to its default on a miss.
            player.victoryPointData.activeRunestoneDict.TryGetValue(FloraID.Small_Runestone, out var activeSmallRunestoneCount);
            totalSmallRunestonesAmount += activeSmallRunestoneCount;
            player.victoryPointData.activeRunestoneDict.TryGetValue(FloraID.Large_Runestone, out var activeLargeRunestoneCount);
            totalLargeRunestonesAmount += activeLargeRunestoneCount;
        }
        foreach (var rowUI in rowUIs) {
            rowUI.OnRunestoneControlChanged(totalSmallRunestonesAmount, totalLargeRunestonesAmount);
        }
    }

    void OnDisable() {
        GameEventAggregator.StopListening(this, "meVictoryPointsChanged");
        GameEventAggregator.StopListening(this, "runestoneControlChanged");
    }

    /// <summary>
    /// The scorer is passed along so the matching player row, or the team containing the scorer,
    /// can play its highlight.
    /// </summary>
    void VictoryPointsData_onPointsChanged(Player player) {
        foreach (var rowUI in rowUIs) {
            rowUI.OnPointsChanged(player);
        }
        foreach (var teamRowUI in teamRowUIs) {
            teamRowUI.OnPointsChanged(player);
        }
    }

    /// <summary>
    /// Returns player rows and then team rows to the pool, emptying each list after its items are
    /// reset.
    /// </summary>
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
        if (Game.instance.playerManager.teams.Count > 0) {
            foreach (var team in Game.instance.playerManager.teams) {
                var teamRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostVictoryPointsRowEntryTeamRowUI>();
                teamRowUI.Init(victoryMostVictoryPointsInfo, team);
                teamRowUI.Activate(playerRowHolderTfm);
                teamRowUIs.Add(teamRowUI);
            }
        } else {
            // Totals are summed before any row is created, so every row starts with the same
            // values. Example: two players holding 1 and 2 small runestones and no large ones give
            // 3 and 0. Every row then shows the small group and hides the large one.
            var smallRunestoneScore = 0;
            var largeRunestoneScore = 0;
            foreach (var player in Game.instance.playerManager.players) {
                player.victoryPointData.activeRunestoneDict.TryGetValue(FloraID.Small_Runestone, out var activeSmallRunestoneCount);
                smallRunestoneScore += activeSmallRunestoneCount;
                player.victoryPointData.activeRunestoneDict.TryGetValue(FloraID.Large_Runestone, out var activeLargeRunestoneCount);
                largeRunestoneScore += activeLargeRunestoneCount;
            }
            foreach (var player in Game.instance.playerManager.players) {
                var rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostVictoryPointsRowEntryRowUI>();
                rowUI.Init(victoryMostVictoryPointsInfo, player, smallRunestoneScore, largeRunestoneScore);
                rowUI.Activate(playerRowHolderTfm);
                rowUIs.Add(rowUI);
            }
        }
    }
    #endregion
}
