using System;
using System.Collections.Generic;

/// <summary>
/// Editor-side scenario setup. Serialise and Deserialise must keep the same field order, and
/// Deserialise reads each newer field only from the bundle version that introduced it.
/// </summary>
public class ScenarioData : ISerialisable
{
	/// <summary>
	/// Names for scenario ids: Standard is the tutorial's, whose pared-down info panel leaves out
	/// the prioritise command.
	/// </summary>
	public static class ScenarioId
	{
		public const ScenarioID Standard = ScenarioID.TUTORIAL;
	}

	public ScenarioID scenarioId = ScenarioID._WORK_IN_PROGRESS;
	public List<ScenarioPlayer> players = new List<ScenarioPlayer>();

	// official scenarios can have multiple victory conditions
	public Dictionary<ScenarioDifficulty, List<ScenarioVictoryConditionInfo>> victoryConditionsDict = new Dictionary<ScenarioDifficulty, List<ScenarioVictoryConditionInfo>>(ScenarioDifficultyComparer.instance);

	/// <summary>
	/// Total quantity across these stacks is capped at 36, and AddStartingItemStack keeps at most
	/// one stack per item type.
	/// </summary>
	public List<ItemStack> zzz_startingItemStacks = new List<ItemStack>();
	/// <summary>
	/// Medal tick limits per difficulty. SetVictoryMedalBoundaryTicks creates each inner dictionary
	/// with VictoryMedalTypeComparer.
	/// </summary>
	public Dictionary<ScenarioDifficulty, Dictionary<VictoryMedalType, int>> victoryMedalTimeBoundariesDict = new Dictionary<ScenarioDifficulty, Dictionary<VictoryMedalType, int>>(ScenarioDifficultyComparer.instance);
	public bool isTerritoryFogOfWarEnabled = true;
	public ScenarioDifficulty difficulty;

	public bool isMarketEnabled;  // markets do not exist in vanilla scenarios
	public PlayerFixedOverlayCoordEntry.DisplayType currentFixedOverlayCoordEntryDisplayType;
	public PlayerFixedOverlayCoordEntry.ColourType currentFixedOverlayCoordEntryColourType;
	public List<string> requiredModIds = new List<string>();

	// map overlay data
	public Dictionary<FloorIntVector2, PlayerFixedOverlayCoordEntry> fixedOverlayCoordDict = new Dictionary<FloorIntVector2, PlayerFixedOverlayCoordEntry>(FloorIntVector2IDComparer.instance);
	/// <summary>
	/// Id of the last drawn coord overlay, kept so the next redraw can clear it first.
	/// </summary>
	private int coordOverlayGridId;
	/// <summary>
	/// Set by overlay edits; CustomUpdate redraws once and then clears it.
	/// </summary>
	private bool isGridDirty;

	public List<ScenarioTeam> teams = new List<ScenarioTeam>();  // player team data
	public bool isDLC1Enabled;

	public MarketOverrideInfo marketOverrideInfo = new MarketOverrideInfo();

	/// <summary>
	/// Reused on each redraw so no new list is allocated every time.
	/// </summary>
	private List<PlayerFixedOverlayCoordEntry> tempEntries = new List<PlayerFixedOverlayCoordEntry>();


	public event Action<ScenarioPlayer> onPlayersChanged;

	public event Action<ScenarioTeam> onTeamsChanged;

	public void OnCreation()
	{
	}

	/// <summary>
	/// Rebuilds start markers for players in the list first, then for the players of each team.
	/// </summary>
	public void OnPostDeserialise()
	{
		// cant use foreach here for some reason
		int j = players.Count;
		while (j-- > 0)
		{
			players[j].OnPostDeserialise();
		}

		j = teams.Count;
		while (j-- > 0)
		{
			teams[j].OnPostDeserialise();
		}
	}

