/*
 * A panel for a cash measurement goal. Init sets the title from the goal's description, shows the
 * panel and calls Refresh. The cash change event is subscribed only while the object is enabled.
 */
using TMPro;
using UnityEngine;

public class GameScenarioPanelMeasurementCashMoneyUI : BaseMonoBehaviour
{
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI cashMoneyTxt;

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

    public void Init(ScenarioVictoryMeasurementCashMoneyInfo scenarioVictoryMeasurementCashMoneyInfo)
    {
        titleLbl.text = scenarioVictoryMeasurementCashMoneyInfo.GetDescription();
        gameObject.SetActive(true);

        Refresh();
    }

    private void Refresh()
    {
        cashMoneyTxt.text = Player.me.cashMoneyData.GetAmount().ToCashMoneyDisplay();
    }
}
