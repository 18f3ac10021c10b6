using System.Collections.Generic;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The selected entity's info panel. It shows one section at a time (_AUTO picks the one that
/// suits the entity's state); side panels opened from a section close when the section changes.
/// While not closeable (a tutorial points at it) the close button is hidden and Deactivate is
/// ignored.
/// </summary>
public class EntityInfo2PanelUI : MonoBehaviour
{
    public enum Section
    {
        _AUTO,
        SUMMARY,
        BUILDING_CONSTRUCTION,
        BUILDING_DECONSTRUCTION,
        BUILDING_PRODUCTION,
        BUILDING_STRUCTURES,
        FLAG_RULES,
        TRANSPORT_BOAT_COLONY_SHIP,
        BUILDING_TECH_RESEARCH,
        BUILDING_TECH_RESEARCH_STATS,
        STATION_TRAINS,
        TRAIN_CONTROL,
        TRAIN_READY,
        TRADE_TERMINAL_ORDERS
    }

    public Button closeBtn;
    public List<GameObject> sidePanelGrps = new List<GameObject>();
    /// <summary>
    /// The help box a section opens about itself, shown as a side panel.
    /// </summary>
    public HelpPanelUI helpPanelUI;
    public EntityInfoSelectMarketContractSidePanelUI selectMarketContractSidePanelUI;

    [Header("Sections")]
    public EntitySummaryUI summaryUI;
    public EntityBuildingStructuresUI buildingStructuresUI;
    public EntityBuildingTechResearchUI buildingTechResearchUI;
    public EntityBuildingTechResearchStatsUI buildingTechResearchStatsUI;
    public EntityStationTrainsUI stationTrainsUI;
    public EntityTrainControlUI trainControlUI;
    public EntityTrainReadyUI trainReadyUI;
    public EntityTradeTerminalOrdersUI tradeTerminalOrdersUI;
    /// <summary>
    /// Shown beside any section of a tree planter.
    /// </summary>
    public EntityBuildingPriorityLayersUI buildingPriorityLayersUI;
    public EntityInfo2CommandPanelUI commandPanelUI;

    /// <summary>
    /// Real seconds between refreshes of the open section.
    /// </summary>
    public float refreshDelay = 0.25f;

    public Entity entity { get; private set; }
    public Section currentSection { get; private set; }

    private bool isCloseable = true;
    private EntitySubInfoUI currentSubInfoUI;
    private float nextRefreshTime;

    void Awake()
    {
        // Every section starts hidden, as in the scene; GoToSection shows one.
        foreach (EntitySubInfoUI subInfo in new EntitySubInfoUI[] { summaryUI, buildingStructuresUI, buildingTechResearchUI, buildingTechResearchStatsUI, stationTrainsUI, trainControlUI, trainReadyUI, tradeTerminalOrdersUI, buildingPriorityLayersUI })
        {
            subInfo.gameObject.SetActive(false);
        }
        selectMarketContractSidePanelUI.gameObject.SetActive(false);
    }

    public void Activate(Entity entity, Section section)
    {
        this.entity = entity;
        gameObject.SetActive(true);
        GoToSection(section);
    }

    public void Deactivate()
    {
        if (!isCloseable)
        {
            return;
        }
        CloseSidePanels();
        foreach (EntitySubInfoUI subInfo in GetComponentsInChildren<EntitySubInfoUI>())
        {
            subInfo.Close();
        }
        currentSubInfoUI = null;
        commandPanelUI.UnInit();
        entity = null;
        gameObject.SetActive(false);
    }

    public void GoToSection(Section section)
    {
        CloseSidePanels();
        if (currentSubInfoUI != null)
        {
            currentSubInfoUI.Close();
        }
        currentSection = section == Section._AUTO ? GetAutoSection(entity) : section;
        currentSubInfoUI = GetSubInfoUI(currentSection);
        currentSubInfoUI.BaseInit(this);
        switch (currentSection)
        {
            case Section.BUILDING_STRUCTURES:
                buildingStructuresUI.Init(entity as Building);
                break;
            case Section.BUILDING_TECH_RESEARCH:
                buildingTechResearchUI.Init(entity as Building);
                break;
            case Section.BUILDING_TECH_RESEARCH_STATS:
                buildingTechResearchStatsUI.Init(entity as Building);
                break;
            case Section.STATION_TRAINS:
                stationTrainsUI.Init(entity as Building);
                break;
            case Section.TRAIN_CONTROL:
                trainControlUI.Init(entity as Train);
                break;
            case Section.TRAIN_READY:
                trainReadyUI.Init(entity as Train);
                break;
            case Section.TRADE_TERMINAL_ORDERS:
                tradeTerminalOrdersUI.Init(entity as Building);
                break;
            default:
                summaryUI.Init(entity);
                break;
        }
        buildingPriorityLayersUI.Init(entity);
        commandPanelUI.Init(entity, currentSection);
        currentSubInfoUI.Refresh();
        nextRefreshTime = Time.realtimeSinceStartup + refreshDelay;
    }

