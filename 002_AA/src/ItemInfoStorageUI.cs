/*
 * Runs the storage tab of the item info panel for either one item or a whole item category. The
 * tab shows a total-quantity label, a history graph for the last day or week, and a stack of
 * lists, one per building type. Init stores the filter. Open draws the graph, collects the
 * building lists, and then subscribes to building created and destroyed, storage-rule and
 * quantity-history events. Close returns the lists to the pool and unsubscribes. Building events
 * and rule changes rebuild all the lists, while history changes redraw only the graph. Refresh
 * updates the total and forwards to each list. Lists are added in this order: storage buildings
 * that hold or plan for the item, space ports that trade it, and building types that produce it.
 */
using System.Collections.Generic;
using ChartAndGraph;
using I2.Loc;
using TMPro;
using UnityEngine;

public class ItemInfoStorageUI : ItemInfoSubPanelUI
{
    [Header("Header")]
    public TextMeshProUGUI amountLbl;
    public TextMeshProUGUI changeLbl;

    [Header("Graph")]
    public GraphChartBase graph;

    public TextMeshProUGUI vertAxisTopLbl;
    public TextMeshProUGUI vertAxisMiddleLbl;
    public TextMeshProUGUI vertAxisBottomLbl;
    public TextMeshProUGUI horAxisLeftLbl;

    public Transform buildingListHolder;
    private List<Building> storageBuildings = new List<Building>();
    private List<ItemInfoStorageBuildingTypeListUI> buildingListUIs = new List<ItemInfoStorageBuildingTypeListUI>();
    /// <summary>
    /// Both dictionaries are scratch space for DrawBuildings, grouping buildings by type id. They
    /// are cleared at the start and end of every draw.
    /// </summary>
    private Dictionary<BuildingID, List<Building>> storageBuildingsDict = new Dictionary<BuildingID, List<Building>>(new BuildingIDComparer());
    private Dictionary<BuildingID, List<Building>> tradeTerminalBuildingsDict = new Dictionary<BuildingID, List<Building>>(new BuildingIDComparer());
    private ItemID itemTypeId;
    private Item.Category itemCategory;
    /// <summary>
    /// The mode starts at LAST_DAY. Open reapplies it with force, so the axis label and graph are
    /// drawn even though the mode has not changed.
    /// </summary>
    private ItemStatsMode statsMode = ItemStatsMode.LAST_DAY;
    /// <summary>
    /// This holds the building type and age pairs that produce the item, or any item in the
    /// category. GetBuildingTypesByItemProduction appends to it, and it is cleared on every draw.
    /// </summary>
    private List<BuildingAge> buildingTypeAges = new List<BuildingAge>();

    public void Init(ItemID storageItemTypeId, Item.Category itemCategory)
    {
        itemTypeId = storageItemTypeId;
        this.itemCategory = itemCategory;
    }

    private void AddListeners()
    {
        GameEventAggregator.Listen<Building>(this, "meBuildingCreated", Me_onBuildingCreated);
        GameEventAggregator.Listen<Building>(this, "meBuildingDestroyed", Me_onBuildingDestroyed);
        GameEventAggregator.Listen(this, "meStorageRulesChanged", Me_onStorageRulesChanged);
        GameEventAggregator.Listen(this, "ME_ITEM_QUANTITY_HISTORY_CHANGED", Me_onQuantityHistoryChanged);
    }

    private void RemoveListeners()
    {
        GameEventAggregator.StopListening(this, "meBuildingCreated");
        GameEventAggregator.StopListening(this, "meBuildingDestroyed");
        GameEventAggregator.StopListening(this, "meStorageRulesChanged");
        GameEventAggregator.StopListening(this, "ME_ITEM_QUANTITY_HISTORY_CHANGED");
    }

    private void Me_onBuildingCreated(Building obj)
    {
        RefreshBuildingList();
    }

    private void Me_onBuildingDestroyed(Building obj)
    {
        RefreshBuildingList();
    }

    private void Me_onStorageRulesChanged()
    {
        RefreshBuildingList();
    }