	/// <summary>
	/// Name and colour come from the count before the add. With 2 players already, the new one is
	/// "Player 3" with colour id 2. Only the first player added becomes the human player.
	/// </summary>
	public void AddPlayer()
	{
		var player = new ScenarioPlayer();
		player.name = "Player " + (players.Count + 1);
		player.colourId = (PlayerColourId)players.Count;
		player.isPlayer = players.Count == 0;
		players.Add(player);

		// if more than one player, turn on territory fog of war by default
		if (players.Count > 1)
		{
			isTerritoryFogOfWarEnabled = true;
        }

		onPlayersChanged?.Invoke(player);
    }

	/// <summary>
	/// Every player in this list is cleared first, so at most one is human. Passing false leaves no
	/// human player. Team players are not touched.
	/// </summary>
	public void SetPlayerType(ScenarioPlayer scenarioPlayer, bool isPlayer)
    {
		// don't allow more than one player to be the human player
		// choosing AI player also sets the current human player to AI
		foreach (var player in players)
		{
			player.isPlayer = false;
		}

		scenarioPlayer.isPlayer = isPlayer;

        onPlayersChanged?.Invoke(scenarioPlayer);
    }

	/// <summary>
	/// Renumbers by position after a removal. Removing the 2nd of 3 turns the old "Player 3" into
	/// "Player 2" with colour id 1. Start markers get a property-change event so they pick up the
	/// change.
	/// </summary>
	private void RefreshPlayerNamesAndColours()
    {
		for (int i = 0; i < players.Count; i++)
		{
			players[i].name = "Player " + (i + 1);
			players[i].colourId = (PlayerColourId)i;

			// update start markers, even though this behaviour could get difficult to control for the player
			var scenarioPlayerStartMarker = players[i].GetStartMarker();
			scenarioPlayerStartMarker?.AddEvent(EntityEvent.Type.ScenarioStartMarkerPropertyChange, 0);
        }
	}

	public void RemovePlayer(ScenarioPlayer player)
    {
		// OnDestroy runs first so the player's start marker utility is destroyed along with the
		// player.
		player.OnDestroy();
		players.Remove(player);

        RefreshPlayerNamesAndColours();

        onPlayersChanged?.Invoke(player);
    }

	public void ClearPlayers()
    {
		// need to iterate independently as some players could actually be in a team
		int i = players.Count;
		while (i-- > 0)
        {
			players[i].OnDestroy();
		}
		players.Clear();

		// A null argument means the whole list changed, so listeners must accept null.
		onPlayersChanged?.Invoke(null);
	}

    public void AddTeam()
    {
		// each team has 1 starting player
		var team = new ScenarioTeam();
		// The team must be in the list before AddTeamPlayer, because that colour comes from
		// teams.IndexOf; with the order reversed it would be -1.
		teams.Add(team);

		// setup the initial player for the team
		AddTeamPlayer(team);

		onTeamsChanged?.Invoke(team);
	}

	public void RemoveTeam(ScenarioTeam doomedTeam)
    {
        // it's possible for the team to have the human player or other stuff already, so properly cleanup
        // need to iterate carefully, since some of these could be a player
        int i = doomedTeam.players.Count;
        while (i-- > 0)
        {
            // clear references to this
            doomedTeam.players[i].OnDestroy();
        }

		doomedTeam.players.Clear();
        teams.Remove(doomedTeam);

        // Listeners get a team that is already emptied and removed from the list.
        onTeamsChanged?.Invoke(doomedTeam);
	}

	public void AddTeamPlayer(ScenarioTeam scenarioTeam)
    {
		// Colour id is the team's index, so every player in a team shares one colour; name numbers
		// count within the team.
		scenarioTeam.players.Add(new ScenarioPlayer() { colourId = (PlayerColourId)teams.IndexOf(scenarioTeam), name = "Player " + (scenarioTeam.players.Count + 1) });

        onTeamsChanged?.Invoke(scenarioTeam);
    }

