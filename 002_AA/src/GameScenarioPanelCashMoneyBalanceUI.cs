/*
 * Shows the player's cash against a scenario balance target. Init stores the target info, sets the
 * title, takes the bar's full length from its parent, shows the panel and refreshes. The cash
 * event is subscribed only while the object is enabled, so redraws happen only while it is
 * visible. UnInitGame drops the target info.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioPanelCashMoneyBalanceUI : BaseMonoBehaviour
{
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI progressLbl;
    public GameObject progressGrp;
    public Image progressBar;
    float maxWidth;
    public GameObject completeGrp;

    private ScenarioVictoryCashMoneyBalanceInfo victoryCashMoneyBalanceInfo;

    public void Init(ScenarioVictoryCashMoneyBalanceInfo victoryCashMoneyBalanceInfo)
    {
        this.victoryCashMoneyBalanceInfo = victoryCashMoneyBalanceInfo;

        titleLbl.text = victoryCashMoneyBalanceInfo.GetDescription(false);
        // maxWidth comes from the parent's sizeDelta rather than the inspector, so a full bar
        // spans its container.
        maxWidth = (progressBar.rectTransform.parent as RectTransform).sizeDelta.x;
        gameObject.SetActive(true);

        Refresh();
    }

    public void UnInitGame()
    {
        victoryCashMoneyBalanceInfo = null;
    }

    private void OnEnable()
    {
        GameEventAggregator.Listen(this, "meCashMoneyChanged", CashMoneyData_onCashChanged);
    }

    private void OnDisable()
    {
        GameEventAggregator.StopListening(this, "meCashMoneyChanged");
    }

    private void CashMoneyData_onCashChanged()
    {
        Refresh();
    }

    public void Refresh()
    {
        // With 2,500 cash toward a 10,000 target the factor is 0.25, so the bar's edge sits 75% of
        // maxWidth in from full.
        float widthFactor = (float)Player.me.cashMoneyData.GetAmount() / victoryCashMoneyBalanceInfo.targetAmount;

        bool isComplete = Player.me.cashMoneyData.GetAmount() >= victoryCashMoneyBalanceInfo.targetAmount;
        progressGrp.SetActive(!isComplete);
        completeGrp.SetActive(isComplete);

        progressLbl.text = Player.me.cashMoneyData.GetAmount().ToCashMoneyDisplay();

        if (!isComplete)
        {
            Vector2 newOffsetMax = progressBar.rectTransform.offsetMax;
            newOffsetMax.x = -maxWidth + maxWidth * widthFactor;

            progressBar.rectTransform.offsetMax = newOffsetMax;
        }
    }
}
