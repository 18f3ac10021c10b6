/*
 * One crashed-colony-ship row, for either a player or a team. RefreshState counts every
 * crashed-ship entry the game returns. It counts as recovered the ships whose recoveringPlayer is
 * this row's player. It then sets the label, the completion mark and the bar. The player overload
 * also colours the icons, picks the human or AI icon and records whether the row sits inside a
 * team row, which controls the label format.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioVictoryRecoverCrashedColonyShipRowEntryRowUI : AssetPoolItem {

    #region Properties

    [Header("Images")]
    public TextMeshProUGUI titleLbl;
    public Image activePlayerImg;
    public Image inactivePlayerImg;
    public Image activeAIImg;

    [Header("Labels")]
    public TextMeshProUGUI progressLbl;
    public SlicedFilledImage progressBarImg;
    public float progressImgOpacity;

    [Header("Groups")]
    public GameObject completeGrp;

    [Header("Images")]
    public Image successImg;

    ScenarioVictoryRecoverCrashedColonyShipInfo recoverCrashedColonyShipInfo;
    Player player;
    Team team;
    /// <summary>
    /// True when the row sits under a team row. The label then shows only the recovered count
    /// rather than count over total.
    /// </summary>
    bool isTeamMode;

    #endregion

    #region Init

    public void Init(ScenarioVictoryRecoverCrashedColonyShipInfo recoverCrashedColonyShipInfo, Player player, bool isTeamMode) {
        this.recoverCrashedColonyShipInfo = recoverCrashedColonyShipInfo;
        this.player = player;
        this.isTeamMode = isTeamMode;
        Color teamColour = player.colourId.ToColour();
        activePlayerImg.color = teamColour;
        inactivePlayerImg.color = teamColour;
        activeAIImg.color = teamColour;
        successImg.color = teamColour;
        progressBarImg.color = teamColour * progressImgOpacity;
        // A non-null ai2 marks an AI player. The inactive icon is always hidden here.
        var isAI = player.ai2 != null;
        activePlayerImg.gameObject.SetActive(!isAI);
        inactivePlayerImg.gameObject.SetActive(false);
        activeAIImg.gameObject.SetActive(isAI);
        titleLbl.text = player.name;
        RefreshState();
    }

    /// <summary>
    /// This overload sets only the title and icon colours. It leaves player and isTeamMode as they
    /// were.
    /// </summary>
    public void Init(ScenarioVictoryRecoverCrashedColonyShipInfo recoverCrashedColonyShipInfo, Team team) {
        this.recoverCrashedColonyShipInfo = recoverCrashedColonyShipInfo;
        this.team = team;
        titleLbl.text = team.name;
        activePlayerImg.color = team.colourId.ToColour();
        inactivePlayerImg.color = team.colourId.ToColour();
        activeAIImg.color = team.colourId.ToColour();
        RefreshState();
    }

    public override void Deactivate() {
        base.Deactivate();
        recoverCrashedColonyShipInfo = null;
        player = null;
        team = null;
    }
    #endregion

    #region Events

    public void RefreshState() {
        var recoverCount = 0;
        var totalRecoverCount = 0;

        if (Game.instance.TryGetFlorasById(FloraID.Crashed_Colony_Ship, out var crashedColonyShips)) {
            // The total counts every entry under the crashed-ship id, but only entries that are
            // CrashedColonyShip can add to recoverCount.
            totalRecoverCount = crashedColonyShips.Count;
            foreach (var regionLocationFlora in crashedColonyShips) {
                if (regionLocationFlora is not CrashedColonyShip crashedColonyShip) continue;
                if (crashedColonyShip.recoveringPlayer == player) {
                    recoverCount++;
                }
            }
        }

        // Example: 3 ships, 2 recovered by this player, give "2/3", a fill of about 0.67 and no
        // completion mark. With no ships found, both counts are 0, so complete is true and the bar
        // stays empty.
        var complete = recoverCount >= totalRecoverCount;
        completeGrp.SetActive(complete);
        if (isTeamMode) {
            progressLbl.text = ReusableData.FormatString("{0}", recoverCount);
        } else {
            progressLbl.text = ReusableData.FormatString("{0}/{1}", recoverCount, totalRecoverCount);
        }
        var fillAmount = totalRecoverCount > 0 ? Mathf.Min(((float) recoverCount / totalRecoverCount), 1f) : 0f;
        progressBarImg.fillAmount = fillAmount;
    }
    #endregion
}
