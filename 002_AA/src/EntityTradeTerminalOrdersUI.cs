/// <summary>
/// Shows a trade terminal's ship schedule, the current visit's loading progress, and editable lists
/// of selling rules, purchase orders and engaged market contracts. Init stores the building, builds
/// the row lists with Draw, fills the visit section with RefreshVisit and then opens the panel.
/// Later updates come from the terminal data's events. A change to rules, orders or contracts
/// rebuilds every row through Draw, while a sale or a ship state change only refreshes the visit
/// figures. Refresh redraws the ship timer from game ticks, and the three lists of pooled rows are
/// state shared by Clear, Draw and RefreshVisit. Close returns the rows to the pool and drops the
/// building reference.
/// </summary>
public class EntityTradeTerminalOrdersUI : EntitySubInfoUI
{
	[UnityEngine.Header("Ship")]
	public UnityEngine.UI.Image shipTimerBar;
	public TMPro.TextMeshProUGUI shipInfoLbl;
	public TMPro.TextMeshProUGUI shipTimerLbl;
	public TMPro.TextMeshProUGUI shipDaysLbl;
	public int maxWidth;

	[UnityEngine.Header("This Visit")]
	public UnityEngine.GameObject thisVisitGrp;
	public UnityEngine.UI.Image visitSalesBar;
	public int maxVisitBarWidth;
	public TMPro.TextMeshProUGUI thisVisitCurrentLbl;
	public TMPro.TextMeshProUGUI thisVisitTotalLbl;

	[UnityEngine.Header("Selling")]
	public UnityEngine.GameObject sellGrp;
	public TMPro.TextMeshProUGUI sellDescriptionLbl;
	public UnityEngine.Transform sellItemRowHolderTfm;
	public UnityEngine.UI.Button addSellingRuleBtn;

	[UnityEngine.Header("Purchasing")]
	public UnityEngine.GameObject purchaseGrp;
	public TMPro.TextMeshProUGUI purchaseDescriptionLbl;
	public UnityEngine.Transform purchaseItemRowHolderTfm;
	public UnityEngine.UI.Button addPurchaseOrderBtn;

	[UnityEngine.Header("Market Contracts")]
	public UnityEngine.GameObject marketContractGrp;
	public UnityEngine.Transform marketContractItemEngagementsRowHolderTfm;
	public UnityEngine.UI.Button addMarketContractItemEngagementBtn;

	/// <summary>
	/// Set by Init and cleared by Close; every other method dereferences it, so they may only run
	/// between those two calls.
	/// </summary>
	Building tradeTerminal;
	System.Collections.Generic.List<ItemID> allItemTypeIds;
	/// <summary>
	/// Rows currently taken from the asset pool, kept so RefreshVisit can update them and Clear can
	/// forget them once the pool takes them back.
	/// </summary>
	System.Collections.Generic.List<EntityTradeTerminalMarketContractsRowUI> marketContractItemEngagementRows = new System.Collections.Generic.List<EntityTradeTerminalMarketContractsRowUI>();
	System.Collections.Generic.List<EntityTradeTerminalSellingRulesRowUI> sellingRuleRows = new System.Collections.Generic.List<EntityTradeTerminalSellingRulesRowUI>();
	System.Collections.Generic.List<EntityTradeTerminalPurchaseOrdersRowUI> purchaseOrderRows = new System.Collections.Generic.List<EntityTradeTerminalPurchaseOrdersRowUI>();

	public void Init( Building tradeTerminal )
	{
		// Assigned first because Draw, RefreshVisit and AddListeners all read it.
		this.tradeTerminal = tradeTerminal;
		allItemTypeIds = Game.instance.codex.GetAlphabeticalItemTypes();
		sellGrp.gameObject.SetActive(true);
		purchaseGrp.gameObject.SetActive(true);
		// The market contract section starts hidden, though Draw still fills its rows.
		marketContractGrp.gameObject.SetActive(false);
		Draw();
		RefreshVisit();
		// Opened last, after the rows and visit figures already hold current values.
		Open();
	}
	protected override void AddListeners()
	{
		// Every subscription here has a matching removal in RemoveListeners; an event added here
		// without a removal there would keep this panel reacting to a terminal it no longer shows.
		tradeTerminal.tradeTerminalData.onShipStateChanged += TradeTerminalData_onShipStateChanged;
		tradeTerminal.tradeTerminalData.onSellItem += TradeTerminalData_onSellItem;
		tradeTerminal.tradeTerminalData.onSellingRulesChanged += TradeTerminalData_onSellingRulesChanged;
		tradeTerminal.tradeTerminalData.onPurchaseOrdersChanged += TradeTerminalData_onPurchaseOrdersChanged;
		tradeTerminal.tradeTerminalData.onEngagedMarketContractsChanged += TradeTerminalData_onEngagedMarketContractsChanged;
	}
	protected override void RemoveListeners()
	{
		// Close nulls tradeTerminal, so this check skips unsubscribing once the panel has let go
		// of the building.
		if(tradeTerminal != null)
		{
			tradeTerminal.tradeTerminalData.onShipStateChanged -= TradeTerminalData_onShipStateChanged;
			tradeTerminal.tradeTerminalData.onSellItem -= TradeTerminalData_onSellItem;
			tradeTerminal.tradeTerminalData.onSellingRulesChanged -= TradeTerminalData_onSellingRulesChanged;
			tradeTerminal.tradeTerminalData.onPurchaseOrdersChanged -= TradeTerminalData_onPurchaseOrdersChanged;
			tradeTerminal.tradeTerminalData.onEngagedMarketContractsChanged -= TradeTerminalData_onEngagedMarketContractsChanged;
		}
	}

