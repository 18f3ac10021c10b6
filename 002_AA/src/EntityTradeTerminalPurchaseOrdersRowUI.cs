/// <summary>
/// One pooled row for a trade terminal purchase order, showing the item icon, amount, order type,
/// market price, commission and how many were bought this visit. The owning panel calls Init and
/// then activates the row. After that, the order's events keep the labels current, and the buttons
/// send amount and removal changes as recorded user commands.
/// </summary>
public class EntityTradeTerminalPurchaseOrdersRowUI : AssetPoolItem
{
	public UnityEngine.UI.Image iconImg;
	public TMPro.TextMeshProUGUI amountLbl;
	public TMPro.TextMeshProUGUI priceLbl;
	public TMPro.TextMeshProUGUI commissionLbl;
	public TMPro.TextMeshProUGUI recurringLbl;
	public UnityEngine.GameObject thisVisitGrp;
	public TMPro.TextMeshProUGUI purchasesThisVisitLbl;

	Building tradeTerminal;
	BuildingTradeTerminalPurchaseOrder purchaseOrder;

	/// <summary>
	/// Defaults that Init replaces with localised text each time.
	/// </summary>
	string tempRecurringLabel = "(rec.)";
	string tempOneOffLabel = "(once)";
	public void Init( Building tradeTerminal, BuildingTradeTerminalPurchaseOrder purchaseOrder )
	{
		this.tradeTerminal = tradeTerminal;
		this.purchaseOrder = purchaseOrder;
		iconImg.sprite = IconManager.instance.GetSpriteIcon(purchaseOrder.itemTypeId);
		tempRecurringLabel = I2.Loc.LocalizationManager.GetTranslation("EntityTradeTerminalRecurringShort");
		tempOneOffLabel = I2.Loc.LocalizationManager.GetTranslation("EntityTradeTerminalOnce");
		Refresh();
		RefreshVisit();
	}
	public override void Activate()
	{
		base.Activate();
		// Init must have set purchaseOrder before activation, because subscribing dereferences it.
		purchaseOrder.onChanged += Rule_onChanged;
		purchaseOrder.onCurrentAmountChanged += Rule_onCurrentAmountChanged;
	}
	public override void Deactivate()
	{
		// Unsubscribes before the fields are nulled, since the handlers need them; this also stops
		// a reused row from reacting to an order it no longer shows.
		purchaseOrder.onChanged -= Rule_onChanged;
		purchaseOrder.onCurrentAmountChanged -= Rule_onCurrentAmountChanged;
		tradeTerminal = null;
		purchaseOrder = null;
		base.Deactivate();
	}
	void Rule_onChanged(BuildingTradeTerminalPurchaseOrder obj)
	{
		Refresh();
	}
	void Rule_onCurrentAmountChanged(BuildingTradeTerminalPurchaseOrder obj)
	{
		// A change in current amount affects both the main amount label of one-off orders and the
		// visit count.
		Refresh();
		RefreshVisit();
	}
	void Refresh()
	{
		if(purchaseOrder.type == BuildingTradeTerminalPurchaseOrder.Type.RECURRING)
		{
			// Recurring orders show their target, and a target of 0 is shown as "[max]"; one-off
			// orders show the current amount instead.
			amountLbl.text = purchaseOrder.recurringTargetAmount == 0 ? "[max]" : purchaseOrder.recurringTargetAmount.ToString();
		}
		else
		{
			amountLbl.text = purchaseOrder.currentAmount.ToString();
		}
		recurringLbl.text = purchaseOrder.type == BuildingTradeTerminalPurchaseOrder.Type.RECURRING ? tempRecurringLabel : tempOneOffLabel;
		CustomRefresh();
	}
	public void RefreshVisit()
	{
		// The visit count shows only while the ship is landed.
		thisVisitGrp.SetActive(tradeTerminal.tradeTerminalData.shipState == BuildingTradeTerminalData.ShipState.SHIP_LANDED);
		purchasesThisVisitLbl.text = purchaseOrder.currentAmount.ToString();
	}
	void CustomRefresh()
	{
		var price = Game.instance.marketData.itemDict[purchaseOrder.itemTypeId].currentPrice;
		// Commission is price times the owner's commission percent, used as it is; a price of 20
		// and a value of 0.1 give 2. Both labels use "0.#", so 12.34 shows as 12.3.
		var commission = price * tradeTerminal.ownerData.owner.traderData.currentMarketCommissionPercent;
		priceLbl.text = price.ToString("0.#");
		commissionLbl.text = commission.ToString("0.#");
	}

	public void ClickIncAmount()
	{
		// Amount changes go through the recorded command path with a step of +1 or -1, keyed by
		// item type; the row updates only when the order raises its events.
		Game.instance.RecordUserCommand(new ChangeTradeTerminalPurchaseOrderAmountUserCommand(tradeTerminal, purchaseOrder.itemTypeId, 1), Player.me);
	}
	public void ClickDecAmount()
	{
		Game.instance.RecordUserCommand(new ChangeTradeTerminalPurchaseOrderAmountUserCommand(tradeTerminal, purchaseOrder.itemTypeId, -1), Player.me);
	}
	public void ClickRemove()
	{
		Game.instance.RecordUserCommand(new RemoveTradeTerminalPurchaseOrderUserCommand(tradeTerminal, purchaseOrder.itemTypeId), Player.me);
	}
}
