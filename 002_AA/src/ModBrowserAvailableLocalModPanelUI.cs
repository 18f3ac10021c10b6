using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;

/// <summary>
/// Handles the appearance and behavior of the Local Mod Panel for the mod browser.
/// </summary>
public class ModBrowserAvailableLocalModPanelUI : MonoBehaviour
{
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
    /// Shows the date created of the mod entry.
    /// </summary>
    public TextMeshProUGUI dateCreatedText;
    /// <summary>
    /// Shows the votes of the mod entry.
    /// </summary>
    public TextMeshProUGUI scenarioVotesText;
    /// <summary>
    /// Shows the description of the mod entry.
    /// </summary>
    public TextMeshProUGUI descriptionText;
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
    /// The mod entry this mod panel represents.
    /// </summary>
    public ModEntry modEntry;

    //How we will store the scenarios current visibility
    private int localVisibility;

    private bool isConfirmingUnpublish;

    /// <summary>
    /// Sets the mod entry for this panel. This method is a mandatory call upon instantiation before the panel can work.
    /// </summary>
    /// <param name="modEntry">Non-empty Reference to the <see cref="ModEntry"/> this ui object will represent.</param>
    public void Init(ModEntry modEntry)
    {
        // No null check is made: modEntry and its metaData must be set, or the reads below throw
        // before any text is filled.
        this.modEntry = modEntry;

        // The thumbnail is assigned as it is, so a null thumbnail leaves the image without a
        // texture.
        mainImg.texture = modEntry.thumbnail;
        nameText.text = modEntry.metaData.title;
        descriptionText.text = modEntry.metaData.description;
        // The date and time are joined with one space and formatted in the current culture: the
        // short date first, then the long time with seconds.
        dateModifiedText.text = modEntry.lastUpdatedDateTime.ToShortDateString() + " " + modEntry.lastUpdatedDateTime.ToLongTimeString();
    }
}
