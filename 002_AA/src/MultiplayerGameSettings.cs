/*
 * Holds the settings of one multiplayer game room and converts them to and from bytes. A host
 * fills it either from scenario data through InitCampaign, which derives players, teams and
 * victory conditions, or through Init, which loads the user's last chosen mods and reuses the
 * private password as the game id. Serialise writes the fields in a fixed order and Deserialise
 * reads them back in that same order, skipping any field that the stored bundleVersion predates.
 * GetSerialisationStr wraps the result as Base64. Before nested lists are decoded, the version
 * being read is recorded in static fields, both here and on ScenarioVictoryConditionInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerGameSettings : ISerialisable
{
    /// <summary>
    /// Written first so that Deserialise can tell which later fields exist in the stream; the gates
    /// are 1368, 1390, 1465 and 1470.
    /// </summary>
    public int bundleVersion;
    public GameType zzz_gameType; // Deprecated
    public ScenarioGame.Type scenarioGameType;
    public ulong scenarioPublishedFileId;
    public MapGenerationSettings mapGenerationSettings;
    public GameSettingMarket marketSetting;

    [UnityEngine.Serialization.FormerlySerializedAs("timeLimit")]
    public int timeLimitInMonths;
    public bool isPrivateGame;
    public bool isDLC1Enabled;

    /// <summary>
    /// Static, so it is shared by all instances and overwritten by each Deserialise call; it holds
    /// the bundleVersion of the settings read most recently.
    /// </summary>
    public static int currentDeserialiseBundleVersion = 0;

    public enum GameType
    {
        Scenario,
        Random
    }

    /// <summary>
    /// Prepended to gameId by GetInviteCode; a gameId of "abc" gives "mpInvite_abc".
    /// </summary>
    public const string INVITE_PREFIX = "mpInvite_";

    public string version = "";
    public ScenarioID scenarioId = ScenarioID.SCENARIO_B;
    public string scenarioFilename = "";
    public ScenarioDifficulty difficulty = ScenarioDifficulty.NORMAL;
    public GameSettingFogOfWar fogOfWar = GameSettingFogOfWar.OFF;
    public List<string> modIds = new List<string>();
    public List<ModEntry.Type> modTypes = new List<ModEntry.Type>();
    public List<ScenarioVictoryConditionGroup> victoryConditionGroups = new List<ScenarioVictoryConditionGroup>();
    public List<ScenarioVictoryConditionGroup> timeLimitVictoryConditionGroups = new List<ScenarioVictoryConditionGroup>();
    public string privateGamePassword = "";
    public string gameId = "";
    public string hostUId = "";
    public List<MultiplayerPlayerSpec> playerSpecs = new List<MultiplayerPlayerSpec>();
    public List<int> zzz_teamPlayerCounts = new List<int>(); // Deprecated
    public string scenarioName = "";
    public List<int> scenarioPlayerCountOrder = new List<int>();
    public List<MultiplayerTeamSpec> teamSpecs = new List<MultiplayerTeamSpec>();

    /// <summary>
    /// scenarioId must be set before scenarioName is looked up from it; players and victory
    /// conditions are then rebuilt from the same scenario data.
    /// </summary>
    public void InitCampaign(ScenarioData scenarioData)
    {
        fogOfWar = GameSettingFogOfWar.ON;
        scenarioId = scenarioData.scenarioId;
        scenarioName = Lexicon.GetName(scenarioId);
        hostUId = ProjectRomeUser.me.GetUniqueId();
        // One generated value goes to both fields, so the invite code and the private password
        // stay identical.
        privateGamePassword = gameId = ResourceSingleton<MultiplayerManager>.Instance.GeneratePrivatePassword();
        ProcessScenarioPlayers(scenarioData);
        ProcessScenarioVictoryConditions(scenarioData);
    }

    /// <summary>
    /// gameId is copied from privateGamePassword, so the password must already be set; if it is
    /// still empty, the game id is empty too.
    /// </summary>
    public void Init()
    {
		// Clearing first means repeated Init calls replace the mod list rather than appending
		// duplicates.
		modIds.Clear();
		modIds.AddRange(ProjectRomeUser.me.GetLastSelectedMultiplayerModIds());
        hostUId = ProjectRomeUser.me.GetUniqueId();
        gameId = privateGamePassword;
	}

	/// <summary>
	/// Always rebuilds a single group from the NORMAL difficulty conditions, whatever the
	/// difficulty field holds, and discards any groups already present.
	/// </summary>
	public void ProcessScenarioVictoryConditions(ScenarioData scenarioData)
    {
        victoryConditionGroups.Clear();
        victoryConditionGroups.Add(new ScenarioVictoryConditionGroup());

        foreach (ScenarioVictoryConditionInfo info in scenarioData.GetVictoryConditions(ScenarioDifficulty.NORMAL))
        {
            // Adds a clone of each condition instead of the scenario's own instance.
            victoryConditionGroups[0].victoryConditionInfos.Add(info.Clone());
        }
    }

    /// <summary>
    /// Fills one of two layouts. When the scenario has teams, each team gets its own spec list and
    /// the flat playerSpecs list stays empty. For example, 2 teams of 3 give two teamSpecs, each
    /// with playerIndex 0 to 2 and teamId 0 or 1. Without teams, there is one flat spec per
    /// scenario player, and its teamId is taken from that player.
    /// </summary>
    public void ProcessScenarioPlayers(ScenarioData scenarioData)
    {
        Debug.LogFormat("ProcessScenarioPlayers");
        playerSpecs.Clear();
        teamSpecs.Clear();

        if (scenarioData.teams.Count > 0)
        {
            for (int i = 0; i < scenarioData.teams.Count; ++i)
            {
                MultiplayerTeamSpec teamSpec = new MultiplayerTeamSpec();
                teamSpecs.Add(teamSpec);

                for (int j = 0; j < scenarioData.teams[i].players.Count; ++j)
                {
                    teamSpec.playerSpecs.Add(new MultiplayerPlayerSpec()
                    {
                        playerIndex = j,
                        teamId = i
                    });
                }
            }
            // Because of this return, the summary log at the end is written only for the flat,
            // team-less branch.
            return;
        }
        else
        {
            for (int i = 0; i < scenarioData.players.Count; ++i)
            {
                ScenarioPlayer player = scenarioData.players[i];
                playerSpecs.Add(new MultiplayerPlayerSpec()
                {
                    playerIndex = i,
                    teamId = player.teamId
                });
            }
        }
        Debug.LogFormat("ProcessScenarioPlayers - teams: {0}, players: {1}", teamSpecs.Count, playerSpecs.Count);
    }

    /// <summary>
    /// A positive time limit selects the time-limit groups; zero or a negative value falls back to
    /// the normal groups.
    /// </summary>
    public List<ScenarioVictoryConditionGroup> GetVictoryConditionGroups()
    {
        if(timeLimitInMonths > 0)
        {
            return timeLimitVictoryConditionGroups;
        }
        return victoryConditionGroups;
    }

    /// <summary>
    /// The room's size. Team games leave the flat player list empty, so each team's players are counted too.
    /// </summary>
    public int GetPlayerCount()
    {
        int playerCount = playerSpecs.Count;
        foreach(var team in teamSpecs)
        {
            playerCount += team.playerSpecs.Count;
        }
        return playerCount;
    }

    /// <summary>
    /// Built-in scenario types are named from the lexicon by scenarioId, and random maps get a
    /// translated label. Any other type uses the stored scenarioName, or a placeholder when that
    /// name is null or empty.
    /// </summary>
    public string GetScenarioName()
    {
        switch (scenarioGameType)
        {
            case ScenarioGame.Type.Core:
            case ScenarioGame.Type.Core_Multiplayer_Coop1:
            case ScenarioGame.Type.Core_DLC1:
                return Lexicon.GetName(scenarioId);
            case ScenarioGame.Type.Random:
                return I2.Loc.LocalizationManager.GetTranslation("NewScenario_TerrainTypeRandom");
            default:
                if (!string.IsNullOrEmpty(scenarioName))
                {
                    return scenarioName;
                }
                return "[Unknown scenario]";
        }
    }

    public string GetInviteCode()
    {
        return ReusableData.FormatString("{0}{1}", INVITE_PREFIX, gameId);
    }

    #region Serialisation

    /// <summary>
    /// Serialises into the upload buffer held by SaveGameManager, then copies only the bytes
    /// written, so unused space at the buffer's tail is not included in the Base64 text.
    /// </summary>
    public string GetSerialisationStr()
    {
        byte[] buffer = ResourceSingleton<SaveGameManager>.Instance.tempMultiplayerUploadBuffer;
        int length = SerialiseUtils.GetSerialisation(this, buffer);
        byte[] subBuffer = new byte[length];
        Buffer.BlockCopy(buffer, 0, subBuffer, 0, length);
        return Convert.ToBase64String(subBuffer);
    }

    /// <summary>
    /// This order is the wire format and must match Deserialise field for field; all fields are
    /// written unconditionally at the current layout.
    /// </summary>
    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(bundleVersion, buffer, offset);
        offset = DataEncoder.Encode(version, buffer, offset);
        offset = DataEncoder.Encode(gameId, buffer, offset);
        // Still written even though it is marked deprecated, so that every later field keeps its
        // position in the stream.
        offset = DataEncoder.Encode(zzz_gameType, buffer, offset);
        offset = DataEncoder.Encode(scenarioGameType, buffer, offset);
        offset = DataEncoder.Encode(scenarioId, buffer, offset);
        offset = DataEncoder.Encode(scenarioFilename, buffer, offset);
        offset = DataEncoder.Encode(scenarioPublishedFileId, buffer, offset);
        offset = DataEncoder.EncodeObj(mapGenerationSettings, buffer, offset);
        offset = DataEncoder.Encode(modIds, buffer, offset);
        offset = DataEncoder.Encode(modTypes, buffer, offset);
        offset = DataEncoder.EncodeList(playerSpecs, buffer, offset);
        offset = DataEncoder.Encode(scenarioName, buffer, offset);
        offset = DataEncoder.EncodeList(victoryConditionGroups, buffer, offset);
        offset = DataEncoder.EncodeList(timeLimitVictoryConditionGroups, buffer, offset);
        offset = DataEncoder.Encode(difficulty, buffer, offset);
        offset = DataEncoder.Encode(marketSetting, buffer, offset);
        offset = DataEncoder.Encode(fogOfWar, buffer, offset);
        offset = DataEncoder.Encode(timeLimitInMonths, buffer, offset);
        offset = DataEncoder.Encode(isPrivateGame, buffer, offset);
        offset = DataEncoder.Encode(scenarioPlayerCountOrder, buffer, offset);
        offset = DataEncoder.Encode(privateGamePassword, buffer, offset);
        offset = DataEncoder.Encode(hostUId, buffer, offset);
        offset = DataEncoder.EncodeList(teamSpecs, buffer, offset);
        offset = DataEncoder.Encode(isDLC1Enabled, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Fields gated on bundleVersion are skipped when the data predates them and keep the value
    /// they already had. For example, with bundleVersion 1400, modTypes and isDLC1Enabled are read,
    /// while timeLimitInMonths and timeLimitVictoryConditionGroups are not.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out bundleVersion, buffer, offset);
        offset = DataEncoder.Decode(out version, buffer, offset);
        // Recorded after the version is read and before any nested objects are decoded.
        currentDeserialiseBundleVersion = bundleVersion;
        offset = DataEncoder.Decode(out gameId, buffer, offset);
        offset = DataEncoder.Decode(out zzz_gameType, buffer, offset);
        offset = DataEncoder.Decode(out scenarioGameType, buffer, offset);
        offset = DataEncoder.Decode(out scenarioId, buffer, offset);
        offset = DataEncoder.Decode(out scenarioFilename, buffer, offset);
        offset = DataEncoder.Decode(out scenarioPublishedFileId, buffer, offset);
        offset = DataEncoder.DecodeObj(out mapGenerationSettings, buffer, offset);
        offset = DataEncoder.Decode(out modIds, buffer, offset);
        if (bundleVersion >= 1368)
        {
            offset = DataEncoder.Decode(out modTypes, buffer, offset);
        }
        offset = DataEncoder.DecodeList(out playerSpecs, buffer, offset);
        offset = DataEncoder.Decode(out scenarioName, buffer, offset);
        // Set before the victory condition groups are decoded, so the version is in place while
        // their entries are read.
        ScenarioVictoryConditionInfo.currentDeserialiseBundleVersion = bundleVersion;
        offset = DataEncoder.DecodeList(out victoryConditionGroups, buffer, offset);
        if (bundleVersion >= 1470)
        {
            offset = DataEncoder.DecodeList(out timeLimitVictoryConditionGroups, buffer, offset);
        }
        offset = DataEncoder.Decode(out difficulty, buffer, offset);
        offset = DataEncoder.Decode(out marketSetting, buffer, offset);
        offset = DataEncoder.Decode(out fogOfWar, buffer, offset);
        if (bundleVersion >= 1465)
        {
            offset = DataEncoder.Decode(out timeLimitInMonths, buffer, offset);
        }
        offset = DataEncoder.Decode(out isPrivateGame, buffer, offset);
        offset = DataEncoder.Decode(out scenarioPlayerCountOrder, buffer, offset);
        offset = DataEncoder.Decode(out privateGamePassword, buffer, offset);
        offset = DataEncoder.Decode(out hostUId, buffer, offset);
        offset = DataEncoder.DecodeList(out teamSpecs, buffer, offset);
        if (bundleVersion >= 1390)
        {
            offset = DataEncoder.Decode(out isDLC1Enabled, buffer, offset);
        }
        return offset;
    }

    #endregion Serialisation
}
