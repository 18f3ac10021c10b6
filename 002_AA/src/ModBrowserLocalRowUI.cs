/*
 * Pooled row for one local mod in the mod browser. Refresh derives the title, icon and
 * publish-state indicators from the mod entry, and it runs again whenever the workshop reports
 * that a publish or unpublish has completed. The row's toggle reports selection through onSelect.
 * The static workshop events are joined in Activate and left in Deactivate.
 */
using MiroRix;
using I2.Loc;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModBrowserLocalRowUI : AssetPoolItem
{
  public Toggle toggle;
  public RawImage mainIconImg;
  public TextMeshProUGUI titleLbl;
  public TextMeshProUGUI modifiedTimeLbl;
  public TextMeshProUGUI creatorLbl;
  public GameObject publishedGameObject;
  public Image publishedGrpNoChangesIconImg;
  public Image publishedGrpChangesIconImg;
  public GameObject unpublishedGameObject;
  public GameObject modRatingGrp;
  public Image[] ratingFills;

  public ModEntry modEntry { get; private set; }

  public event System.Action<ModBrowserLocalRowUI> onSelect;

  public void Init(ModEntry modEntry, bool isSelected) {
    this.modEntry = modEntry;
    // Sets the toggle without firing its change callback, so restoring a selection doesn't raise
    // onSelect.
    toggle.SetIsOnWithoutNotify(isSelected);
    Refresh();
  }

  public void Refresh() {
    // Without metadata, the title shows a translated loading error in brackets and the second
    // label is emptied.
    if (modEntry.metaData == null) {
      titleLbl.text = "[{0}]".FormatString(LocalizationManager.GetTranslation("ModErrorLoadingMeta"));
      creatorLbl.text = "";
    } else {
      titleLbl.text = modEntry.metaData.title;
      creatorLbl.text = modEntry.metaData.version;
    }
    mainIconImg.texture = modEntry.thumbnail != null ? modEntry.thumbnail : ResourceSingleton<GlobalAssetManager>.Instance.defaultModThumbnail;

    // Published with no pending changes, published with changes, and unpublished each turn on one
    // distinct indicator.
    publishedGameObject.SetActive(modEntry.IsPublished());
    publishedGrpNoChangesIconImg.gameObject.SetActive(modEntry.IsPublished() && !modEntry.HasUnpublishedChanges());
    publishedGrpChangesIconImg.gameObject.SetActive(modEntry.IsPublished() && modEntry.HasUnpublishedChanges());

    unpublishedGameObject.SetActive(!modEntry.IsPublished());

    modRatingGrp.SetActive(false);
    int rating = 0;

    for (int i = 0; i < 5; i++) {
      ratingFills[i].gameObject.SetActive(i < rating);
    }
  }

  public override void Activate() {
    base.Activate();
    // The events are static, so a row that didn't unsubscribe would still be referenced and
    // refreshed after going back to the pool; Deactivate removes both handlers. The handlers
    // ignore their arguments, so any completion refreshes every active row.
    WorkshopManager.onModPublishComplete += WorkshopManagerOnonModPublishComplete;
    WorkshopManager.onModUnpublishComplete += WorkshopManagerOnonModUnpublishComplete;
  }

  void WorkshopManagerOnonModPublishComplete(ModEntry arg1, ulong arg2, EResult arg3, bool arg4) {
    Refresh();
  }

  void WorkshopManagerOnonModUnpublishComplete(ModEntry arg1, ulong arg2, EResult arg3) {
    Refresh();
  }

  public override void Deactivate() {
    onSelect = null;
    WorkshopManager.onModPublishComplete -= WorkshopManagerOnonModPublishComplete;
    WorkshopManager.onModUnpublishComplete -= WorkshopManagerOnonModUnpublishComplete;
    toggle.isOn = false;
    base.Deactivate();
  }

  public void Unselect() {
    toggle.isOn = false;
  }

  public void ClickToggle(bool isOn) {
    // Only switching the toggle on selects the row; switching it off, including from Unselect or
    // Deactivate, raises nothing.
    if (!isOn) return;

    onSelect?.Invoke(this);
  }
}
