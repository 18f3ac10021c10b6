/*
 * Starts a randomly generated map from the user's stored map-generation settings. Opening the
 * window resets the player list to one default spec, sets up the shared random-game panel and
 * syncs the expansion toggles. The panel's confirm event launches the game. The two expansion
 * toggles write the player's choice back into the settings. A change in installations re-syncs
 * those toggles.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

public class PlayRandomGameWindow : ProjectRomeWindow {
	[Header("DLC Enabled")]
	public GameObject dlcEnabledGrp;
	public Toggle dlcEnabledOnTgl;
	public Toggle dlcEnabledOffTgl;
	public GameObject dlcLockedGrp;

	public RandomGamePanelUI randomGamePanelUI;
	
	/// <summary>
	/// Stays false until ProcessOpen finishes, so toggle events raised earlier leave the stored
	/// setting alone. It is never reset.
	/// </summary>
	private bool hasOpened;

	private void DoClose() {
		WindowManager.instance.OpenWindow<MainMenuWindow>();
	}

	private void DoPlay() {
		// The terrain generation version is forced to 0 before every launch.
		ProjectRomeUser.me.mapGenerationSettings.terrainGenVersion = 0;
		// The expansion flag is read from the On toggle. RefreshDLC1 forces that toggle off
		// whenever the expansion is inactive or not owned.
		CoreManager.instance.PlayRandomGame(ProjectRomeUser.me.mapGenerationSettings, "", true, null, dlcEnabledOnTgl.isOn);
	}

	protected override void Enable() {
		randomGamePanelUI.onConfirm += RandomGamePanelUI_onConfirm;
		ProjectRomeUser.onInstallationsChanged += ProjectRomeUserOnonInstallationsChanged;
		base.Enable();
	}

	protected override void Disable() {
		randomGamePanelUI.onConfirm -= RandomGamePanelUI_onConfirm;
		ProjectRomeUser.onInstallationsChanged -= ProjectRomeUserOnonInstallationsChanged;
		base.Disable();
	}

	private void RandomGamePanelUI_onConfirm() {
		DoPlay();
	}
	
	private void ProjectRomeUserOnonInstallationsChanged() {
		RefreshDLC1();
	}

	/// <summary>
	/// The enabled group shows only when the expansion is active and owned. The locked group shows
	/// when it is active but not owned, and neither shows when it is inactive. For example, active,
	/// owned and isDLC1Enabled false leaves On off and Off on. The silent setters keep these
	/// updates from calling the OnClick handlers.
	/// </summary>
	private void RefreshDLC1() {
		dlcEnabledGrp.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.IsDLC1Active() && ProjectRomeUser.me.HasDLC1());
		dlcLockedGrp.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.IsDLC1Active() && !ProjectRomeUser.me.HasDLC1());
		
		var isDLCEnabled = ResourceSingleton<ProjectRomeSettings>.Instance.IsDLC1Active() &&
						   ProjectRomeUser.me.HasDLC1() && ProjectRomeUser.me.mapGenerationSettings.isDLC1Enabled;
		dlcEnabledOnTgl.SetIsOnWithoutNotify(isDLCEnabled);
		dlcEnabledOffTgl.SetIsOnWithoutNotify(!isDLCEnabled);
	}

	protected override IEnumerator ProcessOpen(WindowParams parameters) {
		ProjectRomeUser.me.VerifyLastSelectedMods();
		var mapGenerationSettings = ProjectRomeUser.me.mapGenerationSettings;

		// Any existing player specs are replaced by a single default spec each time the window
		// opens.
		var playerSpecs = new List<MapGenerationSettings.PlayerSpec>();
		playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
		mapGenerationSettings.playerSpecs = playerSpecs;

		randomGamePanelUI.Init(ProjectRomeUser.me.mapGenerationSettings, false);
		
		RefreshDLC1();

		hasOpened = true;
		
		return base.ProcessOpen(parameters);
	}

	protected override void OnRightClick() {
		DoClose();
	}

	private void SetDLC1Enabled(bool isOn) {
		ProjectRomeUser.me.mapGenerationSettings.isDLC1Enabled = isOn;
	}
	
	public void ClickClose() {
		DoClose();
	}

	/// <summary>
	/// Both toggles raise events when the choice changes. Acting only on the one turned on makes
	/// each change write the setting once.
	/// </summary>
	public void OnClickDLC1EnabledOn(bool isOn) {
		if (!isOn || !hasOpened) {
			return;
		}
		
		SetDLC1Enabled(true);
	}

	public void OnClickDLC1EnabledOff(bool isOn) {
		if (!isOn || !hasOpened) {
			return;
		}
		
		SetDLC1Enabled(false);
	}
}