    public void RemoveTeamPlayer(ScenarioTeam scenarioTeam, ScenarioPlayer scenarioPlayer)
    {
        scenarioPlayer.OnDestroy();
        scenarioTeam.players.Remove(scenarioPlayer);

        onTeamsChanged?.Invoke(scenarioTeam);
    }

    public bool IsMilitary()
	{
		// Counts only this list, not players inside teams.
		return players.Count > 1;
	}

	public List<ScenarioVictoryConditionInfo> GetVictoryConditions(ScenarioDifficulty difficulty)
	{
		if (victoryConditionsDict.ContainsKey(difficulty))
		{
			return victoryConditionsDict[difficulty];
		}
		// The fresh empty list is not stored, so adding to it has no effect on the scenario.
		return new List<ScenarioVictoryConditionInfo>();
	}

	public void AddVictoryCondition(ScenarioDifficulty difficulty, ScenarioVictoryConditionInfo victoryConditionInfo)
	{
		if (victoryConditionsDict.TryGetValue(difficulty, out var victoryConditionInfoList))
		{
			victoryConditionInfoList.Add(victoryConditionInfo);
		}
		else
        {
			victoryConditionsDict.Add(difficulty, new List<ScenarioVictoryConditionInfo> { victoryConditionInfo } );
		}

		// Adding a cash-balance condition turns the market on; RemoveVictoryCondition does not
		// turn it off.
		if (victoryConditionInfo.typeId == ScenarioVictoryID.Cash_Money_Balance)
		{
			// enable the market if the scenario has the cash condition in it
			isMarketEnabled = true;
		}
	}

	public void RemoveVictoryCondition(ScenarioDifficulty difficulty, ScenarioVictoryConditionInfo victoryConditionInfo)
    {
		if (victoryConditionsDict.TryGetValue(difficulty, out var victoryConditionInfoList))
		{
			victoryConditionInfoList.Remove(victoryConditionInfo);
		}
	}

	// returns false if the condition of that type didn't exist
	public bool HasVictoryConditionType(ScenarioDifficulty difficulty, ScenarioVictoryID checkTypeId)
    {
		if (victoryConditionsDict.TryGetValue(difficulty, out var victoryConditionInfoList))
		{
            foreach (var victoryConditionInfo in victoryConditionInfoList)
            {
                if (victoryConditionInfo.typeId == checkTypeId)
                {
                    return true;
                }
            }
        }
        return false;
	}

	// this depends mostly on main victory condition, but also gives rankings for fail state
	public VictoryMedalType GetVictoryMedalType(ScenarioDifficulty difficulty, int ticks)
	{
		if (!victoryMedalTimeBoundariesDict.ContainsKey(difficulty))
        {
			return VictoryMedalType._NONE;
		}

		// if no / invalid medal found for time, use lower medal tier that has highest time restriction that is lower
		var victoryConditionInfo = VictoryMedalType._NONE;
		// Picks the lowest enum value among medals whose limit is above ticks, and the limit
		// itself does not qualify. With limits {a: 1000, b: 2000} and ticks 1500, only b
		// qualifies; at 500 both do and the lower value wins. Only medals valued below _NONE can
		// be returned.
		foreach (KeyValuePair<VictoryMedalType, int> pairs in victoryMedalTimeBoundariesDict[difficulty])
		{
			if (ticks < pairs.Value &&
				(int)pairs.Key < (int)victoryConditionInfo)
			{
				victoryConditionInfo = pairs.Key;
			}
		}
		return victoryConditionInfo;
	}

	public Dictionary<VictoryMedalType, int> GetVictoryMedalBoundaries(ScenarioDifficulty difficulty)
    {
		if (!victoryMedalTimeBoundariesDict.ContainsKey(difficulty))
        {
			// Stores the new empty dictionary so callers can edit the returned instance.
			victoryMedalTimeBoundariesDict[difficulty] = new Dictionary<VictoryMedalType, int>();
        }
		return victoryMedalTimeBoundariesDict[difficulty];
    }

