/*
 * One player's victory-point row: a bar against the top score, a human or AI icon, and runestone
 * indicators. In team mode the top score is the best team total; otherwise it is the best single
 * player. The small and large runestone groups appear when anyone holds that size, and a count
 * appears when this player holds some. The parent pushes updates through OnPointsChanged and
 * OnRunestoneControlChanged. Either one stores any new data and calls Refresh, which recomputes
 * everything from the player's data.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioVictoryMostVictoryPointsRowEntryRowUI : AssetPoolItem {

    #region Properties

    [Header("Images")]
    public TextMeshProUGUI titleLbl;
    public Image activePlayerImg;
    public Image inactivePlayerImg;
    public Image activeAIImg;

    [Header("Labels")]
    public TextMeshProUGUI progressLbl;
    public SlicedFilledImage progressBar;
    /// <summary>
    /// Scales the player colour, alpha included, to tint the bar.
    /// </summary>
    public float progressImgOpacity;

    [Header("Groups")]
    public GameObject smallRunestoneCountGrp;
    public GameObject smallRunestoneCountContentGrp;
    public GameObject largeRunestoneCountGrp;
    public GameObject largeRunestoneCountContentGrp;

    [Header("Labels")]
    public TextMeshProUGUI activeSmallRunestoneCountLbl;
    public TextMeshProUGUI activeLargeRunestoneCountLbl;

    [Header("Animators")]
    public Animator highlightAnimator;

    ScenarioVictoryMostVictoryPointsInfo victoryMostVictoryPointsInfo;
    Player player;

    /// <summary>
    /// Runestone totals across all players, supplied by the parent. They decide whether each size's
    /// runestone group is shown at all.
    /// </summary>
    int totalSmallRunestonesAmount;
    int totalLargeRunestonesAmount;
    #endregion

    #region Init

    public void Init(ScenarioVictoryMostVictoryPointsInfo victoryMostVictoryPointsInfo, Player player, int totalSmallRunestonesControlled, int totalLargeRunestonesControlled) {
        this.victoryMostVictoryPointsInfo = victoryMostVictoryPointsInfo;
        this.player = player;
        this.totalSmallRunestonesAmount = totalSmallRunestonesControlled;
        this.totalLargeRunestonesAmount = totalLargeRunestonesControlled;
        titleLbl.text = ReusableData.FormatString("{0}", player.name);
        progressBar.color = player.colourId.ToColour() * progressImgOpacity;
        activePlayerImg.color = player.colourId.ToColour();
        inactivePlayerImg.color = player.colourId.ToColour();
        activeAIImg.color = player.colourId.ToColour();
        // A non-null ai2 marks an AI player, which swaps the human icon for the AI icon. The
        // inactive icon is always hidden here.
        var isAI = player.ai2 != null;
        activePlayerImg.gameObject.SetActive(!isAI);
        inactivePlayerImg.gameObject.SetActive(false);
        activeAIImg.gameObject.SetActive(isAI);
        Refresh();
    }

    public override void Activate() {
        base.Activate();
        Refresh();
    }

    public override void Deactivate() {
        base.Deactivate();
        victoryMostVictoryPointsInfo = null;
        player = null;
    }

    #endregion

    #region Events
    public void OnRunestoneControlChanged(int totalSmallRunestonesAmount, int totalLargeRunestonesAmount) {
        this.totalSmallRunestonesAmount = totalSmallRunestonesAmount;
        this.totalLargeRunestonesAmount = totalLargeRunestonesAmount;
        Refresh();
    }

    /// <summary>
    /// Every row refreshes, not only the scorer's, because any score change can move the maximum
    /// that all bars are measured against.
    /// </summary>
    public void OnPointsChanged(Player scoringPlayer) {
        if (scoringPlayer == player) {
            TriggerPoints();
        }
        Refresh();
    }

    void TriggerPoints() {
        // Plays the highlight animation through the "Prompt" trigger.
        highlightAnimator.SetTrigger("Prompt");
    }

    public void Refresh() {
        var totalScore = 0f;
        // Inside these loops, player is the loop variable. The field is used again from
        // playerScore onward.
        if (Game.instance.playerManager.isTeamMode) {
            foreach (var team in Game.instance.playerManager.teams) {
                var score = 0f;
                foreach (var player in team.players) {
                    score += player.victoryPointData.GetAmount();
                }
                if (score > totalScore) {
                    totalScore = score;
                }
            }
        } else {
            foreach (var player in Game.instance.playerManager.players) {
                var score = player.victoryPointData.GetAmount();
                if (score > totalScore) {
                    totalScore = score;
                }
            }
        }

        var playerScore = player.victoryPointData.GetAmount();
        // Solo example: players at 20 and 50 give totalScore 50, so a player at 20 fills 0.4. Team
        // example: team totals of 60 and 40 give 60, so a player at 30 fills 0.5. Min caps the
        // fill at 1, and a zero maximum leaves the bar empty.
        var fillAmount = totalScore > 0 ? Mathf.Min(playerScore / totalScore, 1f) : 0f;
        // Invariant culture keeps the number's format the same whatever the device locale.
        progressLbl.text = playerScore.ToString(CultureInfo.InvariantCulture);
        progressBar.fillAmount = fillAmount;
        smallRunestoneCountGrp.SetActive(totalSmallRunestonesAmount > 0);
        largeRunestoneCountGrp.SetActive(totalLargeRunestonesAmount > 0);
        // Counts start hidden on every refresh, so a count from an earlier refresh does not stay
        // visible after the player loses the runestones.
        smallRunestoneCountContentGrp.SetActive(false);
        largeRunestoneCountContentGrp.SetActive(false);

        // A missing key or a zero count leaves the count hidden, while the group itself may still
        // show because of the totals.
        if (player.victoryPointData.activeRunestoneDict.TryGetValue(FloraID.Small_Runestone, out var activeSmallRunestoneCount)) {
            if (activeSmallRunestoneCount > 0) {
                smallRunestoneCountContentGrp.SetActive(true);
                activeSmallRunestoneCountLbl.text = activeSmallRunestoneCount.ToString();
            }
        }

        if (player.victoryPointData.activeRunestoneDict.TryGetValue(FloraID.Large_Runestone, out var activeLargeRunestoneCount)) {
            if (activeLargeRunestoneCount > 0) {
                largeRunestoneCountContentGrp.SetActive(true);
                activeLargeRunestoneCountLbl.text = activeLargeRunestoneCount.ToString();
            }
        }
    }
    #endregion
}
