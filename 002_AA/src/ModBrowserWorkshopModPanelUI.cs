using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Steamworks;
using MiroRix.UI;

/// <summary>
/// Handles the appearance and behavior of the Workshop Mod Panel for the mod browser.
/// </summary>
public class ModBrowserWorkshopModPanelUI : MonoBehaviour
{
    //The workshop details of the item this panel represents
    public SteamUGCDetails_t workshopDetails { get; private set; }

    /// <summary>
    /// Raw image with the scenario's thumbnail.
    /// </summary>
    public RawImage previewImg;

    /// <summary>
    /// Text that displays the workshop details' name of the scenario.
    /// </summary>
    public TextMeshProUGUI nameText;

    /// <summary>
    /// Text that displays the workshop details' create date of the scenario.
    /// </summary>
    public TextMeshProUGUI dateCreatedText;

    /// <summary>
    /// Text that displays the workshop details' update date of the scenario.
    /// </summary>
    public TextMeshProUGUI dateUpdatedText;

    /// <summary>
    /// Text that displays the author name of the scenario.
    /// </summary>
    public TextMeshProUGUI authorText;

    /// <summary>
    /// Text that displays the workshop meta data's version of the scenario.
    /// </summary>
    public TextMeshProUGUI versionText;

    /// <summary>
    /// Text that displays the vote number of the scenario.
    /// </summary>
    public TextMeshProUGUI scenarioVotesText;

    /// <summary>
    /// Text that displays the workshop details' description of the scenario.
    /// </summary>
    public TextMeshProUGUI descriptionText;

    /// <summary>
    /// Text that displays the workshop details' meta data's text under the progress bar.
    /// </summary>
    public TextMeshProUGUI progressText;

    /// <summary>
    /// Progress bar UI image.
    /// </summary>
    public Image progressBarFill;

    /// <summary>
    /// Subscribe button.
    /// </summary>
    public GameObject subscribeButtonGameObject;

    /// <summary>
    /// Unsubscribe button.
    /// </summary>
    public GameObject unsubscribeButtonGameObject;

    /// <summary>
    /// An object describing that the user is subscribed to the item.
    /// </summary>
    public GameObject subscribedGrp;

    /// <summary>
    /// An object describing that the downloaded item has an update available.
    /// </summary>
    public GameObject updateAvailableGrp;

    /// <summary>
    /// An object describing that the downloaded item is downloading.
    /// </summary>
    public GameObject downloadingRootGameObject;

    /// <summary>
    /// An array of Images where each image is an empty or filled star dependent on the rating of the scenario details.
    /// </summary>
    public Image[] ratingFills;

    /// <summary>
    /// Shows the number of votes for this item.
    /// </summary>
    public TextMeshProUGUI votesText;

    /// <summary>
    /// Image enabled whenever the user has voted up this item already.
    /// </summary>
    public Image voteUpImage;

    /// <summary>
    /// Image enabled whenever the user has voted down this item already.
    /// </summary>
    public Image voteDownImage;

    /// <summary>
    /// Image enabled and disabled when toggling whether this item is favourited.
    /// </summary>
    public Image favouriteToggleFill;

    /// <summary>
    /// Text that can be set to "Favourite" or "Unfavourite".
    /// </summary>
    public TextMeshProUGUI favouriteText;

    /// <summary>
    /// The cached meta that of the model on the workshop.
    /// </summary>
    private ModWorkshopMetaData workshopMetaData;

    /// <summary>
    /// Called whenever a mod browser is opened in order to populate this item in the browser.
    /// </summary>
    /// <param name="scenarioDetails">The scenario details with basic information about this scenario.</param>
    public void Init(SteamUGCDetails_t scenarioDetails, ModWorkshopMetaData workshopMetaData)
    {
        // Details and meta are stored before RefreshDetails, which reads both.
        this.workshopDetails = scenarioDetails;

        this.workshopMetaData = workshopMetaData;

        RefreshDetails();

        // The placeholder stays until the item query completes. The completion handler then
        // redraws the details, description included.
        descriptionText.text = "...";

        // These requests answer through the manager's static events, which only reach this panel
        // after Enable has subscribed it.
        ResourceSingleton<WorkshopManager>.Instance.QueryItem(
            this.workshopDetails.m_nPublishedFileId
            );

        ResourceSingleton<WorkshopManager>.Instance.GetUserItemVote(
            this.workshopDetails.m_nPublishedFileId.m_PublishedFileId
            );

        ResourceSingleton<WorkshopManager>.Instance.QueryFavourites();

        TryShowPreviewImage();

        RefreshState();
    }

