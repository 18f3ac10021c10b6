/*
 * A pooled row naming one rival and whether that rival is still in play. While active it redraws
 * on the game-complete event. Deactivate stops listening and drops the player reference before the
 * base teardown.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class GameScenarioPanelDominationRowUI : AssetPoolItem
{
    public TextMeshProUGUI playerNameLbl;
    public Color activePlayerNameCol;
    public Color defeatedPlayerNameCol;
    public GameObject activeGrp;
    public GameObject defeatedGrp;

    private Player player;

    public void Init(Player otherPlayer)
    {
        player = otherPlayer;

        Refresh();
    }

    public override void Activate()
    {
        base.Activate();

        // The handler is a lambda, so it is removed by event name in Deactivate.
        GameEventAggregator.Listen(this, "meGameCompleteRegistered", () =>
        {
            Refresh();
        });
    }

    public override void Deactivate()
    {
        GameEventAggregator.StopListening(this, "meGameCompleteRegistered");
        player = null;

        base.Deactivate();
    }

    public void Refresh()
    {
        // Active picks the ongoing text and colour; any other state uses the done text and the
        // defeated colour.
        if (player.gameplayState == Player.GameplayState.Active)
        {
            playerNameLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("VictoryCondition_Domination"), player.name);
        }
        else
        {
            playerNameLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("VictoryCondition_DominationDone"), player.name);
        }

        playerNameLbl.color = player.gameplayState == Player.GameplayState.Active
            ? activePlayerNameCol
            : defeatedPlayerNameCol;

        // Both groups are hidden for a state that is neither Active nor Defeated.
        activeGrp.SetActive(player.gameplayState == Player.GameplayState.Active);
        defeatedGrp.SetActive(player.gameplayState == Player.GameplayState.Defeated);
    }
}
