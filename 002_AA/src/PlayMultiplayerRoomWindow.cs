/*
 * The room of a new multiplayer game, opened once the host has put the game's settings on the
 * room or a client has joined it. It draws one row per player slot from the room's "Settings"
 * property, with a separator between teams, and redraws whenever the room changes. The host seats
 * each player who joins in the first free human slot and frees the slot of one who leaves. Any
 * player can move to an empty slot; the host can hand a slot to the AI or take it back. Every
 * change is written back to the room's settings. Leaving the room disconnects. The host starts
 * the game once every human slot is filled. While the room is open, Steam friends can join it
 * through the invite on the player's rich presence.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.Network;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

public class PlayMultiplayerRoomWindow : ProjectRomeWindow
{
	public Transform playerRowHolder;
	public Button startBtn;

	private MultiplayerGameSettings settings;

	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		GameNetworkManager.instance.onRoomChange.AddListener(OnRoomChange);
		GameNetworkManager.instance.onPlayerConnectionChange.AddListener(OnPlayerConnectionChange);
		Refresh();
		yield return base.ProcessOpen(parameters);
	}

	public override void FinaliseDestroy()
	{
		GameNetworkManager.instance.onRoomChange.RemoveListener(OnRoomChange);
		GameNetworkManager.instance.onPlayerConnectionChange.RemoveListener(OnPlayerConnectionChange);
		ClearRows();
		Steamworks.SteamFriends.ClearRichPresence();
		base.FinaliseDestroy();
	}

	protected override void OnRightClick()
	{
		GameNetworkManager.instance.Disconnect();
		WindowManager.instance.OpenWindow<PlayMultiplayerWindow>();
	}

	private void OnRoomChange(IDictionary<string, string> changes)
	{
		if (changes.ContainsKey("Settings"))
		{
			Refresh();
		}
	}

	/// <summary>Host only: seats a joining player in the first free human slot, frees a leaver's slot.</summary>
	private void OnPlayerConnectionChange(int actorNumber, PlayerConnectionChange change)
	{
		if (!GameNetworkManager.instance.IsHost() || settings == null)
		{
			return;
		}
		List<MultiplayerPlayerSpec> specs = GetAllSpecs();
		MultiplayerPlayerSpec seat = specs.Find(s => s.actorNumber == actorNumber);
		if (change == PlayerConnectionChange.Disconnected)
		{
			if (seat == null) return;
			seat.actorNumber = -1;
		}
		else
		{
			if (seat != null) return;
			seat = specs.Find(s => s.actorNumber == -1 && !s.isAI);
			if (seat == null) return;
			seat.actorNumber = actorNumber;
			seat.lastPlayerName = GameNetworkManager.instance.GetPlayerName(actorNumber);
		}
		PublishSettings();
	}

	private void Refresh()
	{
		ClearRows();
		if (!GameNetworkManager.instance.GetRoomProperties().TryGetValue("Settings", out string settingsBase64) || string.IsNullOrEmpty(settingsBase64))
		{
			settings = null;
			return;
		}
		settings = new MultiplayerGameSettings();
		settings.Deserialise(System.Convert.FromBase64String(settingsBase64), 0);
		ProjectRomeUser.me.SetMultiplayerInvite(settings, true);

		bool amIHost = GameNetworkManager.instance.IsHost();
		startBtn.gameObject.SetActive(amIHost);
		startBtn.interactable = AreHumanSlotsFilled();
		int teamCount = settings.teamSpecs.Count > 0 ? settings.teamSpecs.Count : 1;
		for (int t = 0; t < teamCount; t++)
		{
			if (t > 0)
			{
				ResourceSingleton<AssetPoolManager>.Instance.Get<PlayMultiplayerRoomPlayerRowSepUI>().Activate(playerRowHolder, true);
			}
			List<MultiplayerPlayerSpec> specs = settings.teamSpecs.Count > 0 ? settings.teamSpecs[t].playerSpecs : settings.playerSpecs;
			for (int p = 0; p < specs.Count; p++)
			{
				MultiplayerPlayerSpec spec = specs[p];
				bool hasPlayer = spec.actorNumber != -1;
				string name = hasPlayer ? GameNetworkManager.instance.GetPlayerName(spec.actorNumber) : spec.lastPlayerName;
				PlayerColourId colourId = (PlayerColourId)(settings.teamSpecs.Count > 0 ? t : p);

				var rowUi = ResourceSingleton<AssetPoolManager>.Instance.Get<PlayMultiplayerRoomPlayerRowUI>();
				rowUi.Init(t, p, name, hasPlayer, spec.isAI, spec.isHost, amIHost, colourId);
				rowUi.Activate(playerRowHolder, true);
				rowUi.onSetAI += SetAI;
				rowUi.onUnsetAI += UnsetAI;
				rowUi.onSwitchTo += SwitchTo;
			}
		}
	}

	private void ClearRows()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<PlayMultiplayerRoomPlayerRowUI>();
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<PlayMultiplayerRoomPlayerRowSepUI>();
	}

	private MultiplayerPlayerSpec GetSpec(int teamIndex, int playerIndex)
	{
		return settings.teamSpecs.Count > 0 ? settings.teamSpecs[teamIndex].playerSpecs[playerIndex] : settings.playerSpecs[playerIndex];
	}

	private List<MultiplayerPlayerSpec> GetAllSpecs()
	{
		if (settings.teamSpecs.Count == 0) return settings.playerSpecs;
		List<MultiplayerPlayerSpec> specs = new List<MultiplayerPlayerSpec>();
		foreach (MultiplayerTeamSpec teamSpec in settings.teamSpecs)
		{
			specs.AddRange(teamSpec.playerSpecs);
		}
		return specs;
	}

	private void SetAI(int teamIndex, int playerIndex)
	{
		MultiplayerPlayerSpec spec = GetSpec(teamIndex, playerIndex);
		if (spec.actorNumber != -1) return;
		spec.isAI = true;
		PublishSettings();
	}

	private void UnsetAI(int teamIndex, int playerIndex)
	{
		GetSpec(teamIndex, playerIndex).isAI = false;
		PublishSettings();
	}

	/// <summary>Moves the local player, and the host mark if they have it, to an empty slot.</summary>
	private void SwitchTo(int teamIndex, int playerIndex)
	{
		MultiplayerPlayerSpec target = GetSpec(teamIndex, playerIndex);
		if (target.actorNumber != -1 || target.isAI) return;
		int me = GameNetworkManager.instance.LocalClientID;
		MultiplayerPlayerSpec current = GetAllSpecs().Find(s => s.actorNumber == me);
		if (current != null)
		{
			current.actorNumber = -1;
			target.isHost = current.isHost;
			current.isHost = false;
		}
		target.actorNumber = me;
		target.lastPlayerName = GameNetworkManager.instance.GetMyName();
		PublishSettings();
	}

	private bool AreHumanSlotsFilled()
	{
		return GetAllSpecs().TrueForAll(s => s.isAI || s.actorNumber != -1);
	}

	/// <summary>Host: the players load the room's settings, and so does the host.</summary>
	public void ClickStartGame()
	{
		if (!GameNetworkManager.instance.IsHost() || settings == null || !AreHumanSlotsFilled()) return;
		GameNetworkManager.instance.SendGameSetup(false);
		CoreManager.instance.PlayMultiplayerScenarioClient();
	}

	private void PublishSettings()
	{
		GameNetworkManager.instance.SetRoomProperty("Settings", settings.GetSerialisationStr());
		Refresh();
	}
}
