/*
 * Shows one of the user's own mods in a manager list, with its title, id, last update time and
 * Workshop publish state, and reports selection by list index. Init or UpdateScenarioGame stores
 * the entry and redraws. Refresh reads modEntry.metaData directly, so the entry must be set and
 * must have metadata before either call.
 */
using System;
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModManagerRowUI : AssetPoolItem {

    public event Action<int> onSelect;
	public event Action<int> onDoubleClick;
	public ModEntry modEntry { get; private set; }

	public TextMeshProUGUI	titleLbl;
	public TextMeshProUGUI	filenameLbl;
	public TextMeshProUGUI	timestampLbl;
	public TextMeshProUGUI	publishedLbl;
	public TextMeshProUGUI	playerCountLbl;
	public GameObject	combatIconImg;
	public GameObject	unpublishedChangedIcon;
	public GameObject	publishedNoChangesIcon;
	public GameObject	publishedGrp;
	[Header("audio")]
	[SoundGroup]
	public string saveGameButtonSFX;
	[SoundGroup]
	public string deleteGameButtonSFX;
	public Toggle toggle;

	float lastClick = 0f;
	int index;

	public void Init(int index, ModEntry modEntry) {
		this.modEntry = modEntry;
		this.index = index;
		Refresh();
	}

	public void UpdateScenarioGame(ModEntry modEntry) {
		this.modEntry = modEntry;
		Refresh();
	}

	public void Refresh() {
		titleLbl.text = modEntry.metaData.title;
		filenameLbl.text = "(" + modEntry.id + ")";
		timestampLbl.text = modEntry.lastUpdatedDateTime.ToString();
		// A file id of 0 means not published; only published mods get one of the two change icons,
		// chosen by HasUnpublishedChanges.
		publishedLbl.text = modEntry.workshopPublishedFileId == 0 ? LocalizationManager.GetTranslation("MapWorkshopStatus_Unpub") : LocalizationManager.GetTranslation("MapWorkshopStatus_Pub");

		unpublishedChangedIcon.SetActive(modEntry.HasUnpublishedChanges() && modEntry.workshopPublishedFileId != 0);
		publishedNoChangesIcon.SetActive(!modEntry.HasUnpublishedChanges() && modEntry.workshopPublishedFileId != 0);

		// The publish group shows only on the PC platform.
		publishedGrp.SetActive(ProjectRomeSettings.Instance.platformType == ProjectRomeSettings.PlatformType.PC);
	}

	public override void Deactivate() {
		onSelect = null;
		onDoubleClick = null;
		modEntry = null;
		// Turning the toggle off reaches Select with false, which invokes nothing.
		toggle.isOn = false;
		base.Deactivate();
	}

	public void Select(bool isOn) {
		// Reports the stored index rather than the entry, so the owner must keep its list in the
		// order used at Init.
		if (isOn && onSelect != null)
			onSelect.Invoke(index);
	}
}
