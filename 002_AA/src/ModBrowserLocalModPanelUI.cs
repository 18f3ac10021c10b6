using System;
using System.IO;
using MiroRix.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles the appearance and behavior of the Local Mod Panel for the mod browser.
/// </summary>
public class ModBrowserLocalModPanelUI : MonoBehaviour
{
    public event Action<ScenarioFile> onEditMod;
    /// <summary>
    /// Raised with this panel's entry once deletion is confirmed. The panel does no removal itself.
    /// </summary>
    public event Action<ModEntry> onDeleteMod;

    /// <summary>
    /// Button that opens the workshop panel in the steam overlay browser.
    /// </summary>
    public Button workshopBtn;

    /// <summary>
    /// Image component storing the image from <see cref="modEntry"/>.
    /// </summary>
    public RawImage mainImg;
    /// <summary>
    /// Shows the name of the mod entry.
    /// </summary>
    public TextMeshProUGUI nameText;
    /// <summary>
    /// Shows the date modified of the mod entry.
    /// </summary>
    public TextMeshProUGUI dateModifiedText;
    /// <summary>
    /// Shows the date published of the mod entry.
    /// </summary>
    public TextMeshProUGUI datePublishedText;
    /// <summary>
    /// The root object of the date published of the mod entry.
    /// </summary>
    public GameObject datePublishedGrp;
    /// <summary>
    /// Shows the votes of the mod entry.
    /// </summary>
    public TextMeshProUGUI scenarioVotesText;
    /// <summary>
    /// Shows the description of the mod entry.
    /// </summary>
    public TextMeshProUGUI descriptionText;
    /// <summary>
    /// Shows the id of the mod entry.
    /// </summary>
    public TextMeshProUGUI idText;
    /// <summary>
    /// Shows the version of the mod entry.
    /// </summary>
    public TextMeshProUGUI versionText;
    /// <summary>
    /// Shows the visibility of the mod entry.
    /// </summary>
    public TextMeshProUGUI visibilityText;
    /// <summary>
    /// Probably means something relating to steam mods but however this panel is actually for local mods so this isn't used.
    /// </summary>
    public TextMeshProUGUI progressText;
    /// <summary>
    /// Probably means something relating to steam mods but however this panel is actually for local mods so this isn't used.
    /// </summary>
    public Image progressBarFill;

    /// <summary>
    /// The root object to be disabled when publishing or when the mod entry is a game from the base game.
    /// </summary>
    public GameObject publishGrp;
    /// <summary>
    /// The root object that contains the visibilty buttons and information.
    /// </summary>
    [Header("Workshop Publish")]
    public GameObject visibilityGrp;

    /// <summary>
    /// The root object that contains the controls for publishing as a new item to the workshop.
    /// </summary>
    public GameObject publishNewGrp;
    /// <summary>
    /// Button that allows this scenario to be published as a new item in the user's workshop.
    /// </summary>
    public Button publishNewBtn;

    /// <summary>
    /// Shown instead of publishNewGrp once the entry has a workshop id. Its button is only
    /// interactable when there is something to send.
    /// </summary>
    public GameObject publishChangesGrp;
    public Button publishChangesBtn;

    /// <summary>
    /// The root object of all controls if the user goes to unpublish the mod.
    /// </summary>
    public GameObject unpublishConfirmGrp;

    public GameObject deleteConfirmGrp;

    /// <summary>
    /// The object to enable when the mod is on the workshop but has changes not yet published.
    /// </summary>
    public GameObject unpublishedChangesGameObject;
    /// <summary>
    /// The object to enable to display the mod is published on the workshop and is currently up to date.
    /// </summary>
    public GameObject noChangesGameObject;
    /// <summary>
    /// The object to enable when the construct is currently uploading to the workshop.
    /// </summary>
    public GameObject publishingProgressGameObject;

    /// <summary>
    /// The object that contains the visibilty radio buttons.
    /// </summary>
    public GameObject visibilityRootGameObject;

    /// <summary>
    /// One of the mod browser panels this panel can be used in.
    /// </summary>
    private ModBrowserWindow.TabType tabType;

