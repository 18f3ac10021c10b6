/*
 * One row in a trade terminal's market contract list. Init binds the terminal and one item
 * engagement, finds the contract's running cost for that item, and fills in the icon, title and
 * total. The row updates its current amount and visit group whenever the contract reports an
 * amount change. ClickRemove records a command that unengages the item.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EntityTradeTerminalMarketContractsRowUI : AssetPoolItem
{
	public Image    iconImg;
	public TextMeshProUGUI currentLbl;
	public TextMeshProUGUI totalLbl;
	public TextMeshProUGUI titleLbl;

	public GameObject thisVisitGrp;
	public TextMeshProUGUI salesThisVisitLbl;

	Building                   tradeTerminal;
	MarketContractItemEngagement marketContractItemEngagement;
	RunningCost                runningCost;

	public void Init( Building tradeTerminal, MarketContractItemEngagement marketContractItemEngagement )
	{
		this.tradeTerminal            = tradeTerminal;
		this.marketContractItemEngagement = marketContractItemEngagement;
		// Picks the first running cost whose item matches the engaged item. Init and Refresh both
		// read it, so the contract is expected to have one.
		this.runningCost              = marketContractItemEngagement.marketContract.runningCosts.Find( _r => _r.cost.itemTypeId == marketContractItemEngagement.itemTypeId );

		iconImg.sprite = IconManager.instance.GetSpriteIcon( marketContractItemEngagement.itemTypeId );
		titleLbl.text = marketContractItemEngagement.marketContract.title;
		totalLbl.text = runningCost.cost.quantity.ToString();

		Refresh();
		RefreshVisit();
	}

	public override void Activate()
	{
		base.Activate();

		// Subscribes on activation, so Init must run before Activate to set the engagement.
		marketContractItemEngagement.marketContract.onAmountChanged += MarketContract_onAmountChanged;
	}

	public override void Deactivate()
	{
		// Unsubscribes before the engagement field is cleared, since the contract is reached
		// through it.
		marketContractItemEngagement.marketContract.onAmountChanged -= MarketContract_onAmountChanged;

		tradeTerminal              = null;
		marketContractItemEngagement = null;
		runningCost                = null;

		base.Deactivate();
	}

	private void MarketContract_onAmountChanged( MarketContract obj )
	{
		Refresh();
		RefreshVisit();
	}

	void Refresh()
	{
		currentLbl.text       = runningCost.currentAmount.ToString();
	}


	public void RefreshVisit()
	{
		// The visit group is shown only while the terminal's ship state is landed.
		thisVisitGrp.SetActive( tradeTerminal.tradeTerminalData.shipState == BuildingTradeTerminalData.ShipState.SHIP_LANDED );

		salesThisVisitLbl.text = "-";
	}


	public void ClickRemove()
	{
		Game.instance.RecordUserCommand( new UnengageMarketContractUserCommand( tradeTerminal, marketContractItemEngagement.marketContract.uid, marketContractItemEngagement.itemTypeId ), Player.me );
	}
}
