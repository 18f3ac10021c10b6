/*
 * Shows one team's cash total as a bar measured against the richest team, with one pooled row per
 * team member beneath it. Refresh does the work: it returns the previous member rows to the pool,
 * finds the highest team cash total, sums this team's cash while creating a row for each player,
 * and fills the bar with this team's share of that highest total. Init sets the colours and
 * refreshes, Activate refreshes again, and Deactivate drops the references and returns the member
 * rows.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore;
using UnityEngine.UI;

public class GameScenarioVictoryMostCashMoneyRowEntryTeamRowUI : AssetPoolItem {

    #region Properties

    [Header("Images")]
    public Image backgroundImg;
    public SlicedFilledImage progressImg;
    public Image teamIconImg;

    [Header("Labels")]
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI progressLbl;

    [Header("Groups")]
    public GameObject progressGrp;

    // data
    float maxWidth;

    [Header("Holders")]
    public Transform playerHolderTfm;

    ScenarioVictoryMostCashMoneyInfo victoryMostCashMoneyInfo;
    Team team;

    List<GameScenarioVictoryMostCashMoneyRowEntryRowUI> playerEntryRowUIs = new List<GameScenarioVictoryMostCashMoneyRowEntryRowUI>();

    #endregion

    #region Init

    public void Init(ScenarioVictoryMostCashMoneyInfo victoryMostCashMoneyInfo, Team team) {
        this.victoryMostCashMoneyInfo = victoryMostCashMoneyInfo;
        this.team = team;
        titleLbl.text = team.name;
        Color teamColour = team.colourId.ToColour();
        teamIconImg.color = teamColour;
        // Unity multiplies every channel of a Color, alpha included, so the background is darker
        // and more transparent than the icon; (1, 0.5, 0, 1) becomes (0.4, 0.2, 0, 0.4).
        backgroundImg.color = teamColour * 0.4f;
        progressImg.color = teamColour;
        Refresh();
    }

    public override void Activate() {
        base.Activate();
        Refresh();
    }

    public override void Deactivate() {
        base.Deactivate();
        victoryMostCashMoneyInfo = null;
        team = null;
        ClearPlayerRows();
    }

    void ClearPlayerRows() {
        int playerEntryRowCount = playerEntryRowUIs.Count;
        // Walks indices from last to first, handing each row back to the pool, and empties the
        // list only after every row has been returned.
        while (playerEntryRowCount-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(playerEntryRowUIs[playerEntryRowCount]);
        }
        playerEntryRowUIs.Clear();
    }

    public void Refresh() {
        // Clearing first stops repeated calls from Init, Activate and cash events from stacking
        // duplicate member rows.
        ClearPlayerRows();
        var totalScore = 0f;
        // Inside this loop, team is the loop variable. The field is used again only after the
        // loop.
        foreach (var team in Game.instance.playerManager.teams) {
            var score = 0f;
            foreach (var player in team.players) {
                score += player.cashMoneyData.GetAmount();
            }
            if (score > totalScore) {
                totalScore = score;
            }
        }

        var teamScore = 0f;
        foreach (var player in team.players) {
            teamScore += player.cashMoneyData.GetAmount();
            var playerEntryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostCashMoneyRowEntryRowUI>();
            playerEntryRowUI.Init(victoryMostCashMoneyInfo, player);
            playerEntryRowUI.Activate(playerHolderTfm);
            playerEntryRowUIs.Add(playerEntryRowUI);
        }
        // Example: team totals of 300 and 150 give totalScore 300, so this team at 150 fills 0.5.
        // When no team is above zero, the bar stays empty instead of dividing by zero.
        var fillAmount = totalScore > 0 ? teamScore / totalScore : 0f;
        progressLbl.text = teamScore.ToCashMoneyDisplay();
        progressImg.fillAmount = fillAmount;
    }
    #endregion
}
