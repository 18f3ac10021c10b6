/*
 * A row for one player's multiplayer speed request, showing the name, the requested speed and an
 * accept button. Init resolves the speed index to a speed value for the label and decides whether
 * accepting makes sense. ClickAgree sends a speed request for the stored index over the network.
 */
using MiroRix.Network;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameSpeedWidgetMultiplayerSpeedRequestsRowUI : AssetPoolItem
{

    #region Properties

    [Header("Labels")]
    public TextMeshProUGUI nameLbl;
    public TextMeshProUGUI speedLbl;

    [Header("References")]
    public GameObject acceptBtn;

    int speedIndex;

    #endregion

    #region Init

    public void Init(string playerName, bool isMe, int speedIndex) {
        this.speedIndex = speedIndex;
        nameLbl.text = playerName;
        var gameSpeed = CoreManager.instance.GetGameSpeedFromIndex(speedIndex);
        if (gameSpeed == 0) {
            // A speed of 0 uses the localized pause text as the format string, with the speed as
            // its {0} argument.
            speedLbl.text = ReusableData.FormatString(global::I2.Loc.LocalizationManager.GetTranslation("MultiplayerSpeed_Pause"), gameSpeed);
        } else {
            speedLbl.text = ReusableData.FormatString("x{0}", gameSpeed);
        }
        // Accept is shown only for another player's request whose index differs from the current
        // speed index.
        acceptBtn.gameObject.SetActive(!isMe && CoreManager.instance.GetGameSpeedIndex() != speedIndex);
    }

    #endregion

    #region Events

    public void ClickAgree() {
        GameNetworkManager.instance.SendSpeedRequest(speedIndex, 0);
    }
    #endregion
}
