/*
 * Holds a scenario's victory conditions, optional condition groups, measurements and medal time
 * boundaries, and decides when a player has won. OnCreation copies the scenario's collections and
 * builds a set of the condition types in use. RecheckVictoryConditions uses that set to skip
 * checks for types the scenario never uses. Only player game ids and condition data are written,
 * so after Deserialise, OnPostDeserialise has to rebuild the set and resolve the ids into players.
 * When groups exist, checks use them instead of the flat list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class VictoryData : ISerialisable
{
	public List<ScenarioVictoryConditionInfo> victoryConditions = new List<ScenarioVictoryConditionInfo>();

	public List<ScenarioVictoryMeasurementInfo> victoryMeasurements = new List<ScenarioVictoryMeasurementInfo>();

	/// <summary>
	/// Not serialised. It is filled by OnCreation, OnPostDeserialise and
	/// ReassignVictoryConditionsFromLatestScenarioGame, and entries are never removed, so types
	/// from replaced conditions stay in it.
	/// </summary>
	private HashSet<ScenarioVictoryID> scenarioVictoryHash = new HashSet<ScenarioVictoryID>(ScenarioVictoryIDComparer.instance);

	public Dictionary<VictoryMedalType, int> victoryMedalTimeBoundariesDict = new Dictionary<VictoryMedalType, int>();

	public List<Player> completedPlayers = new List<Player>();

	/// <summary>
	/// Game ids read by Deserialise, held until OnPostDeserialise turns them into completedPlayers.
	/// </summary>
	private byte[] ppCompletedPlayerGamesIds = new byte[0];

	/// <summary>
	/// Null means there are no groups. When it is set, RecheckVictoryConditions checks only the
	/// groups and ignores victoryConditions.
	/// </summary>
	public List<ScenarioVictoryConditionGroup> victoryConditionGroups;

	public ScenarioDifficulty zzz_Difficulty;

	public void OnCreation(ScenarioDifficulty difficulty, List<ScenarioVictoryConditionInfo> victoryConditions, List<ScenarioVictoryConditionGroup> victoryConditionGroups, List<ScenarioVictoryMeasurementInfo> victoryMeasurements, Dictionary<VictoryMedalType, int> victoryMedalTimeBoundariesDict)
	{
		zzz_Difficulty = difficulty;
		// Each non-null argument is copied into a new collection, so later edits to the caller's
		// list do not reach this object. A null argument leaves the field as it was.
		if (victoryConditions != null)
		{
			this.victoryConditions = new List<ScenarioVictoryConditionInfo>(victoryConditions);
		}
		if (victoryConditionGroups != null)
		{
			this.victoryConditionGroups = new List<ScenarioVictoryConditionGroup>(victoryConditionGroups);
		}
		if (victoryMeasurements != null)
		{
			this.victoryMeasurements = new List<ScenarioVictoryMeasurementInfo>(victoryMeasurements);
		}
		if (victoryMedalTimeBoundariesDict != null)
		{
			this.victoryMedalTimeBoundariesDict = new Dictionary<VictoryMedalType, int>(victoryMedalTimeBoundariesDict);
		}
		foreach (ScenarioVictoryConditionInfo victoryCondition in this.victoryConditions)
		{
			if (victoryCondition.typeId == ScenarioVictoryID.Construct_Building)
			{
				ScenarioVictoryConstructBuildingsInfo victCond = victoryCondition as ScenarioVictoryConstructBuildingsInfo;
				BuildingInfo buildingInfo = victCond.buildingTypeId.ToInfo();
				Debug.LogFormat("buildingInfo: {0}", buildingInfo);
				// For monuments and trade terminals, the building type's maxAmount is set to the
				// amount the condition needs. For example, a condition requiring 2 of a monument
				// caps that type at 2. The write goes to the object ToInfo returns, not to this
				// class.
				if (victCond.buildingTypeId.IsMonument() || buildingInfo?.GetCompInfo<BuildingTradeTerminalDataInfo>(EntityDataComponent.TypeID.Building_Trade_Terminal) != null)
				{
					victCond.buildingTypeId.ToInfo().maxAmount = victCond.amount;
				}
			}
			scenarioVictoryHash.Add(victoryCondition.typeId);
		}
		// Tests the parameter rather than the field. With no groups passed, only the flat
		// conditions are indexed.
		if (victoryConditionGroups == null)
		{
			return;
		}
		foreach (ScenarioVictoryConditionGroup victoryConditionGroup in victoryConditionGroups)
		{
			foreach (ScenarioVictoryConditionInfo victoryConditionInfo in victoryConditionGroup.victoryConditionInfos)
			{
				if (victoryConditionInfo.typeId == ScenarioVictoryID.Construct_Building)
				{
					ScenarioVictoryConstructBuildingsInfo victCond2 = victoryConditionInfo as ScenarioVictoryConstructBuildingsInfo;
					if (victCond2.buildingTypeId.IsMonument() || victCond2.buildingTypeId.ToInfo().GetCompInfo<BuildingTradeTerminalDataInfo>(EntityDataComponent.TypeID.Building_Trade_Terminal) != null)
					{
						victCond2.buildingTypeId.ToInfo().maxAmount = victCond2.amount;
					}
				}
				scenarioVictoryHash.Add(victoryConditionInfo.typeId);
			}
		}
	}

	/// <summary>
	/// Must run after the player manager holds every player, because the stored game ids are
	/// resolved to Player objects here. The hash is rebuilt from the conditions and the groups'.
	/// </summary>
	public void OnPostDeserialise()
	{
		Debug.Log("VictoryData.OnPostDeserialise() - victoryConditions:" + victoryConditions.PrintInlineList());
		foreach (ScenarioVictoryConditionInfo victoryCondition in victoryConditions)
		{
			scenarioVictoryHash.Add(victoryCondition.typeId);
		}
		if (victoryConditionGroups != null)
		{
			foreach (ScenarioVictoryConditionGroup victoryConditionGroup in victoryConditionGroups)
			{
				foreach (ScenarioVictoryConditionInfo victoryConditionInfo in victoryConditionGroup.victoryConditionInfos)
				{
					scenarioVictoryHash.Add(victoryConditionInfo.typeId);
				}
			}
		}
		byte[] array = ppCompletedPlayerGamesIds;
		foreach (byte gameId in array)
		{
			completedPlayers.Add(Game.instance.playerManager.GetPlayerByGameId(gameId));
		}
		// SCENARIO_F saves that contain a Trader_Reputation condition, and SCENARIO_J saves that
		// contain a Construct_Building condition, get their conditions replaced with the core
		// scenario's list. The local player is also marked one tick ahead.
		if (Game.instance.scenarioData.scenarioId == ScenarioID.SCENARIO_F)
		{
			if (victoryConditions.Exists((ScenarioVictoryConditionInfo _cond) => _cond.typeId == ScenarioVictoryID.Trader_Reputation))
			{
				Debug.Log("Reassigning victory conditions for " + Game.instance.scenarioData.scenarioId.ToString() + "!");
				ReassignVictoryConditionsFromLatestScenarioGame();
				Game.instance.MarkNextPlayerTimestamp(Player.me, Game.instance.gameTick + 1, 60);
			}
		}
		else if (Game.instance.scenarioData.scenarioId == ScenarioID.SCENARIO_J && victoryConditions.Exists((ScenarioVictoryConditionInfo _cond) => _cond.typeId == ScenarioVictoryID.Construct_Building))
		{
			Debug.Log("Reassigning victory conditions for " + Game.instance.scenarioData.scenarioId.ToString() + "!");
			ReassignVictoryConditionsFromLatestScenarioGame();
			Game.instance.MarkNextPlayerTimestamp(Player.me, Game.instance.gameTick + 1, 60);
		}
	}

	/// <summary>
	/// The contents are replaced in place, so references to the list object stay valid. The items
	/// added are the core scenario's own objects, and their types join the hash.
	/// </summary>
	public void ReassignVictoryConditionsFromLatestScenarioGame()
	{
		// Looked up by the game's difficulty. The dictionary indexer throws if that difficulty has
		// no entry.
		List<ScenarioVictoryConditionInfo> list = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenario(Game.instance.scenarioData.scenarioId).scenarioData.victoryConditionsDict[Game.instance.scenarioData.difficulty];
		victoryConditions.Clear();
		foreach (ScenarioVictoryConditionInfo item in list)
		{
			victoryConditions.Add(item);
			scenarioVictoryHash.Add(item.typeId);
		}
	}

	public void RecheckVictoryConditions(Player player, ScenarioVictoryID victoryTypeId)
	{
		// A specific type not in the set skips the check, while None always lets it through. A
		// player who has already finished is never rechecked.
		if ((victoryTypeId != ScenarioVictoryID.None && !scenarioVictoryHash.Contains(victoryTypeId)) || player.gameCompleteData.HasFinished())
		{
			return;
		}
		if (victoryConditionGroups != null)
		{
			RecheckVictoryConditionGroups(player);
			return;
		}
		if (victoryConditions.Count == 0)
		{
			return;
		}
		bool flag = true;
		Entity finalEntity = null;
		int num = victoryConditions.Count;
		// Walks from last to first, and all conditions must be met. finalEntity comes from the
		// lowest-index met condition because that one is visited last: with [A, B] both met, B's
		// entity is taken and then A's replaces it. In team mode HasMet is asked about the team,
		// but GetFinalEntity is still asked about the player.
		while (num-- > 0)
		{
			bool num2 = ((!Game.instance.playerManager.isTeamMode) ? victoryConditions[num].HasMet(player) : victoryConditions[num].HasMet(player.team));
			if (!num2)
			{
				flag = false;
			}
			else
			{
				finalEntity = victoryConditions[num].GetFinalEntity(player);
			}
		}
		if (flag)
		{
			player.RegisterVictory(finalEntity);
		}
	}

	/// <summary>
	/// Groups are alternatives and conditions inside a group are requirements: the first group
	/// whose conditions are all met wins. A failing condition ends that group's scan early. For a
	/// winning group, finalEntity comes from its lowest-index condition.
	/// </summary>
	private void RecheckVictoryConditionGroups(Player player)
	{
		bool flag = false;
		Entity finalEntity = null;
		foreach (ScenarioVictoryConditionGroup victoryConditionGroup in victoryConditionGroups)
		{
			bool flag2 = true;
			int num = victoryConditionGroup.victoryConditionInfos.Count;
			while (num-- > 0)
			{
				ScenarioVictoryConditionInfo scenarioVictoryConditionInfo = victoryConditionGroup.victoryConditionInfos[num];
				Debug.LogFormat("*** victCondInfo: {0}", scenarioVictoryConditionInfo);
				bool flag3 = false;
				flag3 = ((!Game.instance.playerManager.isTeamMode) ? scenarioVictoryConditionInfo.HasMet(player) : scenarioVictoryConditionInfo.HasMet(player.team));
				if (!flag3)
				{
					flag2 = false;
					break;
				}
				finalEntity = scenarioVictoryConditionInfo.GetFinalEntity(player);
			}
			if (flag2)
			{
				flag = true;
				break;
			}
		}
		if (flag)
		{
			player.RegisterVictory(finalEntity);
		}
	}

	/// <summary>
	/// Registers a victory with no final entity.
	/// </summary>
	public void RegisterTimeUp(Player player)
	{
		player.RegisterVictory(null);
	}

	public virtual int Serialise(byte[] buffer, int offset)
	{
		// Field order must match Deserialise. Completed players are written as one game-id byte
		// each.
		offset = DataEncoder.Encode(zzz_Difficulty, buffer, offset);
		offset = DataEncoder.EncodeExtList(victoryConditions, buffer, offset);
		byte[] array = new byte[completedPlayers.Count];
		for (int i = 0; i < completedPlayers.Count; i++)
		{
			array[i] = completedPlayers[i].gameId;
		}
		offset = DataEncoder.Encode(array, buffer, offset, array.Length);
		offset = DataEncoder.Encode(victoryMedalTimeBoundariesDict, buffer, offset);
		offset = DataEncoder.EncodeExtList(victoryMeasurements, buffer, offset);
		offset = DataEncoder.EncodeNullableList(victoryConditionGroups, buffer, offset);
		return offset;
	}

	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out zzz_Difficulty, buffer, offset);
		offset = DataEncoder.DecodeExtList(out victoryConditions, buffer, offset);
		offset = DataEncoder.Decode(out ppCompletedPlayerGamesIds, buffer, offset);
		// This field is gated on Game.instance.currentBundleVersion, while the two below are gated
		// on CoreManager's deserialise version. A field missing from an older stream keeps its
		// current value: the initialiser on a fresh object, or null for the groups.
		if (Game.instance.currentBundleVersion >= 301)
		{
			offset = DataEncoder.Decode(out victoryMedalTimeBoundariesDict, buffer, offset);
		}
		if (CoreManager.instance.currentDeserialiseBundleVersion >= 1113)
		{
			offset = DataEncoder.DecodeExtList(out victoryMeasurements, buffer, offset);
		}
		if (CoreManager.instance.currentDeserialiseBundleVersion >= 1338)
		{
			offset = DataEncoder.DecodeNullableList(out victoryConditionGroups, buffer, offset);
		}
		return offset;
	}
}
