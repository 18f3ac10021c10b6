// Stand-in for Steamworks.NET's SteamUGC: the Workshop kept in a local folder (STEAM_WORKSHOP_PATH, else Application.persistentDataPath/Workshop), the local user's subscriptions and installed copies under persistentDataPath/Workshop; publishing, querying, subscribing and downloading copy and read real files, a chunk a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUGC
    {
        public const uint kNumUGCResultsPerPage = 50;

        /// <summary>One published item, stored as items/&lt;id&gt;/item.json beside its content/ folder and preview.</summary>
        class Item
        {
            public ulong id, owner;
            public string ownerName, title = "", description = "", metadata = "", preview;
            public uint appId, created, updated, votesUp, votesDown;
            public EWorkshopFileType fileType;
            public ERemoteStoragePublishedFileVisibility visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
            public List<string> tags = new List<string>();
            public List<ulong> children = new List<ulong>();
            public long fileSize, previewSize;
            /// <summary>Each submitted update's change note, oldest first.</summary>
            public List<string> changeNotes = new List<string>();
        }

        /// <summary>The local user's state: subscriptions, favourites and installed copies (id to the item's update time).</summary>
        class UserState
        {
            public ulong nextId = 1000;
            public List<ulong> subscribed = new List<ulong>();
            public List<ulong> favorites = new List<ulong>();
            public Dictionary<ulong, bool> votes = new Dictionary<ulong, bool>();
            public Dictionary<ulong, uint> installed = new Dictionary<ulong, uint>();
        }

        class Update
        {
            public PublishedFileId_t id;
            public string title, description, metadata, contentFolder, previewFile;
            public ERemoteStoragePublishedFileVisibility? visibility;
            public List<string> tags;
        }

        /// <summary>An update being uploaded: it passes Steam's stages, its content and preview a chunk a frame.</summary>
        class Submission
        {
            public ulong handle;
            public Update update;
            public string changeNote;
            public SteamAPICall_t call;
            public EItemUpdateStatus status = EItemUpdateStatus.k_EItemUpdateStatusPreparingConfig;
            public ulong processed, total;
        }

        /// <summary>A download under way: bytes arrive a chunk a frame.</summary>
        class Download
        {
            public ulong id;
            public ulong downloaded, total;
        }

        class Query
        {
            public List<Item> results = new List<Item>();
            public uint total;
            public List<string> requiredTags = new List<string>();
            public string searchText;
            public bool returnMetadata, returnChildren;
            public Func<List<Item>> source;
            public uint page;
        }

        static string loadedRoot;
        static UserState user;
        static ulong nextHandle = 1;
        static readonly Dictionary<ulong, Update> updates = new Dictionary<ulong, Update>();
        static readonly Dictionary<ulong, Query> queries = new Dictionary<ulong, Query>();
        static readonly List<ulong> pendingDownloads = new List<ulong>();
        static readonly List<Submission> submissions = new List<Submission>();
        static Download download;

        /// <summary>Bytes uploaded or downloaded per RunCallbacks (one frame).</summary>
        const ulong CHUNK_BYTES = 64 * 1024;

        /// <summary>The user's own folder: subscriptions, votes and installed copies.</summary>
        static string Root => Path.Combine(Application.persistentDataPath, "Workshop");
        /// <summary>The published items, shared by every user folder that names the same STEAM_WORKSHOP_PATH.</summary>
        static string ItemsRoot
        {
            get
            {
                string shared = Environment.GetEnvironmentVariable("STEAM_WORKSHOP_PATH");
                return string.IsNullOrEmpty(shared) ? Root : shared;
            }
        }
        static string ItemDir(ulong id) => Path.Combine(ItemsRoot, "items", id.ToString());
        static string InstallDir(ulong id) => Path.Combine(Root, "content", id.ToString());
        static uint Now => (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        static UserState User
        {
            get
            {
                if (user == null || loadedRoot != Root)
                {
                    loadedRoot = Root;
                    string path = Path.Combine(Root, "user.json");
                    user = File.Exists(path) ? JsonConvert.DeserializeObject<UserState>(File.ReadAllText(path)) : new UserState();
                }
                return user;
            }
        }

        static void SaveUser()
        {
            Directory.CreateDirectory(Root);
            File.WriteAllText(Path.Combine(Root, "user.json"), JsonConvert.SerializeObject(User, Formatting.Indented));
        }

        static Item Load(ulong id)
        {
            string path = Path.Combine(ItemDir(id), "item.json");
            return File.Exists(path) ? JsonConvert.DeserializeObject<Item>(File.ReadAllText(path)) : null;
        }

        static void Save(Item item)
        {
            Directory.CreateDirectory(ItemDir(item.id));
            File.WriteAllText(Path.Combine(ItemDir(item.id), "item.json"), JsonConvert.SerializeObject(item, Formatting.Indented));
        }

        static List<Item> AllItems()
        {
            string dir = Path.Combine(ItemsRoot, "items");
            if (!Directory.Exists(dir)) return new List<Item>();
            return Directory.GetDirectories(dir).Select(d => ulong.TryParse(Path.GetFileName(d), out ulong id) ? Load(id) : null).Where(i => i != null).ToList();
        }

        internal static string KnownOwnerName(ulong steamId)
        {
            return AllItems().Find(i => i.owner == steamId)?.ownerName;
        }

        static long FolderSize(string dir)
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : 0;
        }

        static void CopyFolder(string from, string to)
        {
            if (Directory.Exists(to)) Directory.Delete(to, true);
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        // ---- publishing ----

        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
        {
            UserState state = User;
            ulong id = state.nextId++;
            while (Directory.Exists(ItemDir(id))) id = state.nextId++;
            uint now = Now;
            Save(new Item { id = id, owner = SteamUser.GetSteamID().m_SteamID, ownerName = SteamFriends.GetPersonaName(), appId = nConsumerAppId.m_AppId, fileType = eFileType, created = now, updated = now });
            SaveUser();
            return SteamAPI.PostCallResult(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = new PublishedFileId_t(id) });
        }

        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
        {
            ulong handle = nextHandle++;
            updates[handle] = new Update { id = nPublishedFileID };
            return new UGCUpdateHandle_t(handle);
        }

        static bool Edit(UGCUpdateHandle_t handle, Action<Update> edit)
        {
            if (!updates.TryGetValue(handle.m_UGCUpdateHandle, out Update update)) return false;
            edit(update);
            return true;
        }

        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) { return Edit(handle, u => u.title = pchTitle); }
        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) { return Edit(handle, u => u.description = pchDescription); }
        public static bool SetItemMetadata(UGCUpdateHandle_t handle, string pchMetaData) { return Edit(handle, u => u.metadata = pchMetaData); }
        public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) { return Edit(handle, u => u.visibility = eVisibility); }
        public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) { return Edit(updateHandle, u => u.tags = new List<string>(pTags)); }
        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) { return Directory.Exists(pszContentFolder) && Edit(handle, u => u.contentFolder = pszContentFolder); }
        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) { return File.Exists(pszPreviewFile) && Edit(handle, u => u.previewFile = pszPreviewFile); }

        /// <summary>Starts the upload; it passes its stages over the next RunCallbacks (GetItemUpdateProgress tells
        /// which), then the update is applied and its result delivered.</summary>
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
        {
            if (!updates.Remove(handle.m_UGCUpdateHandle, out Update u))
                return SteamAPI.PostCallResult(new SubmitItemUpdateResult_t { m_eResult = EResult.k_EResultInvalidParam });
            var submission = new Submission { handle = handle.m_UGCUpdateHandle, update = u, changeNote = pchChangeNote, call = SteamAPI.NewCall() };
            submission.total = (ulong)(u.contentFolder != null ? FolderSize(u.contentFolder) : 0) + (ulong)(u.previewFile != null && File.Exists(u.previewFile) ? new FileInfo(u.previewFile).Length : 0);
            submissions.Add(submission);
            return submission.call;
        }

        /// <summary>The stage of a submitted update and its bytes uploaded; invalid before submitting and once done.</summary>
        public static EItemUpdateStatus GetItemUpdateProgress(UGCUpdateHandle_t handle, out ulong punBytesProcessed, out ulong punBytesTotal)
        {
            Submission submission = submissions.Find(x => x.handle == handle.m_UGCUpdateHandle);
            punBytesProcessed = submission?.processed ?? 0;
            punBytesTotal = submission?.total ?? 0;
            return submission?.status ?? EItemUpdateStatus.k_EItemUpdateStatusInvalid;
        }

        /// <summary>Moves each submitted update one step: config, content, upload (a chunk a step), commit.</summary>
        internal static void RunSubmissions()
        {
            foreach (Submission submission in submissions.ToArray())
            {
                switch (submission.status)
                {
                    case EItemUpdateStatus.k_EItemUpdateStatusPreparingConfig:
                        submission.status = EItemUpdateStatus.k_EItemUpdateStatusPreparingContent;
                        break;
                    case EItemUpdateStatus.k_EItemUpdateStatusPreparingContent:
                        submission.status = EItemUpdateStatus.k_EItemUpdateStatusUploadingContent;
                        break;
                    case EItemUpdateStatus.k_EItemUpdateStatusUploadingContent:
                        submission.processed = Math.Min(submission.total, submission.processed + CHUNK_BYTES);
                        if (submission.processed >= submission.total)
                            submission.status = submission.update.previewFile != null ? EItemUpdateStatus.k_EItemUpdateStatusUploadingPreviewFile : EItemUpdateStatus.k_EItemUpdateStatusCommittingChanges;
                        break;
                    case EItemUpdateStatus.k_EItemUpdateStatusUploadingPreviewFile:
                        submission.status = EItemUpdateStatus.k_EItemUpdateStatusCommittingChanges;
                        break;
                    default:
                        submissions.Remove(submission);
                        SteamAPI.PostCallResult(Commit(submission.update, submission.changeNote), submission.call);
                        break;
                }
            }
        }

        static SubmitItemUpdateResult_t Commit(Update u, string changeNote)
        {
            var result = new SubmitItemUpdateResult_t { m_nPublishedFileId = u.id };
            Item item = Load(u.id.m_PublishedFileId);
            if (item == null) result.m_eResult = EResult.k_EResultFileNotFound;
            else if (item.owner != SteamUser.GetSteamID().m_SteamID) result.m_eResult = EResult.k_EResultAccessDenied;
            else
            {
                item.title = u.title ?? item.title;
                item.description = u.description ?? item.description;
                item.metadata = u.metadata ?? item.metadata;
                item.visibility = u.visibility ?? item.visibility;
                item.tags = u.tags ?? item.tags;
                string dir = ItemDir(item.id);
                if (u.contentFolder != null)
                {
                    CopyFolder(u.contentFolder, Path.Combine(dir, "content"));
                    item.fileSize = FolderSize(Path.Combine(dir, "content"));
                }
                if (u.previewFile != null)
                {
                    if (item.preview != null) File.Delete(Path.Combine(dir, item.preview));
                    item.preview = "preview" + Path.GetExtension(u.previewFile);
                    File.Copy(u.previewFile, Path.Combine(dir, item.preview), true);
                    item.previewSize = new FileInfo(u.previewFile).Length;
                }
                if (!string.IsNullOrEmpty(changeNote)) item.changeNotes.Add(changeNote);
                // Update times strictly increase, so an installed copy always sees that it is out of date.
                item.updated = Math.Max(Now, item.updated + 1);
                Save(item);
                result.m_eResult = EResult.k_EResultOK;
            }
            return result;
        }

        public static SteamAPICall_t DeleteItem(PublishedFileId_t nPublishedFileID)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            Item item = Load(id);
            EResult res = item == null ? EResult.k_EResultFileNotFound : item.owner != SteamUser.GetSteamID().m_SteamID ? EResult.k_EResultAccessDenied : EResult.k_EResultOK;
            if (res == EResult.k_EResultOK)
            {
                Directory.Delete(ItemDir(id), true);
                Uninstall(id);
                User.subscribed.Remove(id);
                User.favorites.Remove(id);
                SaveUser();
            }
            return SteamAPI.PostCallResult(new DeleteItemResult_t { m_eResult = res, m_nPublishedFileId = nPublishedFileID });
        }

        public static SteamAPICall_t AddDependency(PublishedFileId_t nParentPublishedFileID, PublishedFileId_t nChildPublishedFileID)
        {
            return ChangeDependency(nParentPublishedFileID, nChildPublishedFileID, true);
        }

        public static SteamAPICall_t RemoveDependency(PublishedFileId_t nParentPublishedFileID, PublishedFileId_t nChildPublishedFileID)
        {
            return ChangeDependency(nParentPublishedFileID, nChildPublishedFileID, false);
        }

        static SteamAPICall_t ChangeDependency(PublishedFileId_t parent, PublishedFileId_t child, bool add)
        {
            Item item = Load(parent.m_PublishedFileId);
            EResult res = item == null || Load(child.m_PublishedFileId) == null ? EResult.k_EResultFileNotFound : EResult.k_EResultOK;
            if (res == EResult.k_EResultOK)
            {
                item.children.Remove(child.m_PublishedFileId);
                if (add) item.children.Add(child.m_PublishedFileId);
                Save(item);
            }
            if (add) return SteamAPI.PostCallResult(new AddUGCDependencyResult_t { m_eResult = res, m_nPublishedFileId = parent, m_nChildPublishedFileId = child });
            return SteamAPI.PostCallResult(new RemoveUGCDependencyResult_t { m_eResult = res, m_nPublishedFileId = parent, m_nChildPublishedFileId = child });
        }

        // ---- querying ----

        static UGCQueryHandle_t NewQuery(Func<List<Item>> source, uint page)
        {
            ulong handle = nextHandle++;
            queries[handle] = new Query { source = source, page = page };
            return new UGCQueryHandle_t(handle);
        }

        /// <summary>Public items of the whole (local) Workshop, ranked as asked, 50 to a page from page 1.</summary>
        public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            return NewQuery(() =>
            {
                var items = AllItems().Where(i => i.visibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic);
                IOrderedEnumerable<Item> ranked;
                switch (eQueryType)
                {
                    case EUGCQuery.k_EUGCQuery_RankedByVote: ranked = items.OrderByDescending(i => (long)i.votesUp - i.votesDown); break;
                    case EUGCQuery.k_EUGCQuery_RankedByTotalUniqueSubscriptions: ranked = items.OrderByDescending(i => User.subscribed.Contains(i.id) ? 1 : 0); break;
                    case EUGCQuery.k_EUGCQuery_RankedByLastUpdatedDate: ranked = items.OrderByDescending(i => i.updated); break;
                    default: ranked = items.OrderByDescending(i => i.created); break;
                }
                return ranked.ThenByDescending(i => i.id).ToList();
            }, unPage);
        }

        /// <summary>A list of the local user's: published, subscribed or favourited items.</summary>
        public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            return NewQuery(() =>
            {
                bool me = unAccountID == SteamUser.GetSteamID().GetAccountID();
                var items = AllItems().Where(i => me && (eListType == EUserUGCList.k_EUserUGCList_Published ? new CSteamID(i.owner).GetAccountID() == unAccountID
                    : eListType == EUserUGCList.k_EUserUGCList_Subscribed ? User.subscribed.Contains(i.id)
                    : eListType == EUserUGCList.k_EUserUGCList_Favorited && User.favorites.Contains(i.id)));
                switch (eSortOrder)
                {
                    case EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderAsc: items = items.OrderBy(i => i.created).ThenBy(i => i.id); break;
                    case EUserUGCListSortOrder.k_EUserUGCListSortOrder_TitleAsc: items = items.OrderBy(i => i.title, StringComparer.OrdinalIgnoreCase); break;
                    case EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc: items = items.OrderByDescending(i => i.updated); break;
                    case EUserUGCListSortOrder.k_EUserUGCListSortOrder_VoteScoreDesc: items = items.OrderByDescending(i => (long)i.votesUp - i.votesDown); break;
                    default: items = items.OrderByDescending(i => i.created).ThenByDescending(i => i.id); break;
                }
                return items.ToList();
            }, unPage);
        }

        /// <summary>The given items in the given order; a missing one comes back with k_EResultFileNotFound.</summary>
        public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
        {
            ulong[] ids = pvecPublishedFileID.Take((int)unNumPublishedFileIDs).Select(p => p.m_PublishedFileId).ToArray();
            return NewQuery(() => ids.Select(id => Load(id) ?? new Item { id = id, title = null }).ToList(), 0);
        }

        static bool EditQuery(UGCQueryHandle_t handle, Action<Query> edit)
        {
            if (!queries.TryGetValue(handle.m_UGCQueryHandle, out Query q)) return false;
            edit(q);
            return true;
        }

        public static bool AddRequiredTag(UGCQueryHandle_t handle, string pTagName) { return EditQuery(handle, q => q.requiredTags.Add(pTagName)); }
        public static bool SetSearchText(UGCQueryHandle_t handle, string pSearchText) { return EditQuery(handle, q => q.searchText = pSearchText); }
        public static bool SetReturnMetadata(UGCQueryHandle_t handle, bool bReturnMetadata) { return EditQuery(handle, q => q.returnMetadata = bReturnMetadata); }
        public static bool SetReturnChildren(UGCQueryHandle_t handle, bool bReturnChildren) { return EditQuery(handle, q => q.returnChildren = bReturnChildren); }

        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
        {
            var done = new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = EResult.k_EResultInvalidParam };
            if (queries.TryGetValue(handle.m_UGCQueryHandle, out Query q))
            {
                List<Item> all = q.source().Where(i => i.title == null
                    || (q.requiredTags.All(t => i.tags.Contains(t))
                        && (string.IsNullOrEmpty(q.searchText) || i.title.Contains(q.searchText, StringComparison.OrdinalIgnoreCase) || i.description.Contains(q.searchText, StringComparison.OrdinalIgnoreCase)))).ToList();
                q.total = (uint)all.Count;
                q.results = q.page == 0 ? all : all.Skip((int)((q.page - 1) * kNumUGCResultsPerPage)).Take((int)kNumUGCResultsPerPage).ToList();
                done.m_eResult = EResult.k_EResultOK;
                done.m_unNumResultsReturned = (uint)q.results.Count;
                done.m_unTotalMatchingResults = q.total;
            }
            return SteamAPI.PostCallResult(done);
        }

        static Item Result(UGCQueryHandle_t handle, uint index)
        {
            return queries.TryGetValue(handle.m_UGCQueryHandle, out Query q) && index < q.results.Count ? q.results[(int)index] : null;
        }

        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
        {
            Item i = Result(handle, index);
            pDetails = default;
            if (i == null) return false;
            pDetails.m_nPublishedFileId = new PublishedFileId_t(i.id);
            if (i.title == null)
            {
                pDetails.m_eResult = EResult.k_EResultFileNotFound;
                return true;
            }
            pDetails.m_eResult = EResult.k_EResultOK;
            pDetails.m_eFileType = i.fileType;
            pDetails.m_nCreatorAppID = pDetails.m_nConsumerAppID = new AppId_t(i.appId);
            pDetails.m_rgchTitle = i.title;
            pDetails.m_rgchDescription = i.description;
            pDetails.m_ulSteamIDOwner = i.owner;
            pDetails.m_rtimeCreated = i.created;
            pDetails.m_rtimeUpdated = i.updated;
            pDetails.m_eVisibility = i.visibility;
            pDetails.m_bAcceptedForUse = true;
            pDetails.m_rgchTags = string.Join(",", i.tags);
            pDetails.m_nFileSize = (int)i.fileSize;
            pDetails.m_nPreviewFileSize = (int)i.previewSize;
            pDetails.m_unVotesUp = i.votesUp;
            pDetails.m_unVotesDown = i.votesDown;
            uint votes = i.votesUp + i.votesDown;
            pDetails.m_flScore = votes == 0 ? 0f : (float)i.votesUp / votes;
            pDetails.m_unNumChildren = (uint)i.children.Count;
            return true;
        }

        /// <summary>A file:// URL of the item's preview image.</summary>
        public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
        {
            Item i = Result(handle, index);
            pchURL = i?.preview == null ? "" : new Uri(Path.Combine(ItemDir(i.id), i.preview)).AbsoluteUri;
            return pchURL.Length > 0;
        }

        public static bool GetQueryUGCMetadata(UGCQueryHandle_t handle, uint index, out string pchMetadata, uint cchMetadatasize)
        {
            Item i = Result(handle, index);
            bool ok = i?.title != null && queries[handle.m_UGCQueryHandle].returnMetadata;
            pchMetadata = ok ? i.metadata : "";
            return ok;
        }

        public static bool GetQueryUGCChildren(UGCQueryHandle_t handle, uint index, PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            Item i = Result(handle, index);
            if (i?.title == null || !queries[handle.m_UGCQueryHandle].returnChildren) return false;
            for (int c = 0; c < i.children.Count && c < cMaxEntries && c < pvecPublishedFileID.Length; c++) pvecPublishedFileID[c] = new PublishedFileId_t(i.children[c]);
            return true;
        }

        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle) { return queries.Remove(handle.m_UGCQueryHandle); }

        // ---- subscribing and downloading ----

        /// <summary>Subscribing also queues the item's download, as Steam does.</summary>
        public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            EResult res = Load(id) == null ? EResult.k_EResultFileNotFound : EResult.k_EResultOK;
            if (res == EResult.k_EResultOK && !User.subscribed.Contains(id))
            {
                User.subscribed.Add(id);
                SaveUser();
                DownloadItem(nPublishedFileID, true);
            }
            return SteamAPI.PostCallResult(new RemoteStorageSubscribePublishedFileResult_t { m_eResult = res, m_nPublishedFileId = nPublishedFileID });
        }

        /// <summary>Unsubscribing removes the installed copy.</summary>
        public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            EResult res = User.subscribed.Remove(id) ? EResult.k_EResultOK : EResult.k_EResultFail;
            if (res == EResult.k_EResultOK) Uninstall(id);
            SaveUser();
            return SteamAPI.PostCallResult(new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = res, m_nPublishedFileId = nPublishedFileID });
        }

        /// <summary>The local user's vote on an item, as SetUserItemVote recorded it.</summary>
        public static SteamAPICall_t GetUserItemVote(PublishedFileId_t nPublishedFileID)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            bool voted = User.votes.TryGetValue(id, out bool up);
            return SteamAPI.PostCallResult(new GetUserItemVoteResult_t
            {
                m_eResult = Load(id) == null ? EResult.k_EResultFileNotFound : EResult.k_EResultOK,
                m_nPublishedFileId = nPublishedFileID,
                m_bVotedUp = voted && up,
                m_bVotedDown = voted && !up
            });
        }

        /// <summary>Records the local user's vote and moves the item's vote counts with it.</summary>
        public static SteamAPICall_t SetUserItemVote(PublishedFileId_t nPublishedFileID, bool bVoteUp)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            Item item = Load(id);
            if (item != null)
            {
                if (User.votes.TryGetValue(id, out bool was))
                {
                    if (was) item.votesUp--; else item.votesDown--;
                }
                if (bVoteUp) item.votesUp++; else item.votesDown++;
                User.votes[id] = bVoteUp;
                Save(item);
                SaveUser();
            }
            return SteamAPI.PostCallResult(new SetUserItemVoteResult_t { m_eResult = item == null ? EResult.k_EResultFileNotFound : EResult.k_EResultOK, m_nPublishedFileId = nPublishedFileID, m_bVoteUp = bVoteUp });
        }

        public static SteamAPICall_t AddItemToFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
        {
            return ChangeFavorite(nPublishedFileID, true);
        }

        public static SteamAPICall_t RemoveItemFromFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
        {
            return ChangeFavorite(nPublishedFileID, false);
        }

        static SteamAPICall_t ChangeFavorite(PublishedFileId_t fileId, bool add)
        {
            ulong id = fileId.m_PublishedFileId;
            EResult res = Load(id) == null ? EResult.k_EResultFileNotFound : EResult.k_EResultOK;
            if (res == EResult.k_EResultOK)
            {
                User.favorites.Remove(id);
                if (add) User.favorites.Add(id);
                SaveUser();
            }
            return SteamAPI.PostCallResult(new UserFavoriteItemsListChanged_t { m_nPublishedFileId = fileId, m_eResult = res, m_bWasAddRequest = add });
        }

        public static uint GetNumSubscribedItems() { return (uint)User.subscribed.Count; }

        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            uint n = 0;
            foreach (ulong id in User.subscribed)
            {
                if (n >= cMaxEntries || n >= pvecPublishedFileID.Length) break;
                pvecPublishedFileID[n++] = new PublishedFileId_t(id);
            }
            return n;
        }

        public static uint GetItemState(PublishedFileId_t nPublishedFileID)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            EItemState state = EItemState.k_EItemStateNone;
            if (User.subscribed.Contains(id)) state |= EItemState.k_EItemStateSubscribed;
            if (User.installed.TryGetValue(id, out uint installedTime))
            {
                state |= EItemState.k_EItemStateInstalled;
                Item item = Load(id);
                if (item != null && item.updated > installedTime) state |= EItemState.k_EItemStateNeedsUpdate;
            }
            if (download?.id == id) state |= EItemState.k_EItemStateDownloading;
            else if (pendingDownloads.Contains(id)) state |= EItemState.k_EItemStateDownloadPending;
            return (uint)state;
        }

        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            bool installed = User.installed.TryGetValue(id, out punTimeStamp);
            pchFolder = installed ? InstallDir(id) : "";
            punSizeOnDisk = installed ? (ulong)FolderSize(pchFolder) : 0;
            return installed;
        }

        public static bool GetItemDownloadInfo(PublishedFileId_t nPublishedFileID, out ulong punBytesDownloaded, out ulong punBytesTotal)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            Item item = Load(id);
            punBytesDownloaded = download?.id == id ? download.downloaded : 0;
            punBytesTotal = item == null ? 0 : (ulong)item.fileSize;
            return item != null && (download?.id == id || pendingDownloads.Contains(id));
        }

        /// <summary>Queues the download; downloads run one at a time, a chunk each RunCallbacks, then the item is
        /// copied into content/&lt;id&gt; and DownloadItemResult_t and ItemInstalled_t are delivered.</summary>
        public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            if (Load(id) == null) return false;
            if (!pendingDownloads.Contains(id) && download?.id != id)
            {
                if (bHighPriority) pendingDownloads.Insert(0, id);
                else pendingDownloads.Add(id);
            }
            return true;
        }

        internal static void RunPendingDownloads()
        {
            if (download == null)
            {
                if (pendingDownloads.Count == 0) return;
                ulong next = pendingDownloads[0];
                pendingDownloads.RemoveAt(0);
                download = new Download { id = next, total = (ulong)(Load(next)?.fileSize ?? 0) };
                return;
            }
            download.downloaded = Math.Min(download.total, download.downloaded + CHUNK_BYTES);
            if (download.downloaded < download.total) return;
            ulong id = download.id;
            download = null;
            Item item = Load(id);
            EResult res = EResult.k_EResultFileNotFound;
            if (item != null)
            {
                string content = Path.Combine(ItemDir(id), "content");
                if (Directory.Exists(content)) CopyFolder(content, InstallDir(id));
                else Directory.CreateDirectory(InstallDir(id));
                User.installed[id] = item.updated;
                SaveUser();
                res = EResult.k_EResultOK;
                SteamAPI.PostCallback(new ItemInstalled_t { m_unAppID = new AppId_t(item.appId), m_nPublishedFileId = new PublishedFileId_t(id) });
            }
            SteamAPI.PostCallback(new DownloadItemResult_t { m_unAppID = new AppId_t(item?.appId ?? 0), m_nPublishedFileId = new PublishedFileId_t(id), m_eResult = res });
        }

        static void Uninstall(ulong id)
        {
            if (Directory.Exists(InstallDir(id))) Directory.Delete(InstallDir(id), true);
            User.installed.Remove(id);
        }
    }
}