    /// <summary>
    /// The mod entry this mod panel represents.
    /// </summary>
    public ModEntry modEntry;

    //How we will store the scenarios current visibility
    private int localVisibility;

    /// <summary>
    /// True from ClickUnpublish until confirm or cancel. While set, both publish groups are hidden
    /// and only unpublishConfirmGrp shows. Refresh resets it to false.
    /// </summary>
    private bool isConfirmingUnpublish;

    /// <summary>
    /// Sets the mod entry for this panel as well as what type of mod panel this is. This method is a mandatory call upon instantiation before the panel can work.
    /// </summary>
    /// <param name="modEntry">Non-empty Reference to the <see cref="ModEntry"/> this ui object will represent.</param>
    /// <param name="tabType">The mod browser tab this panel is shown in.</param>
    public void Init(ModEntry modEntry, ModBrowserWindow.TabType tabType)
    {
        // Both fields are set before Refresh, which reads them.
        this.modEntry = modEntry;
        this.tabType = tabType;

        Refresh();
    }
    #region Private Methods
    /// <summary>
    /// Updates the layout of the mod panel depending on what <see cref="modEntry"/> and <see cref="tabType"/> are.
    /// </summary>
    public void Refresh()
    {
        // A panel not yet given an entry keeps its prefab layout.
        if(modEntry == null)
        {
            return;
        }

        // Get Mod Thumbnail

        mainImg.texture = modEntry.thumbnail != null ? modEntry.thumbnail : ResourceSingleton<GlobalAssetManager>.Instance.defaultModThumbnail;

        idText.text = modEntry.id;

        // Missing meta marks the entry as unreadable. Name and description show the bracketed
        // error text, and the publish group is hidden further down.
        if (modEntry.metaData == null)
        {
            //model data is null, we might have got a corrupted model!!
            nameText.text = string.Format("[{0}]", LocalizationManager.GetTranslation("ModErrorLoadingMeta", true));
            descriptionText.text = string.Format("[{0}]", LocalizationManager.GetTranslation("ModErrorLoadingMeta", true));
            versionText.text = "";
        }
        else
        {
            //meta data is valid, so update ui with meta
            nameText.text = modEntry.metaData.title;
            descriptionText.text = modEntry.metaData.description;
            versionText.text = modEntry.metaData.version;
        }

        dateModifiedText.text = modEntry.lastUpdatedDateTime.ToShortDateString() + " " + modEntry.lastUpdatedDateTime.ToLongTimeString();

        //if lastPublished DateTime's ticks is > minValue
        datePublishedGrp.SetActive(modEntry.lastPublishedDateTime > DateTime.MinValue);
        datePublishedText.text = modEntry.lastPublishedDateTime.ToShortDateString() + " " + modEntry.lastPublishedDateTime.ToLongTimeString();

        // If this is a game map you can't publish it, you can't change the visibility
        bool showPublishGroup = ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.STEAM;
        if(modEntry.type == ModEntry.Type.Core)
        {
            showPublishGroup = false;
        }

        if (modEntry.metaData == null)
        {
            showPublishGroup = false;
        }
        publishGrp.SetActive(showPublishGroup);
        if (showPublishGroup)
        {
            unpublishedChangesGameObject.SetActive(false);
            noChangesGameObject.SetActive(false);

            Debug.LogFormat("modEntry.lastPublishedDateTime: {0}", modEntry.lastPublishedDateTime);
            Debug.LogFormat("modEntry.lastUpdatedMetaDateTime: {0}", modEntry.lastUpdatedDateTime);

            // If the item is currently published in the workshop 0 means never published to the workshop
            // Have we successfully updated or published to the workshop and do the meta datas' last updated match?
            unpublishedChangesGameObject.SetActive(
                modEntry.workshopPublishedFileId != 0 && modEntry.HasUnpublishedChanges()
            );
            noChangesGameObject.SetActive(
                modEntry.workshopPublishedFileId != 0 && !modEntry.HasUnpublishedChanges()
            );

            publishNewBtn.interactable = true;
            // This starts enabled only for unpublished changes. SetVisibilityText below also
            // enables it when the chosen visibility differs from the stored one.
            publishChangesBtn.interactable = modEntry.HasUnpublishedChanges();

            isConfirmingUnpublish = false;
            RefreshPublishingButtons();

            // Update visiblity text
            localVisibility = modEntry.workshopVisibility;
            SetVisibilityText();

            // Update the item from the workshop so the number of votes is accurate.
            if (modEntry.workshopPublishedFileId != 0)
            {
                // Only asks for fresh details. The votes below use whatever details are cached at
                // this moment.
                ResourceSingleton<WorkshopManager>.Instance.QueryItem(new PublishedFileId_t(modEntry.workshopPublishedFileId));
            }

            SetVotesText();
        }
    }

