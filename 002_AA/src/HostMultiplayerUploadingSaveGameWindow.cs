/*
 * Uploads a saved game for a multiplayer session, then hosts a network room and publishes the game
 * settings on it. ProcessOpen brings up the network if needed, resets actor numbers for a new game
 * and starts the HTTP upload. MultiplayerManager reports the outcome through
 * onUploadMultiplayerNewGameResult, which this window hears only while enabled. For a new game
 * that uploaded, OnUploadComplete hosts the room, and WaitForHostProcessCo waits for the network
 * to settle before it writes room properties, assigns the host's actor number and stores the
 * serialised settings as Base64.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using MiroRix.UI;
using MiroRix.Network;
using BestHTTP;
using UnityEngine.UI;

/// <summary>
/// Open arguments: isLiveGame selects reuploading a running game, isResync picks the resync branch
/// within that, and filePath names the save looked up in SaveGameManager.
/// </summary>
public class HostMultiplayerUploadingSaveGameWindowParams : WindowParams
{
	public bool isLiveGame;
	public string filePath;
	public MultiplayerGameSettings multiplayerGameSettings;
	public bool isResync;
}

public class HostMultiplayerUploadingSaveGameWindow : ProjectRomeWindow 
{
	public TMPro.TextMeshProUGUI progressMessageLbl;
	public SlicedFilledImage progressImg;
	public GameObject errorGrp;
	public TMPro.TextMeshProUGUI errorLbl;

	private HostMultiplayerUploadingSaveGameWindowParams param;

	protected override IEnumerator ProcessOpen (WindowParams parameters)
	{
		param = parameters as HostMultiplayerUploadingSaveGameWindowParams;
		// Both waits happen only when the connection was not initialised on entry; an already
		// initialised connection goes straight on to the upload.
		if(!GameNetworkManager.instance.IsConnectionInitialised()) {
			GameNetworkManager.instance.InitialiseNetwork();
			
			while(!GameNetworkManager.instance.IsConnectionInitialised())
				yield return null;

			while(!GameNetworkManager.instance.HasReceivedPublicGames())
				yield return null;
		}

		if(param != null && param.isLiveGame) {
			progressMessageLbl.text = I2.Loc.LocalizationManager.GetTranslation("MP_ReuploadingGame");
		}
		else
		{
			// Clear the actor id from all members, they are assigned once the game is hosted.
			progressMessageLbl.text = "Setting up game";
			// Team specs take precedence: when any team exists, only team players are reset and
			// the flat playerSpecs list is left as it is.
			if(param.multiplayerGameSettings.teamSpecs.Count > 0)
			{
				foreach(var team in param.multiplayerGameSettings.teamSpecs)
				{
					foreach(var p in team.playerSpecs) p.actorNumber = -1;
				}
			}
			else
			{
				foreach(var p in param.multiplayerGameSettings.playerSpecs) p.actorNumber = -1;
			}
		}
		
		progressImg.fillAmount = 0.0f;
		UploadHostGame();

		yield return base.ProcessOpen (parameters);
	}

	protected override void Enable ()
	{
		base.Enable ();
		// Subscribed here and removed in Disable; the two must stay paired, or a re-enabled window
		// would receive each upload result more than once.
		ResourceSingleton<MultiplayerManager>.Instance.onUploadMultiplayerNewGameResult += InstanceOnonUploadMultiplayerNewGameResult;
	}

	protected override void Disable ()
	{
		base.Disable ();
		ResourceSingleton<MultiplayerManager>.Instance.onUploadMultiplayerNewGameResult -= InstanceOnonUploadMultiplayerNewGameResult;
	}

	void InstanceOnonUploadMultiplayerNewGameResult (MultiplayerManager.MultiplayerResult obj)
	{
		Debug.LogFormat("Upload MultiplayerResult - obj: {0}", obj.wasSuccessful);

		// For a live game the branch is chosen by isResync alone; wasSuccessful decides the path
		// only for a new game.
		if(param.isLiveGame)
		{
			if(param.isResync)
			{
				GameNetworkManager.instance.OnHostResyncUploadComplete();
			}
			else
			{
				WindowManager.instance.OpenWindow<ContinueMultiplayerRoomWindow>(new ContinueMultiplayerRoomWindow.Params{ 
					isLiveGame = param.isLiveGame
				});
			}
		}
		else
		{
			if(obj.wasSuccessful)
			{
				OnUploadComplete();
			}
			else
			{
				WindowManager.instance.OpenWindow<AlertWindow>(new AlertWindowParams { message = obj.error, closeFunc = delegate {
					WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
				}});
			}
		}
	}

	void UploadHostGame()
	{
		// While the network layer is busy this returns before any request is built, so no upload
		// or result event follows from this call.
		if(GameNetworkManager.instance.IsBusy())
			return;

		Debug.LogFormat("param.filePath: {0}", param.filePath);
		SaveGameFile sgm = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameFile(param.filePath);

		HTTPRequest request = ResourceSingleton<MultiplayerManager>.Instance.UploadMultiplayerSaveGame(param.multiplayerGameSettings, sgm);
		// A null request means no upload started; an overlay alert titled Error is shown, and
		// closing it returns to HostMultiplayerWindow.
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
		// Fraction of bytes sent, for example 512 of 2048 gives 0.25 and a quarter-filled bar.
		float progress = (float)uploaded / (float)uploadlength;
		progressImg.fillAmount = progress;
	}

	void OnUploadComplete()
	{
		var roomProperties = new System.Collections.Generic.Dictionary<string, string>() {
			{"C0", ""},
			{"GameID", ""},
			{"ScenarioName", ""},
			{"ActivePlayerCount", ""},
			{"Host", ""},
			{"Settings", ""}
		};
		// Room property keys go in with empty values; their real values are written by
		// WaitForHostProcessCo once IsConnected holds.
		GameNetworkManager.instance.HostGame(param.multiplayerGameSettings.gameId, 2, param.multiplayerGameSettings.GetPlayerCount(), param.multiplayerGameSettings.isPrivateGame, roomProperties);

		// Runs on CoreManager rather than on this window, so the wait does not depend on this
		// window's GameObject staying active.
		CoreManager.instance.StartCoroutine (WaitForHostProcessCo ());
	}

	IEnumerator WaitForHostProcessCo()
	{
		// Sync
		while (GameNetworkManager.instance.IsBusy()) {
			yield return null;
		}

		Debug.Log ("Error check: " + GameNetworkManager.instance.GetError ());
		// On failure this window stays open with errorGrp showing the network error;
		// ClickReturnToMainMenu leaves it.
		if (!GameNetworkManager.instance.IsConnected ()) {
			errorGrp.SetActive (true);
			errorLbl.text = GameNetworkManager.instance.GetError();
			Debug.LogError ("Unable to host game: " + GameNetworkManager.instance.GetError ());
		} else {
			GameNetworkManager.instance.SetRoomProperty("C0", param.multiplayerGameSettings.gameId);
			GameNetworkManager.instance.SetRoomProperty("GameID", param.multiplayerGameSettings.gameId);
			GameNetworkManager.instance.SetRoomProperty("ScenarioName", param.multiplayerGameSettings.scenarioName);
			GameNetworkManager.instance.SetRoomProperty("ActivePlayerCount", "1");
			GameNetworkManager.instance.SetRoomProperty("Host", GameNetworkManager.instance.GetMyName());
			GameNetworkManager.instance.SetRoomProperty("AI", "");

			// put Settings into room props.
			byte[] buf = ResourceSingleton<SaveGameManager>.Instance.tempMultiplayerUploadBuffer;

			// Make sure we serialize the mod ids with the right data, and in the right order.
			List<string> sgmModIds = new List<string>();
			// Mods unknown to ModManager are dropped, so for modIds [a, b] with only a known, one
			// id is serialised.
			foreach(string modId in param.multiplayerGameSettings.modIds)
			{
				ModEntry mod = ResourceSingleton<ModManager>.Instance.GetMod(modId);
				if(mod != null)
				{
					// Note: If the user is logged into Live & Steam, then modId will be both steam and live values. We don't want to serialize it like that, instead we only serialize one of them
					sgmModIds.Add(ModEntry.GetIdFromScenarioDataUniqueId(mod.id));
				}
			}

			// Assign the host
			bool foundOurActorNumber = false;
			// Among humans, a player whose lastPlayerName equals LocalNickName gets actor 1 and
			// every other player gets -1. If nobody matches, the first human in team order gets
			// actor 1; with no humans, none does.
			if(param.multiplayerGameSettings.teamSpecs.Count > 0)
			{
				// Unassign all
				foreach(var team in param.multiplayerGameSettings.teamSpecs)
				{
					foreach(var p in team.playerSpecs) 
					{
						if(!p.isAI && p.lastPlayerName == GameNetworkManager.instance.LocalNickName)
						{
							p.actorNumber = 1;
							foundOurActorNumber = true;
						}
						else
						{
							p.actorNumber = -1;
						}
					}
				}

				// If our player is not in the list, assign the first human.
				if(!foundOurActorNumber)
				{
					foreach(var team in param.multiplayerGameSettings.teamSpecs)
					{
						foreach(var p in team.playerSpecs) 
						{
							if(!p.isAI)
							{
								p.actorNumber = 1;
								foundOurActorNumber = true;
								break;
							}
						}
						if(foundOurActorNumber)
							break;
					}
				}
			}
			else if(param.multiplayerGameSettings.playerSpecs.Count > 0)
			{
				// Assign the host to the first non-ai player.
				// If local player's username is in the list, assign them
				foreach(var p in param.multiplayerGameSettings.playerSpecs) { 
					if(!p.isAI && p.lastPlayerName == GameNetworkManager.instance.LocalNickName)
					{
						p.actorNumber = 1;
						foundOurActorNumber = true;
					}
					else
					{
						p.actorNumber = -1;
					}
				}

				// If our player is not in the list, assign the first human.
				if(!foundOurActorNumber)
				{
					foreach(var p in param.multiplayerGameSettings.playerSpecs) 
					{
						if(!p.isAI)
						{
							p.actorNumber = 1;
							break;
						}
					}
				}
			}

			// The converted ids are swapped in only for serialisation and the original list is put
			// back straight after.
			List<string> originalModIds = param.multiplayerGameSettings.modIds;
			param.multiplayerGameSettings.modIds = sgmModIds;

			// GetSerialisation writes into the shared upload buffer and returns the used length;
			// only that many bytes are copied out and encoded, so 100 bytes become 136 Base64
			// characters.
			int serialisedLen = SerialiseUtils.GetSerialisation(param.multiplayerGameSettings, buf);
			param.multiplayerGameSettings.modIds = originalModIds;

			Byte[] exactBuf = new Byte[serialisedLen];
			System.Buffer.BlockCopy(buf, 0, exactBuf, 0, serialisedLen);

			string str = Convert.ToBase64String (exactBuf);
			UnityEngine.Debug.LogFormat("settings  buffer len: {0}, str.length: {1}", serialisedLen, str.Length);

			GameNetworkManager.instance.SetRoomProperty("Settings", str);

			WindowManager.instance.OpenWindow<ContinueMultiplayerRoomWindow> ();
		}
	}

	public void ClickReturnToMainMenu()
	{
		WindowManager.instance.OpenWindow<MainMenuWindow> ();
	}
}
