/*
 * Hosts a brand new multiplayer game. StartUploadCo waits for an initialised connection in the
 * lobby and uploads the game settings over HTTP, and a successful result event then hosts a room.
 * Random scenarios skip the upload and host at once. After hosting, WaitForHostProcessCo fills in
 * room properties, marks the first listed player as host with actor 1, publishes the settings as
 * Base64 and opens PlayMultiplayerRoomWindow. A failed upload or host attempt shows an alert that
 * returns to HostMultiplayerWindow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using MiroRix.UI;
using MiroRix.Network;
using BestHTTP;
using UnityEngine.UI;

public class HostMultiplayerUploadingWindowParams : WindowParams
{
	// Note: We don't have an "isLiveGame" here since this window is only used to host a brand new game.

	public MultiplayerGameSettings multiplayerGameSettings;
}

public class HostMultiplayerUploadingWindow : ProjectRomeWindow 
{
	public TMPro.TextMeshProUGUI progressMessageLbl;
	public SlicedFilledImage progressImg;

	/// <summary>
	/// Taken from the open parameters and shared by the upload, the hosting step and the room
	/// property writes.
	/// </summary>
	private MultiplayerGameSettings multiplayerGameSettings;
	
	protected override IEnumerator ProcessOpen (WindowParams parameters)
	{
		var param = parameters as HostMultiplayerUploadingWindowParams;
		multiplayerGameSettings = param.multiplayerGameSettings;

		progressImg.fillAmount = 0.0f;

		// Started on CoreManager, so the waits and the upload do not depend on this window's own
		// GameObject; ProcessOpen carries on without waiting for it.
		CoreManager.instance.StartCoroutine (StartUploadCo ());

		yield return base.ProcessOpen (parameters);
	}

	protected override void Enable ()
	{
		base.Enable ();
		// Paired with the removal in Disable, so the result reaches this window only while it is
		// enabled.
		ResourceSingleton<MultiplayerManager>.Instance.onUploadMultiplayerNewGameResult += InstanceOnonUploadMultiplayerNewGameResult;
	}

	protected override void Disable ()
	{
		base.Disable ();
		ResourceSingleton<MultiplayerManager>.Instance.onUploadMultiplayerNewGameResult -= InstanceOnonUploadMultiplayerNewGameResult;
	}

	void InstanceOnonUploadMultiplayerNewGameResult (MultiplayerManager.MultiplayerResult obj)
	{
		Debug.LogFormat ("Upload MultiplayerResult - obj: {0}", obj.wasSuccessful);

		if (obj.wasSuccessful) {
			StartHostProcess ();
		} else {
			WindowManager.instance.OpenWindow<AlertWindow> (new AlertWindowParams { message = obj.error, closeFunc = delegate {
				WindowManager.instance.OpenWindow<HostMultiplayerWindow> ();
			} });
		}
	}

	IEnumerator StartUploadCo()
	{
		if(!GameNetworkManager.instance.IsConnectionInitialised()) {
			GameNetworkManager.instance.InitialiseNetwork();
		}

		// This waits for the lobby as well as for initialisation, and does so even when the
		// connection was already initialised.
		while(!GameNetworkManager.instance.IsConnectionInitialised() ||
		      !GameNetworkManager.instance.IsInLobby()) {
			yield return null;
		}

		UploadHostGame();
	}

	void UploadHostGame()
	{
		if(GameNetworkManager.instance.IsBusy())
			return;

		// Random scenarios have nothing to upload, so hosting starts directly and no result event
		// is awaited.
		if(multiplayerGameSettings.scenarioGameType == ScenarioGame.Type.Random)
		{
			StartHostProcess ();
			return;
		}

		HTTPRequest request = ResourceSingleton<MultiplayerManager>.Instance.UploadMultiplayerGame(multiplayerGameSettings);
		if(request == null)
		{
			WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams { title = "Error", closeFunc = delegate {
				WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
			}});
			return;
		}

		request.OnUploadProgress += OnUploadProgress;
		request.Send();
	}

	void OnUploadProgress(HTTPRequest originalrequest, long uploaded, long uploadlength)
	{
		// Fraction of bytes sent; 300 of 1200 fills a quarter of the bar.
		float progress = (float)uploaded / (float)uploadlength;
		progressImg.fillAmount = progress;
	}

	void StartHostProcess()
	{
		var roomProperties = new System.Collections.Generic.Dictionary<string, string>() {
			{"C0", ""},
			{"GameID", ""},
			{"ScenarioName", ""},
			{"ActivePlayerCount", ""},
			{"Host", ""},
			{"Settings", ""}
		};

		// Room keys go in empty and are filled by WaitForHostProcessCo after hosting succeeds.
		GameNetworkManager.instance.HostGame (multiplayerGameSettings.gameId, 2, multiplayerGameSettings.GetPlayerCount(), multiplayerGameSettings.isPrivateGame, roomProperties);

		CoreManager.instance.StartCoroutine (WaitForHostProcessCo ());
	}

	IEnumerator WaitForHostProcessCo()
	{
		// Sync
		while (GameNetworkManager.instance.IsBusy()) {
			yield return null;
		}

		Debug.Log ("Error check: " + GameNetworkManager.instance.GetError ());
		// If hosting failed, the error is logged and shown in an alert that returns to the host window.
		if (!GameNetworkManager.instance.IsConnected ()) {
			Debug.LogError ("Unable to host game: " + GameNetworkManager.instance.GetError ());
			WindowManager.instance.OpenWindow<AlertWindow> (new AlertWindowParams { message = GameNetworkManager.instance.GetError (), closeFunc = delegate {
				WindowManager.instance.OpenWindow<HostMultiplayerWindow> ();
			} });
		} else {
			GameNetworkManager.instance.SetRoomProperty("C0", multiplayerGameSettings.gameId);
			GameNetworkManager.instance.SetRoomProperty("GameID", multiplayerGameSettings.gameId);
			GameNetworkManager.instance.SetRoomProperty("ScenarioName", multiplayerGameSettings.scenarioName);
			GameNetworkManager.instance.SetRoomProperty("ActivePlayerCount", "1");
			GameNetworkManager.instance.SetRoomProperty("Host", GameNetworkManager.instance.GetMyName());
			GameNetworkManager.instance.SetRoomProperty("AI", "");

			// put Settings into room props.
			byte[] buf = ResourceSingleton<SaveGameManager>.Instance.tempMultiplayerUploadBuffer;

			// Make sure we serialize the mod ids with the right data.
			List<string> sgmModIds = new List<string>();
			foreach(string modId in multiplayerGameSettings.modIds)
			{
				ModEntry mod = ResourceSingleton<ModManager>.Instance.GetMod(modId);
				if(mod != null)
				{
					// Note: If the user is logged into Live & Steam, then modId will be both steam and live values. We don't want to serialize it like that, instead we only serialize one of them
					sgmModIds.Add(ModEntry.GetIdFromScenarioDataUniqueId(mod.id));
				}
			}
			// The host is the first player of the first team when teams exist, otherwise the first
			// flat player; the chosen list must hold at least one player here.
			if(multiplayerGameSettings.teamSpecs.Count > 0)
			{
				multiplayerGameSettings.teamSpecs[0].playerSpecs[0].actorNumber = 1;
				multiplayerGameSettings.teamSpecs[0].playerSpecs[0].isHost = true;
			}
			else
			{
				multiplayerGameSettings.playerSpecs[0].actorNumber = 1;
				multiplayerGameSettings.playerSpecs[0].isHost = true;
			}
			
			// The converted mod ids replace the list only during serialisation and are restored
			// straight after.
			List<string> originalModIds = multiplayerGameSettings.modIds;
			multiplayerGameSettings.modIds = sgmModIds;

			// Only serialisedLen bytes of the shared buffer are copied and Base64 encoded for the
			// Settings property.
			int serialisedLen = SerialiseUtils.GetSerialisation(multiplayerGameSettings, buf);
			multiplayerGameSettings.modIds = originalModIds;

			Byte[] exactBuf = new Byte[serialisedLen];
			System.Buffer.BlockCopy(buf, 0, exactBuf, 0, serialisedLen);

			string str = Convert.ToBase64String (exactBuf);

			
			UnityEngine.Debug.LogFormat("settings  buffer len: {0}, str.length: {1}", serialisedLen, str.Length);
			GameNetworkManager.instance.SetRoomProperty("Settings", str);


			WindowManager.instance.OpenWindow<PlayMultiplayerRoomWindow> ();
		}
	}
}