	/// <summary>
	/// Any change to orders, rules or contracts rebuilds all three lists rather than patching the
	/// one affected row.
	/// </summary>
	void TradeTerminalData_onPurchaseOrdersChanged(BuildingTradeTerminalPurchaseOrder obj)
	{
		Draw();
	}
	void TradeTerminalData_onSellingRulesChanged(BuildingTradeTerminalSellingRule obj)
	{
		Draw();
	}
	void TradeTerminalData_onEngagedMarketContractsChanged()
	{
		Draw();
	}
	/// <summary>
	/// Sales and ship state only affect visit numbers, so the row lists are left as they are.
	/// </summary>
	void TradeTerminalData_onSellItem(ItemID obj)
	{
		RefreshVisit();
	}
	void TradeTerminalData_onShipStateChanged()
	{
		RefreshVisit();
	}
	/// <summary>
	/// Returns every pooled row of the three types to the pool and empties the local lists, so no
	/// list keeps a row the pool may hand out again.
	/// </summary>
	void Clear()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<EntityTradeTerminalSellingRulesRowUI>();
		sellingRuleRows.Clear();
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<EntityTradeTerminalPurchaseOrdersRowUI>();
		purchaseOrderRows.Clear();
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<EntityTradeTerminalMarketContractsRowUI>();
		marketContractItemEngagementRows.Clear();
	}
	void Draw()
	{
		// Starting from an empty state means a removed rule or order is simply not drawn again.
		Clear();
		var rules = tradeTerminal.tradeTerminalData.sellingRules;
		var count = rules.Count;
		for(int a = 0;a < count;a++)
		{
			var rule = rules[a];
			var row = ResourceSingleton<AssetPoolManager>.Instance.Get<EntityTradeTerminalSellingRulesRowUI>();
			row.Init(tradeTerminal, rule);
			row.Activate(sellItemRowHolderTfm);
			sellingRuleRows.Add(row);
		}
		// Rows are added to the same parent as the add button, so moving the button last keeps it
		// below the newly placed rows.
		addSellingRuleBtn.transform.SetAsLastSibling();

		var porders = tradeTerminal.tradeTerminalData.purchaseOrders;
		count = porders.Count;
		for(int a = 0;a < count;a++)
		{
			var order = porders[a];
			var row = ResourceSingleton<AssetPoolManager>.Instance.Get<EntityTradeTerminalPurchaseOrdersRowUI>();
			row.Init(tradeTerminal, order);
			row.Activate(purchaseItemRowHolderTfm);
			purchaseOrderRows.Add(row);
		}
		addPurchaseOrderBtn.transform.SetAsLastSibling();

		var contracts = tradeTerminal.tradeTerminalData.marketContractItemEngagements;
		count = contracts.Count;
		for(int a = 0;a < count;a++)
		{
			var contractEngagement = contracts[a];
			var row = ResourceSingleton<AssetPoolManager>.Instance.Get<EntityTradeTerminalMarketContractsRowUI>();
			row.Init(tradeTerminal, contractEngagement);
			row.Activate(marketContractItemEngagementsRowHolderTfm);
			marketContractItemEngagementRows.Add(row);
		}
		addMarketContractItemEngagementBtn.transform.SetAsLastSibling();
	}
	public override void Refresh()
	{
		var currentTick = Game.instance.gameTick;
		var nextShipTick = tradeTerminal.tradeTerminalData.completionShipProcessTick;
		// Progress stays 1 once the completion tick has passed.
		float progress = 1;
		if(currentTick < nextShipTick)
		{
			// This is the fraction of the current ship phase that has elapsed. Example: start tick
			// 100, completion 300 and current 250 give 1 - 50 / 200 = 0.75, so the bar is three
			// quarters of maxWidth.
			progress = 1 - (nextShipTick - currentTick) / (float)(nextShipTick - tradeTerminal.tradeTerminalData.startShipProcessTick);
		}
		else
		{
			// Clamping the tick makes the remaining-time label read 0.0 instead of a negative
			// value once the phase is overdue.
			currentTick = nextShipTick;
		}
		switch(tradeTerminal.tradeTerminalData.shipState)
		{
			case BuildingTradeTerminalData.ShipState.WAITING_FOR_SHIP:
				shipInfoLbl.text = I2.Loc.LocalizationManager.GetTranslation("TradeTerminalArrivingIn");
				shipTimerLbl.text = (nextShipTick - currentTick).ToGameDays().ToString("0.0");
				shipDaysLbl.gameObject.SetActive(true);
				break;
			case BuildingTradeTerminalData.ShipState.SHIP_LANDING:
				shipInfoLbl.text = I2.Loc.LocalizationManager.GetTranslation("TradeTerminalLanding");
				shipTimerLbl.text = "";
				shipDaysLbl.gameObject.SetActive(false);
				// Landing and departing show no countdown and an empty bar.
				progress = 0;
				break;
			case BuildingTradeTerminalData.ShipState.SHIP_LANDED:
				shipInfoLbl.text = I2.Loc.LocalizationManager.GetTranslation("TradeTerminalDepartingIn");
				shipTimerLbl.text = (nextShipTick - currentTick).ToGameDays().ToString("0.0");
				shipDaysLbl.gameObject.SetActive(true);
				break;
			case BuildingTradeTerminalData.ShipState.SHIP_DEPARTING:
				shipInfoLbl.text = I2.Loc.LocalizationManager.GetTranslation("TradeTerminalDeparting");
				shipTimerLbl.text = "";
				shipDaysLbl.gameObject.SetActive(false);
				progress = 0;
				break;
		}

		// Only the width changes; the bar keeps its height.
		shipTimerBar.rectTransform.sizeDelta = new UnityEngine.Vector2(maxWidth * progress, shipTimerBar.rectTransform.sizeDelta.y);
	}
	void RefreshVisit()
	{
		// The visit section shows while the ship is landed or departing, so the visit totals stay
		// visible during departure.
		var docked = tradeTerminal.tradeTerminalData.shipState == BuildingTradeTerminalData.ShipState.SHIP_LANDED || tradeTerminal.tradeTerminalData.shipState == BuildingTradeTerminalData.ShipState.SHIP_DEPARTING;
		thisVisitGrp.SetActive(docked);
		if(docked)
		{
			thisVisitCurrentLbl.text = tradeTerminal.tradeTerminalData.itemsLoadedThisVisit.ToString();
			thisVisitTotalLbl.text = tradeTerminal.tradeTerminalData.maxItemsLoadedThisVisit.ToString();
			// Bar width is the loaded fraction of the visit maximum; for example 30 of 120 items
			// fills a quarter of maxVisitBarWidth.
			visitSalesBar.rectTransform.sizeDelta = new UnityEngine.Vector2(maxVisitBarWidth * (tradeTerminal.tradeTerminalData.itemsLoadedThisVisit / (float)tradeTerminal.tradeTerminalData.maxItemsLoadedThisVisit), visitSalesBar.rectTransform.sizeDelta.y);
		}
		// Each row decides for itself whether its own visit group shows, and rows check
		// SHIP_LANDED only. They hide during departure while this panel's section stays visible.
		var count = sellingRuleRows.Count;
		while(count-- > 0)
		{
			sellingRuleRows[count].RefreshVisit();
		}
		count = purchaseOrderRows.Count;
		while(count-- > 0)
		{
			purchaseOrderRows[count].RefreshVisit();
		}
		count = marketContractItemEngagementRows.Count;
		while(count-- > 0)
		{
			marketContractItemEngagementRows[count].RefreshVisit();
		}
	}

	public override void Close()
	{
		// Rows go back to the pool before the panel closes.
		Clear();
		base.Close();
		// Cleared only after base.Close returns, so anything run inside base.Close can still reach
		// the terminal.
		tradeTerminal = null;
	}

	void OnAddSellingRule()
	{
		// Opens a picker panel for the terminal data; adding the rule is left to that panel.
		GameUI.instance.entityInfoPanel2UI.OpenSelectTradeTerminalSellingRulePanel(tradeTerminal.tradeTerminalData);
	}
	void OnAddPurchaseOrder()
	{
		GameUI.instance.entityInfoPanel2UI.OpenSelectTradeTerminalPurchaseOrderPanel(tradeTerminal.tradeTerminalData);
	}
	void OnEngageMarketContract()
	{
		GameUI.instance.entityInfoPanel2UI.OpenSelectMarketContractPanel(tradeTerminal);
	}

	/// Button Triggers
	public void ClickAddSellRule()
	{
		// Public entry points for UI buttons; each forwards to the matching private handler.
		OnAddSellingRule();
	}
	public void ClickAddPurchaseOrder()
	{
		OnAddPurchaseOrder();
	}
	public void ClickEngageMarketContract()
	{
		OnEngageMarketContract();
	}
}