    /// <summary>
    /// Simple little method that makes it easier to update the panel during user actions.
    /// </summary>
    private void RefreshPublishingButtons()
    {
        visibilityGrp.gameObject.SetActive(modEntry.metaData != null);

        // With meta present, exactly one of new, changes or confirm is visible. Id 0 picks new, a
        // non-zero id picks changes, and confirming overrides both.
        publishNewGrp.gameObject.SetActive(modEntry.metaData != null && !isConfirmingUnpublish && modEntry.workshopPublishedFileId == 0);
        publishChangesGrp.gameObject.SetActive(modEntry.metaData != null && !isConfirmingUnpublish && modEntry.workshopPublishedFileId != 0);

        unpublishConfirmGrp.SetActive(isConfirmingUnpublish);

        // Lastly set the workshop button visible depending on it's workshop ID is not empty
        workshopBtn.gameObject.SetActive(modEntry.workshopPublishedFileId != 0);
    }

    private void TryDelete()
    {
        deleteConfirmGrp.SetActive(true);
    }

    private void ConfirmDelete()
    {
        onDeleteMod?.Invoke(modEntry);
    }

    private void CancelDelete()
    {
        deleteConfirmGrp.SetActive(false);
    }

    /// <summary>
    /// Updates the visiblity text based on <see cref="localVisibility"/> and also handles the ui for if the visibilty has changed.
    /// </summary>
    private void SetVisibilityText()
    {
        string visString = "";

        // 0 is public, 1 is friends only, 2 is private. Any other value leaves the text empty.
        if (localVisibility == 0)
        {
            visString = LocalizationManager.GetTranslation("WorkshopVis_Public", true);
        }
        else if (localVisibility == 1)
        {
            visString = LocalizationManager.GetTranslation("WorkshopVis_Friends", true);
        }
        else if (localVisibility == 2)
        {
            visString = LocalizationManager.GetTranslation("WorkshopVis_Private", true);
        }

        visibilityText.text = visString;
        // This lets a visibility-only change be published even when the content itself is
        // unchanged.
        publishChangesBtn.interactable = modEntry.HasUnpublishedChanges() || localVisibility != modEntry.workshopVisibility;
    }
    #endregion

    #region Workshop
    private void SetVotesText()
    {
        // The votes text is hidden when the item was never published or its details are not cached
        // yet.
        if (modEntry.workshopPublishedFileId == 0 ||
            !ResourceSingleton<WorkshopManager>.Instance.TryGetDetailExists(modEntry.workshopPublishedFileId, out SteamUGCDetails_t details))
        {
            scenarioVotesText.gameObject.SetActive(false);
            return;
        }

        scenarioVotesText.gameObject.SetActive(true);
        scenarioVotesText.text = "(" + (details.m_unVotesDown + details.m_unVotesUp) + " Votes)";
    }

    private void OnDetailsUpdated(SteamUGCDetails_t details)
    {
        SetVotesText();

        Debug.Log("details:" + details.ToString());
    }

    private void PublishMod()
    {
        //Limit is 1 megabyte (MB) or 1048576 bytes.
        if (modEntry.thumbnail != null &&
            modEntry.thumbnail.EncodeToPNG().Length >= (1048576))
        {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
            {
                message = LocalizationManager.GetTranslation("PublishModThumbnailSizeError", true),
            });
            return;
        }