	public void SetVictoryMedalBoundaryTicks(ScenarioDifficulty difficulty, VictoryMedalType victoryMedalType, int ticks)
    {
		if (!victoryMedalTimeBoundariesDict.ContainsKey(difficulty))
        {
			// IMPORTANT: definitely needs to use index of VictoryMedalTypeComparer.instance
			// Otherwise, it will attempt to use an IEqualityComparer using a int* fixed pointer, which is not supported in IL2CPP
			victoryMedalTimeBoundariesDict[difficulty] =
				new Dictionary<VictoryMedalType, int>(VictoryMedalTypeComparer.instance);
		}
		victoryMedalTimeBoundariesDict[difficulty][victoryMedalType] = ticks;
	}

	public bool IsStartingItemsAtCapacity()
	{
		// 36 is total item quantity, not the number of stacks.
		return GetCurrentTotalStartingItems() >= 36;
	}

	public int GetCurrentTotalStartingItems()
	{
		int totalItems = 0;
		for (int i = zzz_startingItemStacks.Count - 1; i >= 0; i--)
		{
			totalItems += zzz_startingItemStacks[i].quantity;
		}
		return totalItems;
	}

	public bool AddStartingItemStack(ItemID itemTypeId)
	{
		// Returns false when at capacity or when the type already has a stack. New stacks start at
		// quantity 1.
		if (IsStartingItemsAtCapacity())
		{
			return false;
		}
		for (int i = zzz_startingItemStacks.Count - 1; i >= 0; i--)
		{
			if (zzz_startingItemStacks[i].itemTypeId == itemTypeId)
			{
				return false;
			}
		}
		var newItemStack = new ItemStack();
		newItemStack.itemTypeId = itemTypeId;
		newItemStack.quantity = 1;
		zzz_startingItemStacks.Add(newItemStack);
		return true;
	}

	public void RemoveStartingItemStack(ItemID itemTypeId)
    {
		for (int i = zzz_startingItemStacks.Count - 1; i >= 0; i--)
        {
			if (zzz_startingItemStacks[i].itemTypeId == itemTypeId)
            {
				// Only one match can exist, so stopping at the first is enough.
				zzz_startingItemStacks.RemoveAt(i);
				break;
            }
		}
	}

	// refresh the overlay if the layer is part of one that we have
	public void OnFloorTileLayerHeightChanged(FloorTileLayer layer)
	{
		if (fixedOverlayCoordDict.ContainsKey(layer.coord))
		{
			MapEditorUI.instance.RefreshCoordOverlay(layer.coord);
			// Redraws right away instead of waiting for isGridDirty.
			UpdateCoordGridOverlay();
		}
	}

	// map overlay functions
	public void LoadCoordOverlays()
	{
		foreach (var kvp in fixedOverlayCoordDict)
		{
			MapEditorUI.instance.AddCoordOverlay(kvp.Value);
		}
        isGridDirty = true; // notify grid to redraw
	}

	// turn the display up one (wraps)
	public void ToggleFixedCoordOverlayDisplayType(FloorTileLayer layer)
	{
		// The current type changes even when the layer has no entry, so it applies to later
		// additions.
		currentFixedOverlayCoordEntryDisplayType = EnumUtil.Change(currentFixedOverlayCoordEntryDisplayType, 1);
		if (layer != null && fixedOverlayCoordDict.TryGetValue(layer.coord, out var fixedOverlayCoordEntry))
		{
			fixedOverlayCoordEntry.displayType = currentFixedOverlayCoordEntryDisplayType;
			GameUI.instance.UpdateFixedCoordOverlay(fixedOverlayCoordEntry);
			isGridDirty = true; // notify grid to redraw
		}
	}

