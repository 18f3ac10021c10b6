/*
 * Marks the sandbox intro as seen when the player confirms and opens the sandbox window; the other
 * buttons open external feature-board and community links.
 */
using MiroRix.UI;
using TMPro;
using UnityEngine;

public class SandboxIntroWindow : ProjectRomeWindow {
	public TextMeshProUGUI titleLbl;
	public TextMeshProUGUI mainLbl;

	public void ClickOk() {
		PlayerPrefs.SetInt("PP_SEEN_SANDBOX_INTRO", 1);
		WindowManager.instance.OpenWindow<PlaySandboxWindow>();
	}

	public void ClickFeatureBoard() {
		Application.OpenURL("https://features.example/");
	}

	public void ClickDiscord() {
		Application.OpenURL("https://community.example/invite");
	}
}
