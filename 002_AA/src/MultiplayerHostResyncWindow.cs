/*
 * Runs the host's side of a multiplayer resync and moves a progress bar through fixed stages up to
 * 1.0. Opening makes sure the network is ready, prepares the player specs and shows a screenshot
 * of the game behind the window. Once opening completes, it registers a desync bug report and
 * uploads that report's save together with the game settings. The upload result arrives through a
 * MultiplayerManager event that is only subscribed while the window is enabled. On success the
 * GameRender scene and its assets are unloaded, the game is rebuilt from the saved file and the
 * room's settings, and the window closes when the network layer reports the resync complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BestHTTP;
using MiroRix.Network;
using MiroRix.UI;
using I2.Loc;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerHostResyncWindow : ProjectRomeWindow
{
	public RawImage gameCaptureImg;
	public TextMeshProUGUI progressMessageLbl;
	public SlicedFilledImage progressImg;
	public GameObject errorGrp;
	public TextMeshProUGUI errorLbl;

	private MultiplayerHostResyncWindowParams param;
	private SaveGameFile saveGameFile;

	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		param = parameters as MultiplayerHostResyncWindowParams;

		// When the connection isn't up yet, start it and wait frame by frame for the connection
		// and then for the public game list; an already-initialised connection skips both waits.
		if (!GameNetworkManager.instance.IsConnectionInitialised())
		{
			GameNetworkManager.instance.InitialiseNetwork();
			while (!GameNetworkManager.instance.IsConnectionInitialised())
			{
				yield return null;
			}

			while (!GameNetworkManager.instance.HasReceivedPublicGames())
			{
				yield return null;
			}
		}

		if (param?.isLiveGame ?? false)
		{
			progressMessageLbl.text = LocalizationManager.GetTranslation("MP_ReuploadingGame");

		}
		else
		{
			progressMessageLbl.text = "Setting up game";

			// convert all player specs to issue a new actor number
			if (param.multiplayerGameSettings.teamSpecs.Count > 0)
			{
				// Teams take precedence: when at least one team exists, only players reached
				// through teams are reset and the flat playerSpecs list is left as it is.
				foreach (var teamSpec in param.multiplayerGameSettings.teamSpecs)
				{
					foreach (var playerSpec in teamSpec.playerSpecs)
					{
						playerSpec.actorNumber = -1;
					}
				}
			}
			else
			{
				// Reached only when there are zero teams.
				foreach (var playerSpec in param.multiplayerGameSettings.playerSpecs)
				{
					playerSpec.actorNumber = -1;
				}
			}
		}

		progressMessageLbl.text = LocalizationManager.GetTranslation("MultiplayerResyncing2");

		progressImg.fillAmount = 0.0f;

		// The screenshot coroutine runs on CoreManager, so its lifetime is tied to that object
		// rather than to this window.
		CoreManager.instance.StartCoroutine(SetBackgroundCo());

		yield return base.ProcessOpen(parameters);
	}

	protected override void Enable()
	{
		base.Enable();

		// Upload results arrive only through this event, so the window reacts to them only between
		// Enable and Disable.
		ResourceSingleton<MultiplayerManager>.Instance.onUploadMultiplayerNewGameResult += InstanceOnonUploadMultiplayerNewGameResult;
	}

	protected override void Disable()
	{
		base.Disable();

		ResourceSingleton<MultiplayerManager>.Instance.onUploadMultiplayerNewGameResult -= InstanceOnonUploadMultiplayerNewGameResult;
	}


	/// <summary>
	/// Writes a screenshot to a timestamped PNG under the persistent data path, then reads that
	/// file back into the background image.
	/// </summary>
	IEnumerator SetBackgroundCo()
	{
		var path = Path.GetFullPath(Path.Combine(Application.persistentDataPath));
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		// The hour uses H and is not zero-padded, and the name only resolves to the second, so two
		// captures in the same second share a filename.
		var filename = $"testing_resync_{DateTime.UtcNow.ToString("yyyy-MM-dd_H-mm-ss", CultureInfo.InvariantCulture)}.png";
		string tempScreenshotFilename = Path.GetFullPath(Path.Combine(path, filename));
		ScreenCapture.CaptureScreenshot(tempScreenshotFilename);

		// The capture is written at the end of the frame, so one frame must pass before the file
		// is read back.
		yield return null;

		// The 2x2 size is only a starting size; LoadImage resizes the texture to match the PNG.
		var tex = new Texture2D(2, 2);
		tex.LoadImage(File.ReadAllBytes(tempScreenshotFilename));
		gameCaptureImg.texture = tex;
		gameCaptureImg.gameObject.SetActive(true);

	}


	protected override void OnOpenComplete()
	{
		base.OnOpenComplete();

		// The bug report, and the upload that follows it, start only after the window has finished
		// opening.
		CreateBugReport();
	}

	private void CreateBugReport()
	{
		progressImg.fillAmount = 0.1f;
		CoreManager.instance.StartCoroutine(DoBugReportCo());
	}

	IEnumerator DoBugReportCo()
	{
		// The save filename is built from lastBugReportFilename, so it is read only after the
		// registration coroutine has completed.
		yield return CoreManager.instance.StartCoroutine(BugReportManager.RegisterDesyncBugCo(true));
		saveGameFile = new SaveGameFile()
		{
			type = SaveGame.Type.USER,
			filename = $"{BugReportManager.lastBugReportFilename}.colonistsgame",
		};
		UploadHostGame();
	}

	private void UploadHostGame()
	{
		progressImg.fillAmount = 0.2f;

		Debug.LogFormat("HostResync.UploadHostGame() - saveGameFile.filename: {0}",
					saveGameFile.filename);

		// A null request means the upload never started: an error overlay is shown, and closing it
		// goes to HostMultiplayerWindow. Otherwise progress is hooked up before Send, and the
		// final result comes back through the event.
		var httpRequest = ResourceSingleton<MultiplayerManager>.Instance.UploadMultiplayerSaveGame(param.multiplayerGameSettings, saveGameFile);
		if (httpRequest == null)
		{
			WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
			{
				title = "Error",
				closeFunc = () => { WindowManager.instance.OpenWindow<HostMultiplayerWindow>(); },
			});
			return;
		}

		httpRequest.OnUploadProgress += OnUploadProgress;
		httpRequest.Send();

	}

	private void InstanceOnonUploadMultiplayerNewGameResult(MultiplayerManager.MultiplayerResult obj)
	{
		Debug.LogFormat("Upload MultiplayerResult - obj: {0}",
					obj.wasSuccessful);

		// Success carries on to the unload. Failure shows the error text, and closing the alert
		// returns to the main menu.
		if (obj.wasSuccessful)
		{
			OnUploadComplete();
		}
		else
		{
			WindowManager.instance.OpenWindow<AlertWindow>(new AlertWindowParams()
			{
				message = obj.error,
				closeFunc = () => { WindowManager.instance.OpenWindow<MainMenuWindow>(); }
			});
		}
	}

	private void OnUploadProgress(HTTPRequest originalRequest, long uploaded, long uploadLength)
	{
		// Maps the upload fraction onto the 0.2–0.4 band of the bar; for example, 50 of 200 bytes
		// gives p = 0.25 and a fill of 0.25.
		float p = uploaded / (float)(uploadLength);
		progressImg.fillAmount = 0.2f + p * 0.2f;
	}

	private void OnUploadComplete()
	{
		Debug.LogFormat("HostResync.OnUploadComplete()");

		// confirm that our upload is done
		GameNetworkManager.instance.OnHostResyncUploadComplete();

		CoreManager.instance.StartCoroutine(UnloadGame());
	}

	/// <summary>
	/// Tears the game down in steps (progress 0.4, 0.45, 0.5). Each async operation is polled once
	/// per frame, and loading starts as a separate coroutine at the end.
	/// </summary>
	IEnumerator UnloadGame()
	{
		Debug.LogFormat("HostResync.UnloadGame()");

		// STEP 1: Unload things
		progressImg.fillAmount = 0.4f;

		CoreManager.instance.StopGameForMultiplayerResync();

		Debug.LogFormat("HostResync.UnloadGame() - 0a");

		// Destroy custom prefabs
		PrefabManager.instance.UnloadCustomPrefabs();

		// clear up the asset pools, and any assets we've added which would otherwise stay in memory
		ResourceSingleton<AssetPoolManager>.Instance.ResetEverything();
		ResourceSingleton<AssetPoolManager>.Instance.ClearCustomSubAssets();

		Debug.LogFormat("HostResync.UnloadGame() - 0b");

		yield return null;

		Debug.LogFormat("HostResync.UnloadGame() - 1");

		// STEP 2: unload game
		progressImg.fillAmount = 0.45f;

		// The scene must finish unloading before UnloadUnusedAssets runs, because assets the scene
		// still references would not be freed.
		var async = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("GameRender");

		Debug.LogFormat("HostResync.UnloadGame() - 2");

		while (!async.isDone)
		{
			yield return null;
		}

		Debug.LogFormat("HostResync.UnloadGame() - 3");

		yield return null;

		// STEP 3 : unload unused assets
		progressImg.fillAmount = 0.5f;

		var async2 = Resources.UnloadUnusedAssets();

		Debug.LogFormat("HostResync.UnloadGame() - 4");

		while (!async2.isDone)
		{
			yield return null;
		}

		Debug.LogFormat("HostResync.UnloadGame() - 5");

		yield return null;

		// STEP 4 : clean up garbage
		yield return null;

		GC.GetTotalMemory(false);
		// The full collection runs after scene and asset unloading, with frames yielded on both
		// sides.
		GC.Collect();

		yield return null;

		Debug.LogFormat("HostResync.UnloadGame() - FIN");

		CoreManager.instance.StartCoroutine(LoadGameCo());
	}

	IEnumerator LoadGameCo()
	{
		Debug.LogFormat("HostResync.LoadGame()");

		// STEP 5 - reload game
		progressImg.fillAmount = 0.6f;

		yield return null;

		// When the room has no Settings entry, the coroutine ends here, before any game is created
		// or the window closes.
		if (!GameNetworkManager.instance.GetRoomProperties().TryGetValue("Settings", out string initialSettingsBase64))
		{
			yield break;
		}
		// The room property holds base64 text, which is decoded and deserialised from offset 0.
		var initialSettingsBytes = Convert.FromBase64String(initialSettingsBase64);
		var settings = new MultiplayerGameSettings();
		settings.Deserialise(initialSettingsBytes, 0);

		// The game is created and switched to networked mode before the save is fetched and
		// GameRender is loaded additively. The save is then loaded with the room's settings, not
		// with param's.
		CoreManager.instance.CreateGame();

		Game.instance.networkMode = Game.NetworkMode.NETWORKED;

		var saveGame = ResourceSingleton<SaveGameManager>.Instance.GetSaveGame(saveGameFile);

		var async3 = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("GameRender", UnityEngine.SceneManagement.LoadSceneMode.Additive);

		while (!async3.isDone)
		{
			yield return null;
		}

		Debug.LogFormat("HostResync.LoadGame() - A2");

		progressImg.fillAmount = 0.7f;
		yield return CoreManager.instance.StartCoroutine(Game.instance.LoadSaveGameCo(saveGame, false, settings));

		progressImg.fillAmount = 0.8f;

		Debug.LogFormat("HostResync.LoadGame() - FIN");

		CoreManager.instance.ForceGameReady(CoreManager.Mode.GAMEPLAY);

		progressImg.fillAmount = 1.0f;
		progressMessageLbl.text = "Waiting for players to resync";

		// Even after gameplay is forced ready, the window stays open, polled each frame, until the
		// network reports that every player has resynced.
		while (!GameNetworkManager.instance.isResyncComplete)
		{
			yield return null;
		}

		CloseSelf();
	}

	public void ClickReturnToMainMenu()
	{
		WindowManager.instance.OpenWindow<MainMenuWindow>();
	}

}