	// turn the colour up one (wraps)
	public void ToggleFixedCoordOverlayColourType(FloorTileLayer layer)
	{
		currentFixedOverlayCoordEntryColourType = EnumUtil.Change(currentFixedOverlayCoordEntryColourType, 1);
		if (layer != null && fixedOverlayCoordDict.TryGetValue(layer.coord, out var fixedOverlayCoordEntry))
		{
			fixedOverlayCoordEntry.colourType = currentFixedOverlayCoordEntryColourType;
			GameUI.instance.UpdateFixedCoordOverlay(fixedOverlayCoordEntry);
			isGridDirty = true; // notify grid to redraw
		}
	}

	// map overlay functions
	public void RemoveFixedCoordGridOverlay(FloorIntVector2 coord)
	{
		// No-op when the coord has no entry.
		if (!fixedOverlayCoordDict.ContainsKey(coord))
		{
			return;
		}
        MapEditorUI.instance.RemoveCoordOverlay(coord); // removes the map editor ui
        fixedOverlayCoordDict.Remove(coord);            // removes from this data
		isGridDirty = true;		                        // notify grid to redraw
    }

    public void AddFixedCoordGridOverlay(FloorIntVector2 coord)
	{
		// Re-adding an existing coord only restyles it to the current types, and a redraw happens
		// only if something changed.
		if (fixedOverlayCoordDict.TryGetValue(coord, out var existingOverlayCoordEntry))
        {
			// if any values have changed, update
			if (existingOverlayCoordEntry.displayType != currentFixedOverlayCoordEntryDisplayType ||
				existingOverlayCoordEntry.colourType != currentFixedOverlayCoordEntryColourType)
            {
				// update
				existingOverlayCoordEntry.displayType = currentFixedOverlayCoordEntryDisplayType;
				existingOverlayCoordEntry.colourType = currentFixedOverlayCoordEntryColourType;

				// updates the map editor ui
				MapEditorUI.instance.UpdateFixedCoordOverlay(existingOverlayCoordEntry);

                isGridDirty = true; // notify grid to redraw
            }
			return;
        }

		PlayerFixedOverlayCoordEntry newOverlayCoordEntry = new PlayerFixedOverlayCoordEntry
		{
			coord = coord,
			displayType = currentFixedOverlayCoordEntryDisplayType,
			colourType = currentFixedOverlayCoordEntryColourType
		};
		fixedOverlayCoordDict.Add(coord, newOverlayCoordEntry);
		MapEditorUI.instance.AddCoordOverlay(newOverlayCoordEntry); // adds the map editor ui

		isGridDirty = true; // notify grid to redraw
	}
	private void ClearCoordGridOverlay()
	{
		GameRender.instance.floorRender.gridOverlayRenderManager.ClearById(coordOverlayGridId);
	}

	private void UpdateCoordGridOverlay(bool isForce = false)
	{
		// Clears the previous drawing by its id so only one coord overlay is shown; the new id is
		// kept for the next clear.
		ClearCoordGridOverlay();
		tempEntries.Clear();
		foreach (var kvp in fixedOverlayCoordDict)
		{
			tempEntries.Add(kvp.Value);
		}
		coordOverlayGridId = GameRender.instance.floorRender.gridOverlayRenderManager.DrawOverlay(GridOverlayRender.Type.CoordOverlay, tempEntries, true, 3);
	}

	public void CustomUpdate()
	{
		// update in a loop as needed, instead of every refresh of an entry
		if (isGridDirty)
		{
			// Many edits in one frame collapse into this single redraw.
			UpdateCoordGridOverlay();
			isGridDirty = false;
		}
	}

