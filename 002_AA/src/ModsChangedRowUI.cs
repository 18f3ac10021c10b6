/*
 * Compares a mod recorded in a ModInstance with what ModManager has loaded now, and shows one
 * status (not found, still checking, not subscribed, updated or unchanged) under a local or
 * Workshop icon. Init fills in the old name and version, then calls RefreshState. RefreshState
 * hides every status group, picks at most one, and sets hasError and needsResubscribe. For a
 * Workshop mod whose details are unknown, it asks WorkshopManager to query the item and, through
 * the listener added in Activate, redraws when that query completes for the same id.
 * onResubscribeChanged fires each time a redraw finds that the mod needs resubscribing.
 */
using System;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using I2.Loc;
using Steamworks;
using UnityEngine;

public class ModsChangedRowUI : AssetPoolItem {
	
	public event Action onResubscribeChanged;

	public ModInstance modInstance { get; private set; }
	
	public GameObject workshopIconGrp;
	public GameObject localIconGrp;
	public TMPro.TextMeshProUGUI	oldTitleLbl;
	public TMPro.TextMeshProUGUI	oldVersionLbl;

	public GameObject workshopModNotFoundGrp;
	public GameObject workshopModCheckingGrp;
	public GameObject workshopModNotSubscribedGrp;
	public GameObject workshopModUpdatedGrp;
	public TMPro.TextMeshProUGUI	workshopModUpdatedLbl;
	public GameObject workshopModNoChangeGrp;
	public GameObject localModNoChangeGrp;
	public GameObject localModNotFoundGrp;
	public GameObject localModUpdatedGrp;
	public TMPro.TextMeshProUGUI	localModUpdatedLbl;

	/// <summary>
	/// True only when the Workshop mod is not loaded but Steam details for its id exist.
	/// </summary>
	public bool needsResubscribe;

	/// <summary>
	/// True whenever ModManager has no mod for the id, whatever its type.
	/// </summary>
	public bool hasError;

	[Header("audio")]
	[SoundGroup]
	public string subscribeButtonSFX;
	
	/// <summary>
	/// Workshop id parsed from the instance id; it becomes 0 when parsing fails and is compared
	/// against completed queries.
	/// </summary>
	ulong publishedId;

	public void Init(ModInstance modInstance) {
		this.modInstance = modInstance;
		var t = ModEntry.GetTypeFromScenarioDataUniqueId(modInstance.id);

		workshopIconGrp.SetActive(t == ModEntry.Type.Workshop);
		localIconGrp.SetActive(t == ModEntry.Type.Local);

		oldTitleLbl.text = modInstance.name;
		
		oldVersionLbl.text = string.IsNullOrEmpty(modInstance.version) ? "Unknown version" : modInstance.version;
		
		RefreshState();
	}

	void RefreshState() {
		workshopModNotFoundGrp.gameObject.SetActive(false);
		localModNotFoundGrp.gameObject.SetActive(false);
		workshopModCheckingGrp.SetActive(false);
		workshopModNotSubscribedGrp.gameObject.SetActive(false);
		workshopModNoChangeGrp.gameObject.SetActive(false);
		localModNoChangeGrp.gameObject.SetActive(false);
		workshopModUpdatedGrp.gameObject.SetActive(false);
		localModUpdatedGrp.gameObject.SetActive(false);

		// Reset before each pass, so a later redraw that finds the mod loaded clears an earlier
		// request.
		needsResubscribe = false;
		
		var loadedMod = ModManager.Instance.GetMod(modInstance.id);
		var t = ModEntry.GetTypeFromScenarioDataUniqueId(modInstance.id);

		hasError = loadedMod == null;
		
		if (loadedMod == null) {
			if (t == ModEntry.Type.Local) {
				localModNotFoundGrp.SetActive(true);
				
			} else if (t == ModEntry.Type.Workshop) {
				// An id that is not a number cannot be looked up, so it goes straight to not
				// found.
				if (ulong.TryParse(ModEntry.GetIdFromScenarioDataUniqueId(modInstance.id), out publishedId)) {
					SteamUGCDetails_t details;
					if (WorkshopManager.Instance.TryGetDetails(publishedId, out details)) {
						needsResubscribe = true;
						workshopModNotSubscribedGrp.SetActive(true);
					} else {
						// No details yet: show checking and start a query;
						// WorkshopManagerOnonQueryItemCompleted runs this method again for the
						// same id.
						workshopModCheckingGrp.SetActive(true);
						WorkshopManager.Instance.QueryItem(publishedId);
					}

				} else {
					workshopModNotFoundGrp.SetActive(true);
				}
			}
			
		} else {
			// Only a higher loaded versionBundle counts as updated; an equal or lower one shows no
			// change. For example, recorded 3 and loaded 4 shows the updated label with the loaded
			// version text.
			var isDifferentVersion = loadedMod.metaData.versionBundle > modInstance.versionBundle;
			
			if (t == ModEntry.Type.Local) {
				if (isDifferentVersion) {
					localModUpdatedGrp.SetActive(true);
					localModUpdatedLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("ModsChangedGeneralUpdated"), loadedMod.metaData.version);
				} else {
					localModNoChangeGrp.SetActive(true);
				}
			} else if (t == ModEntry.Type.Workshop) {
				if (isDifferentVersion) {
					workshopModUpdatedGrp.SetActive(true);
					workshopModUpdatedLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("ModsChangedGeneralUpdated"), loadedMod.metaData.version);
				} else {
					workshopModNoChangeGrp.SetActive(true);
				}
			}
		}

		// Raised only on a pass that sets needsResubscribe; other outcomes stay silent.
		if (needsResubscribe) {
			onResubscribeChanged?.Invoke();
		}
	}

	public override void Activate() {
		base.Activate();
		WorkshopManager.onQueryItemCompleted += WorkshopManagerOnonQueryItemCompleted;
	}

	public override void Deactivate() {
		modInstance = null;
		WorkshopManager.onQueryItemCompleted -= WorkshopManagerOnonQueryItemCompleted;
		onResubscribeChanged = null;
		base.Deactivate();
	}

	void WorkshopManagerOnonQueryItemCompleted(ulong workshopPublishedId) {
		// Ignores completions for other items; publishedId is set only by a Workshop pass of
		// RefreshState.
		if (publishedId != workshopPublishedId) return;
		RefreshState();
	}

	public void ClickOpenWorkshopLink() {
		var mod = ModManager.Instance.GetMod(modInstance.id);
		// Opens the Steam overlay page only when the mod is loaded, using the loaded entry's file
		// id.
		if (mod != null) {
			SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/filedetails/?id=" + mod.workshopPublishedFileId);
		}
	}


	public void ClickLocalModInfo() {
		// Shows the raw instance id in an alert.
		WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams { message = ReusableData.FormatString( "Couldn't find folder: {0}", modInstance.id) });
	}
}
