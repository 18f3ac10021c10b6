/*
 * Pooled row describing one active mod. Init fills the title, version and description labels and
 * shows the source icon that matches the entry's type: local, workshop or map-embedded. A null
 * modEntry marks a mod that was not found; the row then shows a placeholder title containing the
 * id, and hides the icons and the link. ClickLink opens the entry's Steam Workshop page in the
 * Steam overlay, built from its published file id.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;

public class GameScenarioPanelPanelActiveModRowUI : AssetPoolItem
{
    public GameObject workshopIconImg;
    public GameObject localIconImg;
    public GameObject embeddedIconImg;
    public TextMeshProUGUI modLbl;
    public TextMeshProUGUI versionLbl;
    public TextMeshProUGUI metaLbl;

    public Button linkBtn;

    private ModEntry modEntry;

    public void Init(ModEntry modEntry, string modId)
    {
        this.modEntry = modEntry;

        // Strips the five-character "__EM_" prefix so the missing-mod label shows the bare id; for
        // example "__EM_abc" becomes "abc".
        if (modId.StartsWith("__EM_"))
        {
            modId = modId.Substring(5);
        }

        modLbl.text = modEntry != null ? modEntry.metaData.title : ReusableData.FormatString("[Missing local mod: {0}]", modId);
        versionLbl.text = modEntry != null ? ReusableData.FormatString("V{0}", modEntry.metaData.versionBundle.ToString()) : "";
        metaLbl.text = modEntry != null ? modEntry.metaData.description : "";

        // Core entries show their description instead of a version; every other type shows the
        // version and hides the description.
        versionLbl.gameObject.SetActive(modEntry != null && modEntry.type != ModEntry.Type.Core);
        metaLbl.gameObject.SetActive(modEntry != null && modEntry.type == ModEntry.Type.Core);

        localIconImg.SetActive(modEntry != null && modEntry.type == ModEntry.Type.Local);
        workshopIconImg.SetActive(modEntry != null && modEntry.type == ModEntry.Type.Workshop);
        embeddedIconImg.SetActive(modEntry != null && modEntry.type == ModEntry.Type.MapEmbedded);

        // The link button is shown only for workshop entries, the only type whose page ClickLink
        // builds.
        linkBtn.gameObject.SetActive(modEntry != null && modEntry.type == ModEntry.Type.Workshop);
    }
    public void Init()
    {
        this.modEntry = modEntry;

        modLbl.text = modEntry != null ? modEntry.metaData.title : "[unknown mod]";
        versionLbl.text = modEntry != null ? modEntry.metaData.versionBundle.ToString() : "";

        localIconImg.SetActive(modEntry != null && modEntry.type == ModEntry.Type.Local);
        workshopIconImg.SetActive(modEntry != null && modEntry.type == ModEntry.Type.Workshop);

        linkBtn.gameObject.SetActive(modEntry != null && modEntry.type == ModEntry.Type.Workshop);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        // Clearing the entry keeps a pooled row from holding on to a mod after it is returned.
        modEntry = null;
    }

    public void ClickLink()
    {
        SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/filedetails/?id=" + modEntry.workshopPublishedFileId.ToString());
    }
}
