/*
 * Pooled row showing one player's cash against a cash-balance victory target. Init tints the bar,
 * the icons and the success image with the player's colour. It shows the AI icon when ai2 is set
 * and the human icon otherwise, then Refresh fills in the label and the bar. Deactivate drops the
 * condition and the player so a pooled row holds no stale references.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioVictoryCashMoneyBalanceRowEntryRowUI : AssetPoolItem
{
    public TextMeshProUGUI titleLbl;

    public Image activePlayerImg;
    public Image inactivePlayerImg;
    public Image activeAIImg;

    public TextMeshProUGUI progressLbl;
    public SlicedFilledImage progressBar;
    public float progressImgOpacity;

    public GameObject successGrp;
    public Image successImg;

    private ScenarioVictoryCashMoneyBalanceInfo victoryCashMoneyBalanceInfo;
    private Player player;

    public void Init(ScenarioVictoryCashMoneyBalanceInfo victoryCashMoneyBalanceInfo, Player player)
    {
        this.victoryCashMoneyBalanceInfo = victoryCashMoneyBalanceInfo;
        this.player = player;

        titleLbl.text = ReusableData.FormatString("{0}", player.name);

        // Multiplying by progressImgOpacity scales all four colour channels, alpha included, so
        // the bar comes out dimmer and more transparent than the icons.
        progressBar.color = player.colourId.ToColour1() * progressImgOpacity;

        activePlayerImg.color = player.colourId.ToColour1();
        inactivePlayerImg.color = player.colourId.ToColour1();
        activeAIImg.color = player.colourId.ToColour1();

        successImg.color = player.colourId.ToColour1();

        bool aiFlag = player.ai2 != null;

        activePlayerImg.gameObject.SetActive(!aiFlag);
        inactivePlayerImg.gameObject.SetActive(false);
        activeAIImg.gameObject.SetActive(aiFlag);

        Refresh();
    }

    public override void Activate()
    {
        base.Activate();

        // Refresh reads the player and the condition, so Init must run before Activate.
        Refresh();
    }

    public override void Deactivate()
    {
        base.Deactivate();

        victoryCashMoneyBalanceInfo = null;
        player = null;
    }

    public void Refresh()
    {
        float amount = player.cashMoneyData.GetAmount();
        // Progress is capped at 1. Example: 7,500 against a target of 5,000 gives 1.5, clamped to
        // 1, so the bar is full and the success group shows.
        float progress = Mathf.Min(amount / victoryCashMoneyBalanceInfo.targetAmount, 1.0f);

        progressLbl.text = amount.ToCashMoneyDisplay();
        progressBar.fillAmount = progress;
        successGrp.SetActive(progress >= 1.0f);
    }
}