	public int Serialise(byte[] buffer, int offset)
	{
		// Order must match Deserialise field for field; new fields go at the end.
		offset = DataEncoder.Encode(scenarioId, buffer, offset);
		offset = DataEncoder.EncodeList(players, buffer, offset);
		offset = DataEncoder.Encode(difficulty, buffer, offset);
		offset = DataEncoder.Encode(victoryConditionsDict, buffer, offset);
		offset = DataEncoder.EncodeList(zzz_startingItemStacks, buffer, offset);
		offset = DataEncoder.Encode(victoryMedalTimeBoundariesDict, buffer, offset);
		offset = DataEncoder.Encode(isMarketEnabled, buffer, offset);
		offset = DataEncoder.Encode(isTerritoryFogOfWarEnabled, buffer, offset);
		offset = DataEncoder.Encode(requiredModIds, buffer, offset);

		// serialise the map overlay dictionary
		offset = DataEncoder.Encode(fixedOverlayCoordDict, buffer, offset);
		offset = DataEncoder.Encode(currentFixedOverlayCoordEntryDisplayType, buffer, offset);
		offset = DataEncoder.Encode(currentFixedOverlayCoordEntryColourType, buffer, offset);

		offset = DataEncoder.EncodeList(teams, buffer, offset);
		offset = DataEncoder.Encode(isDLC1Enabled, buffer, offset);

		offset = DataEncoder.EncodeObj(marketOverrideInfo, buffer, offset);

		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		// Fields absent from older bundles keep their initial values. For example, scenarioId
		// stays _WORK_IN_PROGRESS below 61, and fog of war stays on below 598.
		if (SaveGame.currentDeserialiseBundleVersion >= 61)
		{
			offset = DataEncoder.Decode(out scenarioId, buffer, offset);
		}
		offset = DataEncoder.DecodeList(out players, buffer, offset);
		if (SaveGame.currentDeserialiseBundleVersion >= 16)
		{
			offset = DataEncoder.Decode(out difficulty, buffer, offset);
		}

		// Victory condition decoding reads its own static version, so it is set before the
		// dictionary is decoded.
		ScenarioVictoryConditionInfo.currentDeserialiseBundleVersion = SaveGame.currentDeserialiseBundleVersion;
		offset = DataEncoder.Decode(out victoryConditionsDict, buffer, offset);

		if (SaveGame.currentDeserialiseBundleVersion >= 63)
		{
			offset = DataEncoder.DecodeList(out zzz_startingItemStacks, buffer, offset);
		}

		if (SaveGame.currentDeserialiseBundleVersion >= 300)
		{
			offset = DataEncoder.Decode(out victoryMedalTimeBoundariesDict, buffer, offset);
		}

		if (SaveGame.currentDeserialiseBundleVersion >= 552)
		{
			offset = DataEncoder.Decode(out isMarketEnabled, buffer, offset);
		}

		if (SaveGame.currentDeserialiseBundleVersion >= 598)
		{
			offset = DataEncoder.Decode(out isTerritoryFogOfWarEnabled, buffer, offset);
		}
		if (SaveGame.currentDeserialiseBundleVersion >= 1061)
		{
			offset = DataEncoder.Decode(out requiredModIds, buffer, offset);
		}

		if (SaveGame.currentDeserialiseBundleVersion >= 1324)
		{
			offset = DataEncoder.Decode(out fixedOverlayCoordDict, buffer, offset);
			offset = DataEncoder.Decode(out currentFixedOverlayCoordEntryDisplayType, buffer, offset);
			offset = DataEncoder.Decode(out currentFixedOverlayCoordEntryColourType, buffer, offset);
		}

		if (SaveGame.currentDeserialiseBundleVersion >= 1342)
		{
			offset = DataEncoder.DecodeList(out teams, buffer, offset);
		}

		if (SaveGame.currentDeserialiseBundleVersion >= 1376)
		{
			offset = DataEncoder.Decode(out isDLC1Enabled, buffer, offset);
		}

		if (SaveGame.currentDeserialiseBundleVersion >= 1396)
		{
			offset = DataEncoder.DecodeObj(out marketOverrideInfo, buffer, offset);
		}

		return offset;
	}
}
