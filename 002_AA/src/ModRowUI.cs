/*
 * Shows one mod with its id as the title and a toggle that records in ProjectRomeUser whether the
 * mod was last selected.
 */
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModRowUI : AssetPoolItem {

    public ModEntry modEntry { get; private set; }

	public Toggle enabledTgl;
	public TextMeshProUGUI titleLbl;
	public TextMeshProUGUI subtitleLbl;
	public TextMeshProUGUI timestampLbl;
	public TextMeshProUGUI versionLbl;

	float lastClick = 0f;

	public void Init(ModEntry modEntry) {
		this.modEntry = modEntry;
		
		var isLastSelected = ProjectRomeUser.me.IsModLastSelected(modEntry);	
		// The flag makes ToggleMod ignore the change event fired by setting isOn here, so
		// restoring the saved state does not write it back.
		isPresettingToggle = true;
		enabledTgl.isOn = isLastSelected;
		isPresettingToggle = false;
		
		titleLbl.text = modEntry.id.ToString();
	}
	
	public override void Deactivate() {
		modEntry = null;
		base.Deactivate();
	}
	
	bool isPresettingToggle;
		
	void ToggleMod(bool isOn) {
		if (isPresettingToggle) return;
		// Only user clicks reach here, and they carry the row's current entry.
		ProjectRomeUser.me.ToggleLastSelectedMod(modEntry, isOn);
	}

	public void ClickToggle(bool isOn) {
		ToggleMod(isOn);
	}
}
