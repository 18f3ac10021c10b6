/// <summary>
/// One pooled row for a trade terminal selling rule, showing the item icon, amount, recurring or
/// one-off label, market price and sales this visit. It follows the same lifecycle as the purchase
/// order row. Init stores the building and rule and fills the labels, Activate subscribes to the
/// rule's events, and Deactivate unsubscribes and drops both references.
/// </summary>
public class EntityTradeTerminalSellingRulesRowUI : AssetPoolItem
{
	public UnityEngine.UI.Image iconImg;
	public TMPro.TextMeshProUGUI amountLbl;
	public TMPro.TextMeshProUGUI priceLbl;
	public TMPro.TextMeshProUGUI recurringLbl;
	public UnityEngine.GameObject thisVisitGrp;
	public TMPro.TextMeshProUGUI salesThisVisitLbl;

	Building tradeTerminal;
	BuildingTradeTerminalSellingRule rule;

	/// <summary>
	/// Replaced with localised text in Init.
	/// </summary>
	string tempRecurringLabel = "(recurring)";
	string tempOneOffLabel = "(once)";
	public void Init( Building tradeTerminal, BuildingTradeTerminalSellingRule rule )
	{
		this.tradeTerminal = tradeTerminal;
		this.rule = rule;
		iconImg.sprite = IconManager.instance.GetSpriteIcon(rule.itemTypeId);
		tempRecurringLabel = I2.Loc.LocalizationManager.GetTranslation("EntityTradeTerminalRecurring");
		tempOneOffLabel = I2.Loc.LocalizationManager.GetTranslation("EntityTradeTerminalOnce");
		Refresh();
		RefreshVisit();
	}
	public override void Activate()
	{
		base.Activate();
		// Subscribing needs the rule set by Init, so Init has to run first.
		rule.onChanged += Rule_onChanged;
		rule.onCurrentAmountChanged += Rule_onCurrentAmountChanged;
	}
	public override void Deactivate()
	{
		// Removed before rule is nulled, so the row no longer updates for this rule once it is
		// back in the pool.
		rule.onChanged -= Rule_onChanged;
		rule.onCurrentAmountChanged -= Rule_onCurrentAmountChanged;
		tradeTerminal = null;
		rule = null;
		base.Deactivate();
	}
	void Rule_onChanged(BuildingTradeTerminalSellingRule obj)
	{
		Refresh();
	}
	void Rule_onCurrentAmountChanged(BuildingTradeTerminalSellingRule obj)
	{
		Refresh();
		RefreshVisit();
	}
	void Refresh()
	{
		if(rule.type == BuildingTradeTerminalSellingRule.Type.RECURRING)
		{
			// A recurring target of 0 reads "[max]". One-off rules show currentAmount, which is
			// why an amount change refreshes both labels.
			amountLbl.text = rule.recurringTargetAmount == 0 ? "[max]" : rule.recurringTargetAmount.ToString();
		}
		else
		{
			amountLbl.text = rule.currentAmount.ToString();
		}
		recurringLbl.text = rule.type == BuildingTradeTerminalSellingRule.Type.RECURRING ? tempRecurringLabel : tempOneOffLabel;
		CustomRefresh();
	}
	public void RefreshVisit()
	{
		// Shown only while the ship is landed.
		thisVisitGrp.SetActive(tradeTerminal.tradeTerminalData.shipState == BuildingTradeTerminalData.ShipState.SHIP_LANDED);
		salesThisVisitLbl.text = rule.currentAmount.ToString();
	}
	void CustomRefresh()
	{
		// Current market price, shown with at most one decimal.
		priceLbl.text = Game.instance.marketData.itemDict[rule.itemTypeId].currentPrice.ToString("0.#");
	}

	public void ClickIncAmount()
	{
		// Each click records a command that changes the amount by one; the labels wait for the
		// rule's change events.
		Game.instance.RecordUserCommand(new ChangeTradeTerminalSellingRuleAmountUserCommand(tradeTerminal, rule.itemTypeId, 1), Player.me);
	}
	public void ClickDecAmount()
	{
		Game.instance.RecordUserCommand(new ChangeTradeTerminalSellingRuleAmountUserCommand(tradeTerminal, rule.itemTypeId, -1), Player.me);
	}
	public void ClickRemove()
	{
		Game.instance.RecordUserCommand(new RemoveTradeTerminalRuleUserCommand(tradeTerminal, rule.itemTypeId), Player.me);
	}
}