    /// <summary>
    /// Refreshes the UI displayed about this scenario and, when applicable, fires off calls to the manager to properly update itself.
    /// </summary>
    private void RefreshDetails()
    {
        nameText.text = workshopDetails.m_rgchTitle;

        descriptionText.text = workshopDetails.m_rgchDescription;

        // Workshop times are Unix seconds added to the 1970 UTC epoch, so 86400 gives the day
        // after the epoch. The result is formatted as a UTC date, not converted to local time.
        DateTime createdDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DateTime updatedDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        createdDate = createdDate.AddSeconds(workshopDetails.m_rtimeCreated);
        updatedDate = updatedDate.AddSeconds(workshopDetails.m_rtimeUpdated);

        dateCreatedText.text = createdDate.ToShortDateString();

        dateUpdatedText.text = updatedDate.ToShortDateString();

        RefreshAuthorName();
        Debug.LogFormat("workshopMetadata: {0}", workshopMetaData);
        if (workshopMetaData != null)
        {
            versionText.text = workshopMetaData.version;
        }
        else
        {
            versionText.text = "";
        }

        // Vote marks are cleared on every details redraw, and the query completion handler puts
        // back the marks it had. Only OnScenerioRated and the vote buttons turn them on.
        voteDownImage.gameObject.SetActive(false);
        voteUpImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tries to set the image lazily and asynchronously from anywhere in the game required by this scenario panel.
    /// </summary>
    private void TryShowPreviewImage()
    {
        Debug.LogFormat("TryShowPreviewImage");
        // Uses whatever image the manager has now. onPreviewImageLoaded calls this again when the
        // image arrives.
        previewImg.texture = ResourceSingleton<WorkshopManager>.Instance.GetPreviewImage(workshopDetails.m_nPublishedFileId);
    }

    /// <summary>
    /// Handles when a user changes their persona name. This is probably when the user updates their steam name.
    /// </summary>
    /// <param name="pCallback"></param>
    private void OnPersonaStateChange(PersonaStateChange_t pCallback)
    {
        authorText.text = SteamFriends.GetFriendPersonaName(new CSteamID(workshopDetails.m_ulSteamIDOwner));
    }

    #region UI Workshop Methods
    private void Update()
    {
        if (ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.STEAM)
        {
            // Polled only while a download is queued or running, so the progress bar moves without
            // waiting for events. The single | evaluates both checks every frame.
            if (ResourceSingleton<WorkshopManager>.Instance.CheckItemState(workshopDetails.m_nPublishedFileId.m_PublishedFileId, EItemState.k_EItemStateDownloading)
                | ResourceSingleton<WorkshopManager>.Instance.CheckItemState(workshopDetails.m_nPublishedFileId.m_PublishedFileId, EItemState.k_EItemStateDownloadPending))
            {
                //If the item is downloading or has a download pending go ahead and refresh the state.
                RefreshState();
            }
        }
    }

    private void RefreshState()
    {
        // Hidden first, so it shows only when the download branch below turns it on.
        downloadingRootGameObject.gameObject.SetActive(false);

        bool isSubscribed = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(workshopDetails.m_nPublishedFileId.m_PublishedFileId, EItemState.k_EItemStateSubscribed);
        bool requiresUpdate = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(workshopDetails.m_nPublishedFileId.m_PublishedFileId, EItemState.k_EItemStateNeedsUpdate);
        // requiresDownload holds the Installed flag.
        bool requiresDownload = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(workshopDetails.m_nPublishedFileId.m_PublishedFileId, EItemState.k_EItemStateInstalled);
        bool pendingDownload = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(workshopDetails.m_nPublishedFileId.m_PublishedFileId, EItemState.k_EItemStateDownloadPending);
        bool isDownloading = ResourceSingleton<WorkshopManager>.Instance.CheckItemState(workshopDetails.m_nPublishedFileId.m_PublishedFileId, EItemState.k_EItemStateDownloading);

        unsubscribeButtonGameObject.gameObject.SetActive(isSubscribed);
        subscribedGrp.gameObject.SetActive(isSubscribed & !requiresUpdate);
        // The update notice is hidden while a download is queued or running, so the progress bar
        // takes its place.
        updateAvailableGrp.gameObject.SetActive(isSubscribed & requiresUpdate & !pendingDownload & !isDownloading);

        subscribeButtonGameObject.gameObject.SetActive(!isSubscribed);

        // A subscribed item that is not installed and not queued starts downloading on its own.
        // Update polls the progress from then on.
        if (isSubscribed && !requiresDownload && !pendingDownload && !isDownloading)
        {
            ResourceSingleton<WorkshopManager>.Instance.StartDownload(workshopDetails.m_nPublishedFileId.m_PublishedFileId);
        }
        else
        {
            if (pendingDownload | isDownloading)
            {
                downloadingRootGameObject.gameObject.SetActive(true);

                float progress = ResourceSingleton<WorkshopManager>.Instance.CheckDownloadProgress(workshopDetails.m_nPublishedFileId.m_PublishedFileId);
                progressBarFill.fillAmount = progress;
            }
        }

        // Vote
        votesText.text = "(" + (workshopDetails.m_unVotesDown + workshopDetails.m_unVotesUp) + " Votes)";

        //This is the rating which can be inferred by the votes.
        int rating = WorkshopManager.GetVoteRating(workshopDetails);

        // ratingFills needs at least 5 entries. The first rating stars show, so a rating of 3
        // shows stars 0 to 2.
        for (int i = 0; i < 5; i++)
        {
            ratingFills[i].gameObject.SetActive(i < rating);
        }

        // Reads the manager's favourites, which QueryFavourites fills.
        RefreshFavourited(ResourceSingleton<WorkshopManager>.Instance.IsFavourited(workshopDetails.m_nPublishedFileId.m_PublishedFileId));
    }

    private void OnScenerioRated(ulong publishedId, bool votedUp, bool votedDown)
    {
        // The rating event is shared by every panel, so only the panel with this id reacts.
        if (publishedId != workshopDetails.m_nPublishedFileId.m_PublishedFileId)
        {
            return;
        }

        voteUpImage.gameObject.SetActive(votedUp);
        voteDownImage.gameObject.SetActive(votedDown);
    }

    /// <summary>
    /// Refreshes the text of the person who authored this content.
    /// </summary>
    private void RefreshAuthorName()
    {
        // Steam returns false when the name is already known, so it is shown at once. True means a
        // lookup started, and the name arrives through onPersonaNameChange.
        if (!SteamFriends.RequestUserInformation(new CSteamID(workshopDetails.m_ulSteamIDOwner), true))
        {
            authorText.text = SteamFriends.GetFriendPersonaName(new CSteamID(workshopDetails.m_ulSteamIDOwner));
        }
        else
        {
            authorText.text = "...";
        }
    }
    #endregion

    /// <summary>
    /// Subscribes to static events, so it must be paired with Disable. Otherwise the events keep
    /// calling this panel after it is gone.
    /// </summary>
    public void Enable()
    {
        WorkshopManager.onSceneratioRated += OnScenerioRated;
        WorkshopManager.onPreviewImageLoaded += Instance_onPreviewImageLoaded;
        WorkshopManager.onPersonaNameChange += WorkshopManager_onPersonaNameChange;

        WorkshopManager.onDownloadEvent += WorkshopManagerOnonDownloadEvent;
        WorkshopManager.onInstallEvent += WorkshopManagerOnonInstallEvent;
        WorkshopManager.onQueryItemCompleted += WorkshopManagerOnonQueryItemCompleted;
        WorkshopManager.onUnsubscribeEvent += WorkshopManagerOnonUnsubscribeEvent;
        WorkshopManager.onSubscribeEvent += WorkshopManagerOnonSubscribeEvent;
    }

    public void Disable()
    {
        WorkshopManager.onSceneratioRated -= OnScenerioRated;
        WorkshopManager.onPreviewImageLoaded -= Instance_onPreviewImageLoaded;
        WorkshopManager.onPersonaNameChange -= WorkshopManager_onPersonaNameChange;

        WorkshopManager.onDownloadEvent -= WorkshopManagerOnonDownloadEvent;
        WorkshopManager.onInstallEvent -= WorkshopManagerOnonInstallEvent;
        WorkshopManager.onQueryItemCompleted -= WorkshopManagerOnonQueryItemCompleted;
        WorkshopManager.onUnsubscribeEvent -= WorkshopManagerOnonUnsubscribeEvent;
        WorkshopManager.onSubscribeEvent -= WorkshopManagerOnonSubscribeEvent;
    }

    private void WorkshopManagerOnonUnsubscribeEvent(ulong obj)
    {
        if (workshopDetails.m_nPublishedFileId.m_PublishedFileId != obj)
        {
            return;
        }

        RefreshState();
    }

    private void WorkshopManagerOnonSubscribeEvent(ulong obj)
    {
        if (workshopDetails.m_nPublishedFileId.m_PublishedFileId != obj)
        {
            return;
        }

        RefreshState();
    }

    private void WorkshopManagerOnonQueryItemCompleted(ulong obj)
    {
        if (workshopDetails.m_nPublishedFileId.m_PublishedFileId != obj)
        {
            return;
        }

        // The stored details are replaced with the manager's newer copy before redrawing.
        workshopDetails = ResourceSingleton<WorkshopManager>.Instance.GetDetails(obj);

        bool votedUp = voteUpImage.gameObject.activeSelf;
        bool votedDown = voteDownImage.gameObject.activeSelf;
        RefreshDetails();
        voteUpImage.gameObject.SetActive(votedUp);
        voteDownImage.gameObject.SetActive(votedDown);
        RefreshState();
    }

    /// <summary>
    /// Reacts to every download event, whatever its id.
    /// </summary>
    private void WorkshopManagerOnonDownloadEvent(ulong id)
    {
        RefreshState();
    }

    private void WorkshopManagerOnonInstallEvent(ulong id)
    {
        // The first-install alert shows once per player. The flag is saved at once, so it is kept
        // even if the game does not exit normally.
        if (PlayerPrefs.GetInt("WorkshopModSeenSubscribedMessage", 0) == 0)
        {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
            {
                message = LocalizationManager.GetTranslation("FirstModSubscribeAlert", true)
            });

            PlayerPrefs.SetInt("WorkshopModSeenSubscribedMessage", 1);
            PlayerPrefs.Save();
        }

        RefreshState();
    }