        // Only one upload may run at a time across all panels.
        if (ResourceSingleton<WorkshopManager>.Instance.IsAnyPublishing())
        {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
            {
                message = LocalizationManager.GetTranslation("PublishModPublishingError", true),
            });
            return;
        }

        // A missing thumbnail only warns. Publishing continues if the user accepts.
        if (modEntry.thumbnail == null)
        {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
            {
                message = LocalizationManager.GetTranslation("PublishModThumbnailWarning", true),
                yesAction = () =>
                {
                    DoPublish();
                }
            });
            return;
        }

        DoPublish();
    }

    private void DoPublish()
    {
        // New items go straight to the publishing window, while existing ones first collect change
        // notes. Only the new path calls Refresh on close.
        if (modEntry.workshopPublishedFileId == 0)
        {
            WindowManager.instance.OpenWindowOverlay<PublishingModWindow>(new PublishingModWindowParams()
            {
                visibility = localVisibility,
                modEntry = modEntry,
                isNew = true,
                closeFunc = Refresh,
            });
        }
        else
        {
            WindowManager.instance.OpenWindowOverlay<SetPublishModChangeNotesWindow>(new SetPublishModChangeNotesWindowParams()
            {
                visibility = localVisibility,
                modEntry = modEntry,
                isNew = false,
            });
        }
    }
    #endregion

    #region UI Action Methods
    /// <summary>
    /// Upon clicking the next button the visiblity status cycles.
    /// Sets the visibility. (0 = Public, 1 = Friend Only, 2 = Private)
    /// </summary>
    public void ClickVisibilityNext()
    {
        // Cycles forward: 0, 1, 2, then back to 0.
        localVisibility += 1;
        if (localVisibility > 2)
        {
            localVisibility = 0;
        }

        SetVisibilityText();
    }

    /// <summary>
    /// Upon clicking the previous button the visiblity status cycles.
    /// Sets the visibility. (0 = Public, 1 = Friend Only, 2 = Private)
    /// </summary>
    public void ClickVisibilityPrevious()
    {
        // Cycles backward: 0 wraps to 2, then 1, then 0.
        if (localVisibility == 0)
        {
            localVisibility = 2;
        }
        else
        {
            localVisibility -= 1;
        }

        SetVisibilityText();
    }
    
    /// <summary>
    /// Static user wants to delete this save file from their map mananger.
    /// </summary>
    public void ClickDeleteMap()
    {
        TryDelete();
    }

    /// <summary>
    /// Static user wants to delete this save file from their map mananger.
    /// </summary>
    public void ClickConfirmDeleteMap()
    {
        ConfirmDelete();
    }

    /// <summary>
    /// Static user wants to delete this save file from their map mananger.
    /// </summary>
    public void ClickCancelDeleteMap()
    {
        CancelDelete();
    }

    /// <summary>
    /// Static user wants to publish to the workshop a new item.
    /// </summary>
    public void ClickPublish()
    {
        PublishMod();
    }

    public void ClickUnpublish()
    {
        isConfirmingUnpublish = true;
        RefreshPublishingButtons();
    }

    public void ClickConfirmUnpublish()
    {
        // Refresh runs when the window closes, which also clears isConfirmingUnpublish.
        WindowManager.instance.OpenWindowOverlay<UnpublishingModWindow>(new UnpublishingModWindowParams()
        {
            publishedFileId = modEntry.workshopPublishedFileId,
            modEntry = modEntry,
            closeFunc = Refresh
        });
    }

    public void ClickCancelUnpublish()
    {
        isConfirmingUnpublish = false;
        RefreshPublishingButtons();
    }

    public void ClickPublishChanges()
    {
        PublishMod();
    }

    public void ClickOpenFileInExplorer()
    {
        // The folder is created first so the file browser is never asked to open a missing path.
        string path = Path.Combine(Application.persistentDataPath, "MyScenarios");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        OpenInFileBrowser.Open(path);
    }

    public void ClickOpenInWorkshop()
    {
        // Opens the item's workshop page in the Steam overlay, built from its numeric id.
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/filedetails/?id=" + modEntry.workshopPublishedFileId.ToString(), EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }
    public void ClickRefresh()
    {
        // The entry refreshes its own data first, so Refresh draws the new values.
        modEntry.RefreshAll();

        Refresh();
    }
    #endregion
}
