/*
 * Shows a pooled overlay of status icons above one building in the world and keeps it in step with
 * that building's state. Init binds the building and must run before Activate, which subscribes to
 * the building's events; Deactivate removes those subscriptions and returns every icon to the
 * asset pool. Each event handler calls Redraw, which clears the icons, asks the static GetOverlays
 * for a fresh set, sorts them by descending priority and activates them under iconHolderTfm.
 * Expansion from rollover, pointer hover or a forced toggle switches GetOverlays to its FULL
 * filter, which adds low-priority detail icons and shows the name label. A left click while in
 * select mode either runs a hotkey command or selects the building.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using TMPro;
using DarkTonic.MasterAudio;

public class InWorldEntityOverlayHolderUI : InWorldOverlayUI, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
	/// <summary>
	/// Chooses which icons GetOverlays adds. NONE gives only the alert-style icons, FULL adds
	/// detail icons such as production, sleeping workers, research, boat construction and transport
	/// rules, BUILDING_ROW adds only the sleeping-worker icon beyond NONE, and RULES adds only the
	/// transport and import/export rule icons beyond NONE.
	/// </summary>
	public enum FilterMode
	{
		NONE,
		FULL,
		BUILDING_ROW,
		RULES,
	}

	/// <summary>
	/// One bit per kind of change that triggers a redraw, so values can be combined with bitwise
	/// OR. NONE is bit 0 rather than zero, so a combination that includes NONE is never the
	/// all-clear value.
	/// </summary>
	[Flags]
	public enum RefreshTypes
	{
		NONE						= 1 << 0,
		_ALL						= 1 << 1,

		STATE						= 1 << 2,
		DEMAND						= 1 << 3,
		ENERGY						= 1 << 4,
		MILITARY					= 1 << 5,
		RESEARCH					= 1 << 6,
		ACTIVE_NEEDS				= 1 << 7,
		SLEEP						= 1 << 8,
		FLAGS						= 1 << 9,
		PRIORITY_LAYERS				= 1 << 10,
		STRUCTURES					= 1 << 11,
		STORAGE_RULES				= 1 << 12,
		PRIORITISATION				= 1 << 13,
		BOAT_CONSTRUCTION			= 1 << 14,
		FORCE_EXPORT				= 1 << 15,
		TRADE_TERMINAL_RULES		= 1 << 16,
	}

	/// <summary>
	/// Parent transform for the icon instances; each icon is activated under it in priority order.
	/// </summary>
	public Transform iconHolderTfm;
	/// <summary>
	/// Background behind the icon row, shown only when Redraw has more than one icon to display.
	/// </summary>
	public GameObject iconHolderBackgroundGrp;

	public GameObject nameGrp;
	/// <summary>
	/// Moved by Redraw between nameGrpTfmWithIconsPos and nameGrpTfmWithoutIconsPos, depending on
	/// whether any icons are shown.
	/// </summary>
	public RectTransform nameGrpTfm;
	public TextMeshProUGUI nameLbl;
	public UnityEngine.UI.Image pointerImg;

	/// <summary>
	/// pointerDefaultCol is applied by Contract and pointerFullCol by Expand, so the pointer colour
	/// follows the expanded state.
	/// </summary>
	public Color pointerDefaultCol;
	public Color pointerFullCol;

	/// <summary>
	/// Set by Init and set to null by Deactivate. Every handler and click path dereferences it, so
	/// these must only run between Init and Deactivate.
	/// </summary>
	Building building;
	
	/// <summary>
	/// Pooled icon instances currently shown. Only Clear and Deactivate empty it, handing each
	/// entry back to the AssetPoolManager first.
	/// </summary>
	public List<InWorldEntityOverlayBaseUI> icons { get; private set; }

	/// <summary>
	/// True while the overlay shows the FULL filter set; a change between true and false forces a
	/// full Redraw.
	/// </summary>
	bool isExpanded;
	/// <summary>
	/// Set while the pointer is over this overlay; it stops Contract from collapsing the overlay
	/// under the cursor.
	/// </summary>
	bool isMouseOver;
	/// <summary>
	/// Set between AddEntityRenderRollover and RemoveEntityRenderRollover, so a rollover of the
	/// building's render also keeps the overlay expanded.
	/// </summary>
	bool isEntityRollOver;

	/// <summary>
	/// Shared by every instance because it is static; GetOverlays clears it on each pass for an
	/// owned building.
	/// </summary>
	static Dictionary<ItemID, ItemDisplayProps> itemDict = new Dictionary<ItemID, ItemDisplayProps>(ItemIDComparer.instance);

	/// <summary>
	/// The two name-label positions differ only in Y, so with no icons the label drops 36 units,
	/// from 76 to 40.
	/// </summary>
	static Vector2 nameGrpTfmWithIconsPos = new Vector2(30f, 76f);
	static Vector2 nameGrpTfmWithoutIconsPos = new Vector2(30f, 40f);

	/// <summary>
	/// While true, Contract never collapses the overlay and Expand also shows it, even when no
	/// icons exist.
	/// </summary>
	public bool isForceExpand { get; private set; }

	/// <summary>
	/// Runs before Activate. It creates a fresh icons list so that no entries survive from an
	/// earlier pooled use, and stores the building that every later call reads.
	/// </summary>
	public virtual void Init(Building building, EntityRender entityRender)
	{
		// Reset any state remaining from being pooled and not deactivated
		icons = new List<InWorldEntityOverlayBaseUI>();

		// Init
		this.building = building;

		// The position comes from the building's render once, at Init time; no handler here moves
		// it again.
		SetPosition(entityRender.GetInWorldOverlayPosition());

		nameLbl.text = building.GetName();
		// The name stays hidden until Expand turns it on.
		nameGrp.SetActive(false);
	}

	/// <summary>
	/// Subscribes a handler to each building event that can change the icon set. Several groups are
	/// conditional on which data objects the building has or on its type, and Deactivate repeats
	/// the same conditions so that it removes exactly the handlers added here. base.Activate runs
	/// last, after all subscriptions exist.
	/// </summary>
	public override void Activate()
	{
		building.onNameChanged += Building_onNameChanged;
		building.onStateUpdated += Building_onStateUpdated;
		building.onDestroyed += Building_onDestroyed;
		// activeNeedsData, militaryData and productionData may be null, so their events are only
		// hooked when the data exists.
		if (building.activeNeedsData != null) building.activeNeedsData.onSatisfactionChanged += ActiveNeedsData_onSatisfactionChanged;
		building.onItemDemandAdded += Building_onItemDemandAdded;
		building.onItemCategoryDemandAdded += Building_onItemCategoryDemandAdded;
		building.onItemDemandRemoved += Building_onItemDemandRemoved;
		building.onItemCategoryDemandRemoved += Building_onItemCategoryDemandRemoved;
		building.onItemDemandBaseUrgencyChanged += Building_onItemDemandBaseUrgencyChanged;

		building.onUpgraded += Building_onUpgraded;
		if (building.militaryData != null)
		{
			building.militaryData.onBuildingsInRangeChanged += MilitaryData_onBuildingsInRangeChanged;
			building.militaryData.onLoadingStateChanged += MilitaryData_onReloadStateChanged;
			building.militaryData.onRepairStateChanged += MilitaryData_onRepairStateChanged;
			building.militaryData.onHitPointsChanged += MilitaryData_onHitPointsChanged;
		}
		if (building.productionData != null)
		{
			// Worker and utility-bot sleep changes share one handler, and both are hooked only for
			// buildings that have productionData.
			building.onWorkerSleepingStateChanged += Building_onWorkerSleepingStateChanged;
			building.onUtilityBotSleepingStateChanged += Building_onWorkerSleepingStateChanged;
			building.productionData.onTargetNaturalResourceChanged += ProductionData_onTargetNaturalResourceChanged;
			building.productionData.onProductionStateUpdated += ProductionDataOnonProductionStateUpdated;
		}
		building.onFlagAdded += Building_onFlagAdded;
		building.onFlagRemoved += Building_onFlagRemoved;

		// Tree planters are the only buildings whose priority-layer changes are watched, matching
		// the NO_PRIORITY_LAYERS check in GetOverlays.
		if (CustomEnumExt.IsTreePlanter(building.typeId))
		{
			building.priorityLayersData.onChangeLayers += PriorityLayersData_onChangeLayers;
		}

		// This else-if chain subscribes at most one handler. Each farm type listens to structure
		// changes, and only a building that matches none of the farm types but has
		// boatyardDocksData listens for dock state changes.
		if (CustomEnumExt.IsSheepFarm(building.typeId))
		{
			building.structuresData.onStructuresChanged += StructuresData_onStructuresChanged;
		}
		else if (CustomEnumExt.IsCowFarm(building.typeId))
		{
			building.structuresData.onStructuresChanged += StructuresData_onStructuresChanged;
		}
		else if (CustomEnumExt.IsWheatFarm(building.typeId))
		{
			building.structuresData.onStructuresChanged += StructuresData_onStructuresChanged;
		}
		else if (building.typeId == BuildingID.Orchard)
		{
			building.structuresData.onStructuresChanged += StructuresData_onStructuresChanged;
		}
		else if (building.typeId == BuildingID.Cocoa_Farm)
		{
			building.structuresData.onStructuresChanged += StructuresData_onStructuresChanged;
		}
		else if (building.typeId == BuildingID.Vegetable_Farm)
		{
			building.structuresData.onStructuresChanged += StructuresData_onStructuresChanged;
		}
		else if (building.boatyardDocksData != null)
		{
			building.boatyardDocksData.onDockChangeState += InWorldEntityOverlayHolderUI_onChangeState;
		}

		// Storage, trade and allied-trade types read their type-specific data objects here without
		// a null check, so those objects must exist for the matching types.
		if (CustomEnumExt.IsStorageBuilding(building.typeId))
		{
			building.temporaryStorageData.onRulesChanged += TemporaryStorageData_onRulesChanged;
		}

		if (CustomEnumExt.IsTradeBuilding(building.typeId)) 
		{
			building.tradeTerminalData.onPurchaseOrdersChanged += TradeTerminalDataOnonPurchaseOrdersChanged;
			building.tradeTerminalData.onSellingRulesChanged += TradeTerminalDataOnonSellingRulesChanged;
		}
		if (CustomEnumExt.IsAlliedTradeBuilding(building.typeId)) 
		{
			building.alliedTradeTerminalData.onWithdrawalOrdersChanged += AlliedTradeTerminalDataOnonWithdrawalOrdersChanged;
			building.alliedTradeTerminalData.onContributionRulesChanged += AlliedTradeTerminalDataOnonContributionRulesChanged;
		}

		building.onPrioritisationChanged += Building_onPrioritisationChanged;
		building.onForceExportChanged += Building_onForceExportChanged;

		// The base Activate runs only after all subscriptions are in place.
		base.Activate();
	}
	/// <summary>
	/// Mirrors Activate's conditions exactly. The conditions read the building's current data and
	/// type, so the building should still match what it was at Activate time for every handler to
	/// be removed.
	/// </summary>
	public override void Deactivate()
	{
		building.onNameChanged -= Building_onNameChanged;
		building.onStateUpdated -= Building_onStateUpdated;
		building.onDestroyed -= Building_onDestroyed;
		if (building.activeNeedsData != null) building.activeNeedsData.onSatisfactionChanged -= ActiveNeedsData_onSatisfactionChanged;
		building.onItemDemandAdded -= Building_onItemDemandAdded;
		building.onItemCategoryDemandAdded -= Building_onItemCategoryDemandAdded;
		building.onItemDemandRemoved -= Building_onItemDemandRemoved;
		building.onItemCategoryDemandRemoved -= Building_onItemCategoryDemandRemoved;
		building.onItemDemandBaseUrgencyChanged -= Building_onItemDemandBaseUrgencyChanged;
		
		building.onUpgraded -= Building_onUpgraded;
		if (building.militaryData != null)
		{
			building.militaryData.onBuildingsInRangeChanged -= MilitaryData_onBuildingsInRangeChanged;
			building.militaryData.onLoadingStateChanged -= MilitaryData_onReloadStateChanged;
			building.militaryData.onRepairStateChanged -= MilitaryData_onRepairStateChanged;
			building.militaryData.onHitPointsChanged -= MilitaryData_onHitPointsChanged;
		}
		if (building.productionData != null)
		{
			building.onWorkerSleepingStateChanged -= Building_onWorkerSleepingStateChanged;
			building.onUtilityBotSleepingStateChanged -= Building_onWorkerSleepingStateChanged;
			building.productionData.onTargetNaturalResourceChanged -= ProductionData_onTargetNaturalResourceChanged;
			building.productionData.onProductionStateUpdated -= ProductionDataOnonProductionStateUpdated;
		}
		building.onFlagAdded -= Building_onFlagAdded;
		building.onFlagRemoved -= Building_onFlagRemoved;

		if (CustomEnumExt.IsTreePlanter(building.typeId))
		{
			building.priorityLayersData.onChangeLayers -= PriorityLayersData_onChangeLayers;
		}

		if (CustomEnumExt.IsSheepFarm(building.typeId))
		{
			building.structuresData.onStructuresChanged -= StructuresData_onStructuresChanged;
		}
		else if (CustomEnumExt.IsCowFarm(building.typeId))
		{
			building.structuresData.onStructuresChanged -= StructuresData_onStructuresChanged;
		}
		else if (CustomEnumExt.IsWheatFarm(building.typeId))
		{
			building.structuresData.onStructuresChanged -= StructuresData_onStructuresChanged;
		}
		else if (building.typeId == BuildingID.Orchard)
		{
			building.structuresData.onStructuresChanged -= StructuresData_onStructuresChanged;
		}
		else if (building.typeId == BuildingID.Cocoa_Farm)
		{
			building.structuresData.onStructuresChanged -= StructuresData_onStructuresChanged;
		}
		else if (building.typeId == BuildingID.Vegetable_Farm)
		{
			building.structuresData.onStructuresChanged -= StructuresData_onStructuresChanged;
		}
		else if (building.boatyardDocksData != null)
		{
			building.boatyardDocksData.onDockChangeState -= InWorldEntityOverlayHolderUI_onChangeState;
		}

		if (CustomEnumExt.IsStorageBuilding(building.typeId))
		{
			building.temporaryStorageData.onRulesChanged -= TemporaryStorageData_onRulesChanged;
		}

		if (CustomEnumExt.IsTradeBuilding(building.typeId)) 
		{
			building.tradeTerminalData.onPurchaseOrdersChanged -= TradeTerminalDataOnonPurchaseOrdersChanged;
			building.tradeTerminalData.onSellingRulesChanged -= TradeTerminalDataOnonSellingRulesChanged;
		}
		if (CustomEnumExt.IsAlliedTradeBuilding(building.typeId)) 
		{
			building.alliedTradeTerminalData.onWithdrawalOrdersChanged -= AlliedTradeTerminalDataOnonWithdrawalOrdersChanged;
			building.alliedTradeTerminalData.onContributionRulesChanged -= AlliedTradeTerminalDataOnonContributionRulesChanged;
		}

		building.onPrioritisationChanged -= Building_onPrioritisationChanged;
		building.onForceExportChanged -= Building_onForceExportChanged;

		// Walks backwards while returning icons to the pool, then empties the list. This is the
		// same sequence as Clear, but it also tolerates a list that was never created.
		if (icons != null)
		{
			int i = icons.Count;
			while (i-- > 0)
			{
				ResourceSingleton<AssetPoolManager>.Instance.ResetItem(icons[i]);
			}
			icons.Clear();
		}

		// Clearing the building and all expansion flags leaves the instance in a neutral state
		// before it goes back to its pool.
		building = null;
		isForceExpand = false;
		isExpanded = false;
		isMouseOver = false;
		isEntityRollOver = false;

		// The base Deactivate runs after every unsubscription and reset.
		base.Deactivate();
	}

	void Building_onNameChanged(Entity entity)
	{
		nameLbl.text = entity.GetName();
	}
	/// <summary>
	/// Removes the icons and hides the overlay. The event subscriptions stay in place until
	/// Deactivate is called.
	/// </summary>
	void Building_onDestroyed(Entity obj)
	{
		Clear();
		Hide();
	}
	void ProductionDataOnonProductionStateUpdated(bool obj)
	{
		Redraw(RefreshTypes.STATE);
	}
	void ProductionData_onTargetNaturalResourceChanged(NaturalResourceID obj)
	{
		Redraw(RefreshTypes.STATE);
	}
	void Building_onUpgraded(Building obj)
	{
		Redraw(RefreshTypes.STATE);
	}
	void Building_onIdleChanged(bool isIdle)
	{
		Redraw(RefreshTypes.DEMAND);
	}
	/// <summary>
	/// Only URGENT demands produce icons in GetOverlays, so adding or removing a non-urgent demand
	/// cannot change the set and is ignored here.
	/// </summary>
	void Building_onItemDemandAdded(ItemDemand itemDemand)
	{
		if (itemDemand.urgency == ItemDemandUrgency.URGENT)
		{
			Redraw(RefreshTypes.DEMAND);
		}
	}
	void Building_onItemCategoryDemandAdded(ItemCategoryDemand itemDemand)
	{
		if (itemDemand.urgency == ItemDemandUrgency.URGENT)
		{
			Redraw(RefreshTypes.DEMAND);
		}
	}
	void Building_onItemDemandRemoved(ItemDemand itemDemand)
	{
		if (itemDemand.urgency == ItemDemandUrgency.URGENT)
		{
			Redraw(RefreshTypes.DEMAND);
		}
	}
	void Building_onItemCategoryDemandRemoved(ItemCategoryDemand itemDemand)
	{
		if (itemDemand.urgency == ItemDemandUrgency.URGENT)
		{
			Redraw(RefreshTypes.DEMAND);
		}
	}
	/// <summary>
	/// Fires on any urgency change. A demand can cross into or out of URGENT this way, so this
	/// handler always redraws.
	/// </summary>
	void Building_onItemDemandBaseUrgencyChanged(ItemDemandBase obj)
	{
		Redraw(RefreshTypes.DEMAND);
	}
	void ActiveNeedsData_onSatisfactionChanged(BuildingActiveNeedsData.SatisfactionState obj)
	{
		Redraw(RefreshTypes.ACTIVE_NEEDS);
	}
	void EnergyConsumptionData_onEnergySupplyStateChanged(EntityEnergyConsumptionData.SupplyState prevSupplyState, EntityEnergyConsumptionData.SupplyState newSupplyState)
	{
		Redraw(RefreshTypes.ENERGY);
	}
	void Building_onStateUpdated(Building.State obj)
	{
		Redraw(RefreshTypes.STATE);
	}
	void MilitaryData_onBuildingsInRangeChanged()
	{
		Redraw(RefreshTypes.MILITARY);
	}
	void MilitaryData_onReloadStateChanged(bool obj)
	{
		Redraw(RefreshTypes.MILITARY);
	}
	void MilitaryData_onRepairStateChanged(bool obj)
	{
		Redraw(RefreshTypes.MILITARY);
	}
	void MilitaryData_onHitPointsChanged(bool obj)
	{
		Redraw(RefreshTypes.MILITARY);
	}
	/// <summary>
	/// Receives both worker and utility-bot sleep changes, as wired in Activate.
	/// </summary>
	void Building_onWorkerSleepingStateChanged(Unit arg1, bool arg2)
	{
		Redraw(RefreshTypes.SLEEP);
	}

	void Building_onFlagAdded(Flag obj, Building buildnig)
	{
		Redraw(RefreshTypes.FLAGS);
	}
	void Building_onFlagRemoved(Flag obj, Building building)
	{
		Redraw(RefreshTypes.FLAGS);
	}
	void PriorityLayersData_onChangeLayers()
	{
		Redraw(RefreshTypes.PRIORITY_LAYERS);
	}
	void StructuresData_onStructuresChanged()
	{
		Redraw(RefreshTypes.STRUCTURES);
	}
	void TemporaryStorageData_onRulesChanged()
	{
		Redraw(RefreshTypes.STORAGE_RULES);
	}
	void TradeTerminalDataOnonSellingRulesChanged(BuildingTradeTerminalSellingRule obj)
	{
		Redraw(RefreshTypes.TRADE_TERMINAL_RULES);
	}
	void TradeTerminalDataOnonPurchaseOrdersChanged(BuildingTradeTerminalPurchaseOrder obj)
	{
		Redraw(RefreshTypes.TRADE_TERMINAL_RULES);
	}
	void AlliedTradeTerminalDataOnonContributionRulesChanged(BuildingAlliedTradeTerminalContributionRule obj)
	{
		Redraw(RefreshTypes.TRADE_TERMINAL_RULES);
	}
	void AlliedTradeTerminalDataOnonWithdrawalOrdersChanged(BuildingAlliedTradeTerminalWithdrawalOrder obj)
	{
		Redraw(RefreshTypes.TRADE_TERMINAL_RULES);
	}
	void Building_onPrioritisationChanged(bool obj)
	{
		Redraw(RefreshTypes.PRIORITISATION);
	}
	void Building_onForceExportChanged(bool obj)
	{
		Redraw(RefreshTypes.FORCE_EXPORT);
	}

	void InWorldEntityOverlayHolderUI_onChangeState()
	{
		Redraw(RefreshTypes.BOAT_CONSTRUCTION);
	}
	
	/// <summary>
	/// Show and Hide keep GameUI's list of active in-world overlays in step with the GameObject's
	/// active state.
	/// </summary>
	void Show()
	{
		GameUI.instance.AddActiveInWorldOverlay(this);
		gameObject.SetActive(true);
	}
	void Hide()
	{
		GameUI.instance.RemoveActiveInWorldOverlay(this);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Stores the flag before calling Contract, because Contract returns early while isForceExpand
	/// is still set.
	/// </summary>
	public void ToggleForceExpand(bool isForceExpand)
	{
		this.isForceExpand = isForceExpand;

		if (isForceExpand)
		{
			Expand();
		}
		else
		{
			Contract();
		}
	}
	
	/// <summary>
	/// Without force, the overlay is made visible by the Redraw below, since Redraw shows any
	/// overlay whose isExpanded is set. When the overlay is already expanded, no redraw runs and
	/// only the name and pointer colour are refreshed.
	/// </summary>
	void Expand()
	{
		if (isForceExpand)
		{
			Show();
		}

		nameGrp.SetActive(true);
		pointerImg.color = pointerFullCol;

		// The _ALL redraw runs only on the change from contracted to expanded, so repeated
		// rollovers do not rebuild the icons.
		if (!isExpanded)
		{
			isExpanded = true;
			Redraw(RefreshTypes._ALL);
		}
	}
	/// <summary>
	/// Collapses only when no pointer hover, render rollover or forced expansion is holding the
	/// overlay open. Each of those sources calls Contract again when it ends, so the overlay closes
	/// once the last one is gone.
	/// </summary>
	void Contract()
	{
		if (isMouseOver || isEntityRollOver)
		{
			return;
		}

		if (isForceExpand)
		{
			return;
		}

		nameGrp.SetActive(false);
		pointerImg.color = pointerDefaultCol;

		// Redrawing with isExpanded false switches GetOverlays back to the NONE filter, which
		// drops the detail icons.
		if (isExpanded)
		{
			isExpanded = false;
			Redraw(RefreshTypes._ALL);
		}

		// This covers the case where the overlay was not expanded, so no Redraw ran here to hide
		// an empty overlay.
		if (icons.Count == 0)
		{
			Hide();
		}
	}
	/// <summary>
	/// Called for the building's render. The flag must be set before Expand so that a Contract
	/// triggered by the pointer leaving the overlay keeps it open.
	/// </summary>
	public void AddEntityRenderRollover()
	{
		isEntityRollOver = true;
		Expand();
	}
	public void RemoveEntityRenderRollover()
	{
		isEntityRollOver = false;
		Contract();
	}

	/// <summary>
	/// Returns the icons to the pool from the last index to the first, then empties the list. It
	/// assumes icons is not null, which Init guarantees.
	/// </summary>
	void Clear()
	{
		int i = icons.Count;
		while (i-- > 0)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem(icons[i]);
		}
		icons.Clear();
	}
	/// <summary>
	/// Every call rebuilds the whole icon set, whatever flag is passed, and then decides
	/// visibility. When not expanded, an empty result hides the overlay; otherwise the overlay is
	/// shown.
	/// </summary>
	public void Redraw(RefreshTypes refreshTypes)
	{
		Clear();

		// The filter follows only the expanded state, so this path passes only FULL or NONE.
		GetOverlays(icons, building, refreshTypes, isExpanded ? FilterMode.FULL : FilterMode.NONE);

		// Sort by priority
		icons.Sort((InWorldEntityOverlayBaseUI o1, InWorldEntityOverlayBaseUI o2) => { return o2.priority.CompareTo(o1.priority); });

		// In order of priority
		// Activate new icons
		int iconCount = icons.Count;
		// Icons are activated in sorted order, so the highest priority is placed under
		// iconHolderTfm first.
		for (int i = 0; i < iconCount; ++i)
		{
			icons[i].SetMode(InWorldEntityOverlayBaseUI.Mode.WORLD);
			icons[i].Activate(iconHolderTfm, true);
		}

		// Push down the name group when there's no icons
		nameGrpTfm.anchoredPosition = iconCount > 0 ? nameGrpTfmWithIconsPos : nameGrpTfmWithoutIconsPos;

		// An expanded overlay stays visible with no icons so that its name label can still be
		// seen.
		if (icons.Count == 0 && !isExpanded)
		{
			Hide();
		}
		else
		{
			// One icon is shown without the background; two or more turn it on.
			iconHolderBackgroundGrp.SetActive(icons.Count > 1);

			Show();
		}
	}

	/// <summary>
	/// Each AddOverlay helper takes an instance of T from the pool and initialises it with the
	/// building, its priority and the payload. The caller then owns the instance until it is
	/// returned to the pool.
	/// </summary>
	static InWorldEntityOverlayBaseUI AddOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority, ItemDemand itemDemand) where T : InWorldEntityOverlayDemandUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority, itemDemand);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority, ItemCategoryDemand itemCategoryDemand) where T : InWorldEntityOverlayDemandUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority, itemCategoryDemand);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority, ItemID itemTypeId) where T : InWorldEntityOverlayProductionUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority, itemTypeId);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority, Unit unit) where T : InWorldEntityOverlaySleepingUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority, unit);
		return iconInstance;
	}
	/// <summary>
	/// These helpers differ only in the constraint on T. Each one fetches an instance from the pool
	/// and calls Init with the building and priority.
	/// </summary>
	static InWorldEntityOverlayBaseUI AddNoPathToFlagOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoPathToFlagUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddProductionHaltedOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayProductionHaltedUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddProductionClearanceModeOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayClearanceModeUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoPriorityLayersOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoPriorityLayersUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoTreesOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoTreesUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoNaturalResourcesOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoNaturalResourcesUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoCowFieldsOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoCowFieldsUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoSheepFieldsOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoSheepFieldsUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoWheatFieldsOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoWheatFieldsUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoOrchardFieldsOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoOrchardFieldsUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoVegetableFarmFieldsOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoVegetableFarmFieldsUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoCocoaFarmFieldsOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoCocoaFarmFieldsUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoTargetBuildingsOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoTargetBuildingsUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoStorageRulesOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoStorageRulesUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddNoTradeRulesOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayNoTradeRulesUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddConstructionOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayConstructionUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddDeconstructionOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayDeconstructionUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddImportExportRulesOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayImportExportRulesUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddUpgradeOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayUpgradeUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddBoatConstructionOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayBoatConstructionUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddPrioritisedOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayPrioritisedUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddForceExportOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayForceExportUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddMilitaryOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayMilitaryUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddMilitaryTargetsOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayMilitaryTargetsUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddMilitaryReloadingOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayMilitaryReloadingUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddMilitaryRepairingOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, int priority) where T : InWorldEntityOverlayMilitaryRepairingUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority);
		return iconInstance;
	}
	/// <summary>
	/// Both helpers pass the priority after their payload arguments, unlike the generic AddOverlay
	/// helpers.
	/// </summary>
	static InWorldEntityOverlayBaseUI AddResidentNeedOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, BuildingActiveNeed activeNeed, ItemCategoryDemand demand, int priority) where T : InWorldEntityOverlayResidentNeedUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, activeNeed, demand, priority);
		return iconInstance;
	}
	static InWorldEntityOverlayBaseUI AddTechResearchOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, BuildingTechResearchProject techResearchProject, int priority) where T : InWorldEntityOverlayTechResearchUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, techResearchProject, priority);
		return iconInstance;
	}
	/// <summary>
	/// The priority is passed last in this signature but first to Init.
	/// </summary>
	static InWorldEntityOverlayBaseUI AddTransportRuleOverlay<T>(InWorldEntityOverlayBaseUI.Type type, Building building, ItemID itemTypeId, TransportRuleType transportRuleType, TransportRuleDirection transportRuleDirection, int priority) where T : InWorldEntityOverlayTransportRuleUI
	{
		var iconInstance = ResourceSingleton<AssetPoolManager>.Instance.Get<T>();
		iconInstance.Init(building, priority, itemTypeId, transportRuleType, transportRuleDirection);
		return iconInstance;
	}

	/// <summary>
	/// Appends icons to matchList without clearing it. The list is fed into Redraw's descending
	/// sort, so higher numbers show first: 100 for construction, deconstruction and import/export,
	/// around 81 to 95 for setup problems and rules, 50 to 60 for urgent demands, and single digits
	/// for FULL-only details. A building owned by another player can only get the military icon.
	/// </summary>
	public static void GetOverlays(List<InWorldEntityOverlayBaseUI> matchList, Building building, RefreshTypes refreshTypes, FilterMode filterMode = FilterMode.NONE)
	{
		// The null check comes first so that IsMe is never called on a missing owner.
		if (building.ownerData.owner != null && building.ownerData.owner.IsMe())
		{
			// Buildings being destroyed get no icons, which lets Redraw hide the overlay when it
			// is not expanded.
			if (building.state == Building.State.UNDER_DESTRUCTION_1 || building.state == Building.State.DESTRUCTION_COMPLETE)
			{
				return;
			}

			// Construction is checked separately from the deconstruction branch below, so a
			// building can show both icons.
			if (building.IsUnderConstruction())
			{
				matchList.Add(AddConstructionOverlay<InWorldEntityOverlayConstructionUI>(InWorldEntityOverlayBaseUI.Type.CONSTRUCTION, building, 100));
			}

			// While deconstructing, every other icon is skipped and only the 100-priority
			// deconstruction icon is added.
			if (building.IsUnderDeconstruction())
			{
				matchList.Add(AddDeconstructionOverlay<InWorldEntityOverlayDeconstructionUI>(InWorldEntityOverlayBaseUI.Type.DECONSTRUCTION, building, 100));
			}
			else
			{
				if (building.IsUpgrading())
				{
					matchList.Add(AddUpgradeOverlay<InWorldEntityOverlayUpgradeUI>(InWorldEntityOverlayBaseUI.Type.UPGRADE, building, 90));
				}

				if (building.isPrioritised)
				{
					matchList.Add(AddPrioritisedOverlay<InWorldEntityOverlayPrioritisedUI>(InWorldEntityOverlayBaseUI.Type.PRIORITISED, building, 95));
				}

				if ((building.outgoingStorageData != null) && building.outgoingStorageData.isForceExport)
				{
					matchList.Add(AddForceExportOverlay<InWorldEntityOverlayForceExportUI>(InWorldEntityOverlayBaseUI.Type.FORCE_EXPORT, building, 94));
				}

				// Only buildings that can be attacked show military icons. The main icon has
				// priority 30 when the building is on alert; in FULL mode without an alert it is
				// added at 7.
				if (building.militaryData != null && !building.IsUnderConstruction() && building.militaryData.GetInfo().canBeAttacked)
				{
					bool isOnAlert = building.militaryData.IsOnAlert();
					if (isOnAlert || filterMode == FilterMode.FULL)
					{
						matchList.Add(AddMilitaryOverlay<InWorldEntityOverlayMilitaryUI>(InWorldEntityOverlayBaseUI.Type.MILITARY, building, isOnAlert ? 30 : 7));
					}

					// Only buildings that can attack check for targets and repairs, and each of
					// those icons appears only when its condition holds. Targets use priority 29
					// and repairs use 27.
					if (building.militaryData.GetInfo().canAttack)
					{
						isOnAlert = building.militaryData.allBuildingsInRange.Count > 0;
						if (isOnAlert)
						{
							matchList.Add(AddMilitaryTargetsOverlay<InWorldEntityOverlayMilitaryTargetsUI>(InWorldEntityOverlayBaseUI.Type.MILITARY_RELOADING, building, isOnAlert ? 29 : 6));
						}

						isOnAlert = building.militaryData.IsRepairing();
						if (isOnAlert)
						{
							matchList.Add(AddMilitaryRepairingOverlay<InWorldEntityOverlayMilitaryRepairingUI>(InWorldEntityOverlayBaseUI.Type.MILITARY_REPAIRING, building, isOnAlert ? 27 : 4));
						}
					}
				}

				itemDict.Clear();

				// Both demand dictionaries are nested, and a null entry is skipped. Only URGENT
				// demands get an icon: item demands at 60, item-category demands at 50.
				if (building.itemTypeDemandDict.Count > 0)
				{
					foreach (var keyPair in building.itemTypeDemandDict)
					{
						foreach (var keyPair2 in keyPair.Value)
						{
							if (keyPair2.Value != null && keyPair2.Value.urgency == ItemDemandUrgency.URGENT)
							{
								matchList.Add(AddOverlay<InWorldEntityOverlayDemandUI>(InWorldEntityOverlayBaseUI.Type.DEMAND, building, 60, keyPair2.Value));
							}
						}
					}
				}

				if (building.itemCategoryDemandDict.Count > 0)
				{
					foreach (var kvp in building.itemCategoryDemandDict)
					{
						if (kvp.Value != null)
						{
							foreach (var kvp2 in kvp.Value)
							{
								if (kvp2.Value != null && kvp2.Value.urgency == ItemDemandUrgency.URGENT)
								{
									matchList.Add(AddOverlay<InWorldEntityOverlayDemandUI>(InWorldEntityOverlayBaseUI.Type.DEMAND, building, 50, kvp2.Value));
								}
							}
						}
					}
				}

				// The production icons, one per produced item type at priority 8, appear only in
				// FULL mode. The idle-worker icon at 35 appears in FULL or BUILDING_ROW mode.
				// Neither is added while the building is under construction.
				if (building.productionData != null && !building.IsUnderConstruction())
				{
					bool showAll = false;

					if (showAll || filterMode == FilterMode.FULL)
					{
						List<ItemID> itemTypesProduced = ReusableData.tempItemTypeIds;
						itemTypesProduced.Clear();
						building.productionData.GetItemTypesProduced(itemTypesProduced);
						for (int i = 0, iMax = itemTypesProduced.Count; i < iMax; ++i)
						{
							matchList.Add(AddOverlay<InWorldEntityOverlayProductionUI>(InWorldEntityOverlayBaseUI.Type.PRODUCTION, building, showAll ? 40 : 8, itemTypesProduced[i]));
						}
					}

					if (showAll || filterMode == FilterMode.FULL || filterMode == FilterMode.BUILDING_ROW)
					{
						Unit idleWorkerUnit = building.GetIdleWorkerUnit();
						if (idleWorkerUnit != null)
						{
							matchList.Add(AddOverlay<InWorldEntityOverlaySleepingUI>(InWorldEntityOverlayBaseUI.Type.SLEEPING, building, 35, idleWorkerUnit));
						}
					}
				}

				// These two checks, halted production at 26 and clearance mode at 28, do not
				// depend on filter mode or construction state.
				if (building.productionData != null)
				{
					if (!building.productionData.isEnabled)
					{
						matchList.Add(AddProductionHaltedOverlay<InWorldEntityOverlayProductionHaltedUI>(InWorldEntityOverlayBaseUI.Type.PRODUCTION_HALTED, building, 26));
					}
					if (building.productionData.isClearanceModeEnabled)
					{
						matchList.Add(AddProductionClearanceModeOverlay<InWorldEntityOverlayClearanceModeUI>(InWorldEntityOverlayBaseUI.Type.CLEARANCE_MODE, building, 28));
					}
				}

				// A building with no flags normally gets the 90-priority no-path icon. Exceptions
				// are a forestry whose worker has arrived, a floating watchtower, an attacking
				// military building that is occupied and has no demands, and a building with an
				// incoming building connection whose start building has botCreationData.
				if (building.flags.Count == 0)
				{
					bool showOverlay = true;
					if (building.typeId == BuildingID.Forestry && building.hasWorkerUnitArrived)
					{
						showOverlay = false;
					}
					else if (building.typeId == BuildingID.Floating_Watchtower)
					{
						showOverlay = false;
					}
					else if (building.IsAttackingMilitaryBuilding() && building.militaryData != null && building.militaryData.hasSoldierOccupied && building.GetAllDemandCount() == 0)
					{
						showOverlay = false;
					}
					else
					{
						// Each incoming connection of type BUILDING is cast to BuildingConnection,
						// so that type must hold for any connection marked BUILDING.
						foreach (var tc in building.incomingTransportConnections)
						{
							if (tc.type == TransportConnection.Type.BUILDING)
							{
								BuildingConnection bc = tc as BuildingConnection;
								if (bc.startBuilding.botCreationData != null)
								{
									showOverlay = false;
									break;
								}
							}
						}
					}

					if (showOverlay)
					{
						matchList.Add(AddNoPathToFlagOverlay<InWorldEntityOverlayNoPathToFlagUI>(InWorldEntityOverlayBaseUI.Type.NO_PATH_TO_FLAG, building, 90));
					}
				}

				// Tree planters read priorityLayersData here without a null check, so that data
				// must exist for this type.
				if (CustomEnumExt.IsTreePlanter(building.typeId) &&
					building.priorityLayersData.GetLayers().Count == 0)
				{
					matchList.Add(AddNoPriorityLayersOverlay<InWorldEntityOverlayNoPriorityLayersUI>(InWorldEntityOverlayBaseUI.Type.NO_PRIORITY_LAYERS, building, 89));
				}
				// Only the first dock is checked, and only in FULL mode.
				if (filterMode == FilterMode.FULL && building.boatyardDocksData != null && building.boatyardDocksData.docks[0].IsWorking())
				{
					matchList.Add(AddBoatConstructionOverlay<InWorldEntityOverlayBoatConstructionUI>(InWorldEntityOverlayBaseUI.Type.BOAT_CONSTRUCTION, building, 88));
				}
				// Tree choppers and mines get their icon only when they are idle and the idle
				// reason matches exactly. The priority is 89, the same as the missing-layers icon.
				if (CustomEnumExt.IsTreeChopper(building.typeId) &&
					building.IsIdle() &&
					building.GetReasonForIdleWorker().reasonType == BuildingIdleWorkerReason.ReasonType.LumberjackNoTrees)
				{
					matchList.Add(AddNoTreesOverlay<InWorldEntityOverlayNoTreesUI>(InWorldEntityOverlayBaseUI.Type.NO_TREES, building, 89));
				}

				if (CustomEnumExt.IsMine(building.typeId) &&
					building.IsIdle() &&
					building.GetReasonForIdleWorker().reasonType == BuildingIdleWorkerReason.ReasonType.NoNaturalResources)
				{
					matchList.Add(AddNoNaturalResourcesOverlay<InWorldEntityOverlayNoNaturalResourcesUI>(InWorldEntityOverlayBaseUI.Type.NO_NATURAL_RESOURCES, building, 89));
				}

				// At most one farm icon is added, and only the first type that matches is tested.
				// Sheep farms use structuresData.isValid. Cow farms need more than 2 structures,
				// so 0, 1 or 2 all show the icon. The other farm types show it only at zero
				// structures.
				if (building.structuresData != null)
				{
					if (CustomEnumExt.IsSheepFarm(building.typeId) && !building.structuresData.isValid)
					{
						matchList.Add(AddNoSheepFieldsOverlay<InWorldEntityOverlayNoSheepFieldsUI>(InWorldEntityOverlayBaseUI.Type.NO_SHEEP_FIELDS, building, 88));
					}
					else if (CustomEnumExt.IsCowFarm(building.typeId) && building.structuresData.structures.Count <= 2)
					{
						matchList.Add(AddNoCowFieldsOverlay<InWorldEntityOverlayNoCowFieldsUI>(InWorldEntityOverlayBaseUI.Type.NO_COW_FIELDS, building, 88));
					}
					else if (CustomEnumExt.IsWheatFarm(building.typeId) && building.structuresData.structures.Count == 0)
					{
						matchList.Add(AddNoWheatFieldsOverlay<InWorldEntityOverlayNoWheatFieldsUI>(InWorldEntityOverlayBaseUI.Type.NO_WHEAT_FIELDS, building, 88));
					}
					else if (building.typeId == BuildingID.Orchard && building.structuresData.structures.Count == 0)
					{
						matchList.Add(AddNoOrchardFieldsOverlay<InWorldEntityOverlayNoOrchardFieldsUI>(InWorldEntityOverlayBaseUI.Type.NO_ORCHARD_FIELDS, building, 88));
					}
					else if (building.typeId == BuildingID.Vegetable_Farm && building.structuresData.structures.Count == 0)
					{
						matchList.Add(AddNoVegetableFarmFieldsOverlay<InWorldEntityOverlayNoVegetableFarmFieldsUI>(InWorldEntityOverlayBaseUI.Type.NO_VEGETABLE_FARM_FIELDS, building, 88));
					}

					else if (building.typeId == BuildingID.Cocoa_Farm && building.structuresData.structures.Count == 0)
					{
						matchList.Add(AddNoCocoaFarmFieldsOverlay<InWorldEntityOverlayNoCocoaFarmFieldsUI>(InWorldEntityOverlayBaseUI.Type.NO_COCOA_FARM_FIELDS, building, 88));
					}
				}

				// Churches, storage and trade buildings read their type-specific data without a
				// null check. Storage and trade rule icons are suppressed while the building is
				// under construction.
				if (CustomEnumExt.IsChurch(building.typeId) &&
					building.priorityEntitiesData.priorityEntities.Count == 0)
				{
					matchList.Add(AddNoTargetBuildingsOverlay<InWorldEntityOverlayNoTargetBuildingsUI>(InWorldEntityOverlayBaseUI.Type.NO_TARGET_BUILDINGS, building, 88));
				}

				if (CustomEnumExt.IsStorageBuilding(building.typeId) &&
					!building.temporaryStorageData.hasEverSetRules &&
					!building.IsUnderConstruction())
				{
					matchList.Add(AddNoStorageRulesOverlay<InWorldEntityOverlayNoStorageRulesUI>(InWorldEntityOverlayBaseUI.Type.NO_STORAGE_RULES, building, 87));
				}

				// The trade-rule icon appears only when both the selling rules and the purchase
				// orders are empty.
				if (CustomEnumExt.IsTradeBuilding(building.typeId) &&
					building.tradeTerminalData.sellingRules.Count == 0 &&
					building.tradeTerminalData.purchaseOrders.Count == 0 &&
					!building.IsUnderConstruction())
				{
					matchList.Add(AddNoTradeRulesOverlay<InWorldEntityOverlayNoTradeRulesUI>(InWorldEntityOverlayBaseUI.Type.NO_STORAGE_RULES, building, 87));
				}
				
				// Research detail appears only in FULL mode and only when there is an active
				// project.
				if (building.techResearchData != null &&
					filterMode == FilterMode.FULL)
				{
					BuildingTechResearchProject techResearchProject = building.techResearchData.GetActiveResearchProject();
					if (techResearchProject != null)
					{
						matchList.Add(AddTechResearchOverlay<InWorldEntityOverlayTechResearchUI>(InWorldEntityOverlayBaseUI.Type.TECH_RESEARCH, building, techResearchProject, 4));
					}
				}

				// Rule icons appear in FULL and RULES modes. Transport buildings get one icon per
				// listed item type and direction. Banned-full items use priority 84,
				// banned-except-storage 83, allowed-full 82 and allowed-only-storage 81, with the
				// same values for incoming and outgoing.
				if (filterMode == FilterMode.FULL || filterMode == FilterMode.RULES)
				{
					if (building.IsTransportBuilding())
					{
						foreach (var itemTypeId in building.outgoingBannedFullItemTypeIds)
						{
							matchList.Add(AddTransportRuleOverlay<InWorldEntityOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, building, itemTypeId, TransportRuleType.BLACKLIST_FULL, TransportRuleDirection.Outgoing, 84));
						}
						foreach (var itemTypeId in building.outgoingBannedExceptStorageItemTypeIds)
						{
							matchList.Add(AddTransportRuleOverlay<InWorldEntityOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, building, itemTypeId, TransportRuleType.BLACKLIST_EXCEPTSTORAGE, TransportRuleDirection.Outgoing, 83));
						}
						// The banned sets are iterated directly, while the allowed sets are
						// null-checked first, so only the allowed sets may be absent.
						if (building.outgoingAllowedFullItemTypeIds != null)
						{
							foreach (var itemTypeId in building.outgoingAllowedFullItemTypeIds)
							{
								matchList.Add(AddTransportRuleOverlay<InWorldEntityOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, building, itemTypeId, TransportRuleType.WHITELIST_FULL, TransportRuleDirection.Outgoing, 82));
							}
						}
						if (building.outgoingAllowedOnlyStorageItemTypeIds != null)
						{
							foreach (var itemTypeId in building.outgoingAllowedOnlyStorageItemTypeIds)
							{
								matchList.Add(AddTransportRuleOverlay<InWorldEntityOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, building, itemTypeId, TransportRuleType.WHITELIST_ONLY_STORAGE, TransportRuleDirection.Outgoing, 81));
							}
						}

						foreach (var itemTypeId in building.incomingBannedFullItemTypeIds)
						{
							matchList.Add(AddTransportRuleOverlay<InWorldEntityOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, building, itemTypeId, TransportRuleType.BLACKLIST_FULL, TransportRuleDirection.Incoming, 84));
						}
						foreach (var itemTypeId in building.incomingBannedExceptStorageItemTypeIds)
						{
							matchList.Add(AddTransportRuleOverlay<InWorldEntityOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, building, itemTypeId, TransportRuleType.BLACKLIST_EXCEPTSTORAGE, TransportRuleDirection.Incoming, 83));
						}
						if (building.incomingAllowedFullItemTypeIds != null)
						{
							foreach (var itemTypeId in building.incomingAllowedFullItemTypeIds)
							{
								matchList.Add(AddTransportRuleOverlay<InWorldEntityOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, building, itemTypeId, TransportRuleType.WHITELIST_FULL, TransportRuleDirection.Incoming, 82));
							}
						}
						if (building.incomingAllowedOnlyStorageItemTypeIds != null)
						{
							foreach (var itemTypeId in building.incomingAllowedOnlyStorageItemTypeIds)
							{
								matchList.Add(AddTransportRuleOverlay<InWorldEntityOverlayTransportRuleUI>(InWorldEntityOverlayBaseUI.Type.FLAG_TRANSPORT_RULES, building, itemTypeId, TransportRuleType.WHITELIST_ONLY_STORAGE, TransportRuleDirection.Incoming, 81));
							}
						}

					}

					// The first data object with an import or export hash wins, so at most one
					// 100-priority import/export icon is added. The order tested is construction
					// import, then temporary storage import or export, then incoming import, then
					// outgoing export.
					if (building.constructionIncomingStorageData != null && building.constructionIncomingStorageData.importBuildingHash != null)
					{
						matchList.Add(AddImportExportRulesOverlay<InWorldEntityOverlayImportExportRulesUI>(InWorldEntityOverlayBaseUI.Type.IMPORT_EXPORT_RULES, building, 100));
					}
					else if (building.temporaryStorageData != null && (building.temporaryStorageData.importBuildingHash != null || building.temporaryStorageData.exportBuildingHash != null))
					{
						matchList.Add(AddImportExportRulesOverlay<InWorldEntityOverlayImportExportRulesUI>(InWorldEntityOverlayBaseUI.Type.IMPORT_EXPORT_RULES, building, 100));
					}
					else if (building.incomingStorageData != null && building.incomingStorageData.importBuildingHash != null)
					{
						matchList.Add(AddImportExportRulesOverlay<InWorldEntityOverlayImportExportRulesUI>(InWorldEntityOverlayBaseUI.Type.IMPORT_EXPORT_RULES, building, 100));
					}
					else if (building.outgoingStorageData != null && building.outgoingStorageData.exportBuildingHash != null)
					{
						matchList.Add(AddImportExportRulesOverlay<InWorldEntityOverlayImportExportRulesUI>(InWorldEntityOverlayBaseUI.Type.IMPORT_EXPORT_RULES, building, 100));
					}
				}
			}
		}
		else if (building.militaryData != null && !building.IsUnderConstruction() && building.state != Building.State.DESTRUCTION_COMPLETE)
		{
			// For buildings not owned by the local player, the military icon uses a fixed priority
			// of 20, whether it comes from an alert or from FULL mode.
			if (building.militaryData.IsOnAlert() || filterMode == FilterMode.FULL)
			{
				matchList.Add(AddMilitaryOverlay<InWorldEntityOverlayMilitaryUI>(InWorldEntityOverlayBaseUI.Type.MILITARY, building, 20));
			}
		}
	}

	/// <summary>
	/// Hover only records the flag and does not expand the overlay. Its role is to stop Contract
	/// from collapsing the overlay while the cursor is on it.
	/// </summary>
	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		isMouseOver = true;
	}

	/// <summary>
	/// Clearing the flag before Contract lets the overlay collapse once nothing else is holding it
	/// open.
	/// </summary>
	public virtual void OnPointerExit(PointerEventData eventData)
	{
		isMouseOver = false;
		Contract();
	}

	/// <summary>
	/// Pointer actions are accepted only in the SELECT input mode; the event data is not inspected.
	/// </summary>
	protected bool ValidatePointerInteraction(PointerEventData eventData)
	{
		return InputManager.instance.currentInputState.inputMode == InputManager.InputMode.SELECT;
	}

	protected bool ValidatePointerClick(PointerEventData eventData)
	{
		return eventData.button == PointerEventData.InputButton.Left;
	}
	
	/// <summary>
	/// After the mode and left-button checks, the held hotkeys are tested in a fixed order:
	/// upgrade, prioritise, copy, paste, then Ctrl. Only the first one held acts, and a plain click
	/// selects the building.
	/// </summary>
	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if (!ValidatePointerInteraction(eventData))
		{
			return;
		}
		if (!ValidatePointerClick(eventData))
		{
			return;
		}

		// The upgrade command needs local ownership and CanUpgrade. When either check fails,
		// nothing happens, including no sound.
		if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionUpgrade]))
		{
			// Upgrade
			if (building.ownerData.owner.IsMe() && building.CanUpgrade())
			{
				Game.instance.RecordUserCommand(new ChangeBuildingUpgradeUserCommand(building, true), Player.me);
				MasterAudio.PlaySoundAndForget(AudioManager.instance.upgradeSFX);
			}
		}
		else if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionTogglePrioritisation]))
		{
			// Toggle prioritisation
			if (building.ownerData.owner.IsMe())
			{
				// The toggle sends the opposite of the current isPrioritised value. It is recorded
				// for the building's owner, which the preceding check has confirmed is the local
				// player.
				Game.instance.RecordUserCommand(new ChangeBuildingPrioritisationUserCommand(building.uid, !building.isPrioritised), building.ownerData.owner);
				MasterAudio.PlaySoundAndForget(AudioManager.instance.togglePrioritiseSFX);
			}
		}
		else if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionCopySettings]))
		{
			// Copy settings
			Player.me.clipboardExportBuildingUIdHash.Clear();
			// Copy has no ownership check. It replaces both clipboard sets with the uids of the
			// building's export and import buildings, and skips the building itself so a paste
			// never links a building to itself.
			Player.me.clipboardImportBuildingUIdHash.Clear();
			HashSet<Building> exportBuildings = building.GetExportBuildings();
			// The import source filter depends on whether the building has temporaryStorageData:
			// without it, only STORAGE_RULE sources count; with it, TEMPORARY_STORAGE_RULE and
			// TEMPORARY_STORAGE are combined.
			HashSet<Building> importBuildings = building.GetImportBuildings(building.temporaryStorageData == null ? ItemDemandBase.SourceType.STORAGE_RULE : ItemDemandBase.SourceType.TEMPORARY_STORAGE_RULE | ItemDemandBase.SourceType.TEMPORARY_STORAGE);
			if (exportBuildings != null)
			{
				foreach (var b in exportBuildings)
				{
					if (b != building)
					{
						Player.me.clipboardExportBuildingUIdHash.Add(b.uid);
					}
				}
			}
			if (importBuildings != null)
			{
				foreach (var b in importBuildings)
				{
					if (b != building)
					{
						Player.me.clipboardImportBuildingUIdHash.Add(b.uid);
					}
				}
			}
			MasterAudio.PlaySoundAndForget(AudioManager.instance.copySettingsSFX);
		}
		else if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.SelectionPasteSettings]))
		{
			// Paste settings
			if (building.ownerData.owner.IsMe())
			{
				// Paste sends the clipboard sets as they currently stand, including the
				// construction import set, as one settings command for an owned building.
				Game.instance.RecordUserCommand(new ChangeBuildingSettingsUserCommand(building.uid, Player.me.clipboardExportBuildingUIdHash, Player.me.clipboardImportBuildingUIdHash, Player.me.clipboardConstructionImportBuildingUIdHash), Player.me);
				MasterAudio.PlaySoundAndForget(AudioManager.instance.pasteSettingsSFX);
			}
		}
		else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
		{
			// Ctrl-click opens the construction panel at this building's type and age instead of
			// selecting the building.
			GameUI.instance.constructionPanelUI.JumpToBuild(building.typeId, building.age);
		}
		else
		{
			// The default click selects the building and lets the info panel choose its section
			// automatically.
			GameUI.instance.SelectEntity(building, EntityInfo2PanelUI.Section._AUTO);
		}
	}
}
