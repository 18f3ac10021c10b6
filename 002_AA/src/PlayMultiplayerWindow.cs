/*
 * Lists the public online matches and lets the player join one, type in a game code, host a public
 * or private match, or resume a networked save. Opening the window starts the network if needed
 * and waits for it before the first refresh. Update then polls the public list about once a
 * second. The pooled rows are rebuilt only when the set of game IDs changes. Leaving the window
 * through right-click or the close button disconnects from the network.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiroRix.Network;
using MiroRix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayMultiplayerWindow : ProjectRomeWindow {
	[Header("Public Games")]
	public Transform joinRowHolder;

	public GameObject fetchingGrp;
	public GameObject noGamesGrp;

	[Header("Join")]
	public Button joinBtn;

	public TMP_InputField joinNameIpt;

	/// <summary>
	/// IDs of the rows currently drawn. Refreshes compare against this so the list is rebuilt only
	/// when the set of matches changes.
	/// </summary>
	private List<string> currentRoomGameIds = new List<string>();
	private bool isSettingToggles;
	private float refreshTimer;

	/// <summary>
	/// Reused scratch set, cleared at the start of every refresh. Rooms with a missing or empty
	/// GameID are left out of it.
	/// </summary>
	private HashSet<string> newRoomGameIdHash = new HashSet<string>();

	private void ClearRows() {
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<PlayMultiplayerPublicGameRowUI>();
	}

	/// <summary>
	/// Disconnecting here means backing out of the multiplayer menu always drops the network
	/// session before the main menu opens.
	/// </summary>
	private void DoBack() {
		GameNetworkManager.instance.Disconnect();
		WindowManager.instance.OpenWindow<MainMenuWindow>();
	}

	protected override void OnRightClick() {
		DoBack();
	}

	/// <summary>
	/// Yields one frame at a time until the connection reports initialised, so RefreshPublic never
	/// runs before the network exists.
	/// </summary>
	protected override IEnumerator ProcessOpen(WindowParams parameters) {
		if (!GameNetworkManager.instance.IsConnectionInitialised()) {
			GameNetworkManager.instance.InitialiseNetwork();

			while (!GameNetworkManager.instance.IsConnectionInitialised())
				yield return null;
		}

		RefreshAll();

		yield return base.ProcessOpen(parameters);
	}

	public override void FinaliseDestroy() {
		ClearRows();

		PlayerPrefs.Save();

		base.FinaliseDestroy();
	}

	private void RefreshAll() {
		RefreshPublic();
	}

	private void RefreshPublic() {
		// Until the first public list arrives, this returns early and the fetching indicator stays
		// visible; Update retries every second.
		if (!GameNetworkManager.instance.HasReceivedPublicGames()) return;
		fetchingGrp.SetActive(false);

		newRoomGameIdHash.Clear();
		foreach (var gameName in GameNetworkManager.instance.GetPublicGames()) {
			var gameId = GameNetworkManager.instance.GetPublicRoomProperty(gameName, "GameID");
			if (string.IsNullOrEmpty(gameId)) continue;
			newRoomGameIdHash.Add(gameId);
		}

		// The new set has no duplicates and the current list is always filled from it, so equal
		// counts plus full containment mean equal sets. For example, current {A,B} and new {A,C}
		// have equal counts, but B is missing, so the rows are rebuilt.
		var isSame = newRoomGameIdHash.Count == currentRoomGameIds.Count;
		if (isSame) {
			foreach (var id in currentRoomGameIds) {
				if (newRoomGameIdHash.Contains(id)) continue;
				isSame = false;
				break;
			}
		}

		// The empty-state group is updated on every poll, even when the rows are left alone.
		noGamesGrp.SetActive(newRoomGameIdHash.Count == 0);
		if (isSame) return;

		currentRoomGameIds.Clear();
		foreach (var id in newRoomGameIdHash)
			currentRoomGameIds.Add(id);

		ClearRows();
		Debug.LogFormat("GameNetworkManager.instance.GetPublicGames(): {0}", GameNetworkManager.instance.GetPublicGames().Count);
		var count = 0;
		// Each row's details come from room properties. A missing Settings value or malformed
		// Base64 makes Convert.FromBase64String throw, so that room gets no row.
		foreach (var gameName in GameNetworkManager.instance.GetPublicGames()) {
			var scenarioName = GameNetworkManager.instance.GetPublicRoomProperty(gameName, "ScenarioName");
			var host = GameNetworkManager.instance.GetPublicRoomProperty(gameName, "Host");
			var settingsBase64 = GameNetworkManager.instance.GetPublicRoomProperty(gameName, "Settings");
			// If the count is missing or not a number, TryParse leaves playerCount at 0.
			int.TryParse(GameNetworkManager.instance.GetPublicRoomProperty(gameName, "ActivePlayerCount"), out var playerCount);
			var settings = new MultiplayerGameSettings();
			byte[] data;
			try {
				data = Convert.FromBase64String(settingsBase64);
			} catch (ArgumentNullException) {
				continue;
			} catch (FormatException) {
				continue;
			}
			settings.Deserialise(data, 0);

			var rowUi = ResourceSingleton<AssetPoolManager>.Instance.Get<PlayMultiplayerPublicGameRowUI>();
			rowUi.Init(gameName, scenarioName, host, playerCount, settings);
			rowUi.Activate(joinRowHolder, true);

			rowUi.onSelect += SelectPublicGame;
			count++;
		}
	}

	/// <summary>
	/// Ignored while the network is busy. The row's room name is passed on as the game ID to the
	/// downloading window.
	/// </summary>
	private void SelectPublicGame(PlayMultiplayerPublicGameRowUI obj) {
		if (isSettingToggles) return;
		if (GameNetworkManager.instance.IsBusy()) return;
		WindowManager.instance.OpenWindow<JoinMultiplayerDownloadingWindow>(
				new JoinMultiplayerDownloadingWindowParams {
					gameId = obj.gameName,
					joinSource = MultiplayerManager.JoinSource.MultiplayerLobby
				}
			);
	}

	public void ClickClose() {
		DoBack();
	}

	public void ClickJoinGame() {
		if (GameNetworkManager.instance.IsBusy()) return;
		// The code is trimmed, so an input of only whitespace does nothing.
		if (!string.IsNullOrEmpty(joinNameIpt.text.Trim()))
			WindowManager.instance.OpenWindow<JoinMultiplayerDownloadingWindow>(
					new JoinMultiplayerDownloadingWindowParams {
						gameId = joinNameIpt.text.Trim(),
						joinSource = MultiplayerManager.JoinSource.MultiplayerLobby
					}
				);
	}

	protected override void Update() {
		base.Update();

		// Unscaled time keeps polling even when the time scale is zero. The timer keeps growing
		// while the network is busy, so a refresh runs on the first free frame.
		refreshTimer += Time.unscaledDeltaTime;
		if (refreshTimer > 1f) {
			if (isSettingToggles) return;
			if (GameNetworkManager.instance.IsBusy()) return;
			refreshTimer = 0;
			RefreshPublic();
		}
	}

	public void ClickHostPublicGame() {
		WindowManager.instance.OpenWindow<HostMultiplayerWindow>(
				new HostMultiplayerWindow.Param {
					isPrivate = false
				}
			);
	}

	public void ClickHostPrivateGame() {
		WindowManager.instance.OpenWindow<HostMultiplayerWindow>(
				new HostMultiplayerWindow.Param {
					isPrivate = true
				}
			);
	}

	/// <summary>
	/// Opens the load window filtered to network saves only.
	/// </summary>
	public void ClickContinueGame() {
		WindowManager.instance.OpenWindow<LoadGameWindow>(
				new LoadGameWindow.Params {
					filterMode = LoadGameWindow.Params.FilterMode.Network
				}
			);
	}
}
