/*
 * Shows one item requirement of a market contract as a selectable row in a trade terminal's side
 * panel. Init stores the panel, contract and cost, sets the icon and the button, then calls
 * Refresh for the amounts and rate. Clicking hands the row itself back to the panel, which can
 * read its public contract and cost.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EntityInfoSelectMarketContractRunningCostRowUI : AssetPoolItem
{
    public Image iconImg;
	public TextMeshProUGUI currentAmountLbl;
	public TextMeshProUGUI targetAmountLbl;
	public TextMeshProUGUI avgItemRateLbl;
	public Button selectBtn;
	
	public MarketContract marketContract;
	public RunningCost runningCost;

	private EntityInfoSelectMarketContractSidePanelUI sidePanelUI;

	public void Init(EntityInfoSelectMarketContractSidePanelUI sidePanelUI, Building tradeTerminal, MarketContract marketContract, RunningCost runningCost)
	{
		this.sidePanelUI = sidePanelUI;
		this.marketContract = marketContract;
		this.runningCost = runningCost;

		iconImg.sprite = IconManager.instance.GetSpriteIcon(runningCost.cost.itemTypeId);
		// The select button appears only while the terminal has not already engaged this contract
		// for this item type.
		selectBtn.gameObject.SetActive(!tradeTerminal.tradeTerminalData.HasEngagedMarketContract(marketContract, runningCost.cost.itemTypeId));
		
		Refresh();
	}

	public override void Deactivate()
	{
		marketContract = null;
		runningCost = null;
		sidePanelUI = null;
		base.Deactivate();
	}

	public void Refresh()
	{
		currentAmountLbl.text = runningCost.currentAmount.ToString();
		targetAmountLbl.text = runningCost.cost.quantity.ToString();

		// For example, 6000 ticks left and 10 items needed gives 6000 / 10 / 60 = 10, which
		// ToGameDayRateFromSeconds converts and the label shows with one decimal.
		float secToComplete = (float)(marketContract.expirationTick - Game.instance.gameTick) / (float)(runningCost.amountNeeded) / 60f;
		avgItemRateLbl.text = secToComplete.ToGameDayRateFromSeconds().ToString("0.0");
	}

	public void ClickSelect()
	{
		sidePanelUI.OnRowClicked(this);
	}
}
