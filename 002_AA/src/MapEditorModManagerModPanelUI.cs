/*
 * Fills the panel's texts and image from whichever source Init got, a local ModEntry or Workshop
 * details, and keeps one scenario id for that mod. Refresh derives the add or remove button from
 * whether that id is in the edited scenario's required list. Workshop previews can load after the
 * panel is drawn, so between Enable and Disable it listens for them. Add and Remove edit the list,
 * redraw, then notify listeners.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail panel of the map editor's mod picker: shows a local mod or a Workshop mod and adds it to,
/// or removes it from, the mods the edited map requires. onStateChanged reports the mod's unique id
/// after each change.
/// </summary>
public class MapEditorModManagerModPanelUI : MonoBehaviour
{
    public event Action<string> onStateChanged;

    public RawImage mainImg;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI versionText;
    public GameObject addGrp;
    public GameObject removeGrp;

    ModEntry modEntry;
    SteamUGCDetails_t workshopDetails;
    /// <summary>
    /// The id stored in the map's requiredModIds.
    /// </summary>
    string scenarioModId;

    /// <summary>
    /// Read again from the current editor game on each use, so it always follows the scenario being
    /// edited; that game must exist whenever Refresh or SetRequired runs.
    /// </summary>
    static List<string> RequiredModIds => Game.instance.editorCurrentScenarioGame.scenarioData.requiredModIds;

    public void Init(ModEntry modEntry)
    {
        this.modEntry = modEntry;
        scenarioModId = ModEntry.GetScenarioDataUniqueId(modEntry.id, modEntry.type);
        Refresh();
    }

    public void Init(SteamUGCDetails_t workshopDetails)
    {
        // Clearing modEntry sends both Refresh and the preview handler down the Workshop path.
        modEntry = null;
        this.workshopDetails = workshopDetails;
        scenarioModId = ModEntry.GetScenarioDataUniqueId(workshopDetails.m_nPublishedFileId.m_PublishedFileId.ToString(), ModEntry.Type.Workshop);
        Refresh();
    }

    public void Refresh()
    {
        // Before either Init the id is null, so nothing is drawn.
        if (scenarioModId == null)
        {
            return;
        }
        if (modEntry != null)
        {
            nameText.text = modEntry.metaData != null ? modEntry.metaData.title : "";
            descriptionText.text = modEntry.metaData != null ? modEntry.metaData.description : "";
            versionText.text = modEntry.metaData != null ? modEntry.metaData.version : "";
            mainImg.texture = modEntry.thumbnail != null ? modEntry.thumbnail : ResourceSingleton<GlobalAssetManager>.Instance.defaultModThumbnail;
        }
        else
        {
            nameText.text = workshopDetails.m_rgchTitle;
            descriptionText.text = workshopDetails.m_rgchDescription;
            ModWorkshopMetaData workshopMetaData = null;
            // The version comes only from a non-empty Workshop metadata string; without one the
            // field stays blank.
            if (ResourceSingleton<WorkshopManager>.Instance.TryGetMetadata(workshopDetails.m_nPublishedFileId.m_PublishedFileId, out string metadataStr) && !string.IsNullOrEmpty(metadataStr))
            {
                workshopMetaData = new ModWorkshopMetaData();
                workshopMetaData.DecodeFromStr(metadataStr);
            }
            versionText.text = workshopMetaData != null ? workshopMetaData.version : "";
            // The image may not be loaded yet; the default thumbnail is shown until the preview
            // event triggers a redraw.
            Texture2D preview = ResourceSingleton<WorkshopManager>.Instance.GetPreviewImage(workshopDetails.m_nPublishedFileId);
            mainImg.texture = preview != null ? preview : ResourceSingleton<GlobalAssetManager>.Instance.defaultModThumbnail;
        }
        bool isRequired = RequiredModIds.Contains(scenarioModId);
        addGrp.SetActive(!isRequired);
        removeGrp.SetActive(isRequired);
    }

    /// <summary>
    /// Joins the manager's static event, so it must be paired with Disable.
    /// </summary>
    public void Enable()
    {
        WorkshopManager.onPreviewImageLoaded += WorkshopManagerOnPreviewImageLoaded;
    }

    public void Disable()
    {
        WorkshopManager.onPreviewImageLoaded -= WorkshopManagerOnPreviewImageLoaded;
    }

    void WorkshopManagerOnPreviewImageLoaded(PublishedFileId_t publishedFileId)
    {
        // A panel showing a local mod ignores the event even if old workshopDetails match, because
        // modEntry is set.
        if (modEntry == null && publishedFileId == workshopDetails.m_nPublishedFileId)
        {
            Refresh();
        }
    }

    void SetRequired(bool isRequired)
    {
        // Removing before adding leaves a single copy after a repeated Add, and removing an absent
        // id does nothing.
        RequiredModIds.Remove(scenarioModId);
        if (isRequired)
        {
            RequiredModIds.Add(scenarioModId);
        }
        Refresh();
        // Raised after Refresh, so listeners see the panel already matching the list.
        onStateChanged?.Invoke(scenarioModId);
    }

    public void ClickAdd()
    {
        SetRequired(true);
    }

    public void ClickRemove()
    {
        SetRequired(false);
    }
}
