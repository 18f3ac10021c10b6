/*
 * Browses community workshop maps and starts the one the player picks. Opening the window shows
 * the featured grid. Switching to All, Favourites or Subscribed calls DoSearch, which builds tags
 * from the player-count filter and asks the WorkshopManager for one page; the onSearchCompleted
 * event then has DrawMaps rebuild pooled rows from the cached results. Selecting a row or a
 * featured item fills the side panel. The panel's play event finds the matching local workshop
 * file, downloads any missing child items in an overlay, and only then closes this window and
 * loads the map through the close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using TMPro;
using I2.Loc;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using Steamworks;

public class ScenarioBrowserWindow : ProjectRomeWindow
{
	/// <summary>
	/// Featured shows a fixed grid taken from settings and issues no workshop query; each of the
	/// other three maps to one query in DoSearch.
	/// </summary>
	public enum SearchType
	{
		All,
		Favourites,
		Subscribed,
		Featured,
	}
	
	public Transform contents;
	public TextMeshProUGUI emptyLbl;
	public TextMeshProUGUI loadingLbl;
	public GameObject featuredGrp;
	public ScenarioBrowserFeaturedItemUI[] featuredItemUIs;
	public GameObject scrollListGrp;
	public GameObject headerGrp;
	[Header("Player Count")]
	public TextMeshProUGUI playerCountLbl;
	public GameObject playerCountCombatIconImg;
	[Header("Sort Type")]
	public TextMeshProUGUI sortTypeLbl;
	[Header("Footer")]
	public GameObject footerPageInfoGrp;
	public TextMeshProUGUI pageStartCountLbl;
	public TextMeshProUGUI pageEndCountLbl;
	public TextMeshProUGUI pageTotalCountLbl;
	public Button prevBtn;
	public Button nextBtn;
	public ScenarioBrowserPanel scenarioBrowserPanel;
	
	/// <summary>
	/// Rows in display order; each row's Init index equals its position in this list, which
	/// ScenarioButton_onClick relies on.
	/// </summary>
	private List<ScenarioBrowserRowUI> rows = new List<ScenarioBrowserRowUI>();
	
	/// <summary>
	/// Published id of the last selected map, 0 when there is none; DrawMaps uses it to highlight
	/// that row again after a redraw.
	/// </summary>
	private ulong lastPublishedFileId;

	private void ClearMaps()
	{
		// Returns every pooled row to the pool before the list is dropped, so rows are reused
		// rather than destroyed.
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ScenarioBrowserRowUI>();
		this.rows.Clear();
	}
	
	private void DrawMaps()
	{
		ClearMaps();
		
		List<SteamUGCDetails_t> steamUGCDetailList = ResourceSingleton<WorkshopManager>.Instance.GetSearchResults();
		// resultsCount must be set before RefreshPage runs, so the footer's end count matches this
		// page.
		resultsCount = steamUGCDetailList.Count;
		
		// check next page
		isNextPageEnabled = ResourceSingleton<WorkshopManager>.Instance.HasNextPage();
		RefreshPage();

		footerPageInfoGrp.SetActive(steamUGCDetailList.Count > 0);
		emptyLbl.gameObject.SetActive(steamUGCDetailList.Count == 0);
		loadingLbl.gameObject.SetActive(false);
		
		int i = 0;
		// Maps whose metadata asks for a newer bundleVersion than this build are skipped, and maps
		// with no metadata are shown. i advances only for shown rows, so a skipped item leaves no
		// gap in row indexes.
		foreach (SteamUGCDetails_t scenarioDetail in steamUGCDetailList)
		{
			ScenarioGameMetadata scenarioGameMetadata = GetMetadata(scenarioDetail.m_nPublishedFileId.m_PublishedFileId);
			if (scenarioGameMetadata == null || (scenarioGameMetadata.bundleVersion <= ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion))
			{
				ScenarioBrowserRowUI scenarioBrowserRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ScenarioBrowserRowUI>();
				scenarioBrowserRowUI.Init(i, scenarioDetail, scenarioGameMetadata);
				scenarioBrowserRowUI.onSelect += ScenarioButton_onClick;
				scenarioBrowserRowUI.Activate(contents);
				scenarioBrowserRowUI.transform.SetAsLastSibling();
				this.rows.Add(scenarioBrowserRowUI);
				i++;
			}
		}

		// The panel is hidden on every redraw, even though the last selected row is highlighted
		// again below.
		scenarioBrowserPanel.gameObject.SetActive(false);
		foreach (ScenarioBrowserRowUI scenarioBrowserRowUI in this.rows)
		{
			if (scenarioBrowserRowUI.scenarioDetails.m_nPublishedFileId.m_PublishedFileId == lastPublishedFileId)
			{
				scenarioBrowserRowUI.Set(true);
			}
		}
	}

	/// <summary>
	/// Returns null when the manager has no entry or the stored string is empty; DrawMaps treats
	/// null as compatible.
	/// </summary>
	private ScenarioGameMetadata GetMetadata(ulong id)
	{
		ScenarioGameMetadata scenarioGameMetadata = null;
		string metadataStr;
		if (ResourceSingleton<WorkshopManager>.Instance.TryGetMetadata(id, out metadataStr))
		{
			if (!string.IsNullOrEmpty(metadataStr))
			{
				scenarioGameMetadata = new ScenarioGameMetadata();
				scenarioGameMetadata.DecodeFromStr(metadataStr);
			}
		}

		return scenarioGameMetadata;
	}
	
	protected override void Enable()
	{
		base.Enable();

		// Subscribe and unsubscribe share one handler, since either one only needs a redraw.
		WorkshopManager.onSearchCompleted += OnSearchCompleted;
		WorkshopManager.onSubscribeEvent += OnSubscribeEvent;
		WorkshopManager.onUnsubscribeEvent += OnSubscribeEvent;
		scenarioBrowserPanel.onPlayScenario += ScenarioPanel_onPlay;

		foreach (ScenarioBrowserFeaturedItemUI scenarioBrowserFeaturedItemUI in featuredItemUIs)
		{
			scenarioBrowserFeaturedItemUI.Enable();
			scenarioBrowserFeaturedItemUI.onClick += FeaturedItemUIOnonClick;
		}
		
		scenarioBrowserPanel.Enable();

	}
	
	protected override void Disable()
	{
		base.Disable();

		WorkshopManager.onSearchCompleted -= OnSearchCompleted;
		WorkshopManager.onSubscribeEvent -= OnSubscribeEvent;
		WorkshopManager.onUnsubscribeEvent -= OnSubscribeEvent;
		scenarioBrowserPanel.onPlayScenario -= ScenarioPanel_onPlay;
		
		foreach (ScenarioBrowserFeaturedItemUI scenarioBrowserFeaturedItemUI in featuredItemUIs)
		{
			scenarioBrowserFeaturedItemUI.Disable();
			scenarioBrowserFeaturedItemUI.onClick -= FeaturedItemUIOnonClick;
		}

		scenarioBrowserPanel.Disable();
	}

	private void FeaturedItemUIOnonClick(SteamUGCDetails_t scenarioDetails)
	{
		scenarioBrowserPanel.gameObject.SetActive(true);
		scenarioBrowserPanel.SetupForScenarioDetails(scenarioDetails);
		lastPublishedFileId = scenarioDetails.m_nPublishedFileId.m_PublishedFileId;
	}
	
	/// <summary>
	/// Set by workshop subscription events so the redraw runs from Update instead of inside the
	/// event callback.
	/// </summary>
	private bool refreshNextFrame = false;

	protected override void Update()
	{
		base.Update();
		if (refreshNextFrame)
		{
			DrawMaps();
			refreshNextFrame = false;
		}
	}
	
	private void OnSearchCompleted()
	{
		DrawMaps();
	}

	/// <summary>
	/// In Featured mode the list is hidden, so no redraw is queued.
	/// </summary>
	private void OnSubscribeEvent(ulong id)
	{
		if (currentSearchType == SearchType.Featured)
		{
			return;
		}
		refreshNextFrame = true;
	}
	
	public override void FinaliseDestroy()
	{
		ClearMaps();
		scenarioBrowserPanel.Clear();

		base.FinaliseDestroy();
	}
	
	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		this.currentSearchText = "";
		RefreshPlayerCount();
		RefreshSortType();
		// Featured is the starting tab: this shows the grid and fills it from settings without
		// running a query.
		UpdateSearchType(SearchType.Featured);
		RefreshPage();
		emptyLbl.gameObject.SetActive(false);
		loadingLbl.gameObject.SetActive(true);
		scenarioBrowserPanel.gameObject.SetActive(false);
		// 0 matches no published id, so no row starts out highlighted.
		lastPublishedFileId = 0L;
		// Reloads the local workshop scenario files, which ScenarioPanel_onPlay searches when a
		// map is played.
		ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.Workshop);
		return base.ProcessOpen(parameters);
	}
	
	protected override void OnOpenComplete()
	{
		base.OnOpenComplete();
		// With the Featured tab active, DoSearch matches no query branch, so this only resets to
		// page 1 and resets the labels.
		DoSearch(1);
	}

	/// <summary>
	/// Every new query starts at page 1 unless a page is given; the results arrive later through
	/// onSearchCompleted.
	/// </summary>
	private void DoSearch(uint pageIndex = 1)
	{
		currentPageIndex = pageIndex;
		RefreshPage();
		
		emptyLbl.gameObject.SetActive(false);
		loadingLbl.gameObject.SetActive(true);
		
		BuildSearchTags();
		ClearMaps();
		if (currentSearchType == SearchType.All)
		{
			ResourceSingleton<WorkshopManager>.Instance.QueryAllItems(sortTypes[currentSortTypeIndex], pageIndex, currentSearchText, currentSearchTags);
		}
		else if (currentSearchType == SearchType.Favourites)
		{
			// Favourites and Subscribed queries take only tags; the sort choice and the search
			// text apply only to All.
			ResourceSingleton<WorkshopManager>.Instance.QueryUserListType(EUserUGCList.k_EUserUGCList_Favorited, pageIndex, currentSearchTags);
		}
		else if (currentSearchType == SearchType.Subscribed)
		{
			ResourceSingleton<WorkshopManager>.Instance.QueryUserListType(EUserUGCList.k_EUserUGCList_Subscribed, pageIndex, currentSearchTags);
		}
	}

	private int maxPlayerCount = 2;
	private string currentSearchText = "";
	private List<string> currentSearchTags = new List<string>();
	private SearchType currentSearchType;
	private int currentPlayerCount;
	private uint currentPageIndex = 1;
	private bool isNextPageEnabled;
	private int resultsCount;

	private List<EUGCQuery> sortTypes = new List<EUGCQuery>()
	{
		EUGCQuery.k_EUGCQuery_RankedByPublicationDate,
		EUGCQuery.k_EUGCQuery_RankedByTotalUniqueSubscriptions,
		EUGCQuery.k_EUGCQuery_RankedByVote
	};

	private int currentSortTypeIndex;

	/// <summary>
	/// Tags always include "Map". A player count of 0 adds nothing, so single-player and
	/// multi-player maps both match; 1 adds "Peaceful" and 2 adds "Military".
	/// </summary>
	private void BuildSearchTags()
	{
		currentSearchTags.Clear();
		currentSearchTags.Add("Map");
		if (currentPlayerCount == 1)
		{
			currentSearchTags.Add("Peaceful");
		}
		else if (currentPlayerCount > 1)
		{
			currentSearchTags.Add("Military");
		}
	}

	private void DoClose()
	{
		WindowManager.instance.OpenWindow<MainMenuWindow>();
	}

	protected override void OnRightClick()
	{
		DoClose();
	}
	
	private void ScenarioButton_onClick(int index, SteamUGCDetails_t scenarioDetails)
	{
		// Clears the highlight on every other row; the clicked row handles its own state.
		for (int i = 0; i < rows.Count; i++)
		{
			if (i != index)
			{
				rows[i].Set(false);
			}
		}
		scenarioBrowserPanel.gameObject.SetActive(true);
		scenarioBrowserPanel.SetupForScenarioDetails(scenarioDetails);
		lastPublishedFileId = scenarioDetails.m_nPublishedFileId.m_PublishedFileId;
	}

	private void ScenarioPanel_onPlay(SteamUGCDetails_t scenarioDetails, ScenarioDifficulty scenarioDifficulty)
	{
		// Only a map already in the local workshop files can start; with no match nothing happens
		// and the window stays open.
		foreach (ScenarioFile scenarioFile in ResourceSingleton<ScenarioManager>.Instance.GetWorkshopScenarioFiles())
		{
			if (scenarioFile.publishedFileId == scenarioDetails.m_nPublishedFileId.m_PublishedFileId)
			{
				bool needsDownloadChildrenItem = false;
				
				// check if children download is needed
				List<ulong> childrenFileIds;
				if (ResourceSingleton<WorkshopManager>.Instance.TryGetChildren(scenarioFile.publishedFileId, out childrenFileIds))
				{
					foreach (var childFileId in childrenFileIds)
					{
						bool isSubscribed = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(childFileId, EItemState.k_EItemStateSubscribed);
						bool isInstalled = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(childFileId, EItemState.k_EItemStateInstalled);
						bool needsUpdate = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(childFileId, EItemState.k_EItemStateNeedsUpdate);

						// A single child that is unsubscribed, not installed or out of date is
						// enough to send the whole child list to the download overlay.
						if (!isSubscribed || !isInstalled || needsUpdate)
						{
							needsDownloadChildrenItem = true;
							break;
						}
					}
				}

				if (needsDownloadChildrenItem)
				{
					// download the children first
					WindowManager.instance.OpenWindowOverlay<DownloadingWorkshopItemChildrenWindow>(new DownloadingWorkshopItemChildrenWindowParams()
					{
						publishedFileId = scenarioFile.publishedFileId,
						childrenFileIds = childrenFileIds,
						completeFunc = delegate(bool wasSuccessful)
						{
							// If the download fails, the window stays open and nothing plays.
							if (wasSuccessful)
							{
								SetCloseFunc(() => DoPlay(scenarioFile, scenarioDifficulty));
								CloseSelf();
							}
						}
					});
				}
				else	// do play function
				{
					// The close callback runs DoPlay only after this window has finished closing.
					SetCloseFunc(() => DoPlay(scenarioFile, scenarioDifficulty));
					CloseSelf();
				}
				return;
			}
		}
	}

	private void DoPlay(ScenarioFile scenarioFile, ScenarioDifficulty scenarioDifficulty)
	{
		Debug.LogFormat("DoPlay() - scenarioFile: {0}", scenarioFile);
		ScenarioGame scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(scenarioFile);
		// An invalid bundle gets an alert instead of starting, and the achievement is registered
		// only when play begins.
		if (scenarioGame.isValidBundle)
		{
			CoreManager.instance.PlayScenario(scenarioGame, scenarioDifficulty, false, scenarioFile.rootDirectory, scenarioFile.publishedFileId);
			ProjectRomeUser.me.RegisterAchievement(AchievementID.PLAY_A_WORKSHOP_MAP);
		}
		else
		{
			WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams() { message = "This map requires a newer version of The Colonists! Check Steam for the latest version.", showBackgroundFade = true });
		}
	}
	
	private void UpdateSearchType(SearchType newSearchType)
	{
		Debug.LogFormat("UpdateSearchType - newSearchType: {0}", newSearchType);
		currentSearchType = newSearchType;
		
		// The header, list and footer show for the search tabs; the grid shows only for Featured.
		headerGrp.SetActive(currentSearchType != SearchType.Featured);
		featuredGrp.SetActive(currentSearchType == SearchType.Featured);
		scrollListGrp.SetActive(currentSearchType != SearchType.Featured);
		footerPageInfoGrp.SetActive(currentSearchType != SearchType.Featured);
		
		if (currentSearchType != SearchType.Featured)
		{
			DoSearch();
		}
		else
		{
			RefreshFeatured();
		}
	}

	private void RefreshFeatured()
	{
		// Featured item UIs beyond the number of configured ids are left as they were.
		for (int i = 0; i < featuredItemUIs.Length; i++)
		{
			ScenarioBrowserFeaturedItemUI scenarioBrowserFeaturedItemUI = featuredItemUIs[i];
			if (ResourceSingleton<ProjectRomeSettings>.Instance.featuredWorkshopMapIds != null &&
			    i < ResourceSingleton<ProjectRomeSettings>.Instance.featuredWorkshopMapIds.Length)
			{
				scenarioBrowserFeaturedItemUI.Init(ResourceSingleton<ProjectRomeSettings>.Instance.featuredWorkshopMapIds[i]);
			}
		}
	}

	private void UpdateSearchText(string newSearchText)
	{
		currentSearchText = newSearchText;
		DoSearch();
	}

	/// <summary>
	/// Steps through 0 to maxPlayerCount and wraps around: at 2, +1 gives 3, which resets to 0; at
	/// 0, -1 gives -1, which becomes 2.
	/// </summary>
	private void ChangePlayerCount(int change)
	{
		currentPlayerCount += change;
		if (currentPlayerCount > maxPlayerCount)
		{
			currentPlayerCount = 0;
		}
		else if (currentPlayerCount < 0)
		{
			currentPlayerCount = maxPlayerCount;
		}
		DoSearch();
		RefreshPlayerCount();
	}
	
	private void RefreshPlayerCount()
	{
		// The combat icon shows only for the multi-player filter, matching the "Military" tag.
		playerCountCombatIconImg.SetActive(currentPlayerCount > 1);
		if (currentPlayerCount == 0)
		{
			playerCountLbl.text = LocalizationManager.GetTranslation("ScenarioBrowser_FilterPlayers_0");
		}
		else if (currentPlayerCount == 1)
		{
			playerCountLbl.text = LocalizationManager.GetTranslation("ScenarioBrowser_FilterPlayers_1");
		}
		else
		{
			playerCountLbl.text = LocalizationManager.GetTranslation("ScenarioBrowser_FilterPlayers_2");
		}
	}
	
	/// <summary>
	/// Cycles through the three sortTypes and wraps around, so index 2 plus 1 returns to 0.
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
		sortTypeLbl.text = Lexicon.GetName(sortTypes[currentSortTypeIndex]);
	}

	private void ChangePageIndex(int change)
	{
		// Casting -1 to uint gives uint.MaxValue, and the unchecked add wraps, so page 3 becomes
		// 2; page 1 becomes 0 and is clamped back to 1.
		currentPageIndex += (uint)change;

		if (currentPageIndex < 1)
		{
			currentPageIndex = 1;
		}
		
		RefreshPage();
		DoSearch(currentPageIndex);
	}
	
	private void RefreshPage()
	{
		// With 50 results per page on page 3, subCount is 100, so the footer reads from 101 to 100
		// plus resultsCount.
		uint totalCount = ResourceSingleton<WorkshopManager>.Instance.GetSearchResultsPerPage();
		uint subCount = totalCount * (currentPageIndex - 1);
		pageStartCountLbl.text = (subCount + 1).ToString();
		pageEndCountLbl.text = (subCount + resultsCount).ToString();
		pageTotalCountLbl.text = ResourceSingleton<WorkshopManager>.Instance.GetTotalSearchResultCount().ToString();
		
			
		prevBtn.gameObject.SetActive(currentPageIndex > 1);
		// Next is shown only when the last completed query reported another page.
		nextBtn.gameObject.SetActive(isNextPageEnabled);
	}

	public void ClickClose()
	{
		DoClose();
	}

	public void ClickRefresh()
	{
		DoSearch();
	}

	/// <summary>
	/// Toggle handlers fire for both on and off; only the toggle being turned on changes the tab.
	/// </summary>
	public void SetSearchType_All(bool set)
	{
		if (set)
		{
			UpdateSearchType(SearchType.All);
		}
	}
	
	public void SetSearchType_Featured(bool set)
	{
		if (set)
		{
			UpdateSearchType(SearchType.Featured);
		}
	}
	
	public void SetSearchType_Favourites(bool set)
	{
		if (set)
		{
			UpdateSearchType(SearchType.Favourites);
		}
	}
	
	public void SetSearchType_Subscribed(bool set)
	{
		if (set)
		{
			UpdateSearchType(SearchType.Subscribed);
		}
	}
	
	public void OnEndEditSearchText(string val)
	{
		UpdateSearchText(val);
	}
	
	public void ClickIncreasePlayerCount()
	{
		ChangePlayerCount(1);
	}
	
	public void ClickDecreasePlayerCount()
	{
		ChangePlayerCount(-1);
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
	
	public void ClickOpenSteamWorkshop()
	{
		// Opens the workshop page inside the Steam overlay browser.
		SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/app/STEAM_APP_ID/workshop/", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
	}
}
