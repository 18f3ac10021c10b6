/*
 * Shows one mod in a manage list: its title and version, whether it is local or from the Workshop,
 * whether Steam reports a pending update, its thumbnail and an active toggle. When no ModEntry was
 * found for the saved id, it shows a "Missing mod" line instead. Init stores the entry, the active
 * flag and the id, then fills the text, the image and the author in that order. While the row is
 * active in the pool, it listens to WorkshopManager: an image load or download for its own file
 * id, or any persona name change, refreshes the matching part. Clicks leave through onSelect and
 * onToggle, which Deactivate clears along with the listeners.
 */
using System;
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModBrowserManageRowUI : AssetPoolItem {

	public event Action<ModBrowserManageRowUI> onSelect;
	public event Action<ModBrowserManageRowUI, bool> onToggle;

	public Toggle mainTgl;
	public Toggle activeTgl;
	public RawImage		mainImg;
	public GameObject	workshopIcon;
	public GameObject	workshopUpdateIcon;
	public GameObject	localIcon;
	public TextMeshProUGUI titleLbl;
	public TextMeshProUGUI	authorNameLbl;

	public ModEntry modEntry { get; private set; }
	public string modId { get; private set; }

	/// <summary>
	/// Active state given by the caller in Init; Refresh writes it onto activeTgl without firing
	/// its change event, so redrawing never raises onToggle.
	/// </summary>
	bool isActive;

	public void Init(ModEntry modEntry, bool isActive, bool isSelected = false, string modId = null) {
		this.modEntry = modEntry;
		this.isActive = isActive;
		this.modId = modId;

		// Set without notify, so restoring a selection does not raise onSelect through
		// ClickToggle.
		mainTgl.SetIsOnWithoutNotify(isSelected);
		Refresh();
		RefreshImage();
		RefreshAuthorName();
	}

	public override void Activate() {
		base.Activate();
		WorkshopManager.onPreviewImageLoaded += WorkshopManagerOnonPreviewImageLoaded;
		WorkshopManager.onPersonaNameChange += WorkshopManagerOnonPersonaNameChange;
		WorkshopManager.onDownloadEvent += WorkshopManagerOnonDownloadEvent;
	}

	public override void Deactivate() {
		// Handlers are dropped before the row goes back to the pool, so a reused row never calls
		// its previous owner.
		onSelect = null;
		onToggle = null;
		activeTgl.SetIsOnWithoutNotify(false);
		WorkshopManager.onPreviewImageLoaded -= WorkshopManagerOnonPreviewImageLoaded;
		WorkshopManager.onPersonaNameChange -= WorkshopManagerOnonPersonaNameChange;
		WorkshopManager.onDownloadEvent -= WorkshopManagerOnonDownloadEvent;
		base.Deactivate();
	}

	void WorkshopManagerOnonPreviewImageLoaded(Steamworks.PublishedFileId_t obj) {
		if (modEntry == null || modEntry.workshopPublishedFileId != (ulong)obj) return;
		RefreshImage();
	}

	void WorkshopManagerOnonPersonaNameChange(ulong obj) {
		RefreshAuthorName();
	}

	void WorkshopManagerOnonDownloadEvent(ulong obj) {
		if (modEntry == null || obj != modEntry.workshopPublishedFileId) return;
		Refresh();
	}

	void Refresh() {
		if (modEntry == null) {
			// With no entry, the title and icons come from parsing modId, so modId must be set
			// whenever modEntry is null.
			titleLbl.text = ReusableData.FormatString("Missing mod: [{0}]", ModEntry.GetIdFromScenarioDataUniqueId(modId));
			authorNameLbl.text = "";
			var t = ModEntry.GetTypeFromScenarioDataUniqueId(modId);
			localIcon.SetActive(t == ModEntry.Type.Local);
			workshopIcon.SetActive(t == ModEntry.Type.Workshop);
			workshopUpdateIcon.SetActive(false);
			return;
		}

		if (modEntry.metaData == null) {
			titleLbl.text = ReusableData.FormatString("[{0}]", LocalizationManager.GetTranslation("ModErrorLoadingMeta"));
			authorNameLbl.text = "";
		} else {
			titleLbl.text = modEntry.metaData.title;
			// The author label shows the version here; Init calls RefreshAuthorName after Refresh,
			// so for Workshop mods with known details the owner's name replaces this text.
			authorNameLbl.text = modEntry.metaData.version;
		}

		localIcon.SetActive(modEntry.type == ModEntry.Type.Local);
		workshopIcon.SetActive(modEntry.type == ModEntry.Type.Workshop);
		// The update badge needs both a Workshop entry and WorkshopManager reporting the item as
		// out of date.
		workshopUpdateIcon.SetActive(modEntry.type == ModEntry.Type.Workshop && WorkshopManager.Instance.DoesItemNeedUpdate(modEntry.workshopPublishedFileId));

		activeTgl.SetIsOnWithoutNotify(isActive);
	}

	/// <summary>
	/// A Workshop mod shows its publisher's name; until Steam knows it, onPersonaNameChange brings it.
	/// </summary>
	void RefreshAuthorName() {
		// Returns early for missing or local mods and when WorkshopManager has no details yet,
		// leaving the label as Refresh set it.
		if (modEntry == null || modEntry.type != ModEntry.Type.Workshop || !WorkshopManager.Instance.TryGetDetailExists(modEntry.workshopPublishedFileId, out var details)) return;
		var owner = new Steamworks.CSteamID(details.m_ulSteamIDOwner);
		// Asks Steam for the name only; the name read on the next line may not be final until
		// onPersonaNameChange calls this method again.
		Steamworks.SteamFriends.RequestUserInformation(owner, true);
		authorNameLbl.text = Steamworks.SteamFriends.GetFriendPersonaName(owner);
	}

	void RefreshImage() {
		if (modEntry == null) {
			mainImg.texture = GlobalAssetManager.Instance.missingModThumbnail;
			return;
		}
		// Falls back to the default thumbnail when the entry has no loaded image; a missing entry
		// gets the separate missing thumbnail above.
		mainImg.texture = modEntry.thumbnail != null ? modEntry.thumbnail : GlobalAssetManager.Instance.defaultModThumbnail;
	}

	public void Unselect() {
		// Unlike SetSelected, this sets isOn with notification, so listeners on mainTgl run;
		// ClickToggle ignores the off value.
		mainTgl.isOn = false;
	}

	public void SetSelected(bool isSelected) {
		mainTgl.SetIsOnWithoutNotify(isSelected);
	}


	void ToggleMod(bool isOn) {
		onToggle?.Invoke(this, isOn);
	}

	public void ClickActiveToggle(bool isOn) {
		ToggleMod(isOn);
	}

	public void ClickToggle(bool isOn) {
		Debug.LogFormat("ClickToggle - isOn: {0}", isOn);
		// Only switching on selects; switching off, as Unselect does, raises nothing.
		if (!isOn) return;
		onSelect?.Invoke(this);
	}
}
