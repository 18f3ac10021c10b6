/*
 * Shows one Workshop item as a tile with its title, preview image and author name, all read from
 * the shared WorkshopManager cache. Init stores the id. If cached details exist, it fills the tile
 * at once; otherwise it shows placeholder text and asks the manager to query the item. Enable and
 * Disable add and remove handlers on three static manager events, and each handler refreshes only
 * its own part of the tile. The query and image handlers ignore ids other than the stored one.
 * Click passes the details last read to any onClick listener.
 */
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioBrowserFeaturedItemUI : MonoBehaviour
{

    public RawImage previewImg;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI authorText;
    public event System.Action<SteamUGCDetails_t> onClick;

    ulong publishedId;
    /// <summary>
    /// Passed as the out argument of every TryGetDetails call, so it is rewritten even when that
    /// call fails; Click forwards whatever it holds.
    /// </summary>
    SteamUGCDetails_t details;

    public void Init(ulong publishedId)
    {

        this.publishedId = publishedId;

        // Try immediately
        if (ResourceSingleton<WorkshopManager>.Instance.TryGetDetails(publishedId, out details))
        {
            nameText.text = details.m_rgchTitle;
            // Author lookup runs only once details are known, because it needs the owner id from
            // them.
            TryShowPreviewImage();
            RefreshAuthorName();
        }
        else // Wait for the whole asset
        {
            nameText.text = "...";
            // In this branch the tile waits for onQueryItemCompleted to fill the title and author,
            // which needs Enable to have been called.
            ResourceSingleton<WorkshopManager>.Instance.QueryItem(publishedId);
        }
    }

    private void RefreshTitle()
    {
        if (ResourceSingleton<WorkshopManager>.Instance.TryGetDetails(publishedId, out details))
        {
            nameText.text = details.m_rgchTitle;
            TryShowPreviewImage();
        }
        else
        {
            nameText.text = "...";
        }
    }

    private void TryShowPreviewImage()
    {
        Texture2D img;
        if (ResourceSingleton<WorkshopManager>.Instance.TryGetPreviewImage(new PublishedFileId_t(this.publishedId), out img))
        {
            previewImg.texture = img;
            previewImg.gameObject.SetActive(true);
        }
        else
        {
            previewImg.gameObject.SetActive(false);
        }
    }


    private void RefreshAuthorName()
    {
        // A false return from RequestUserInformation means the owner's name is already known
        // locally, so it is shown; true means a request went out, so a placeholder waits for the
        // persona-change event.
        if (!SteamFriends.RequestUserInformation(new CSteamID(details.m_ulSteamIDOwner), bRequireNameOnly: true))
        {
            authorText.text = SteamFriends.GetFriendPersonaName(new CSteamID(details.m_ulSteamIDOwner));
        }
        else
        {
            authorText.text = "...";
        }
    }


	/// <summary>
	/// The events are static, so each Enable needs a matching Disable; otherwise the delegates keep
	/// this tile referenced and keep calling it.
	/// </summary>
	public void Enable()
	{
		WorkshopManager.onPreviewImageLoaded += Instance_onPreviewImageLoaded;
        WorkshopManager.onPersonaNameChange += WorkshopManager_onPersonaNameChange;
        WorkshopManager.onQueryItemCompleted += WorkshopManagerOnonQueryItemCompleted;

    }
	public void Disable()
	{
		WorkshopManager.onPreviewImageLoaded -= Instance_onPreviewImageLoaded;
        WorkshopManager.onPersonaNameChange -= WorkshopManager_onPersonaNameChange;
        WorkshopManager.onQueryItemCompleted -= WorkshopManagerOnonQueryItemCompleted;
    }

    private void WorkshopManagerOnonQueryItemCompleted(ulong obj)
    {
        if(obj != this.publishedId)
        {
            return;
        }
        // This is the first author refresh when Init found no cached details.
        RefreshTitle();
        RefreshAuthorName();
    }

    private void Instance_onPreviewImageLoaded(PublishedFileId_t fileId)
    {
        if (fileId.m_PublishedFileId == this.publishedId)
        {
            TryShowPreviewImage();
        }
    }
    /// <summary>
    /// No id check here, so any persona change makes every enabled tile re-read its owner's name.
    /// </summary>
    private void WorkshopManager_onPersonaNameChange(ulong obj)
    {
        RefreshAuthorName();
    }

    public void Click()
    {
        if (this.onClick != null)
        {
            this.onClick(this.details);
        }
    }
}