    private void Me_onQuantityHistoryChanged()
    {
        RefreshGraph();
    }

    private void RefreshBuildingList()
    {
        storageBuildings.Clear();
        Player.me.GetStorageBuildings(storageBuildings);
        DrawBuildings();
    }

    /// <summary>
    /// Hands the list UIs back through the pool manager's type-wide reset, then forgets the local
    /// references.
    /// </summary>
    private void ClearBuildings()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ItemInfoStorageBuildingTypeListUI>();
        buildingListUIs.Clear();
    }

    private void DrawBuildings()
    {
        ClearBuildings();
        storageBuildingsDict.Clear();
        tradeTerminalBuildingsDict.Clear();
        buildingTypeAges.Clear();
        ItemInfoStorageBuildingTypeListUI listUI;
        // The item filter takes precedence. In category mode, producers of every item in the
        // category are appended to buildingTypeAges.
        if (itemTypeId != ItemID._NONE)
        {
            Game.instance.codex.GetBuildingTypesByItemProduction(itemTypeId, buildingTypeAges);
        }
        else if (itemCategory != Item.Category._NONE)
        {
            List<ItemID> itemsByCategory = Game.instance.codex.GetItemsByCategory(itemCategory);
            for (int i = itemsByCategory.Count; i-- > 0;)
            {
                Game.instance.codex.GetBuildingTypesByItemProduction(itemsByCategory[i], buildingTypeAges);
            }
        }
        List<Building> list;
        // Each storage entry's owning entity is cast to Building. With an item filter, a building
        // qualifies if it has a prepared rule for the item or holds more than zero of it. In
        // category mode, it qualifies if any item in the category passes that same test. With
        // neither filter, nothing is grouped.
        for (int i = Player.me.buildingStorageDatas.Count; i-- > 0;)
        {
            BuildingStorageData buildingStorageData = Player.me.buildingStorageDatas[i];
            Building building = (Building)buildingStorageData.entity;
            if (itemTypeId != ItemID._NONE)
            {
                if (!buildingStorageData.HasPreparedRule(itemTypeId) && buildingStorageData.GetAmountOfItem(itemTypeId) <= 0)
                {
                    continue;
                }

                if (storageBuildingsDict.TryGetValue(building.typeId, out list))
                {
                    list.Add(building);
                }
                else
                {
                    storageBuildingsDict.Add(building.typeId, new List<Building>
                    {
                        building
                    });
                }

                continue;
            }

            if (itemCategory == Item.Category._NONE)
            {
                continue;
            }

            foreach (ItemID categoryItemId in Game.instance.codex.GetItemsByCategory(itemCategory))
            {
                if (!buildingStorageData.HasPreparedRule(categoryItemId) && buildingStorageData.GetAmountOfItem(categoryItemId) <= 0)
                {
                    continue;
                }

                if (storageBuildingsDict.TryGetValue(building.typeId, out list))
                {
                    list.Add(building);
                }
                else
                {
                    storageBuildingsDict.Add(building.typeId, new List<Building>
                    {
                        building
                    });
                }

                // The loop stops at the first matching item, so a building appears only once in
                // its type's list even when it stores several items from the category.
                break;
            }
        }

        // One list UI is created for each storage building type, and each receives the List object
        // from the dictionary itself.
        foreach (KeyValuePair<BuildingID, List<Building>> storagePair in storageBuildingsDict)
        {
            listUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ItemInfoStorageBuildingTypeListUI>();
            listUI.Init(itemTypeId, itemCategory, storagePair.Key, storagePair.Value);
            listUI.Activate(buildingListHolder);
            buildingListUIs.Add(listUI);
        }

        List<Building> spacePorts;
        // Space ports are only considered under an item filter. A port qualifies if it has a
        // purchase order for the item or holds more than zero of it in outgoing storage. In
        // category mode, no trade-terminal lists are produced.
        if (Player.me.buildingsDict.TryGetValue(BuildingID.Space_Port, out spacePorts))
        {
            for (int i = spacePorts.Count; i-- > 0;)
            {
                Building spacePort = spacePorts[i];
                if (itemTypeId != ItemID._NONE && (spacePort.tradeTerminalData.HasPurchaseOrder(itemTypeId) || spacePort.outgoingStorageData.GetAmountOfItem(itemTypeId) > 0))
                {
                    if (tradeTerminalBuildingsDict.TryGetValue(spacePort.typeId, out var terminalList))
                    {
                        terminalList.Add(spacePort);
                    }
                    else
                    {
                        tradeTerminalBuildingsDict.Add(spacePort.typeId, new List<Building>
                        {
                            spacePort
                        });
                    }
                }
            }
        }

        List<Building> largeSpacePorts;
        // Large space ports go through the same test and are grouped under their own type id,
        // which gives them a separate list.
        if (Player.me.buildingsDict.TryGetValue(BuildingID.Space_Port_Large, out largeSpacePorts))
        {
            for (int i = largeSpacePorts.Count; i-- > 0;)
            {
                Building largeSpacePort = largeSpacePorts[i];
                if (itemTypeId != ItemID._NONE && (largeSpacePort.tradeTerminalData.HasPurchaseOrder(itemTypeId) || largeSpacePort.outgoingStorageData.GetAmountOfItem(itemTypeId) > 0))
                {
                    if (tradeTerminalBuildingsDict.TryGetValue(largeSpacePort.typeId, out var largeTerminalList))
                    {
                        largeTerminalList.Add(largeSpacePort);
                    }
                    else
                    {
                        tradeTerminalBuildingsDict.Add(largeSpacePort.typeId, new List<Building>
                        {
                            largeSpacePort
                        });
                    }
                }
            }
        }

        // Trade-terminal lists are activated after the storage lists, so they appear below them
        // under buildingListHolder.
        foreach (KeyValuePair<BuildingID, List<Building>> terminalPair in tradeTerminalBuildingsDict)
        {
            listUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ItemInfoStorageBuildingTypeListUI>();
            listUI.Init(itemTypeId, itemCategory, terminalPair.Key, terminalPair.Value);
            listUI.Activate(buildingListHolder);
            buildingListUIs.Add(listUI);
        }

        // Producer lists come last, one for each type and age pair. Surface mines and shaft mines
        // are narrowed to those whose target natural resource matches the item, or any item in the
        // category. Every other producer type shows all of its buildings of that type and age.
        foreach (BuildingAge buildingTypeAge in buildingTypeAges)
        {
            Debug.LogFormat("** buildingAge: {0}", buildingTypeAge);
            listUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ItemInfoStorageBuildingTypeListUI>();
            if (buildingTypeAge.buildingTypeId == BuildingID.Surface_Mine)
            {
                List<Building> buildingList = ReusableData.GetBuildingList();
                // Surface mines are read from the collection for this pair's age. Each mine's
                // production data is cast to the resource-collector data type to read its target
                // resource.
                foreach (Building mine in Player.me.ageBuildingsDict[buildingTypeAge.age][buildingTypeAge.buildingTypeId])
                {
                    bool isMatch = false;
                    if (itemTypeId != ItemID._NONE)
                    {
                        if ((mine.productionData as BuildingProductionResourceCollectorData).targetNaturalResourceTypeId == Game.instance.codex.GetNaturalResourceByItemTypeId(itemTypeId))
                        {
                            isMatch = true;
                        }
                    }
                    else if (itemCategory != Item.Category._NONE)
                    {
                        foreach (ItemID categoryItemId in Game.instance.codex.GetItemsByCategory(itemCategory))
                        {
                            if ((mine.productionData as BuildingProductionResourceCollectorData).targetNaturalResourceTypeId == Game.instance.codex.GetNaturalResourceByItemTypeId(categoryItemId))
                            {
                                isMatch = true;
                                break;
                            }
                        }
                    }

                    if (isMatch)
                    {
                        buildingList.Add(mine);
                    }
                }

                listUI.Init(itemTypeId, itemCategory, buildingTypeAge.buildingTypeId, buildingList);
                // The filtered list was borrowed from ReusableData and is handed back right after
                // Init.
                ReusableData.Release(buildingList);
            }
            else if (buildingTypeAge.buildingTypeId == BuildingID.Shaft_Mine)
            {
                List<Building> buildingList = ReusableData.GetBuildingList();
                // Shaft mines are taken from buildingsDict by type, without regard to age. They
                // are matched through the mountain-mine production data.
                foreach (Building shaftMine in Player.me.buildingsDict[buildingTypeAge.buildingTypeId])
                {
                    bool isMatch = false;
                    if (itemTypeId != ItemID._NONE)
                    {
                        if ((shaftMine.productionData as BuildingProductionMountainMineData).targetNaturalResourceTypeId == Game.instance.codex.GetNaturalResourceByItemTypeId(itemTypeId))
                        {
                            isMatch = true;
                        }
                    }
                    else if (itemCategory != Item.Category._NONE)
                    {
                        foreach (ItemID categoryItemId in Game.instance.codex.GetItemsByCategory(itemCategory))
                        {
                            if ((shaftMine.productionData as BuildingProductionMountainMineData).targetNaturalResourceTypeId == Game.instance.codex.GetNaturalResourceByItemTypeId(categoryItemId))
                            {
                                isMatch = true;
                                break;
                            }
                        }
                    }

                    if (isMatch)
                    {
                        buildingList.Add(shaftMine);
                    }
                }

                listUI.Init(itemTypeId, itemCategory, buildingTypeAge.buildingTypeId, buildingList);
                ReusableData.Release(buildingList);
            }
            else
            {
                // Other producers pass the age collection itself, so a later redraw of that list
                // UI sees buildings that were added to the collection or removed from it.
                listUI.Init(itemTypeId, itemCategory, buildingTypeAge.buildingTypeId, Player.me.ageBuildingsDict[buildingTypeAge.age][buildingTypeAge.buildingTypeId]);
            }

            listUI.Activate(buildingListHolder);
            buildingListUIs.Add(listUI);
        }

        // Only the dictionaries are emptied here. The list UIs keep the List objects that were
        // stored in them.
        storageBuildingsDict.Clear();
        tradeTerminalBuildingsDict.Clear();
    }

    /// <summary>
    /// The graph and lists are drawn before the listeners are added, so events only ever act on a
    /// panel that is already populated.
    /// </summary>
    public override void Open()
    {
        ChangeStatsMode(statsMode, true);
        RefreshBuildingList();
        AddListeners();
        base.Open();
    }

    /// <summary>
    /// A repeat of the current mode is ignored unless isForce is set. Otherwise the left axis label
    /// is set to that mode's start-time text and the graph is redrawn.
    /// </summary>
    private void ChangeStatsMode(ItemStatsMode statsMode, bool isForce = false)
    {
        if (this.statsMode == statsMode && !isForce)
        {
            return;
        }

        this.statsMode = statsMode;
        switch (statsMode)
        {
            case ItemStatsMode.LAST_DAY:
                horAxisLeftLbl.text = LocalizationManager.GetTranslation("GraphStartTime_Day");
                break;
            case ItemStatsMode.LAST_WEEK:
                horAxisLeftLbl.text = LocalizationManager.GetTranslation("GraphStartTime_Week");
                break;
            case ItemStatsMode.LAST_MONTH:
                horAxisLeftLbl.text = LocalizationManager.GetTranslation("GraphStartTime_Month");
                break;
        }

        RefreshGraph();
    }

    /// <summary>
    /// The total comes from the player's per-item or per-category quantity dictionary. A missing
    /// key leaves amount at 0, because TryGetValue outputs the default value.
    /// </summary>
    public override void Refresh()
    {
        int amount = 0;
        if (itemTypeId != ItemID._NONE)
        {
            Player.me.itemQuantityDict.TryGetValue(itemTypeId, out amount);
        }
        else if (itemCategory != Item.Category._NONE)
        {
            Player.me.itemCategoryQuantityDict.TryGetValue(itemCategory, out amount);
        }

        amountLbl.text = amount.ToString();
        for (int i = buildingListUIs.Count; i-- > 0;)
        {
            buildingListUIs[i].Refresh();
        }
    }

    /// <summary>
    /// Rebuilds the single "Data1" series inside one batch, using a manual vertical view anchored
    /// at 0. The history queue is chosen by mode and filter. LAST_MONTH has no lookup here, so in
    /// that mode the series gets no points and the scale is 0.
    /// </summary>
    private void RefreshGraph()
    {
        graph.DataSource.StartBatch();
        graph.DataSource.AutomaticVerticallView = false;
        graph.DataSource.VerticalViewOrigin = 0.0;
        graph.DataSource.ClearCategory("Data1");
        int maxQuantity = 0;
        Queue<int> queue = null;

        if (statsMode == ItemStatsMode.LAST_DAY)
        {
            if (itemTypeId != ItemID._NONE)
            {
                Player.me.itemQuantityDayHistoryDict.TryGetValue(itemTypeId, out queue);
            }
            else if (itemCategory != Item.Category._NONE)
            {
                Player.me.itemCategoryQuantityDayHistoryDict.TryGetValue(itemCategory, out queue);
            }
        }
        else if (statsMode == ItemStatsMode.LAST_WEEK)
        {
            if (itemTypeId != ItemID._NONE)
            {
                Player.me.itemQuantityWeekHistoryDict.TryGetValue(itemTypeId, out queue);
            }
            else if (itemCategory != Item.Category._NONE)
            {
                Player.me.itemCategoryQuantityWeekHistoryDict.TryGetValue(itemCategory, out queue);
            }
        }

        int paddingCount = 0;
        int pointIndex = 0;
        if (queue != null)
        {
            // Zero points are added on the left so the series spans the whole period. For example,
            // a week queue of 20 entries gets 8 zero points at indices 0 to 7, and its values take
            // indices 8 to 27. If a queue already holds more entries than expected, the padding is
            // negative and the loop adds nothing.
            paddingCount = statsMode switch
            {
                ItemStatsMode.LAST_DAY => Game.instance.codex.playerInfo.playerItemQuantityRecordsPerDay - queue.Count,
                ItemStatsMode.LAST_WEEK => 28 - queue.Count,
                _ => 0,
            };
        }

        for (pointIndex = 0; pointIndex < paddingCount; pointIndex++)
        {
            graph.DataSource.AddPointToCategory("Data1", pointIndex, 0.0);
        }

        if (queue != null)
        {
            // The queue is enumerated from head to tail, and its largest value becomes the
            // vertical view size.
            foreach (int quantity in queue)
            {
                if (quantity > maxQuantity)
                {
                    maxQuantity = quantity;
                }

                graph.DataSource.AddPointToCategory("Data1", pointIndex, quantity);
                pointIndex++;
            }
        }

        // The top label shows the peak and the middle label shows half the peak, rounded. For
        // example, a peak of 7 gives 3.5, which rounds to 4. An empty or missing history gives 0
        // for both labels.
        graph.DataSource.VerticalViewSize = maxQuantity;
        vertAxisTopLbl.text = maxQuantity.ToString();
        vertAxisMiddleLbl.text = Mathf.RoundToInt((float)maxQuantity / 2f).ToString();
        graph.DataSource.EndBatch();
    }

    /// <summary>
    /// Lists are returned before the listeners are removed. Any building event still delivered in
    /// between rebuilds through RefreshBuildingList.
    /// </summary>
    public override void Close()
    {
        ClearBuildings();
        RemoveListeners();
        base.Close();
    }

    /// <summary>
    /// Toggle callbacks fire for both on and off. Only the toggle turning on changes the mode, and
    /// no handler here selects LAST_MONTH.
    /// </summary>
    public void ClickViewModeLastDay(bool isOn)
    {
        if (isOn)
        {
            ChangeStatsMode(ItemStatsMode.LAST_DAY);
        }
    }

    public void ClickViewModeLastWeek(bool isOn)
    {
        if (isOn)
        {
            ChangeStatsMode(ItemStatsMode.LAST_WEEK);
        }
    }
}
