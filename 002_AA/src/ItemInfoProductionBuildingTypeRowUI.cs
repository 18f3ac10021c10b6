/*
 * Displays one building as a row. The row shows the building's icon and name, the optimal
 * production rate for the tracked item or category, an on/off fill for whether it is idle, and a
 * strip of status overlay icons. Init caches the building and draws everything. Activate attaches
 * handlers to the building's events and to its optional military, needs, priority-layer, structure
 * and storage data, and Deactivate removes the same handlers before dropping the building. Most
 * handlers rebuild only the icon group named by a RefreshTypes value. Refresh, called from the
 * parent list, redraws the rate.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoProductionBuildingTypeRowUI : AssetPoolItem {
    public Image iconImg;
    public TextMeshProUGUI titleLbl;
    public RectTransform mainTrans;
    public TextMeshProUGUI productionLbl;
    public RawImage backgroundBar;
    public RawImage progressBar;
    public Transform iconHolderTfm;
    public Color backgroundBarDefaultCol;
    public Color backgroundBarWarning1Col;
    public Color backgroundBarWarning2Col;
    public Color backgroundBarOverdrive1Col;
    public Color backgroundBarOverdrive2Col;

    [Header("Production Rate")]
    public Image productionFillImg;
    public Image productionFill2Img;
    public TextMeshProUGUI productionRateLbl;

    private Building building;
    private ItemID itemTypeId;
    private Item.Category itemCategory;
    List<InWorldEntityOverlayBaseUI> icons = new List<InWorldEntityOverlayBaseUI>();

    bool isWarningFlashing = false;
    bool isOverdriveFlashing = false;

    /// <summary>
    /// building must be set here before Activate() runs, because Activate() dereferences it to
    /// subscribe. _ALL builds the full icon set once, and later events rebuild icons group by
    /// group.
    /// </summary>
    public void Init(Building building, ItemID itemTypeId, Item.Category itemCategory) {
        this.building = building;
        this.itemTypeId = itemTypeId;
        this.itemCategory = itemCategory;

        RefreshMain();
        Refresh();
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes._ALL);
    }

    /// <summary>
    /// Each subscription sits under the same condition as its removal in Deactivate. Edit the two
    /// methods together so every handler added is also removed.
    /// </summary>
    public override void Activate() {
        building.onStateUpdated += Building_onStateUpdated;

        // activeNeedsData and militaryData can be null for buildings without those parts, and
        // these checks skip them.
        if(building.activeNeedsData != null) {
            building.activeNeedsData.onSatisfactionChanged += ActiveNeedsData_onSatisfactionChanged;
        }

        building.onItemDemandAdded += Building_onItemDemandAdded;
        building.onItemCategoryDemandAdded += Building_onItemCategoryDemandAdded;
        building.onItemDemandRemoved += Building_onItemDemandRemoved;
        building.onItemCategoryDemandRemoved += Building_onItemCategoryDemandRemoved;

        building.onNameChanged += Building_onNameChanged;
        building.onUpgraded += Building_onUpgraded;

        if(building.militaryData != null) {
            building.militaryData.onBuildingsInRangeChanged += MilitaryData_onBuildingsInRangeChanged;
            building.militaryData.onLoadingStateChanged += MilitaryData_onReloadStateChanged;
            building.militaryData.onRepairStateChanged += MilitaryData_onRepairStateChanged;
            building.militaryData.onHitPointsChanged += MilitaryData_onHitPointsChanged;
        }

        // The sleeping-worker event is raised on the building itself, but it is only wired up for
        // buildings that have productionData.
        if(building.productionData != null) {
            building.onWorkerSleepingStateChanged += Building_onWorkerSleepingStateChanged;
        }

        building.onFlagAdded += Building_onFlagAdded;
        building.onFlagRemoved += Building_onFlagRemoved;

        if(building.typeId.IsTreePlanter()) {
            building.priorityLayersData.onChangeLayers += PriorityLayersData_onChangeLayers;
        }

        // All three farm checks attach the same structure handler. Deactivate repeats the
        // identical three checks so that whatever is added here is taken off again.
        if(building.typeId.IsSheepFarm()) {
            building.structuresData.onStructuresChanged += StructuresData_onStructuresChanged;
        }
        if(building.typeId.IsCowFarm()) {
            building.structuresData.onStructuresChanged += StructuresData_onStructuresChanged;
        }
        if(building.typeId.IsWheatFarm()) {
            building.structuresData.onStructuresChanged += StructuresData_onStructuresChanged;
        }

        // Storage buildings are assumed to carry temporaryStorageData, because it is dereferenced
        // without a null check.
        if(building.typeId.IsStorageBuilding()) {
            building.temporaryStorageData.onRulesChanged += TemporaryStorageData_onRulesChanged;
        }

        base.Activate();
    }

    /// <summary>
    /// The building reference is cleared only after every unsubscribe, because each removal still
    /// reads it.
    /// </summary>
    public override void Deactivate() {
        building.onStateUpdated -= Building_onStateUpdated;

        if(building.activeNeedsData != null) {
            building.activeNeedsData.onSatisfactionChanged -= ActiveNeedsData_onSatisfactionChanged;
        }

        building.onItemDemandAdded -= Building_onItemDemandAdded;
        building.onItemCategoryDemandAdded -= Building_onItemCategoryDemandAdded;
        building.onItemDemandRemoved -= Building_onItemDemandRemoved;
        building.onItemCategoryDemandRemoved -= Building_onItemCategoryDemandRemoved;

        building.onNameChanged -= Building_onNameChanged;
        building.onUpgraded -= Building_onUpgraded;

        if(building.militaryData != null) {
            building.militaryData.onBuildingsInRangeChanged -= MilitaryData_onBuildingsInRangeChanged;
            building.militaryData.onLoadingStateChanged -= MilitaryData_onReloadStateChanged;
            building.militaryData.onRepairStateChanged -= MilitaryData_onRepairStateChanged;
            building.militaryData.onHitPointsChanged -= MilitaryData_onHitPointsChanged;
        }

        if(building.productionData != null) {
            building.onWorkerSleepingStateChanged -= Building_onWorkerSleepingStateChanged;
        }

        building.onFlagAdded -= Building_onFlagAdded;
        building.onFlagRemoved -= Building_onFlagRemoved;

        if(building.typeId.IsTreePlanter()) {
            building.priorityLayersData.onChangeLayers -= PriorityLayersData_onChangeLayers;
        }

        if(building.typeId.IsSheepFarm()) {
            building.structuresData.onStructuresChanged -= StructuresData_onStructuresChanged;
        }
        if(building.typeId.IsCowFarm()) {
            building.structuresData.onStructuresChanged -= StructuresData_onStructuresChanged;
        }
        if(building.typeId.IsWheatFarm()) {
            building.structuresData.onStructuresChanged -= StructuresData_onStructuresChanged;
        }

        if(building.typeId.IsStorageBuilding()) {
            building.temporaryStorageData.onRulesChanged -= TemporaryStorageData_onRulesChanged;
        }

        building = null;

        // Icons go back to the pool after the building is dropped; ClearIcons does not read
        // building.
        ClearIcons();

        base.Deactivate();
    }

    void Building_onNameChanged(Entity entity) {
        RefreshMain();
    }

    /// <summary>
    /// Redraws the sprite and name, then rebuilds only the STATE icon group.
    /// </summary>
    void Building_onUpgraded(Building obj) {
        RefreshMain();

        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.STATE);
    }

    void Building_onItemDemandAdded(ItemDemand obj) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.DEMAND);
    }

    void Building_onItemCategoryDemandAdded(ItemCategoryDemand obj) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.DEMAND);
    }

    void Building_onItemDemandRemoved(ItemDemand obj) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.DEMAND);
    }

    void Building_onItemCategoryDemandRemoved(ItemCategoryDemand obj) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.DEMAND);
    }

    void ActiveNeedsData_onSatisfactionChanged(BuildingActiveNeedsData.SatisfactionState obj) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.ACTIVE_NEEDS);
    }

    void EnergyConsumptionData_onEnergySupplyStateChanged(EntityEnergyConsumptionData.SupplyState prevSupplyState, EntityEnergyConsumptionData.SupplyState newSupplyState) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.ENERGY);
    }

    void Building_onStateUpdated(Building.State obj) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.STATE);
    }

    void MilitaryData_onBuildingsInRangeChanged() {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.MILITARY);
    }

    void MilitaryData_onReloadStateChanged(bool obj) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.MILITARY);
    }

    void MilitaryData_onRepairStateChanged(bool obj) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.MILITARY);
    }

    void MilitaryData_onHitPointsChanged(bool obj) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.MILITARY);
    }

    void Building_onWorkerSleepingStateChanged(Unit arg1, bool arg2) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.SLEEP);
    }

    void Building_onFlagAdded(Flag obj, Building building) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.FLAGS);
    }

    void Building_onFlagRemoved(Flag obj, Building building) {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.FLAGS);
    }

    void PriorityLayersData_onChangeLayers() {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.PRIORITY_LAYERS);
    }

    void StructuresData_onStructuresChanged() {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.STRUCTURES);
    }

    void TemporaryStorageData_onRulesChanged() {
        RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes.STORAGE_RULES);
    }

    /// <summary>
    /// The sprite comes from IconManager for this building instance, and the title from its current
    /// name. This runs again on rename and on upgrade.
    /// </summary>
    void RefreshMain() {
        iconImg.sprite = IconManager.instance.GetSpriteIcon(building);
        titleLbl.text = building.GetName();
    }

    /// <summary>
    /// rate stays 0 when neither an item nor a category is set, or when the dictionary has no
    /// entry, because TryGetValue writes 0 on a miss. The item id takes priority over the category.
    /// When either is set, the building must have productionData.
    /// </summary>
    public void Refresh() {
        float rate = 0f;
        if(itemTypeId != ItemID._NONE) {
            building.productionData.optimalItemProductionRates.TryGetValue(itemTypeId, out rate);
        } else if(itemCategory != Item.Category._NONE) {
            building.productionData.optimalItemCategoryProductionRates.TryGetValue(itemCategory, out rate);
        }

        bool isIdle = building.IsIdle();

        // The "0.0" format rounds to one decimal; for example, a stored rate of 2.36 shows as
        // "2.4".
        productionRateLbl.text = rate.ToString("0.0");
        // Both fills act as a single on/off indicator, 0 when idle and full otherwise; they do not
        // show a fraction of the rate.
        productionFillImg.fillAmount = productionFill2Img.fillAmount = isIdle ? 0f : 1f;
    }

    void ClearIcons() {
        int count = icons.Count;
        while(count-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(icons[count]);
        }
        icons.Clear();
    }

    /// <summary>
    /// Every current icon is returned to the pool before GetOverlays refills the list for the given
    /// refreshTypes under the BUILDING_ROW filter. Each result is switched to UI mode and then
    /// activated under iconHolderTfm.
    /// </summary>
    void RefreshIcons(InWorldEntityOverlayHolderUI.RefreshTypes refreshTypes) {
        ClearIcons();

        InWorldEntityOverlayHolderUI.GetOverlays(icons, building, refreshTypes, InWorldEntityOverlayHolderUI.FilterMode.BUILDING_ROW);

        int iconCount = icons.Count;
        for(int a = 0; a < iconCount; a++) {
            icons[a].SetMode(InWorldEntityOverlayBaseUI.Mode.UI);
            icons[a].Activate(iconHolderTfm);
        }
    }

    public void ClickGoTo() {
        // Centres the camera on the ground location of the building's main base layer, then
        // selects the building in the info panel with its section chosen automatically.
        CameraManager.instance.CentreOnFloorPosition(GameRender.instance.floorRender.GetGroundLocation(building.occupierData.mainBaseLayer, -1), 0.35f);

        GameUI.instance.SelectEntity(building, EntityInfo2PanelUI.Section._AUTO);
    }

    public void ClickPrioritise() {
        // Priority is not set directly. A user command with the building uid and the negated
        // current flag is recorded for the building's owner.
        Game.instance.RecordUserCommand(new ChangeBuildingPrioritisationUserCommand(building.uid, !building.isPrioritised), building.ownerData.owner);
    }
}
