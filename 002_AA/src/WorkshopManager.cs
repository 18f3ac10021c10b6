/*
 * Wraps the Steamworks UGC calls for the game. Each request gets a Steam handle, and a CallResult
 * lambda takes the answer; those lambdas run only when SteamAPI.RunCallbacks is pumped, in Update
 * or in the start-up loop in Awake. Every query answer passes through SendQuery, which copies each
 * returned item into the dictionaries keyed by published id, so the getters read only what earlier
 * queries cached. Searches share one result list, and searchSerial lets only the newest search
 * fill it. Publishing creates an item when the id is 0, then submits title, metadata, tags and a
 * content folder copied under temporaryCachePath, while publishingCount counts uploads in flight.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;

/// <summary>
/// The game's side of the Steam Workshop: searches and item queries (whose details, metadata,
/// children and preview images are cached by id), subscribing, downloading, votes, favourites,
/// and publishing or withdrawing mods and maps. Steam answers through call results and callbacks,
/// which run in Update; the answers reach the UI through the static events.
/// </summary>
public class WorkshopManager : ResourceSingleton<WorkshopManager>
{
    /// <summary>
    /// PublishMod sets this one tag on every mod it uploads. Passing it in the tags list of
    /// QueryAllItems makes it a required tag, which narrows a search to items carrying it.
    /// </summary>
    public const string MOD_TAG = "Mod";

    /// <summary>
    /// Raised only for the newest search, after searchResults, totalSearchResultCount and
    /// searchPageIndex are set, so the getters already hold the new page when listeners run.
    /// </summary>
    public static event Action onSearchCompleted;
    public static event Action<ulong> onQueryItemCompleted;
    public static event Action<SteamUGCDetails_t> onDetailsUpdated;
    public static event Action<PublishedFileId_t> onPreviewImageLoaded;
    /// <summary>
    /// Raised from the Steam persona callback with the changed user's Steam id, with no filtering,
    /// so every persona state change Steam delivers raises it.
    /// </summary>
    public static event Action<ulong> onPersonaNameChange;
    public static event Action<ulong> onSubscribeEvent;
    public static event Action<ulong> onUnsubscribeEvent;
    /// <summary>
    /// onDownloadEvent and onInstallEvent come from global Steam callbacks. They are raised for
    /// every such callback Steam delivers, with no check of the app id or of whether StartDownload
    /// asked for the item.
    /// </summary>
    public static event Action<ulong> onDownloadEvent;
    public static event Action<ulong> onInstallEvent;
    /// <summary>
    /// The local user's vote on an item: published id, voted up, voted down.
    /// </summary>
    public static event Action<ulong, bool, bool> onSceneratioRated;
    /// <summary>
    /// Mod, published id, result, whether the user must still accept the Workshop agreement.
    /// </summary>
    public static event Action<ModEntry, ulong, EResult, bool> onModPublishComplete;
    public static event Action<ModEntry, ulong, EResult> onModUnpublishComplete;
    public static event Action<ScenarioFile, ScenarioGame, ulong, EResult, bool> onScenarioPublishComplete;
    public static event Action<ScenarioFile, ScenarioGame, ulong, EResult> onScenarioUnpublishComplete;

    /// <summary>
    /// The game's Steam app id.
    /// </summary>
    public uint steamAppId;

    /// <summary>
    /// The items the local user has published, read when the manager starts and kept up to date
    /// by publishing and unpublishing.
    /// </summary>
    public HashSet<PublishedFileId_t> publishedFieldHash = new HashSet<PublishedFileId_t>();

    /// <summary>
    /// Details are stored for every result a query reads, even one whose m_eResult is not OK (an
    /// item that does not exist). That is why TryGetDetails and TryGetDetailExists can differ for
    /// the same id.
    /// </summary>
    readonly Dictionary<ulong, SteamUGCDetails_t> details = new Dictionary<ulong, SteamUGCDetails_t>();
    /// <summary>
    /// Metadata, children and preview URLs are filled only for results whose m_eResult is OK. Later
    /// answers overwrite these entries, but nothing removes them.
    /// </summary>
    readonly Dictionary<ulong, string> metadata = new Dictionary<ulong, string>();
    readonly Dictionary<ulong, List<ulong>> children = new Dictionary<ulong, List<ulong>>();
    readonly Dictionary<ulong, string> previewURLs = new Dictionary<ulong, string>();
    /// <summary>
    /// Decoded textures by id. An entry is dropped when a query brings a different preview URL, so
    /// the next request reloads the image from the new file.
    /// </summary>
    readonly Dictionary<ulong, Texture2D> previewImages = new Dictionary<ulong, Texture2D>();
    /// <summary>
    /// Ids whose preview was asked for before its URL was known; onPreviewImageLoaded tells when it comes.
    /// </summary>
    readonly HashSet<ulong> previewsWanted = new HashSet<ulong>();
    /// <summary>
    /// Replaced as a whole when QueryFavourites finishes its last page, and changed one id at a
    /// time by successful SetFavourited answers.
    /// </summary>
    readonly HashSet<ulong> favourites = new HashSet<ulong>();

    /// <summary>
    /// State of the last accepted search: the page of results, Steam's total match count, and the
    /// 1-based page it came from, which HasNextPage multiplies by the page size.
    /// </summary>
    List<SteamUGCDetails_t> searchResults = new List<SteamUGCDetails_t>();
    uint totalSearchResultCount;
    uint searchPageIndex = 1;
    /// <summary>
    /// Counts searches, so the answer to a search overtaken by a newer one is dropped.
    /// </summary>
    int searchSerial;
    /// <summary>
    /// Raised when a publish starts and lowered in its done callback, whether the upload failed or
    /// succeeded. PublishMap raises it only once the map has loaded.
    /// </summary>
    int publishingCount;
    /// <summary>
    /// True while a page of the published-items query is outstanding, and Awake stops pumping once
    /// it turns false. The flag is cleared and, if more pages remain, set again inside the same
    /// callback, so the loop in Awake goes on until the last page.
    /// </summary>
    bool isQueryingPublished;

    /// <summary>
    /// Held in fields so OnDestroy can dispose them.
    /// </summary>
    Callback<PersonaStateChange_t> personaStateChange;
    Callback<DownloadItemResult_t> downloadItemResult;
    Callback<ItemInstalled_t> itemInstalled;

    /// <summary>
    /// Used as both creator and consumer app in queries, and as the app for item creation,
    /// favourites and item updates.
    /// </summary>
    AppId_t AppId => new AppId_t(steamAppId);

    void Awake()
    {
        if (!SteamAPI.IsSteamRunning())
        {
            SteamAPI.Init();
        }
        // Each callback only forwards the id to its static event; none of them touches the caches.
        personaStateChange = Callback<PersonaStateChange_t>.Create(param => onPersonaNameChange?.Invoke(param.m_ulSteamID));
        downloadItemResult = Callback<DownloadItemResult_t>.Create(param => onDownloadEvent?.Invoke(param.m_nPublishedFileId.m_PublishedFileId));
        itemInstalled = Callback<ItemInstalled_t>.Create(param => onInstallEvent?.Invoke(param.m_nPublishedFileId.m_PublishedFileId));
        // Callers test publishedFieldHash as soon as the manager exists, so the user's published
        // items are read before Awake returns.
        QueryPublishedItems(1);
        // Pumps callbacks at most 100 times and stops as soon as the last page of published items
        // has arrived. If Steam answers more slowly, the rest comes through Update, and
        // publishedFieldHash fills in then.
        for (int i = 0; i < 100 && isQueryingPublished; i++)
        {
            SteamAPI.RunCallbacks();
        }
    }

    protected override void OnDestroy()
    {
        // Disposing unregisters the three callbacks before the singleton's own teardown runs.
        personaStateChange.Dispose();
        downloadItemResult.Dispose();
        itemInstalled.Dispose();
        base.OnDestroy();
    }

    void Update()
    {
        // Every CallResult lambda and callback in this class runs here, on the main thread, once
        // per frame.
        SteamAPI.RunCallbacks();
    }

    #region Queries

    /// <summary>
    /// Sends a query asking for metadata and children, caches every result, then calls done.
    /// </summary>
    void SendQuery(UGCQueryHandle_t handle, Action<UGCQueryHandle_t, SteamUGCQueryCompleted_t> done)
    {
        // Set before sending, so the answer carries the metadata and children that CacheResult
        // reads.
        SteamUGC.SetReturnMetadata(handle, true);
        SteamUGC.SetReturnChildren(handle, true);
        // A fresh CallResult is created for each query and not stored. The lambda caches every
        // returned item before calling done, so done sees the caches filled. The handle is
        // released only after done, because done still reads results from it.
        CallResult<SteamUGCQueryCompleted_t>.Create((result, ioFailure) =>
        {
            // m_unNumResultsReturned counts this page only, not m_unTotalMatchingResults.
            for (uint i = 0; i < result.m_unNumResultsReturned; i++)
            {
                CacheResult(handle, i);
            }
            done(handle, result);
            SteamUGC.ReleaseQueryUGCRequest(handle);
        }).Set(SteamUGC.SendQueryUGCRequest(handle));
    }

    void CacheResult(UGCQueryHandle_t handle, uint index)
    {
        // A result that Steam cannot read is skipped entirely and leaves no entry in any cache.
        if (!SteamUGC.GetQueryUGCResult(handle, index, out SteamUGCDetails_t itemDetails))
        {
            return;
        }
        ulong id = itemDetails.m_nPublishedFileId.m_PublishedFileId;
        // Stored before the result check, so an item that does not exist is still remembered as
        // answered.
        details[id] = itemDetails;
        if (itemDetails.m_eResult != EResult.k_EResultOK)
        {
            return;
        }
        // 5000 is the buffer size handed to Steam for the metadata string.
        if (SteamUGC.GetQueryUGCMetadata(handle, index, out string itemMetadata, 5000))
        {
            metadata[id] = itemMetadata;
        }
        // With no children the array is empty, so when the call succeeds, an item without
        // dependencies gets an empty list rather than no entry.
        PublishedFileId_t[] childIds = new PublishedFileId_t[itemDetails.m_unNumChildren];
        if (SteamUGC.GetQueryUGCChildren(handle, index, childIds, itemDetails.m_unNumChildren))
        {
            children[id] = new List<ulong>(Array.ConvertAll(childIds, child => child.m_PublishedFileId));
        }
        // Only a new or changed URL goes further. A second query returning the same URL keeps the
        // cached texture, while a different URL drops it so that LoadPreviewImage reads the new
        // file. A missing id gives null here, which never equals a returned URL.
        if (SteamUGC.GetQueryUGCPreviewURL(handle, index, out string url, 1024) && previewURLs.GetValueOrDefault(id) != url)
        {
            previewURLs[id] = url;
            previewImages.Remove(id);
            // A preview asked for earlier through GetPreviewImage is loaded and announced now. The
            // id leaves previewsWanted either way, so a failed load raises no event.
            if (previewsWanted.Remove(id) && LoadPreviewImage(id) != null)
            {
                onPreviewImageLoaded?.Invoke(itemDetails.m_nPublishedFileId);
            }
        }
    }

    void SetSearchResults(int serial, UGCQueryHandle_t handle, SteamUGCQueryCompleted_t result, uint pageIndex)
    {
        // Compares the serial captured when the search was sent. Example: searches 1 and 2 are
        // sent, and search 1 answers after search 2 started; since 1 is not 2, the answer is
        // dropped, and the earlier results and event stand.
        if (serial != searchSerial)
        {
            return;
        }
        searchResults = new List<SteamUGCDetails_t>();
        for (uint i = 0; i < result.m_unNumResultsReturned; i++)
        {
            if (SteamUGC.GetQueryUGCResult(handle, i, out SteamUGCDetails_t itemDetails))
            {
                searchResults.Add(itemDetails);
            }
        }
        // The total covers all pages and, together with pageIndex, drives HasNextPage. Example:
        // page 2 at 50 per page against 120 matches gives 100 < 120, so a next page exists.
        totalSearchResultCount = result.m_unTotalMatchingResults;
        searchPageIndex = pageIndex;
        onSearchCompleted?.Invoke();
    }

    /// <summary>
    /// Searches the whole Workshop for items carrying every tag; the results come with onSearchCompleted.
    /// </summary>
    public void QueryAllItems(EUGCQuery sortType, uint pageIndex, string searchText, List<string> tags)
    {
        // Taking a new serial here makes every earlier search's answer stale.
        int serial = ++searchSerial;
        // Any non-empty search text replaces sortType with text ranking.
        UGCQueryHandle_t handle = SteamUGC.CreateQueryAllUGCRequest(string.IsNullOrEmpty(searchText) ? sortType : EUGCQuery.k_EUGCQuery_RankedByTextSearch, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, AppId, AppId, pageIndex);
        foreach (string tag in tags)
        {
            // Tags are required, so an item must carry every one of them; an empty list filters
            // nothing.
            SteamUGC.AddRequiredTag(handle, tag);
        }
        if (!string.IsNullOrEmpty(searchText))
        {
            SteamUGC.SetSearchText(handle, searchText);
        }
        SendQuery(handle, (h, result) => SetSearchResults(serial, h, result, pageIndex));
    }

    /// <summary>
    /// Searches one of the local user's lists (subscribed, favourited, ...) for items carrying every tag.
    /// </summary>
    public void QueryUserListType(EUserUGCList listType, uint pageIndex, List<string> tags)
    {
        int serial = ++searchSerial;
        // Queries the local user's own list for this app, newest first; this query takes no search
        // text.
        UGCQueryHandle_t handle = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(), listType, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderDesc, AppId, AppId, pageIndex);
        foreach (string tag in tags)
        {
            SteamUGC.AddRequiredTag(handle, tag);
        }
        SendQuery(handle, (h, result) => SetSearchResults(serial, h, result, pageIndex));
    }

    /// <summary>
    /// Reads every page of the user's published items into publishedFieldHash.
    /// </summary>
    void QueryPublishedItems(uint pageIndex)
    {
        isQueryingPublished = true;
        UGCQueryHandle_t handle = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(), EUserUGCList.k_EUserUGCList_Published, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderDesc, AppId, AppId, pageIndex);
        SendQuery(handle, (h, result) =>
        {
            for (uint i = 0; i < result.m_unNumResultsReturned; i++)
            {
                if (SteamUGC.GetQueryUGCResult(h, i, out SteamUGCDetails_t itemDetails))
                {
                    publishedFieldHash.Add(itemDetails.m_nPublishedFileId);
                }
            }
            isQueryingPublished = false;
            // pageIndex is 1-based. With a page size of 50 and 120 items, page 1 (50 < 120) and
            // page 2 (100 < 120) each request the next page, and page 3 (150) stops.
            if (pageIndex * GetSearchResultsPerPage() < result.m_unTotalMatchingResults)
            {
                QueryPublishedItems(pageIndex + 1);
            }
        });
    }

    /// <summary>
    /// Reads every page of the user's favourites; IsFavourited answers from them.
    /// </summary>
    public void QueryFavourites()
    {
        // Each run collects into a fresh set, so ids removed since the last run disappear when the
        // set is swapped in.
        QueryFavourites(1, new HashSet<ulong>());
    }

    void QueryFavourites(uint pageIndex, HashSet<ulong> found)
    {
        UGCQueryHandle_t handle = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(), EUserUGCList.k_EUserUGCList_Favorited, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderDesc, AppId, AppId, pageIndex);
        SendQuery(handle, (h, result) =>
        {
            for (uint i = 0; i < result.m_unNumResultsReturned; i++)
            {
                if (SteamUGC.GetQueryUGCResult(h, i, out SteamUGCDetails_t itemDetails))
                {
                    found.Add(itemDetails.m_nPublishedFileId.m_PublishedFileId);
                }
            }
            // Uses the same 1-based page test as the published query. The favourites set is
            // replaced only after the last page, so IsFavourited answers from the old set until
            // then.
            if (pageIndex * GetSearchResultsPerPage() < result.m_unTotalMatchingResults)
            {
                QueryFavourites(pageIndex + 1, found);
                return;
            }
            favourites.Clear();
            favourites.UnionWith(found);
        });
    }

    /// <summary>
    /// Fetches one item's details; onQueryItemCompleted and, when it exists, onDetailsUpdated follow.
    /// </summary>
    public void QueryItem(PublishedFileId_t publishedFileId)
    {
        UGCQueryHandle_t handle = SteamUGC.CreateQueryUGCDetailsRequest(new[] { publishedFileId }, 1);
        SendQuery(handle, (h, result) =>
        {
            ulong id = publishedFileId.m_PublishedFileId;
            // Raised even when the item was not found; onDetailsUpdated follows only when the
            // cached result is OK.
            onQueryItemCompleted?.Invoke(id);
            if (TryGetDetailExists(id, out SteamUGCDetails_t itemDetails))
            {
                onDetailsUpdated?.Invoke(itemDetails);
            }
        });
    }

    public void QueryItem(ulong publishedFileId)
    {
        QueryItem(new PublishedFileId_t(publishedFileId));
    }

    public List<SteamUGCDetails_t> GetSearchResults()
    {
        // Returns a copy, so callers can change the list without touching the cached page.
        return new List<SteamUGCDetails_t>(searchResults);
    }

    public uint GetSearchResultsPerPage()
    {
        return SteamUGC.kNumUGCResultsPerPage;
    }

    public uint GetTotalSearchResultCount()
    {
        return totalSearchResultCount;
    }

    public bool HasNextPage()
    {
        // False before any search finishes, since totalSearchResultCount starts at 0.
        return searchPageIndex * GetSearchResultsPerPage() < totalSearchResultCount;
    }

    /// <summary>
    /// True once a query has answered for the id, even if the item no longer exists.
    /// </summary>
    public bool TryGetDetails(ulong publishedFileId, out SteamUGCDetails_t itemDetails)
    {
        return details.TryGetValue(publishedFileId, out itemDetails);
    }

    /// <summary>
    /// True only for an item a query found.
    /// </summary>
    public bool TryGetDetailExists(ulong publishedFileId, out SteamUGCDetails_t itemDetails)
    {
        return details.TryGetValue(publishedFileId, out itemDetails) && itemDetails.m_eResult == EResult.k_EResultOK;
    }

    public SteamUGCDetails_t GetDetails(ulong publishedFileId)
    {
        // A missing id gives the default struct with every field zero; only TryGetDetails tells it
        // apart from an answered item.
        details.TryGetValue(publishedFileId, out SteamUGCDetails_t itemDetails);
        return itemDetails;
    }

    public bool TryGetMetadata(ulong publishedFileId, out string itemMetadata)
    {
        return metadata.TryGetValue(publishedFileId, out itemMetadata);
    }

    public string GetMetadata(ulong publishedFileId)
    {
        // Null when no metadata was cached for the id.
        return metadata.GetValueOrDefault(publishedFileId);
    }

    /// <summary>
    /// The items this one depends on (a map's Workshop mods).
    /// </summary>
    public bool TryGetChildren(ulong publishedFileId, out List<ulong> childIds)
    {
        bool found = children.TryGetValue(publishedFileId, out List<ulong> cached);
        // Hands out a copy, so callers cannot change the cached list.
        childIds = found ? new List<ulong>(cached) : null;
        return found;
    }

    /// <summary>
    /// Stars out of 5 from the share of up votes; 0 with no votes.
    /// </summary>
    public static int GetVoteRating(SteamUGCDetails_t itemDetails)
    {
        // Checked first, so an item with no votes reads 0 whatever m_flScore holds.
        if (itemDetails.m_unVotesUp + itemDetails.m_unVotesDown == 0)
        {
            return 0;
        }
        // m_flScore is scaled as a 0 to 1 share. A score of 0.7 gives 3.5, which rounds to 4; a
        // score of 0.5 gives 2.5, which RoundToInt rounds to the even 2.
        return Mathf.RoundToInt(itemDetails.m_flScore * 5f);
    }

    #endregion

    #region Preview images

    Texture2D LoadPreviewImage(ulong id)
    {
        if (previewImages.TryGetValue(id, out Texture2D image))
        {
            return image;
        }
        // Only a file URL naming an existing local file is loaded. A web URL or a missing file
        // gives null and caches nothing, so later calls try again.
        if (!previewURLs.TryGetValue(id, out string url) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !uri.IsFile || !File.Exists(uri.LocalPath))
        {
            return null;
        }
        // LoadImage replaces the 2x2 size with the size of the decoded image.
        image = new Texture2D(2, 2);
        if (!image.LoadImage(File.ReadAllBytes(uri.LocalPath)))
        {
            // A file that does not decode returns null without caching, so the next call reads it
            // again.
            return null;
        }
        previewImages[id] = image;
        return image;
    }

    /// <summary>
    /// The item's preview, or null until a query brings its URL; onPreviewImageLoaded tells when it arrives.
    /// </summary>
    public Texture2D GetPreviewImage(PublishedFileId_t publishedFileId)
    {
        Texture2D image = LoadPreviewImage(publishedFileId.m_PublishedFileId);
        // Only ids with no known URL are remembered. When a known URL fails to load, the image
        // stays null and no event follows.
        if (image == null && !previewURLs.ContainsKey(publishedFileId.m_PublishedFileId))
        {
            previewsWanted.Add(publishedFileId.m_PublishedFileId);
        }
        return image;
    }

    public bool TryGetPreviewImage(PublishedFileId_t publishedFileId, out Texture2D image)
    {
        image = GetPreviewImage(publishedFileId);
        return image != null;
    }

    #endregion

    #region Subscriptions, downloads, votes and favourites

    public bool CheckItemState(ulong publishedFileId, EItemState state)
    {
        // GetItemState returns a bit set. The test is true when any bit of state is set, so a
        // combined state matches on a single flag.
        return (SteamUGC.GetItemState(new PublishedFileId_t(publishedFileId)) & (uint)state) != 0;
    }

    public bool DoesItemNeedUpdate(ulong publishedFileId)
    {
        return CheckItemState(publishedFileId, EItemState.k_EItemStateNeedsUpdate);
    }

    /// <summary>
    /// The folder of an installed item, or null.
    /// </summary>
    public string GetWorkshopFolder(PublishedFileId_t publishedFileId)
    {
        // The size and timestamp are read and dropped, and 1024 is the buffer size for the folder
        // path.
        return SteamUGC.GetItemInstallInfo(publishedFileId, out ulong sizeOnDisk, out string folder, 1024, out uint timeStamp) ? folder : null;
    }

    /// <summary>
    /// onSubscribeEvent follows whatever the result, so a caller waiting on it always goes on.
    /// </summary>
    public void SubscribeItem(ulong publishedFileId)
    {
        CallResult<RemoteStorageSubscribePublishedFileResult_t>.Create((result, ioFailure) =>
        {
            Debug.LogFormat("WorkshopManager.SubscribeItem {0}: {1}", publishedFileId, result.m_eResult);
            // Raised on failure too; the result is only logged.
            onSubscribeEvent?.Invoke(publishedFileId);
        }).Set(SteamUGC.SubscribeItem(new PublishedFileId_t(publishedFileId)));
    }

    public void UnsubscribeItem(ulong publishedFileId)
    {
        CallResult<RemoteStorageUnsubscribePublishedFileResult_t>.Create((result, ioFailure) =>
        {
            Debug.LogFormat("WorkshopManager.UnsubscribeItem {0}: {1}", publishedFileId, result.m_eResult);
            onUnsubscribeEvent?.Invoke(publishedFileId);
        }).Set(SteamUGC.UnsubscribeItem(new PublishedFileId_t(publishedFileId)));
    }

    /// <summary>
    /// Downloads or updates the item; onDownloadEvent and onInstallEvent follow.
    /// </summary>
    public void StartDownload(ulong publishedFileId)
    {
        // The true argument is Steam's high-priority flag. A false return logs a warning, and no
        // event follows from this method.
        if (!SteamUGC.DownloadItem(new PublishedFileId_t(publishedFileId), true))
        {
            Debug.LogWarningFormat("WorkshopManager.StartDownload {0}: not found", publishedFileId);
        }
    }

    /// <summary>
    /// 0 to 1.
    /// </summary>
    public float CheckDownloadProgress(ulong publishedFileId)
    {
        // A total of zero, before Steam knows the size, gives 0 instead of dividing by zero; for
        // example, 30 of 120 bytes gives 0.25.
        if (!SteamUGC.GetItemDownloadInfo(new PublishedFileId_t(publishedFileId), out ulong downloaded, out ulong total) || total == 0)
        {
            return 0f;
        }
        return (float)downloaded / total;
    }

    public bool IsFavourited(ulong publishedFileId)
    {
        return favourites.Contains(publishedFileId);
    }

    public void SetFavourited(ulong publishedFileId, bool isFavourited)
    {
        PublishedFileId_t fileId = new PublishedFileId_t(publishedFileId);
        CallResult<UserFavoriteItemsListChanged_t>.Create((result, ioFailure) =>
        {
            // The set changes only on success, and only once Steam answers, so IsFavourited lags
            // the request until then.
            if (result.m_eResult != EResult.k_EResultOK)
            {
                return;
            }
            // m_bWasAddRequest chooses add or remove, so the set follows Steam's answer rather
            // than the isFavourited argument.
            if (result.m_bWasAddRequest)
            {
                favourites.Add(publishedFileId);
            }
            else
            {
                favourites.Remove(publishedFileId);
            }
        }).Set(isFavourited ? SteamUGC.AddItemToFavorites(AppId, fileId) : SteamUGC.RemoveItemFromFavorites(AppId, fileId));
    }

    /// <summary>
    /// Asks for the user's vote on the item; onSceneratioRated follows.
    /// </summary>
    public void GetUserItemVote(ulong publishedFileId)
    {
        CallResult<GetUserItemVoteResult_t>.Create((result, ioFailure) =>
        {
            if (result.m_eResult == EResult.k_EResultOK)
            {
                // A failed request raises nothing.
                onSceneratioRated?.Invoke(publishedFileId, result.m_bVotedUp, result.m_bVotedDown);
            }
        }).Set(SteamUGC.GetUserItemVote(new PublishedFileId_t(publishedFileId)));
    }

    public void SetUserItemVote(ulong publishedFileId, bool isVoteUp)
    {
        CallResult<SetUserItemVoteResult_t>.Create((result, ioFailure) =>
        {
            if (result.m_eResult == EResult.k_EResultOK)
            {
                // A successful vote reports exactly one of up or down, always the opposite of the
                // other.
                onSceneratioRated?.Invoke(publishedFileId, result.m_bVoteUp, !result.m_bVoteUp);
            }
        }).Set(SteamUGC.SetUserItemVote(new PublishedFileId_t(publishedFileId), isVoteUp));
    }

    #endregion

    #region Publishing

    public bool IsAnyPublishing()
    {
        // True while any PublishMod or PublishMap is between its start and its done callback.
        return publishingCount > 0;
    }

    /// <summary>
    /// Creates the item when id is 0, then calls update(id) with it, or done with the failure.
    /// </summary>
    void CreateItemIfNeeded(ulong publishedFileId, Action<ulong> update, Action<EResult, bool> done)
    {
        // A non-zero id skips creation, and update runs at once and synchronously.
        if (publishedFileId != 0)
        {
            update(publishedFileId);
            return;
        }
        CallResult<CreateItemResult_t>.Create((result, ioFailure) =>
        {
            if (result.m_eResult == EResult.k_EResultOK)
            {
                // The new id joins publishedFieldHash as soon as the item exists, before its
                // content is submitted, so an item whose upload then fails still counts as
                // published.
                publishedFieldHash.Add(result.m_nPublishedFileId);
                update(result.m_nPublishedFileId.m_PublishedFileId);
            }
            else
            {
                // On failure update is skipped, so this call to done is what ends the publish.
                done(result.m_eResult, result.m_bUserNeedsToAcceptWorkshopLegalAgreement);
            }
        }).Set(SteamUGC.CreateItem(AppId, EWorkshopFileType.k_EWorkshopFileTypeCommunity));
    }

    void SubmitItem(ulong publishedFileId, string title, string description, string itemMetadata, int visibility, List<string> tags, string contentFolder, string previewFile, string changeNotes, Action<EResult, bool> done)
    {
        // Every setter below writes to this update handle; nothing is sent until SubmitItemUpdate
        // passes it to Steam with the change notes.
        UGCUpdateHandle_t handle = SteamUGC.StartItemUpdate(AppId, new PublishedFileId_t(publishedFileId));
        SteamUGC.SetItemTitle(handle, title);
        SteamUGC.SetItemDescription(handle, description);
        SteamUGC.SetItemMetadata(handle, itemMetadata);
        // The int is cast straight to Steam's visibility enum, so its numbering is Steam's.
        SteamUGC.SetItemVisibility(handle, (ERemoteStoragePublishedFileVisibility)visibility);
        SteamUGC.SetItemTags(handle, tags);
        SteamUGC.SetItemContent(handle, contentFolder);
        // A null preview sets no preview on the handle.
        if (previewFile != null)
        {
            SteamUGC.SetItemPreview(handle, previewFile);
        }
        CallResult<SubmitItemUpdateResult_t>.Create((result, ioFailure) => done(result.m_eResult, result.m_bUserNeedsToAcceptWorkshopLegalAgreement))
            .Set(SteamUGC.SubmitItemUpdate(handle, changeNotes));
    }

    /// <summary>
    /// Publishes a local mod's folder as a new item, or as an update of its item; visibility is
    /// 0 public, 1 friends only, 2 private. onModPublishComplete follows.
    /// </summary>
    public void PublishMod(ModEntry modEntry, int visibility, string changeNotes)
    {
        publishingCount++;
        // Captured by done. It stays 0 when creation fails, so onModPublishComplete then reports
        // id 0.
        ulong publishedFileId = 0;
        Action<EResult, bool> done = (result, needsAgreement) =>
        {
            publishingCount--;
            if (result == EResult.k_EResultOK)
            {
                // The mod receives its id and visibility only after a successful submit.
                modEntry.OnPublish(publishedFileId, visibility);
            }
            onModPublishComplete?.Invoke(modEntry, publishedFileId, result, needsAgreement);
        };
        CreateItemIfNeeded(modEntry.workshopPublishedFileId, id =>
        {
            publishedFileId = id;
            // The item metadata records the mod's own version next to the bundle version of this
            // game build.
            ModWorkshopMetaData workshopMetaData = new ModWorkshopMetaData { version = modEntry.metaData.version, gameBundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion };
            string previewFile = Path.Combine(modEntry.rootDirectory, ModEntry.THUMBNAIL_FILENAME);
            // The mod's files are uploaded from a copy that leaves out its publish record.
            string contentFolder = Path.Combine(Application.temporaryCachePath, "WorkshopUpload", id.ToString());
            // A folder left from an earlier upload of the same id is deleted first, so files since
            // removed from the mod are not uploaded again.
            if (Directory.Exists(contentFolder))
            {
                Directory.Delete(contentFolder, true);
            }
            Directory.CreateDirectory(contentFolder);
            foreach (string file in Directory.GetFiles(modEntry.rootDirectory, "*", SearchOption.AllDirectories))
            {
                // The check compares the file name only, so a file with that name in any subfolder
                // is also left out.
                if (Path.GetFileName(file) != ModEntry.PUBLISH_RECORD_FILENAME)
                {
                    // GetRelativePath keeps the subfolder layout: root/a/b.txt lands at
                    // contentFolder/a/b.txt.
                    string target = Path.Combine(contentFolder, Path.GetRelativePath(modEntry.rootDirectory, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                }
            }
            // The preview file stays in the mod folder and is passed only if it exists.
            SubmitItem(id, modEntry.metaData.title, modEntry.metaData.description, workshopMetaData.EncodeToStr(), visibility, new List<string> { MOD_TAG },
                contentFolder, File.Exists(previewFile) ? previewFile : null, changeNotes, done);
        }, done);
    }

    public void UnpublishMod(ModEntry modEntry, ulong publishedFileId)
    {
        CallResult<DeleteItemResult_t>.Create((result, ioFailure) =>
        {
            if (result.m_eResult == EResult.k_EResultOK)
            {
                // The set removal uses the id from Steam's answer, while the event reports the id
                // that was passed in.
                publishedFieldHash.Remove(result.m_nPublishedFileId);
            }
            onModUnpublishComplete?.Invoke(modEntry, publishedFileId, result.m_eResult);
        }).Set(SteamUGC.DeleteItem(new PublishedFileId_t(publishedFileId)));
    }

    /// <summary>
    /// Publishes a user map: its file (saved first with the item's id) and thumbnail are uploaded
    /// from a folder under temporaryCachePath, and its Workshop mods become the item's children.
    /// onScenarioPublishComplete follows.
    /// </summary>
    public void PublishMap(ScenarioFile scenarioFile, int visibility, string changeNotes)
    {
        // The map is loaded before the publish is counted, so a missing map reports failure with
        // id 0 and a null game, and publishingCount stays as it was.
        ScenarioGame scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(scenarioFile);
        if (scenarioGame == null)
        {
            onScenarioPublishComplete?.Invoke(scenarioFile, null, 0, EResult.k_EResultFileNotFound, false);
            return;
        }
        publishingCount++;
        Action<EResult, bool> done = (result, needsAgreement) =>
        {
            publishingCount--;
            // Reports workshopPublishedFileId as it stands when done runs. For a new item update
            // has set it by then; after a failed creation it is still 0.
            onScenarioPublishComplete?.Invoke(scenarioFile, scenarioGame, scenarioGame.workshopPublishedFileId, result, needsAgreement);
        };
        CreateItemIfNeeded(scenarioGame.workshopPublishedFileId, id =>
        {
            scenarioGame.workshopPublishedFileId = id;
            scenarioGame.workshopVisibility = (byte)visibility;
            scenarioGame.publishedTimestamp = DateTime.Now;
            scenarioGame.RefreshBuiltInTags();
            // The map is saved with its new id, visibility, time and tags before the copy below,
            // so the uploaded file already carries them.
            ResourceSingleton<ScenarioManager>.Instance.WriteSave(scenarioGame, false);

            string contentFolder = Path.Combine(Application.temporaryCachePath, "WorkshopUpload", id.ToString());
            if (Directory.Exists(contentFolder))
            {
                Directory.Delete(contentFolder, true);
            }
            Directory.CreateDirectory(contentFolder);
            // An empty rootDirectory means the map lives in the default folder for its type.
            string rootDirectory = string.IsNullOrEmpty(scenarioFile.rootDirectory) ? ResourceSingleton<ScenarioManager>.Instance.GetScenarioDirectory(scenarioFile.type) : scenarioFile.rootDirectory;
            File.Copy(Path.Combine(rootDirectory, scenarioFile.filename), Path.Combine(contentFolder, scenarioFile.filename), true);
            string previewFile = null;
            if (scenarioGame.thumbnail != null)
            {
                // The thumbnail is written next to the content folder, not inside it, so it is
                // uploaded only as the preview.
                previewFile = Path.Combine(Application.temporaryCachePath, "WorkshopUpload", id + ".png");
                File.WriteAllBytes(previewFile, scenarioGame.thumbnail.EncodeToPNG());
            }
            // Only Workshop mods whose id parses as a number become dependencies; mods of other
            // types are skipped.
            foreach (string modId in scenarioGame.scenarioData.requiredModIds)
            {
                if (ModEntry.GetTypeFromScenarioDataUniqueId(modId) == ModEntry.Type.Workshop && ulong.TryParse(ModEntry.GetIdFromScenarioDataUniqueId(modId), out ulong modFileId))
                {
                    SteamUGC.AddDependency(new PublishedFileId_t(id), new PublishedFileId_t(modFileId));
                }
            }
            SubmitItem(id, scenarioGame.title, scenarioGame.description, scenarioGame.GenerateMetadata(), visibility, scenarioGame.workshopTags, contentFolder, previewFile, changeNotes, done);
        }, done);
    }

    /// <summary>
    /// Withdraws a map's item and clears the id saved in the map. onScenarioUnpublishComplete follows.
    /// </summary>
    public void UnpublishMap(ScenarioFile scenarioFile, ulong publishedFileId)
    {
        CallResult<DeleteItemResult_t>.Create((result, ioFailure) =>
        {
            // The map is loaded again inside the callback, so the id is cleared on the map as it
            // is saved now.
            ScenarioGame scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(scenarioFile);
            if (result.m_eResult == EResult.k_EResultOK)
            {
                publishedFieldHash.Remove(result.m_nPublishedFileId);
                // A map that no longer loads still gets the event, with a null game and its id
                // left untouched.
                if (scenarioGame != null)
                {
                    scenarioGame.workshopPublishedFileId = 0;
                    ResourceSingleton<ScenarioManager>.Instance.WriteSave(scenarioGame, false);
                }
            }
            onScenarioUnpublishComplete?.Invoke(scenarioFile, scenarioGame, publishedFileId, result.m_eResult);
        }).Set(SteamUGC.DeleteItem(new PublishedFileId_t(publishedFileId)));
    }

    #endregion
}
