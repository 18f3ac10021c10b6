/*
 * Fills the production sub-panel of the item info panel for either a single item or an item
 * category. It shows the current and maximum global production rates, plus one pooled list per
 * producing building type holding the player's buildings of that type. Open clears the source
 * icons, builds the lists and starts listening for the player's building created, destroyed and
 * upgraded events, each of which rebuilds the lists and refreshes. Close returns the pooled
 * elements and stops listening. The item id is used when set; otherwise the category is used.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoProductionUI : ItemInfoSubPanelUI {
    enum CustomProductionGraphType {
        _NONE,
        LOGS,
        NATURAL_RESOURCES,
    }

    [Header("Summary")]
    public TextMeshProUGUI currentRateLbl;
    public TextMeshProUGUI maximumRateLbl;

    [Header("2 to 1 Graph")]

    [Header("Custom Graph")]

    [Header("Buildings")]
    public Transform buildingListHolder;

    private ItemID itemTypeId;
    private Item.Category itemCategory;

    ItemStatsMode itemStatsMode = ItemStatsMode.LAST_DAY;
    /// <summary>
    /// Keyed by building type through BuildingIDComparer. It is filled and emptied within
    /// RefreshBuildingList, so it only holds entries while the lists are being drawn.
    /// </summary>
    Dictionary<BuildingID, List<Building>> outputBuildings = new Dictionary<BuildingID, List<Building>>(new BuildingIDComparer());
    List<ItemInfoProductionBuildingTypeListUI> buildingListUIs = new List<ItemInfoProductionBuildingTypeListUI>();

    ItemIconUI outputIcon = null;
    List<ItemIconUI> sourceIcons = new List<ItemIconUI>();
    /// <summary>
    /// A reused buffer for the building type and age pairs from the codex, cleared on each rebuild.
    /// </summary>
    List<BuildingAge> buildingTypeAges = new List<BuildingAge>();
    List<BuildingProductionRequirement> itemRequirements = null;

    /// <summary>
    /// Only stores the selection; nothing is drawn until Open.
    /// </summary>
    public void Init(ItemID itemTypeId, Item.Category itemCategory) {
        this.itemTypeId = itemTypeId;
        this.itemCategory = itemCategory;
    }

    void AddListeners() {
        // Each subscription is keyed by this panel and the event name, and RemoveListeners passes
        // the same pair to stop it.
        GameEventAggregator.Listen<Building>(this, "meBuildingCreated", Me_onBuildingCreated);
        GameEventAggregator.Listen<Building>(this, "meBuildingDestroyed", Me_onBuildingDestroyed);
        GameEventAggregator.Listen<Building>(this, "meBuildingUpgraded", Me_onBuildingUpgraded);
    }

    void RemoveListeners() {
        GameEventAggregator.StopListening(this, "meBuildingCreated");
        GameEventAggregator.StopListening(this, "meBuildingDestroyed");
        GameEventAggregator.StopListening(this, "meBuildingUpgraded");
    }

    void Me_onBuildingCreated(Building obj) {
        // The lists are rebuilt before Refresh so that the rates are pushed to the new rows.
        RefreshBuildingList();

        Refresh();
    }

    void Me_onBuildingDestroyed(Building obj) {
        RefreshBuildingList();

        Refresh();
    }

    void Me_onBuildingUpgraded(Building obj) {
        RefreshBuildingList();

        Refresh();
    }

    /// <summary>
    /// Only returns the source icons to the pool; nothing is drawn here.
    /// </summary>
    void DrawMain() {
        int count;

        count = sourceIcons.Count;
        while(count-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(sourceIcons[count]);
        }
        sourceIcons.Clear();
    }

    void RefreshBuildingList() {
        outputBuildings.Clear();

        buildingTypeAges.Clear();
        // For a category, the building types for every item in it go into the same buffer, so one
        // type can appear more than once. The TryGetValue below then reuses a single list for that
        // type.
        if(itemTypeId != ItemID._NONE) {
            Game.instance.codex.GetBuildingTypesByItemProduction(itemTypeId, buildingTypeAges);
        } else if(itemCategory != Item.Category._NONE) {
            List<ItemID> items = Game.instance.codex.GetItemsByCategory(itemCategory);

            int count = items.Count;
            while(count-- > 0) {
                Game.instance.codex.GetBuildingTypesByItemProduction(items[count], buildingTypeAges);
            }
        }

        for(int a = 0; a < buildingTypeAges.Count; a++) {
            BuildingAge buildingTypeAge = buildingTypeAges[a];

            List<Building> buildings;
            // Each building type gets one list, borrowed from ReusableData and released once
            // drawing ends.
            if(!outputBuildings.TryGetValue(buildingTypeAge.buildingTypeId, out buildings)) {
                buildings = ReusableData.GetBuildingList();
                outputBuildings[buildingTypeAge.buildingTypeId] = buildings;
            }

            // For natural-resource items, surface and shaft mines stay only if their target
            // natural resource is the one this item maps to. Other building types are kept as
            // fetched.
            if(itemTypeId.IsNaturalResource()) {
                Player.me.GetBuildingsByType<Building>(buildingTypeAge.buildingTypeId, buildingTypeAge.age, buildings);

                int buildingCount = buildings.Count;
                // Walking backwards lets RemoveAt drop an entry without shifting the entries still
                // to be checked.
                while(buildingCount-- > 0) {
                    if(buildings[buildingCount].typeId == BuildingID.Surface_Mine || buildings[buildingCount].typeId == BuildingID.Shaft_Mine) {
                        if(Game.instance.codex.GetNaturalResourceByItemTypeId(itemTypeId) != buildings[buildingCount].productionData.targetNaturalResourceTypeId) {
                            buildings.RemoveAt(buildingCount);
                        }
                    }
                }
            } else if(itemCategory == Item.Category.FUEL) {
                List<ItemID> items = Game.instance.codex.GetItemsByCategory(itemCategory);

                Player.me.GetBuildingsByType<Building>(buildingTypeAge.buildingTypeId, buildingTypeAge.age, buildings);

                int buildingCount = buildings.Count;
                while(buildingCount-- > 0) {
                    if(buildings[buildingCount].typeId == BuildingID.Surface_Mine || buildings[buildingCount].typeId == BuildingID.Shaft_Mine) {
                        bool valid = false;

                        int itemCount = items.Count;
                        while(itemCount-- > 0) {
                            if(buildings[buildingCount].productionData.targetNaturalResourceTypeId == Game.instance.codex.GetNaturalResourceByItemTypeId(items[itemCount])) {
                                valid = true;
                                break;
                            }
                        }

                        if(!valid) {
                            buildings.RemoveAt(buildingCount);
                        }
                    }
                }
            } else {
                Player.me.GetBuildingsByType<Building>(buildingTypeAge.buildingTypeId, buildingTypeAge.age, buildings);
            }
        }

        // The lists are drawn while they are still held, then each is handed back to ReusableData
        // and the dictionary is emptied. The list UIs keep the references they received in Init.
        DrawBuildings();

        foreach(var tuple in outputBuildings) {
            ReusableData.Release(tuple.Value);
        }
        outputBuildings.Clear();
    }

    void DrawBuildings() {
        // Resets every pooled list UI of this type, not only the ones tracked here, then draws one
        // per dictionary entry in enumeration order.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ItemInfoProductionBuildingTypeListUI>();
        buildingListUIs.Clear();

        foreach(var tuple in outputBuildings) {
            ItemInfoProductionBuildingTypeListUI listUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ItemInfoProductionBuildingTypeListUI>();
            listUI.Init(itemTypeId, itemCategory, tuple.Key, tuple.Value);
            listUI.Activate(buildingListHolder);
            buildingListUIs.Add(listUI);
        }
    }

    /// <summary>
    /// Lists are built before the listeners are added, and base.Open then shows the panel.
    /// </summary>
    public override void Open() {
        DrawMain();
        RefreshBuildingList();
        AddListeners();

        base.Open();
    }

    /// <summary>
    /// Uses ItemStatsMode.NOW rather than the itemStatsMode field. Both rates stay 0 when nothing
    /// is selected.
    /// </summary>
    public override void Refresh() {
        float currentRate = 0f;
        float maxRate = 0f;

        if(itemTypeId != ItemID._NONE) {
            Player.me.CalculateGlobalItemProductionScores(itemTypeId, out currentRate, out maxRate, ItemStatsMode.NOW);
        } else if(itemCategory != Item.Category._NONE) {
            Player.me.CalculateGlobalItemCategoryProductionScores(itemCategory, out currentRate, out maxRate, ItemStatsMode.NOW);
        }

        currentRateLbl.text = currentRate.ToString("0.0");
        maximumRateLbl.text = maxRate.ToString("0.0");

        int buildingListCount = buildingListUIs.Count;
        while(buildingListCount-- > 0) {
            buildingListUIs[buildingListCount].Refresh();
        }
    }

    public override void Close() {
        int count;

        count = sourceIcons.Count;
        while(count-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(sourceIcons[count]);
        }
        sourceIcons.Clear();

        if(outputIcon != null) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(outputIcon);
        }

        // All pooled list UIs of this type are reset, as in DrawBuildings, and the tracking
        // collections are emptied before the listeners are removed.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ItemInfoProductionBuildingTypeListUI>();
        buildingListUIs.Clear();
        outputBuildings.Clear();

        RemoveListeners();

        base.Close();
    }
}
