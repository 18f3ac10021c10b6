// Stand-in for Steamworks.NET's value types, enums and callback structs (the subset the game and the local Workshop use).
namespace Steamworks
{
    public record struct CSteamID(ulong m_SteamID)
    {
        public AccountID_t GetAccountID() { return new AccountID_t((uint)(m_SteamID & 0xFFFFFFFFul)); }
        public override string ToString() { return m_SteamID.ToString(); }
        public static explicit operator ulong(CSteamID id) { return id.m_SteamID; }
        public static explicit operator CSteamID(ulong value) { return new CSteamID(value); }
    }

    public record struct AccountID_t(uint m_AccountID)
    {
        public override string ToString() { return m_AccountID.ToString(); }
    }

    public record struct AppId_t(uint m_AppId)
    {
        public override string ToString() { return m_AppId.ToString(); }
    }

    public record struct PublishedFileId_t(ulong m_PublishedFileId)
    {
        public static readonly PublishedFileId_t Invalid = new PublishedFileId_t(0xFFFFFFFFFFFFFFFF);
        public override string ToString() { return m_PublishedFileId.ToString(); }
        public static explicit operator ulong(PublishedFileId_t id) { return id.m_PublishedFileId; }
        public static explicit operator PublishedFileId_t(ulong value) { return new PublishedFileId_t(value); }
    }

    public record struct SteamAPICall_t(ulong m_SteamAPICall)
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
    }

    public record struct UGCQueryHandle_t(ulong m_UGCQueryHandle)
    {
        public static readonly UGCQueryHandle_t Invalid = new UGCQueryHandle_t(0xFFFFFFFFFFFFFFFF);
    }

    public record struct UGCUpdateHandle_t(ulong m_UGCUpdateHandle)
    {
        public static readonly UGCUpdateHandle_t Invalid = new UGCUpdateHandle_t(0xFFFFFFFFFFFFFFFF);
    }

    public enum EResult
    {
        k_EResultNone = 0, k_EResultOK = 1, k_EResultFail = 2, k_EResultInvalidParam = 8, k_EResultFileNotFound = 9,
        k_EResultAccessDenied = 15, k_EResultDuplicateRequest = 29
    }

    [System.Flags]
    public enum EItemState
    {
        k_EItemStateNone = 0, k_EItemStateSubscribed = 1, k_EItemStateLegacyItem = 2, k_EItemStateInstalled = 4,
        k_EItemStateNeedsUpdate = 8, k_EItemStateDownloading = 16, k_EItemStateDownloadPending = 32
    }

    public enum EUGCQuery
    {
        k_EUGCQuery_RankedByVote = 0, k_EUGCQuery_RankedByPublicationDate = 1, k_EUGCQuery_RankedByTextSearch = 11,
        k_EUGCQuery_RankedByTotalUniqueSubscriptions = 12, k_EUGCQuery_RankedByLastUpdatedDate = 19
    }

    public enum EUserUGCList
    {
        k_EUserUGCList_Published = 0, k_EUserUGCList_VotedOn = 1, k_EUserUGCList_VotedUp = 2, k_EUserUGCList_VotedDown = 3,
        k_EUserUGCList_WillVoteLater = 4, k_EUserUGCList_Favorited = 5, k_EUserUGCList_Subscribed = 6,
        k_EUserUGCList_UsedOrPlayed = 7, k_EUserUGCList_Followed = 8
    }

    public enum EUserUGCListSortOrder
    {
        k_EUserUGCListSortOrder_CreationOrderDesc = 0, k_EUserUGCListSortOrder_CreationOrderAsc = 1,
        k_EUserUGCListSortOrder_TitleAsc = 2, k_EUserUGCListSortOrder_LastUpdatedDesc = 3,
        k_EUserUGCListSortOrder_SubscriptionDateDesc = 4, k_EUserUGCListSortOrder_VoteScoreDesc = 5
    }

    public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_Items = 0, k_EUGCMatchingUGCType_All = -1 }

    public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0, k_EWorkshopFileTypeMicrotransaction = 1 }

    public enum ERemoteStoragePublishedFileVisibility
    {
        k_ERemoteStoragePublishedFileVisibilityPublic = 0, k_ERemoteStoragePublishedFileVisibilityFriendsOnly = 1,
        k_ERemoteStoragePublishedFileVisibilityPrivate = 2, k_ERemoteStoragePublishedFileVisibilityUnlisted = 3
    }

    public enum EItemUpdateStatus
    {
        k_EItemUpdateStatusInvalid = 0, k_EItemUpdateStatusPreparingConfig = 1, k_EItemUpdateStatusPreparingContent = 2,
        k_EItemUpdateStatusUploadingContent = 3, k_EItemUpdateStatusUploadingPreviewFile = 4, k_EItemUpdateStatusCommittingChanges = 5
    }

    public enum EActivateGameOverlayToWebPageMode
    {
        k_EActivateGameOverlayToWebPageMode_Default = 0, k_EActivateGameOverlayToWebPageMode_Modal = 1
    }

    [System.Flags]
    public enum EPersonaChange { k_EPersonaChangeName = 1 }

    public struct SteamUGCDetails_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public EWorkshopFileType m_eFileType;
        public AppId_t m_nCreatorAppID;
        public AppId_t m_nConsumerAppID;
        public string m_rgchTitle;
        public string m_rgchDescription;
        public ulong m_ulSteamIDOwner;
        public uint m_rtimeCreated;
        public uint m_rtimeUpdated;
        public uint m_rtimeAddedToUserList;
        public ERemoteStoragePublishedFileVisibility m_eVisibility;
        public bool m_bBanned;
        public bool m_bAcceptedForUse;
        public bool m_bTagsTruncated;
        public string m_rgchTags;
        public string m_pchFileName;
        public int m_nFileSize;
        public int m_nPreviewFileSize;
        public uint m_unVotesUp;
        public uint m_unVotesDown;
        public float m_flScore;
        public uint m_unNumChildren;
    }

    public struct PersonaStateChange_t { public ulong m_ulSteamID; public EPersonaChange m_nChangeFlags; }

    public struct CreateItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; public bool m_bUserNeedsToAcceptWorkshopLegalAgreement; }

    public struct SubmitItemUpdateResult_t { public EResult m_eResult; public bool m_bUserNeedsToAcceptWorkshopLegalAgreement; public PublishedFileId_t m_nPublishedFileId; }

    public struct SteamUGCQueryCompleted_t { public UGCQueryHandle_t m_handle; public EResult m_eResult; public uint m_unNumResultsReturned; public uint m_unTotalMatchingResults; public bool m_bCachedData; }

    public struct RemoteStorageSubscribePublishedFileResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }

    public struct RemoteStorageUnsubscribePublishedFileResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }

    public struct DownloadItemResult_t { public AppId_t m_unAppID; public PublishedFileId_t m_nPublishedFileId; public EResult m_eResult; }

    public struct ItemInstalled_t { public AppId_t m_unAppID; public PublishedFileId_t m_nPublishedFileId; }

    public struct GetUserItemVoteResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; public bool m_bVotedUp; public bool m_bVotedDown; }

    public struct SetUserItemVoteResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; public bool m_bVoteUp; }

    public struct DeleteItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }

    public struct AddUGCDependencyResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; public PublishedFileId_t m_nChildPublishedFileId; }

    public struct RemoveUGCDependencyResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; public PublishedFileId_t m_nChildPublishedFileId; }

    public struct UserFavoriteItemsListChanged_t { public PublishedFileId_t m_nPublishedFileId; public EResult m_eResult; public bool m_bWasAddRequest; }
}
