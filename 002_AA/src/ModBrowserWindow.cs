/*
 * Runs a mod browser window with three tabs: choosing which mods are active, browsing workshop
 * search results, and listing the player's own local mods. ProcessOpen reads the params to decide
 * which tab toggles show and which starts on. OnOpenComplete then calls UpdateView, which either
 * starts an asynchronous workshop query or calls DrawMods directly. DrawMods always returns every
 * pooled row and rebuilds the rows for the current tab. Workshop callbacks arrive through static
 * WorkshopManager events that are hooked in Enable and unhooked in Disable. Search completion
 * redraws at once, while subscribe and install events only set a flag that Update consumes on the
 * next frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using I2.Loc;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModBrowserWindow : ProjectRomeWindow
{
    /// <summary>
    /// Passed to ProcessOpen by whoever opens the window. A null activeModIds makes the window read
    /// and write the user's saved last-selected mods instead of a caller-owned list. sourceType
    /// also picks which saved set applies and where closing leads.
    /// </summary>
    public class ModBrowserWindowParams : WindowParams
    {
        public ModBrowserWindow.SourceType sourceType = ModBrowserWindow.SourceType._None;

        public ModBrowserWindow.PageMode pageMode;

        public List<string> activeModIds;
    }

    /// <summary>
    /// Chooses which inactive rows the ChooseActive tab lists; Core can only be reached in the
    /// editor.
    /// </summary>
    private enum AvailableFilterType
    {
        All,
        Local,
        Workshop,
        Core
    }

    public enum PageMode
    {
        ManageMyMods,
        WorkshopBrowser,
        ChooseActive
    }

    public enum SourceType
    {
        _None,
        ModsMenu,
        Sandbox,
        RandomMap,
        MapEditor,
        NewScenario,
        MainMenu,
        InGame,
        Multiplayer
    }

    public enum TabType
    {
        ChooseActive,
        Workshop,
        MyMods
    }

    /// <summary>
    /// Lists which tab toggles each page mode shows. ProcessOpen turns on the first shown tab in
    /// the order ChooseActive, Workshop, MyMods. The Workshop tab also needs the Steam platform
    /// setting.
    /// </summary>
    private Dictionary<PageMode, HashSet<TabType>> tabDict = new Dictionary<PageMode, HashSet<TabType>>
    {
        {
            PageMode.ManageMyMods,
            new HashSet<TabType>
            {
                TabType.MyMods
            }
        },
        {
            PageMode.ChooseActive,
            new HashSet<TabType>
            {
                TabType.ChooseActive,
                TabType.Workshop
            }
        },
        {
            PageMode.WorkshopBrowser,
            new HashSet<TabType>
            {
                TabType.Workshop
            }
        }
    };

    public TextMeshProUGUI mainTitleLbl;

    public Toggle manageTabTgl;

    public Toggle workshopTabTgl;

    public Toggle myModsTabTgl;

    public Transform manageAvailableRowHolderTfm;

    public Transform manageActiveRowHolderTfm;

    public Transform mainRowHolderTfm;

    public TextMeshProUGUI emptyLbl;

    public TextMeshProUGUI loadingLbl;

    public GameObject workshopHeaderGrp;

    public GameObject myModsHeaderGrp;

    public GameObject manageModsGrp;

    public GameObject rowViewerGrp;

    [Header("Workshop Mods")]
    public GameObject workshopModsEmptyGrp;

    [Header("Available Mods")]
    public GameObject availableModsEmptyGrp;

    public GameObject activeModsEmptyGrp;

    public TextMeshProUGUI availableFilterTypeTxt;

    [Header("My Mods")]
    public GameObject myModsEmptyGrp;

    [Header("Sort Type")]
    public TextMeshProUGUI sortTypeLbl;

    [Header("Footer")]
    public GameObject footerPageInfoGrp;

    public TextMeshProUGUI pageStartCountLbl;

    public TextMeshProUGUI pageEndCountLbl;

    public TextMeshProUGUI pageTotalCountLbl;

    public Button prevBtn;

    public Button nextBtn;

    public Button exportCodexBtn;

    public Button wikiBtn;

    public Button discordBtn;

    public Button steamWorkshopBtn;

    /// <summary>
    /// The selection handlers show at most one of these two detail panels at a time.
    /// </summary>
    public ModBrowserLocalModPanelUI modBrowserLocalModPanelUI;

    public ModBrowserWorkshopModPanelUI modBrowserWorkshopModPanelUI;

    private ModBrowserManageRowUI selectedManageRowUI;

    private ModBrowserWorkshopRowUI selectedWorkshopRowUI;

    /// <summary>
    /// Published file id of the chosen workshop search row, kept across redraws and pages so
    /// DrawMods can highlight the matching row again. 0 means none, and UpdateView resets it.
    /// </summary>
    private ulong selectedWorkshopFileId;

    private ModBrowserLocalRowUI selectedLocalRowUI;

    private string selectedLocalId = null;

    /// <summary>
    /// Unique id of the chosen ChooseActive row. Unlike the row reference, it survives ClearMods
    /// and UpdateView, so each DrawMods highlights again the row whose id matches.
    /// </summary>
    private string selectedManageId = null;

    /// <summary>
    /// Id whose detail query the window is waiting for; 0 means none. Each manage-row selection
    /// resets it, so a late answer for an earlier pick is ignored.
    /// </summary>
    private ulong queryingWorkshopPublishedFileId = 0uL;

    private string currentSearchText = "";

    private List<string> currentSearchTags = new List<string>();

    private ModBrowserWindowParams param = null;

    private TabType currentTabType = TabType.ChooseActive;

    private int currentPlayerCount = 0;

    private int maxPlayerCount = 2;

    /// <summary>
    /// One-based workshop page index; RefreshPage subtracts 1 from it to get the offset.
    /// </summary>
    private uint currentPageIndex = 1u;

    private bool isNextPageEnabled = false;

    /// <summary>
    /// Number of workshop results on the current page, counted before the bundle-version check in
    /// DrawMods hides any of them.
    /// </summary>
    private int resultsCount = 0;

    private SourceType sourceType;

    /// <summary>
    /// The same list object as param.activeModIds, so toggles change the caller's list in place.
    /// </summary>
    private List<string> activeModIds;

    private ulong lastPublishedFileId = 0uL;

    /// <summary>
    /// Ids of active mods that were matched to an entry during the current ChooseActive draw. Only
    /// the map-editor pass reads it, to find active ids that have no entry.
    /// </summary>
    private List<string> recognisedModIds = new List<string>();

    /// <summary>
    /// Sort orders cycled by ChangeSortType; currentSortTypeIndex always indexes into this list.
    /// </summary>
    private List<global::Steamworks.EUGCQuery> sortTypes = new List<global::Steamworks.EUGCQuery>
    {
        global::Steamworks.EUGCQuery.k_EUGCQuery_RankedByPublicationDate,
        global::Steamworks.EUGCQuery.k_EUGCQuery_RankedByTotalUniqueSubscriptions,
        global::Steamworks.EUGCQuery.k_EUGCQuery_RankedByVote
    };

    private int currentSortTypeIndex = 0;

    private AvailableFilterType currentAvailableFilterType = AvailableFilterType.All;

    /// <summary>
    /// Returns all three pooled row types to the pool, so any held row reference may be reused for
    /// another mod. The selected-row references are dropped here, and DrawMods picks them again by
    /// id. The manage row is unselected first so its highlight does not carry over into reuse.
    /// </summary>
    private void ClearMods()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ModBrowserWorkshopRowUI>();
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ModBrowserLocalRowUI>();
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ModBrowserManageRowUI>();
        selectedLocalRowUI = null;
        if (selectedManageRowUI != null)
        {
            selectedManageRowUI.Unselect();
        }
        selectedManageRowUI = null;
        selectedWorkshopRowUI = null;
    }

    /// <summary>
    /// Rebuilds the rows for currentTabType from scratch. Every empty marker is hidden first, and
    /// only the branch for the current tab turns its own marker back on.
    /// </summary>
    private void DrawMods()
    {
        Debug.LogFormat("DrawMods!");
        ClearMods();
        recognisedModIds.Clear();
        availableModsEmptyGrp.SetActive(false);
        activeModsEmptyGrp.SetActive(false);
        myModsEmptyGrp.SetActive(false);
        workshopModsEmptyGrp.SetActive(false);
        Debug.LogFormat("currentViewType: {0}", currentTabType);
        if (currentTabType == TabType.ChooseActive)
        {
            // ChooseActive pass over workshop, local and, in the editor, core mods. Each entry's
            // active state comes from activeModIds when that list is given, otherwise from the
            // user's saved selection for the source type.
            List<ModEntry> workshopMods = ResourceSingleton<ModManager>.Instance.GetWorkshopMods();
            loadingLbl.gameObject.SetActive(false);
            // num2 counts rows placed in the active column. num grows by each local and core list
            // size and by each row placed in the available column. The empty markers at the end
            // test both only against zero.
            int num = 0;
            int num2 = 0;
            for (int i = 0; i < workshopMods.Count; i++)
            {
                ModEntry modEntry = workshopMods[i];
                bool flag;
                if (param.sourceType == SourceType.NewScenario)
                {
                    flag = (activeModIds?.Contains(modEntry.GetUniqueId()) ?? ProjectRomeUser.me.IsModLastSelectedCreateMap(modEntry));
                }
                else if (param.sourceType == SourceType.Multiplayer)
                {
                    flag = (activeModIds?.Contains(modEntry.GetUniqueId()) ?? ProjectRomeUser.me.IsModLastSelectedMultiplayer(modEntry));
                }
                else
                {
                    flag = (activeModIds?.Contains(modEntry.GetUniqueId()) ?? ProjectRomeUser.me.IsModLastSelected(modEntry));
                }
                if (flag)
                {
                    recognisedModIds.Add(modEntry.GetUniqueId());
                }
                // Active rows are always shown; an inactive workshop row is shown only when the
                // filter is All or Workshop.
                if (flag || currentAvailableFilterType == AvailableFilterType.All || currentAvailableFilterType == AvailableFilterType.Workshop)
                {
                    ModBrowserManageRowUI modBrowserManageRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ModBrowserManageRowUI>();
                    // Matching the stored id rather than the row reference is what restores the
                    // highlight, since ClearMods dropped the old row.
                    bool flag2 = modEntry.GetUniqueId() == selectedManageId;
                    modBrowserManageRowUI.Init(modEntry, flag, flag2);
                    if (flag2)
                    {
                        selectedManageRowUI = modBrowserManageRowUI;
                    }
                    modBrowserManageRowUI.onSelect += RowOnonSelect;
                    modBrowserManageRowUI.onToggle += RowOnonToggle;
                    if (flag)
                    {
                        num2++;
                        modBrowserManageRowUI.Activate(manageActiveRowHolderTfm);
                    }
                    else
                    {
                        num++;
                        modBrowserManageRowUI.Activate(manageAvailableRowHolderTfm);
                    }
                }
            }
            List<ModEntry> mods = ResourceSingleton<ModManager>.Instance.GetMods();
            num += mods.Count;
            for (int j = 0; j < mods.Count; j++)
            {
                ModEntry modEntry2 = mods[j];
                bool flag3;
                if (param.sourceType == SourceType.NewScenario)
                {
                    flag3 = (activeModIds?.Contains(modEntry2.GetUniqueId()) ?? ProjectRomeUser.me.IsModLastSelectedCreateMap(modEntry2));
                    if (flag3)
                    {
                        recognisedModIds.Add(modEntry2.GetUniqueId());
                    }
                }
                else if (param.sourceType == SourceType.MapEditor)
                {
                    // In the map editor, local mods are matched by their scenario-data id of type
                    // MapEmbedded. A null activeModIds here means nothing is active, rather than
                    // falling back to saved choices.
                    string scenarioDataUniqueId = ModEntry.GetScenarioDataUniqueId(modEntry2.id, ModEntry.Type.MapEmbedded);
                    Debug.LogFormat("** DR activeModIds: {0}", activeModIds.PrintList());
                    Debug.LogFormat("** DR checkModId: {0}", scenarioDataUniqueId);
                    flag3 = (activeModIds?.Contains(scenarioDataUniqueId) ?? false);
                    if (flag3)
                    {
                        recognisedModIds.Add(scenarioDataUniqueId);
                    }
                }
                else if (param.sourceType == SourceType.Multiplayer)
                {
                    flag3 = (activeModIds?.Contains(modEntry2.GetUniqueId()) ?? ProjectRomeUser.me.IsModLastSelectedMultiplayer(modEntry2));
                }
                else
                {
                    flag3 = (activeModIds?.Contains(modEntry2.GetUniqueId()) ?? ProjectRomeUser.me.IsModLastSelected(modEntry2));
                    if (flag3)
                    {
                        recognisedModIds.Add(modEntry2.GetUniqueId());
                    }
                }
                if (flag3 || currentAvailableFilterType == AvailableFilterType.All || currentAvailableFilterType == AvailableFilterType.Local)
                {
                    ModBrowserManageRowUI modBrowserManageRowUI2 = ResourceSingleton<AssetPoolManager>.Instance.Get<ModBrowserManageRowUI>();
                    bool flag4 = modEntry2.GetUniqueId() == selectedManageId;
                    modBrowserManageRowUI2.Init(modEntry2, flag3, flag4);
                    if (flag4)
                    {
                        selectedManageRowUI = modBrowserManageRowUI2;
                    }
                    modBrowserManageRowUI2.onSelect += RowOnonSelect;
                    modBrowserManageRowUI2.onToggle += RowOnonToggle;
                    if (flag3)
                    {
                        num2++;
                        modBrowserManageRowUI2.Activate(manageActiveRowHolderTfm);
                    }
                    else
                    {
                        num++;
                        modBrowserManageRowUI2.Activate(manageAvailableRowHolderTfm);
                    }
                }
            }
            // Core mods are listed only when running in the editor. They are matched the same way
            // as local mods, except that the map-editor id uses the entry's own type.
            if (Application.isEditor)
            {
                List<ModEntry> coreMods = ResourceSingleton<ModManager>.Instance.GetCoreMods();
                num += coreMods.Count;
                for (int k = 0; k < coreMods.Count; k++)
                {
                    ModEntry modEntry3 = coreMods[k];
                    bool flag5;
                    if (param.sourceType == SourceType.NewScenario)
                    {
                        flag5 = (activeModIds?.Contains(modEntry3.GetUniqueId()) ?? ProjectRomeUser.me.IsModLastSelectedCreateMap(modEntry3));
                        if (flag5)
                        {
                            recognisedModIds.Add(modEntry3.GetUniqueId());
                        }
                    }
                    else if (param.sourceType == SourceType.MapEditor)
                    {
                        string scenarioDataUniqueId2 = ModEntry.GetScenarioDataUniqueId(modEntry3.id, modEntry3.type);
                        flag5 = (activeModIds?.Contains(scenarioDataUniqueId2) ?? false);
                        if (flag5)
                        {
                            recognisedModIds.Add(scenarioDataUniqueId2);
                        }
                    }
                    else
                    {
                        flag5 = (activeModIds?.Contains(modEntry3.GetUniqueId()) ?? ProjectRomeUser.me.IsModLastSelected(modEntry3));
                        if (flag5)
                        {
                            recognisedModIds.Add(modEntry3.GetUniqueId());
                        }
                    }
                    if (flag5 || currentAvailableFilterType == AvailableFilterType.All || currentAvailableFilterType == AvailableFilterType.Core)
                    {
                        ModBrowserManageRowUI modBrowserManageRowUI3 = ResourceSingleton<AssetPoolManager>.Instance.Get<ModBrowserManageRowUI>();
                        bool flag6 = modEntry3.GetUniqueId() == selectedManageId;
                        modBrowserManageRowUI3.Init(modEntry3, flag5, flag6);
                        if (flag6)
                        {
                            selectedManageRowUI = modBrowserManageRowUI3;
                        }
                        modBrowserManageRowUI3.onSelect += RowOnonSelect;
                        modBrowserManageRowUI3.onToggle += RowOnonToggle;
                        if (flag5)
                        {
                            num2++;
                            modBrowserManageRowUI3.Activate(manageActiveRowHolderTfm);
                        }
                        else
                        {
                            num++;
                            modBrowserManageRowUI3.Activate(manageAvailableRowHolderTfm);
                        }
                    }
                }
            }
            // Active ids that matched no workshop, local or core entry still get an active row,
            // built from the raw id with no entry, so they stay visible and can be toggled off.
            // Example: activeModIds holds three ids and two were recognised above, so one such row
            // is added.
            if (param.sourceType == SourceType.MapEditor && activeModIds != null)
            {
                Debug.LogFormat("__activeModIds: {0}", activeModIds.PrintList());
                Debug.LogFormat("__recognisedModIds: {0}", recognisedModIds.PrintList());
                foreach (string activeModId in activeModIds)
                {
                    if (!recognisedModIds.Contains(activeModId))
                    {
                        ModBrowserManageRowUI modBrowserManageRowUI4 = ResourceSingleton<AssetPoolManager>.Instance.Get<ModBrowserManageRowUI>();
                        bool flag7 = activeModId == selectedManageId;
                        modBrowserManageRowUI4.Init(null, true, flag7, activeModId);
                        if (flag7)
                        {
                            selectedManageRowUI = modBrowserManageRowUI4;
                        }
                        modBrowserManageRowUI4.onSelect += RowOnonSelect;
                        modBrowserManageRowUI4.onToggle += RowOnonToggle;
                        num2++;
                        modBrowserManageRowUI4.Activate(manageActiveRowHolderTfm);
                    }
                }
            }
            // The active-column empty marker shows only when nothing is active but num is nonzero;
            // the available marker shows when num is zero.
            activeModsEmptyGrp.SetActive(num2 == 0 && num > 0);
            availableModsEmptyGrp.SetActive(num == 0);
            // Paging applies only to the workshop tab.
            footerPageInfoGrp.SetActive(false);
            return;
        }
        if (currentTabType == TabType.MyMods)
        {
            // Lists every local mod in ModManager order. SetAsLastSibling keeps the on-screen
            // order the same as the loop order when pooled rows are reparented.
            List<ModEntry> mods2 = ResourceSingleton<ModManager>.Instance.GetMods();
            myModsEmptyGrp.SetActive(mods2.Count == 0);
            loadingLbl.gameObject.SetActive(false);
            for (int l = 0; l < mods2.Count; l++)
            {
                ModEntry modEntry4 = mods2[l];
                bool flag8 = modEntry4.id == selectedLocalId;
                ModBrowserLocalRowUI modBrowserLocalRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ModBrowserLocalRowUI>();
                modBrowserLocalRowUI.Init(modEntry4, flag8);
                if (flag8)
                {
                    selectedLocalRowUI = modBrowserLocalRowUI;
                }
                modBrowserLocalRowUI.onSelect += RowOnonSelect;
                modBrowserLocalRowUI.Activate(mainRowHolderTfm);
                modBrowserLocalRowUI.transform.SetAsLastSibling();
            }
            return;
        }
        if (currentTabType == TabType.Workshop)
        {
            // Results come from the last QueryAllItems. This branch runs from OnSearchCompleted or
            // from a flagged Update.
            List<SteamUGCDetails_t> searchResults = ResourceSingleton<WorkshopManager>.Instance.GetSearchResults();
            // resultsCount and isNextPageEnabled are stored before RefreshPage reads them for the
            // footer.
            resultsCount = searchResults.Count;
            isNextPageEnabled = ResourceSingleton<WorkshopManager>.Instance.HasNextPage();
            RefreshPage();
            footerPageInfoGrp.SetActive(searchResults.Count != 0);
            workshopModsEmptyGrp.SetActive(searchResults.Count == 0);
            loadingLbl.gameObject.SetActive(false);
            int num3 = 0;
            foreach (SteamUGCDetails_t item in searchResults)
            {
                SteamUGCDetails_t workshopModEntryDetails = item;
                bool flag9 = true;
                // An item whose metadata asks for a newer game bundle than the running one is
                // hidden; items with no metadata or empty metadata are shown. Example: with
                // bundleVersion 12, metadata with gameBundleVersion 13 hides the row.
                if (ResourceSingleton<WorkshopManager>.Instance.TryGetMetadata(workshopModEntryDetails.m_nPublishedFileId.m_PublishedFileId, out var pResult) && !string.IsNullOrEmpty(pResult))
                {
                    ModWorkshopMetaData modWorkshopMetaData = new ModWorkshopMetaData();
                    modWorkshopMetaData.DecodeFromStr(pResult);
                    if (modWorkshopMetaData.gameBundleVersion > ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion)
                    {
                        flag9 = false;
                    }
                }
                if (flag9)
                {
                    ModBrowserWorkshopRowUI modBrowserWorkshopRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ModBrowserWorkshopRowUI>();
                    bool flag10 = workshopModEntryDetails.m_nPublishedFileId.m_PublishedFileId == selectedWorkshopFileId;
                    // num3 counts only shown rows, so the index passed to Init skips hidden items.
                    modBrowserWorkshopRowUI.Init(num3, workshopModEntryDetails, flag10);
                    if (flag10)
                    {
                        selectedWorkshopRowUI = modBrowserWorkshopRowUI;
                    }
                    modBrowserWorkshopRowUI.onSelect += WorkshopModEntryDetails_onClick;
                    modBrowserWorkshopRowUI.Activate(mainRowHolderTfm);
                    modBrowserWorkshopRowUI.transform.SetAsLastSibling();
                    num3++;
                }
            }
            modBrowserLocalModPanelUI.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies a checkbox change and then redraws, which moves the row between the active and
    /// available columns. With a caller list, that list is edited in place. Otherwise the user's
    /// saved selection for NewScenario, Multiplayer or the default set is toggled.
    /// </summary>
    private void RowOnonToggle(ModBrowserManageRowUI rowUI, bool isOn)
    {
        if (activeModIds != null)
        {
            if (isOn)
            {
                // The map editor stores scenario-data ids: Core entries keep type Core, and every
                // other entry is stored as MapEmbedded.
                if (sourceType == SourceType.MapEditor)
                {
                    if (rowUI.modEntry.type == ModEntry.Type.Core)
                    {
                        activeModIds.Add(ModEntry.GetScenarioDataUniqueId(rowUI.modEntry.id, ModEntry.Type.Core));
                    }
                    else
                    {
                        activeModIds.Add(ModEntry.GetScenarioDataUniqueId(rowUI.modEntry.id, ModEntry.Type.MapEmbedded));
                    }
                }
                else
                {
                    activeModIds.Add(rowUI.modEntry.GetUniqueId());
                }
            }
            else if (rowUI.modEntry != null)
            {
                if (sourceType == SourceType.MapEditor)
                {
                    // The id DrawMods matched: MapEmbedded for a local mod, the entry's own for the rest.
                    activeModIds.Remove(ModEntry.GetScenarioDataUniqueId(rowUI.modEntry.id, rowUI.modEntry.type == ModEntry.Type.Local ? ModEntry.Type.MapEmbedded : rowUI.modEntry.type));
                }
                else
                {
                    activeModIds.Remove(rowUI.modEntry.GetUniqueId());
                }
            }
            else
            {
                // A row built from a raw id has no entry, so its stored id is removed instead.
                activeModIds.Remove(rowUI.modId);
            }
        }
        else if (param.sourceType == SourceType.NewScenario)
        {
            ProjectRomeUser.me.ToggleLastSelectedCreateMapMod(rowUI.modEntry, isOn);
        }
        else if (param.sourceType == SourceType.Multiplayer)
        {
            ProjectRomeUser.me.ToggleLastSelectedMultiplayerMod(rowUI.modEntry, isOn);
        }
        else
        {
            ProjectRomeUser.me.ToggleLastSelectedMod(rowUI.modEntry, isOn);
        }
        DrawMods();
    }

    /// <summary>
    /// Shows the detail panel for a ChooseActive row. Local entries fill the local panel at once.
    /// Workshop entries use cached details when WorkshopManager has them; otherwise both panels
    /// stay hidden until the item query completes.
    /// </summary>
    private void RowOnonSelect(ModBrowserManageRowUI rowUI)
    {
        Debug.LogFormat("RowOnonSelect - rowUI: {0}", rowUI.modEntry?.id ?? rowUI.modId);
        if (selectedManageRowUI != null)
        {
            selectedManageRowUI.Unselect();
        }
        selectedManageRowUI = rowUI;
        selectedManageId = rowUI.modEntry?.GetUniqueId() ?? rowUI.modId;
        // Clearing this here means a query still pending for an earlier selection is ignored when
        // it answers.
        queryingWorkshopPublishedFileId = 0uL;
        if (rowUI.modEntry?.type == ModEntry.Type.Local)
        {
            modBrowserLocalModPanelUI.gameObject.SetActive(true);
            modBrowserWorkshopModPanelUI.gameObject.SetActive(false);
            modBrowserLocalModPanelUI.Init(rowUI.modEntry, currentTabType);
        }
        else if (rowUI.modEntry?.type == ModEntry.Type.Workshop)
        {
            modBrowserLocalModPanelUI.gameObject.SetActive(false);
            modBrowserWorkshopModPanelUI.gameObject.SetActive(false);
            if (ResourceSingleton<WorkshopManager>.Instance.TryGetDetails(rowUI.modEntry.workshopPublishedFileId, out var pDetails))
            {
                modBrowserLocalModPanelUI.gameObject.SetActive(false);
                modBrowserWorkshopModPanelUI.gameObject.SetActive(true);
                modBrowserWorkshopModPanelUI.Init(pDetails, GetMetadata(rowUI.modEntry.workshopPublishedFileId));
            }
            else
            {
                // The answer arrives through onQueryItemCompleted and is handled by
                // WorkshopManagerOnonQueryItemCompleted.
                queryingWorkshopPublishedFileId = rowUI.modEntry.workshopPublishedFileId;
                ResourceSingleton<WorkshopManager>.Instance.QueryItem(rowUI.modEntry.workshopPublishedFileId);
            }
        }
    }

    /// <summary>
    /// MyMods selection: stores the id and fills the local panel, passing the current tab type.
    /// </summary>
    private void RowOnonSelect(ModBrowserLocalRowUI rowUI)
    {
        if (selectedLocalRowUI != null)
        {
            selectedLocalRowUI.Unselect();
        }
        selectedLocalRowUI = rowUI;
        selectedLocalId = rowUI.modEntry.id;
        modBrowserLocalModPanelUI.gameObject.SetActive(true);
        modBrowserWorkshopModPanelUI.gameObject.SetActive(false);
        modBrowserLocalModPanelUI.Init(rowUI.modEntry, currentTabType);
    }

    /// <summary>
    /// The WorkshopManager events are static and outlive this window, so every handler added here
    /// has a matching removal in Disable. Unsubscribe events share OnSubscribeEvent.
    /// </summary>
    protected override void Enable()
    {
        base.Enable();
        WorkshopManager.onSearchCompleted += OnSearchCompleted;
        WorkshopManager.onQueryItemCompleted += WorkshopManagerOnonQueryItemCompleted;
        WorkshopManager.onSubscribeEvent += OnSubscribeEvent;
        WorkshopManager.onUnsubscribeEvent += OnSubscribeEvent;
        WorkshopManager.onInstallEvent += OnInstallEvent;
        WorkshopManager.onModPublishComplete += WorkshopManagerOnonModPublishComplete;
        WorkshopManager.onModUnpublishComplete += WorkshopManagerOnonModUnpublishComplete;
        modBrowserLocalModPanelUI.onDeleteMod += ModBrowserLocalModPanelUIOnDeleteMod;
        modBrowserWorkshopModPanelUI.Enable();
    }

    protected override void Disable()
    {
        base.Disable();
        WorkshopManager.onSearchCompleted -= OnSearchCompleted;
        WorkshopManager.onQueryItemCompleted -= WorkshopManagerOnonQueryItemCompleted;
        WorkshopManager.onSubscribeEvent -= OnSubscribeEvent;
        WorkshopManager.onUnsubscribeEvent -= OnSubscribeEvent;
        WorkshopManager.onInstallEvent -= OnInstallEvent;
        WorkshopManager.onModPublishComplete -= WorkshopManagerOnonModPublishComplete;
        WorkshopManager.onModUnpublishComplete -= WorkshopManagerOnonModUnpublishComplete;
        modBrowserLocalModPanelUI.onDeleteMod -= ModBrowserLocalModPanelUIOnDeleteMod;
        modBrowserWorkshopModPanelUI.Disable();
        // Only the workshop row reference is dropped; the stored ids remain for the next draw.
        selectedWorkshopRowUI = null;
    }

    /// <summary>
    /// Set by subscribe, unsubscribe and install events. Update redraws once and clears it, so
    /// several events in one frame cost one DrawMods.
    /// </summary>
    private bool refreshNextFrame = false;

    protected override void Update()
    {
        base.Update();
        if (refreshNextFrame)
        {
            DrawMods();
            refreshNextFrame = false;
        }
    }

    /// <summary>
    /// Ignores completions for any id other than the one the last manage-row selection asked for.
    /// </summary>
    private void WorkshopManagerOnonQueryItemCompleted(ulong id)
    {
        if (queryingWorkshopPublishedFileId != id)
        {
            return;
        }
        modBrowserLocalModPanelUI.gameObject.SetActive(false);
        modBrowserWorkshopModPanelUI.gameObject.SetActive(true);
        modBrowserWorkshopModPanelUI.Init(ResourceSingleton<WorkshopManager>.Instance.GetDetails(id), GetMetadata(id));
    }

    /// <summary>
    /// Publish and unpublish results only refresh the local panel; the rows are not redrawn.
    /// </summary>
    private void WorkshopManagerOnonModUnpublishComplete(ModEntry arg1, ulong arg2, EResult arg3)
    {
        modBrowserLocalModPanelUI.Refresh();
    }

    private void WorkshopManagerOnonModPublishComplete(ModEntry arg1, ulong arg2, EResult arg3, bool arg4)
    {
        modBrowserLocalModPanelUI.Refresh();
    }

    /// <summary>
    /// Delete confirmed in My Mods: the mod's folder goes and the list is drawn again without it.
    /// </summary>
    private void ModBrowserLocalModPanelUIOnDeleteMod(ModEntry modEntry)
    {
        ResourceSingleton<ModManager>.Instance.DeleteMod(modEntry);
        modBrowserLocalModPanelUI.gameObject.SetActive(false);
        DrawMods();
    }

    /// <summary>
    /// Answer to the QueryAllItems call made by DoSearch; the redraw also hides the loading label.
    /// </summary>
    private void OnSearchCompleted()
    {
        Debug.LogFormat("ModBrowserWindow.OnSearchCompleted");
        DrawMods();
    }

    private void OnSubscribeEvent(ulong id)
    {
        refreshNextFrame = true;
    }

    private void OnInstallEvent(ulong id)
    {
        refreshNextFrame = true;
    }

    /// <summary>
    /// Rows are returned to the pool before the base teardown runs.
    /// </summary>
    public override void FinaliseDestroy()
    {
        ClearMods();
        base.FinaliseDestroy();
    }
    /// <summary>
    /// Applies the params before the base open runs. With null params, tab visibility, title,
    /// sourceType and activeModIds all keep the values they were last given.
    /// </summary>
    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        param = parameters as ModBrowserWindowParams;
        modBrowserLocalModPanelUI.gameObject.SetActive(false);
        modBrowserWorkshopModPanelUI.gameObject.SetActive(false);
        emptyLbl.gameObject.SetActive(false);
        wikiBtn.gameObject.SetActive(false);
        discordBtn.gameObject.SetActive(false);
        steamWorkshopBtn.gameObject.SetActive(false);
        if (param != null)
        {
            sourceType = param.sourceType;
            activeModIds = param.activeModIds;
            Debug.LogFormat("*** activeModIds: {0}", activeModIds.PrintList());
            // A page mode missing from tabDict leaves the toggles unchanged.
            if (tabDict.TryGetValue(param.pageMode, out var value))
            {
                manageTabTgl.gameObject.SetActive(value.Contains(TabType.ChooseActive));
                workshopTabTgl.gameObject.SetActive(value.Contains(TabType.Workshop) && ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.STEAM);
                myModsTabTgl.gameObject.SetActive(value.Contains(TabType.MyMods));
            }
            switch (param.pageMode)
            {
                case PageMode.ManageMyMods:
                    mainTitleLbl.text = LocalizationManager.GetTranslation("ModBrowser_ManageModsTitle");
                    break;
                case PageMode.WorkshopBrowser:
                    mainTitleLbl.text = LocalizationManager.GetTranslation("ModBrowser_WorkshopTitle");
                    break;
                case PageMode.ChooseActive:
                    mainTitleLbl.text = LocalizationManager.GetTranslation("ModBrowser_ChooseModsTitle");
                    break;
            }
        }
        // Turns on the first visible tab in a fixed order. currentTabType itself changes only
        // through UpdateView(TabType), which the Click handlers call.
        if (manageTabTgl.gameObject.activeSelf)
        {
            manageTabTgl.isOn = true;
        }
        else if (workshopTabTgl.gameObject.activeSelf)
        {
            workshopTabTgl.isOn = true;
        }
        else if (myModsTabTgl.gameObject.activeSelf)
        {
            myModsTabTgl.isOn = true;
        }
        // The search text is reset on every open, while the sort index and filter type keep their
        // values from earlier opens.
        currentSearchText = "";
        RefreshAvailableFilterType();
        RefreshSortType();
        footerPageInfoGrp.gameObject.SetActive(false);
        RefreshPage();
        emptyLbl.gameObject.SetActive(false);
        loadingLbl.gameObject.SetActive(false);
        modBrowserLocalModPanelUI.gameObject.SetActive(false);
        lastPublishedFileId = 0uL;
        exportCodexBtn.gameObject.SetActive(Application.isEditor);
        return base.ProcessOpen(parameters);
    }

    /// <summary>
    /// The info overlay opens once per PlayerPrefs store, because the HasSeenModInfo key is set to
    /// 1 and saved right after.
    /// </summary>
    protected override void OnOpenComplete()
    {
        base.OnOpenComplete();
        if (PlayerPrefs.GetInt("HasSeenModInfo", 0) == 0)
        {
            WindowManager.instance.OpenWindowOverlay<ModInfoWindow>();
            PlayerPrefs.SetInt("HasSeenModInfo", 1);
            PlayerPrefs.Save();
        }
        UpdateView();
    }

    /// <summary>
    /// Shows the groups and buttons for currentTabType and clears the detail panels and the local
    /// and workshop selection ids. It then either starts a workshop query or redraws directly.
    /// selectedManageId is kept, so the ChooseActive highlight returns.
    /// </summary>
    private void UpdateView()
    {
        workshopHeaderGrp.SetActive(currentTabType == TabType.Workshop);
        myModsHeaderGrp.SetActive(currentTabType == TabType.MyMods);
        manageModsGrp.SetActive(currentTabType == TabType.ChooseActive);
        rowViewerGrp.SetActive(currentTabType != TabType.ChooseActive);
        modBrowserLocalModPanelUI.gameObject.SetActive(false);
        modBrowserWorkshopModPanelUI.gameObject.SetActive(false);
        selectedLocalId = "";
        selectedWorkshopFileId = 0uL;
        wikiBtn.gameObject.SetActive(currentTabType == TabType.ChooseActive || currentTabType == TabType.MyMods);
        discordBtn.gameObject.SetActive(currentTabType == TabType.MyMods);
        steamWorkshopBtn.gameObject.SetActive(currentTabType == TabType.Workshop);
        if (currentTabType == TabType.Workshop)
        {
            DoSearch();
        }
        else
        {
            DrawMods();
        }
    }

    /// <summary>
    /// Starts an asynchronous workshop query for the given page using the current sort, text and
    /// tags. The rows are cleared now and come back only when OnSearchCompleted calls DrawMods. The
    /// query is sent only while the workshop tab is current.
    /// </summary>
    private void DoSearch(uint pageIndex = 1u)
    {
        currentPageIndex = pageIndex;
        // The footer is redrawn with the new page number but still uses the previous resultsCount
        // and next-page flag until results arrive.
        RefreshPage();
        emptyLbl.gameObject.SetActive(false);
        loadingLbl.gameObject.SetActive(true);
        BuildSearchTags();
        ClearMods();
        if (currentTabType == TabType.Workshop)
        {
            ResourceSingleton<WorkshopManager>.Instance.QueryAllItems(sortTypes[currentSortTypeIndex], pageIndex, currentSearchText, currentSearchTags);
        }
    }

    /// <summary>
    /// The tag list is rebuilt for each search and always holds the single tag "Mod".
    /// </summary>
    private void BuildSearchTags()
    {
        currentSearchTags.Clear();
        currentSearchTags.Add("Mod");
    }

    /// <summary>
    /// ModsMenu and MainMenu sources reopen those windows; every other source, including _None,
    /// just closes this window.
    /// </summary>
    private void DoClose()
    {
        switch (sourceType)
        {
            case SourceType.ModsMenu:
                WindowManager.instance.OpenWindow<ModsMenuWindow>();
                break;
            case SourceType._None:
            case SourceType.Sandbox:
            case SourceType.RandomMap:
            case SourceType.MapEditor:
            case SourceType.NewScenario:
            case SourceType.InGame:
            case SourceType.Multiplayer:
                CloseSelf();
                break;
            case SourceType.MainMenu:
                WindowManager.instance.OpenWindow<MainMenuWindow>();
                break;
        }
    }

    protected override void OnRightClick()
    {
        DoClose();
    }

    /// <summary>
    /// Fills the workshop panel for a search row and stores its id, so the highlight survives
    /// redraws and page changes.
    /// </summary>
    private void WorkshopModEntryDetails_onClick(ModBrowserWorkshopRowUI rowUI)
    {
        if (selectedWorkshopRowUI != null)
        {
            selectedWorkshopRowUI.Unselect();
        }
        selectedWorkshopRowUI = rowUI;
        selectedWorkshopFileId = rowUI.workshopModEntryDetails.m_nPublishedFileId.m_PublishedFileId;
        modBrowserLocalModPanelUI.gameObject.SetActive(false);
        modBrowserWorkshopModPanelUI.gameObject.SetActive(true);
        modBrowserWorkshopModPanelUI.Init(rowUI.workshopModEntryDetails, GetMetadata(rowUI.workshopModEntryDetails.m_nPublishedFileId.m_PublishedFileId));
        lastPublishedFileId = rowUI.workshopModEntryDetails.m_nPublishedFileId.m_PublishedFileId;
    }

    private void UpdateView(TabType tabType)
    {
        currentTabType = tabType;
        UpdateView();
    }

    /// <summary>
    /// Returns null when WorkshopManager has no metadata string for the id or the string is empty;
    /// callers pass that null straight to the panel's Init.
    /// </summary>
    private ModWorkshopMetaData GetMetadata(ulong id)
    {
        ModWorkshopMetaData modWorkshopMetaData = null;
        if (ResourceSingleton<WorkshopManager>.Instance.TryGetMetadata(id, out var pResult) && !string.IsNullOrEmpty(pResult))
        {
            modWorkshopMetaData = new ModWorkshopMetaData();
            modWorkshopMetaData.DecodeFromStr(pResult);
        }
        return modWorkshopMetaData;
    }

    /// <summary>
    /// Steps the filter by change and redraws. Outside the editor, landing on Core steps once more
    /// in the same direction, so Core is skipped.
    /// </summary>
    private void ChangeAvailableFilterType(int change)
    {
        currentAvailableFilterType = EnumUtil.Change(currentAvailableFilterType, change);
        if (!Application.isEditor && currentAvailableFilterType == AvailableFilterType.Core)
        {
            currentAvailableFilterType = EnumUtil.Change(currentAvailableFilterType, change);
        }
        RefreshAvailableFilterType();
        DrawMods();
    }

    private void RefreshAvailableFilterType()
    {
        switch (currentAvailableFilterType)
        {
            case AvailableFilterType.All:
                availableFilterTypeTxt.text = LocalizationManager.GetTranslation("ModBrowser_AvailableFilter_All");
                break;
            case AvailableFilterType.Workshop:
                availableFilterTypeTxt.text = LocalizationManager.GetTranslation("ModBrowser_AvailableFilter_WorkshopOnly");
                break;
            case AvailableFilterType.Local:
                availableFilterTypeTxt.text = LocalizationManager.GetTranslation("ModBrowser_AvailableFilter_LocalOnly");
                break;
            case AvailableFilterType.Core:
                // Core is reachable only in the editor, and its label is a fixed string rather
                // than a translation.
                availableFilterTypeTxt.text = "Core";
                break;
        }
    }

    /// <summary>
    /// New search text always restarts the search at page 1.
    /// </summary>
    private void UpdateSearchText(string newSearchText)
    {
        currentSearchText = newSearchText;
        DoSearch();
    }

    /// <summary>
    /// Wraps in both directions over sortTypes. Example: at index 2 of 3, +1 gives 3, which wraps
    /// to 0; at index 0, -1 gives -1, which wraps to 2. The search starts before the label updates.
    /// </summary>
    private void ChangeSortType(int change)
    {
        currentSortTypeIndex += change;
        if (currentSortTypeIndex >= sortTypes.Count)
        {
            currentSortTypeIndex = 0;
        }
        else if (currentSortTypeIndex < 0)
        {
            currentSortTypeIndex = sortTypes.Count - 1;
        }
        DoSearch();
        RefreshSortType();
    }

    private void RefreshSortType()
    {
        sortTypeLbl.text = sortTypes[currentSortTypeIndex].GetName();
    }

    /// <summary>
    /// Adds change in unsigned arithmetic. In C#'s default unchecked context, a -1 step from page 1
    /// wraps to 0, which the check raises back to 1; from page 3 it gives 2.
    /// </summary>
    private void ChangePageIndex(int change)
    {
        currentPageIndex += (uint)change;
        if (currentPageIndex < 1)
        {
            currentPageIndex = 1u;
        }
        RefreshPage();
        DoSearch(currentPageIndex);
    }

    /// <summary>
    /// The footer shows a one-based range. Example: with 50 results per page, page 3 and 20
    /// results, start is 50*2+1 = 101 and end is 100+20 = 120. Previous appears only after page 1,
    /// and Next follows the last query's next-page flag.
    /// </summary>
    private void RefreshPage()
    {
        uint num = ResourceSingleton<WorkshopManager>.Instance.GetSearchResultsPerPage() * (currentPageIndex - 1);
        pageStartCountLbl.text = (num + 1).ToString();
        pageEndCountLbl.text = (num + resultsCount).ToString();
        pageTotalCountLbl.text = ResourceSingleton<WorkshopManager>.Instance.GetTotalSearchResultCount().ToString();
        prevBtn.gameObject.SetActive(currentPageIndex > 1);
        nextBtn.gameObject.SetActive(isNextPageEnabled);
    }

    public void ClickClose()
    {
        DoClose();
    }

    /// <summary>
    /// Rescans mods and then rebuilds the current tab; on the workshop tab this queries again from
    /// page 1.
    /// </summary>
    public void ClickRefresh()
    {
        ResourceSingleton<ModManager>.Instance.RefreshMods();
        UpdateView(currentTabType);
    }

    /// <summary>
    /// The off call is ignored, so only the newly chosen tab rebuilds the view.
    /// </summary>
    public void ClickAvailable(bool isOn)
    {
        if (isOn)
        {
            UpdateView(TabType.ChooseActive);
        }
    }

    public void ClickWorkshop(bool isOn)
    {
        if (isOn)
        {
            UpdateView(TabType.Workshop);
        }
    }

    public void ClickMyMods(bool isOn)
    {
        if (isOn)
        {
            UpdateView(TabType.MyMods);
        }
    }

    public void OnEndEditSearchText(string val)
    {
        UpdateSearchText(val);
    }

    public void ClickIncreaseAvailableFilterType()
    {
        ChangeAvailableFilterType(1);
    }

    public void ClickDecreaseAvailableFilterType()
    {
        ChangeAvailableFilterType(-1);
    }

    public void ClickIncreaseSortType()
    {
        ChangeSortType(1);
    }

    public void ClickDecreaseSortType()
    {
        ChangeSortType(-1);
    }

    public void ClickIncreasePageIndex()
    {
        ChangePageIndex(1);
    }

    public void ClickDecreasePageIndex()
    {
        ChangePageIndex(-1);
    }

    /// <summary>
    /// Editor-only button: builds a Codex, exports its defaults to JSON and shows an alert.
    /// </summary>
    public void ClickExportBaseCodex()
    {
        Codex obj = new Codex();
        obj.Init();
        obj.ExportDefaultToJson();
        WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams
        {
            message = "Base codex exported!"
        });
    }

    public void ClickWiki()
    {
        CoreManager.instance.OpenWiki();
    }

    public void ClickDiscord()
    {
        CoreManager.instance.OpenDiscord();
    }

    /// <summary>
    /// Opens the game's workshop page in the Steam overlay.
    /// </summary>
    public void ClickSteamWorkshop()
    {
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/app/YOUR_APP_ID/workshop/");
    }

    public void ClickHelp()
    {
        WindowManager.instance.OpenWindowOverlay<ModInfoWindow>();
    }
}
