/*
 * Contract list row for one item requirement. Init stores the contract and cost, shows the rate
 * group only if the contract is active, sets the icon and calls Refresh for the amounts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MarketPanelContractsRowRunningCostRowUI : AssetPoolItem
{
    public Image iconImg;
	public GameObject rateGrp;
	public TextMeshProUGUI currentAmountLbl;
	public TextMeshProUGUI targetAmountLbl;
	public TextMeshProUGUI avgItemRateLbl;
	private MarketContract marketContract;
	private RunningCost runningCost;

	public void Init(MarketContract marketContract, RunningCost runningCost)
	{
		this.marketContract = marketContract;
		this.runningCost = runningCost;
		rateGrp.SetActive(marketContract.IsActive());

		iconImg.sprite = IconManager.instance.GetSpriteIcon(runningCost.cost.itemTypeId);

		Refresh();
	}

	public override void Activate()
	{
		base.Activate();
	}

	public override void Deactivate()
	{
		marketContract = null;
		runningCost = null;
		base.Deactivate();
	}

	public void Refresh()
	{
		currentAmountLbl.text = runningCost.currentAmount.ToString();
		targetAmountLbl.text = runningCost.cost.quantity.ToString();

		// The rate is recalculated only for active contracts. For example, 3600 ticks left and 6
		// items needed gives 3600 / 6 / 60 = 10 before conversion. Otherwise the label keeps its
		// earlier text.
		if (marketContract.IsActive())
		{
			float secToComplete = (float)(marketContract.expirationTick - Game.instance.gameTick) / (float)(runningCost.amountNeeded) / 60f;
			avgItemRateLbl.text = secToComplete.ToGameDayRateFromSeconds().ToString("0.0");
		}
	}
}
