/*
 * One team's victory-point row: a team-coloured header, a bar with the team total against the best
 * team total, and one pooled member row per player. Refresh rebuilds the member rows every time.
 * It also sums runestones over every player of every team and hands those totals to each new
 * member row. OnPointsChanged, called by the parent panel, plays a highlight when the scorer
 * belongs to this team and then refreshes.
 */
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioVictoryMostVictoryPointsRowEntryTeamRowUI : AssetPoolItem {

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

    [Header("Animators")]
    public Animator highlightAnimator;

    ScenarioVictoryMostVictoryPointsInfo victoryMostVictoryPointsInfo;
    Team team;

    List<GameScenarioVictoryMostVictoryPointsRowEntryRowUI> playerEntryRowUIs = new List<GameScenarioVictoryMostVictoryPointsRowEntryRowUI>();

    #endregion

    #region Init

    public void Init(ScenarioVictoryMostVictoryPointsInfo victoryMostVictoryPointsInfo, Team team) {
        this.victoryMostVictoryPointsInfo = victoryMostVictoryPointsInfo;
        this.team = team;
        titleLbl.text = team.name;
        Color teamColour = team.colourId.ToColour();
        teamIconImg.color = teamColour;
        // Every Color channel, alpha included, is scaled to 0.4, giving a dimmer, more transparent
        // background.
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
        victoryMostVictoryPointsInfo = null;
        team = null;
        ClearPlayerRows();
    }

    #endregion

    #region Events
    public void OnPointsChanged(Player scoringPlayer) {
        // Only the scorer's team highlights, but every team refreshes because the best team total
        // may have changed.
        if (scoringPlayer.team == team) {
            TriggerPointGainedHighlight();
        }
        Refresh();
    }

    void TriggerPointGainedHighlight() {
        highlightAnimator.SetTrigger("Prompt");
    }
    void ClearPlayerRows() {
        int playerEntryRowCount = playerEntryRowUIs.Count;
        while (playerEntryRowCount-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(playerEntryRowUIs[playerEntryRowCount]);
        }
        playerEntryRowUIs.Clear();
    }

    public void Refresh() {
        // Member rows are recreated on each refresh, and this is how they receive current
        // runestone totals.
        ClearPlayerRows();
        var totalScore = 0f;
        // The loops below declare their own team, which hides the field until the member loop
        // further down.
        foreach (var team in Game.instance.playerManager.teams) {
            var score = 0f;
            foreach (var player in team.players) {
                score += player.victoryPointData.GetAmount();
            }
            if (score > totalScore) {
                totalScore = score;
            }
        }

        var teamScore = 0f;
        var smallRunestoneScore = 0;
        var largeRunestoneScore = 0;
        // The totals cover every player of every team, not only this one, matching what solo rows
        // receive. TryGetValue yields 0 for a missing key, so absent entries add nothing.
        foreach (var team in Game.instance.playerManager.teams) {
            foreach (var player in team.players) {
                player.victoryPointData.activeRunestoneDict.TryGetValue(FloraID.Small_Runestone, out var activeSmallRunestoneCount);
                smallRunestoneScore += activeSmallRunestoneCount;
                player.victoryPointData.activeRunestoneDict.TryGetValue(FloraID.Large_Runestone, out var activeLargeRunestoneCount);
                largeRunestoneScore += activeLargeRunestoneCount;
            }
        }

        // Here team is the field again, so only this team's players get rows and count toward
        // teamScore.
        foreach (var player in team.players) {
            teamScore += player.victoryPointData.GetAmount();
            var playerEntryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryMostVictoryPointsRowEntryRowUI>();
            playerEntryRowUI.Init(victoryMostVictoryPointsInfo, player, smallRunestoneScore, largeRunestoneScore);
            playerEntryRowUI.Activate(playerHolderTfm);
            playerEntryRowUIs.Add(playerEntryRowUI);
        }
        // Example: team totals of 80 and 40 give totalScore 80, so this team at 40 fills 0.5. A
        // zero maximum leaves the bar empty.
        var fillAmount = totalScore > 0 ? teamScore / totalScore : 0f;
        progressLbl.text = teamScore.ToString(CultureInfo.InvariantCulture);
        progressImg.fillAmount = fillAmount;
    }
    #endregion
}