    /// <summary>
    /// The sub-panel that draws a section; the sections without one of their own (construction,
    /// production, flag rules, ...) show the summary.
    /// </summary>
    EntitySubInfoUI GetSubInfoUI(Section section)
    {
        switch (section)
        {
            case Section.BUILDING_STRUCTURES: return buildingStructuresUI;
            case Section.BUILDING_TECH_RESEARCH: return buildingTechResearchUI;
            case Section.BUILDING_TECH_RESEARCH_STATS: return buildingTechResearchStatsUI;
            case Section.STATION_TRAINS: return stationTrainsUI;
            case Section.TRAIN_CONTROL: return trainControlUI;
            case Section.TRAIN_READY: return trainReadyUI;
            case Section.TRADE_TERMINAL_ORDERS: return tradeTerminalOrdersUI;
            default: return summaryUI;
        }
    }

    void Update()
    {
        if (currentSubInfoUI != null && entity != null && Time.realtimeSinceStartup >= nextRefreshTime)
        {
            nextRefreshTime = Time.realtimeSinceStartup + refreshDelay;
            currentSubInfoUI.Refresh();
        }
    }

    /// <summary>
    /// A building being built or taken down shows that progress, a working building its
    /// production, a flag its rules; anything else its summary.
    /// </summary>
    public static Section GetAutoSection(Entity entity)
    {
        if (entity is Building building)
        {
            if (building.IsDeconstructing()) return Section.BUILDING_DECONSTRUCTION;
            if (building.IsUnderConstruction()) return Section.BUILDING_CONSTRUCTION;
            if (building.techResearchData != null) return Section.BUILDING_TECH_RESEARCH;
            if (building.tradeTerminalData != null) return Section.TRADE_TERMINAL_ORDERS;
            if (building.trainStationData != null) return Section.STATION_TRAINS;
            if (building.productionData != null) return Section.BUILDING_PRODUCTION;
        }
        else if (entity is Train train)
        {
            return train.state == Train.State.UNDER_CONSTRUCTION ? Section.TRAIN_READY : Section.TRAIN_CONTROL;
        }
        else if (entity is Flag)
        {
            return Section.FLAG_RULES;
        }
        return Section.SUMMARY;
    }

    public void CloseSidePanels()
    {
        foreach (GameObject sidePanelGrp in sidePanelGrps)
        {
            sidePanelGrp.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the help text of the given kind in place of any open side panel.
    /// </summary>
    public void OpenHelpPanel(Lexicon.HelpType helpType)
    {
        CloseSidePanels();
        helpPanelUI.Init(helpType, null);
    }

    /// <summary>
    /// The trade terminal's contract pick: every running cost of the active market contracts.
    /// </summary>
    public void OpenSelectMarketContractPanel(Building tradeTerminal)
    {
        CloseSidePanels();
        selectMarketContractSidePanelUI.Init(tradeTerminal);
    }

    /// <summary>
    /// Picks an item the terminal doesn't sell yet and adds a one-off rule for one of it; the
    /// rule's row then sets its amount.
    /// </summary>
    public void OpenSelectTradeTerminalSellingRulePanel(BuildingTradeTerminalData tradeTerminalData)
    {
        var building = tradeTerminalData.entity as Building;
        var ignore = new HashSet<ItemID>();
        foreach (var rule in tradeTerminalData.sellingRules)
        {
            ignore.Add(rule.itemTypeId);
        }
        WindowManager.instance.OpenWindow<SelectResourceTypeWindow>(new SelectResourceTypeWindow.SelectResourceTypeWindowParams
        {
            ignoreItemTypeIdHash = ignore,
            onSelectResource = itemTypeId => Game.instance.RecordUserCommand(new AddTradeTerminalSellingRuleUserCommand(building, BuildingTradeTerminalSellingRule.Type.ONE_OFF, itemTypeId, 1), Player.me)
        });
    }

    /// <summary>
    /// Picks an item the terminal doesn't order yet and adds a one-off order for one of it; the
    /// order's row then sets its amount.
    /// </summary>
    public void OpenSelectTradeTerminalPurchaseOrderPanel(BuildingTradeTerminalData tradeTerminalData)
    {
        var building = tradeTerminalData.entity as Building;
        var ignore = new HashSet<ItemID>();
        foreach (var order in tradeTerminalData.purchaseOrders)
        {
            ignore.Add(order.itemTypeId);
        }
        WindowManager.instance.OpenWindow<SelectResourceTypeWindow>(new SelectResourceTypeWindow.SelectResourceTypeWindowParams
        {
            ignoreItemTypeIdHash = ignore,
            onSelectResource = itemTypeId => Game.instance.RecordUserCommand(new AddTradeTerminalPurchaseOrderUserCommand(building, BuildingTradeTerminalPurchaseOrder.Type.ONE_OFF, itemTypeId, 1), Player.me)
        });
    }

    public void SetCloseable(bool isCloseable)
    {
        this.isCloseable = isCloseable;
        closeBtn.gameObject.SetActive(isCloseable);
    }

    public void ClickClose()
    {
        Deactivate();
    }
}