    private void Instance_onPreviewImageLoaded(PublishedFileId_t fileId)
    {
        if(fileId == workshopDetails.m_nPublishedFileId)
        {
            TryShowPreviewImage();
        }
    }

    private void WorkshopManager_onPersonaNameChange(ulong obj)
    {
        if(obj == workshopDetails.m_ulSteamIDOwner)
        {
            RefreshAuthorName();
        }
    }

    #region UI Action Methods
    public void ClickWorkshopMapLink()
    {
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/filedetails/?id=" + workshopDetails.m_nPublishedFileId.ToString(), EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }

    public void ClickSubscribe()
    {
        ResourceSingleton<WorkshopManager>.Instance.SubscribeItem(workshopDetails.m_nPublishedFileId.m_PublishedFileId);
    }

    public void ClickUnsubscribe()
    {
        ResourceSingleton<WorkshopManager>.Instance.UnsubscribeItem(workshopDetails.m_nPublishedFileId.m_PublishedFileId);
    }

    public void ClickUpdate()
    {
        ResourceSingleton<WorkshopManager>.Instance.StartDownload(workshopDetails.m_nPublishedFileId.m_PublishedFileId);
    }

    public void ClickVoteUp()
    {
        ResourceSingleton<WorkshopManager>.Instance.SetUserItemVote(workshopDetails.m_nPublishedFileId.m_PublishedFileId, true);
        // The marks change locally at once, without waiting for a result.
        voteUpImage.gameObject.SetActive(true);
        voteDownImage.gameObject.SetActive(false);
    }

    public void ClickVoteDown()
    {
        ResourceSingleton<WorkshopManager>.Instance.SetUserItemVote(workshopDetails.m_nPublishedFileId.m_PublishedFileId, false);
        voteDownImage.gameObject.SetActive(true);
        voteUpImage.gameObject.SetActive(false);
    }

    public void FavouriteToggle(bool value)
    {
        // The favourite mark is not redrawn here. It changes on the next RefreshState.
        ResourceSingleton<WorkshopManager>.Instance.SetFavourited(workshopDetails.m_nPublishedFileId.m_PublishedFileId, value);
    }

    private void RefreshFavourited(bool value)
    {
        favouriteToggleFill.gameObject.SetActive(value);
        favouriteText.text = value ? "Unfavourite" : "Favourite";
    }
    #endregion
}
