using System;
using System.Collections.Generic;
using System.IO;
using MiroRix.Network;
using Newtonsoft.Json;
using Steamworks;
using UnityEngine;

/// <summary>
/// The local player's profile: preferences, progress and last choices. Loaded from
/// persistentDataPath/user.json on first use of me (a fresh profile if there is none) and
/// written back by Save.
/// </summary>
public class ProjectRomeUser
{
    private const string FILENAME = "user.json";

    /// <summary>
    /// Raised when an installation (DLC) appears or disappears; see CheckInstallations.
    /// </summary>
    public static event Action onInstallationsChanged;

    private static ProjectRomeUser _me;

    public static ProjectRomeUser me
    {
        get
        {
            if (_me == null)
            {
                _me = Load();
            }
            return _me;
        }
    }

    private const string DEFAULT_NAME = "Player 1";

    /// <summary>
    /// Auto-save intervals (minutes) that ChangeAutoSaveInterval steps through; int.MaxValue is off.
    /// </summary>
    private static readonly int[] AUTO_SAVE_INTERVALS = { 1, 2, 3, 5, 10, 15, 20, 30, int.MaxValue };
    private const int MIN_AUTO_SAVE_COUNT = 1;
    private const int MAX_AUTO_SAVE_COUNT = 10;

    /// <summary>
    /// Campaign orders: a scenario unlocks when the one before it is completed.
    /// </summary>
    private static readonly ScenarioID[] BASE_CAMPAIGN = { ScenarioID.SCENARIO_TUTORIAL_UI, ScenarioID.SCENARIO_A, ScenarioID.SCENARIO_B, ScenarioID.SCENARIO_C, ScenarioID.SCENARIO_D, ScenarioID.SCENARIO_F, ScenarioID.SCENARIO_J, ScenarioID.SCENARIO_K };
    private static readonly ScenarioID[] DLC1_CAMPAIGN = { ScenarioID.SCENARIO_DLC1_A };
    private static readonly ScenarioID[] MPCOOP1_CAMPAIGN = { ScenarioID.SCENARIO_MPCOOP1_A };

    public string uniqueId = Guid.NewGuid().ToString("N");
    public string name = DEFAULT_NAME;
    public string lastSeenLatestFrontier;

    /// <summary>The build version this profile last ran; a different one shows the new version notice.</summary>
    public string lastRunVersion;

    public bool hasFreeRoadPostPlacement;
    public bool hasEightSpeed;
    public bool isEdgePanEnabled = true;
    public float edgePanSensitivityFactor = 1f;
    public bool isMiddleMouseInvertedX;
    public bool isMiddleMouseInvertedY;
    public bool isZoomInverted;
    public float zoomSensitivityFactor = 1f;
    public bool isUITextScaleLarge;
    public bool isUIAspectMatchWidth = true;
    public bool isTickDisplayed;
    public int autoSaveInterval = 5;
    public int autoSaveCount = 3;
    public bool hasCheckedMap;
    public bool hasCheckedMarketPanel;

    public bool isUnlockAll;
    public HashSet<ScenarioID> completedScenarios = new HashSet<ScenarioID>();
    public Dictionary<ScenarioID, Dictionary<ScenarioDifficulty, int>> bestTimes = new Dictionary<ScenarioID, Dictionary<ScenarioDifficulty, int>>();
    public Dictionary<string, Dictionary<ScenarioDifficulty, int>> workshopBestTimes = new Dictionary<string, Dictionary<ScenarioDifficulty, int>>();

    /// <summary>
    /// The game tick each achievement was reached at (-1 when not in a game).
    /// </summary>
    public Dictionary<AchievementID, int> achievements = new Dictionary<AchievementID, int>();

    /// <summary>
    /// Key bindings that differ from HotKeys.defaultHotkeys.
    /// </summary>
    public Dictionary<HotKeyID, KeyCode> customHotKeys = new Dictionary<HotKeyID, KeyCode>();

    /// <summary>
    /// The last settings chosen for a random map, a hosted multiplayer game and a scenario test.
    /// </summary>
    public MapGenerationSettings mapGenerationSettings = new MapGenerationSettings();
    public MultiplayerGameSettings multiplayerGameSettings = new MultiplayerGameSettings();
    public SandboxGameSettings testScenarioSandboxGameSettings = new SandboxGameSettings();
    public SandboxGameSettings sandboxGameSettings = new SandboxGameSettings();

    /// <summary>
    /// The mods (unique ids) last chosen for a game, for a new map and for a hosted multiplayer game.
    /// </summary>
    public List<string> lastSelectedModIds = new List<string>();
    public List<string> lastSelectedCreateMapModIds = new List<string>();
    public List<string> lastSelectedMultiplayerModIds = new List<string>();

    /// <summary>
    /// Best frontier result per rankings id, as the leaderboard keeps it (lower is better).
    /// </summary>
    public Dictionary<string, int> bestFrontierTimes = new Dictionary<string, int>();
    public bool hasAutoSubmittedHighScores;

    /// <summary>
    /// The victory condition group the create/edit windows change; not saved.
    /// </summary>
    [JsonIgnore]
    public ScenarioVictoryConditionGroup currentEditingVictoryConditionGroup;

    /// <summary>
    /// The player colour that completing a scenario unlocks; a scenario missing here unlocks none.
    /// </summary>
    public static readonly Dictionary<ScenarioID, PlayerColourId> scenarioPlayerColourDict = new Dictionary<ScenarioID, PlayerColourId>();

    /// <summary>
    /// Set when the last completed scenario unlocked a colour; the game complete window shows it. Not saved.
    /// </summary>
    [JsonIgnore]
    public bool wasLastScenarioCompletedNewColour;

    /// <summary>
    /// This user's leaderboard score of the frontier being played, taken before this game's
    /// result was submitted (digits; empty when there was none). Not saved.
    /// </summary>
    [JsonIgnore]
    public string prevFrontierScore;

    private bool isNewBestScore;

    private bool? lastHasDLC1;
    private bool isInviteTaken;

    private static string GetPath()
    {
        return Path.Combine(Application.persistentDataPath, FILENAME);
    }

    private static ProjectRomeUser Load()
    {
        string path = GetPath();
        if (File.Exists(path))
        {
            try
            {
                ProjectRomeUser user = JsonConvert.DeserializeObject<ProjectRomeUser>(File.ReadAllText(path));
                if (user != null) return user;
            }
            catch (Exception e)
            {
                Debug.LogError("ProjectRomeUser: unreadable " + path + ", starting a new profile: " + e.Message);
            }
        }
        return new ProjectRomeUser();
    }

    public void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(GetPath(), JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public string GetUniqueId()
    {
        return uniqueId;
    }

    public void SetName(string name)
    {
        this.name = name;
        Save();
    }

    /// <summary>
    /// A name the player chose: not empty and not the default.
    /// </summary>
    public bool HasValidName()
    {
        return !string.IsNullOrWhiteSpace(name) && name != DEFAULT_NAME;
    }

    public void ChangeFreeRoadPostPlacement(bool isOn)
    {
        hasFreeRoadPostPlacement = isOn;
        Save();
    }

    public void ChangeEightSpeed(bool isOn)
    {
        hasEightSpeed = isOn;
        Save();
    }

    public void ChangeEdgePan(bool isOn)
    {
        isEdgePanEnabled = isOn;
        Save();
    }

    public void ChangeEdgePanSensitivityFactor(float factor)
    {
        edgePanSensitivityFactor = factor;
        Save();
    }

    public void ChangeMiddleMouseInvertedX(bool isOn)
    {
        isMiddleMouseInvertedX = isOn;
        Save();
    }

    public void ChangeMiddleMouseInvertedY(bool isOn)
    {
        isMiddleMouseInvertedY = isOn;
        Save();
    }

    public void ChangeZoomInverted(bool isOn)
    {
        isZoomInverted = isOn;
        Save();
    }

    public void ChangeZoomSensitivityFactor(float factor)
    {
        zoomSensitivityFactor = factor;
        Save();
    }

    public void ChangeUITextScale(bool isLarge)
    {
        isUITextScaleLarge = isLarge;
        Save();
    }

    /// <summary>
    /// isMatchWidth: the UI scales with the screen's width rather than its height.
    /// </summary>
    public void ChangeUIAspectLockHeight(bool isMatchWidth)
    {
        isUIAspectMatchWidth = isMatchWidth;
        Save();
    }

    /// <summary>
    /// Emits "TICK_DISPLAYED_CHANGED" so the time widget follows.
    /// </summary>
    public void ChangeTickDisplayed(bool isOn)
    {
        isTickDisplayed = isOn;
        Save();
        GameEventAggregator.Emit("TICK_DISPLAYED_CHANGED", isOn);
    }

    /// <summary>
    /// Steps through AUTO_SAVE_INTERVALS, stopping at either end; off is the last step.
    /// </summary>
    public void ChangeAutoSaveInterval(int step)
    {
        int index = Array.IndexOf(AUTO_SAVE_INTERVALS, autoSaveInterval);
        if (index < 0)
        {
            index = Array.FindIndex(AUTO_SAVE_INTERVALS, i => i >= autoSaveInterval);
        }
        index = Mathf.Clamp(index + step, 0, AUTO_SAVE_INTERVALS.Length - 1);
        autoSaveInterval = AUTO_SAVE_INTERVALS[index];
        Save();
    }

    public void ChangeAutoSaveCount(int step)
    {
        autoSaveCount = Mathf.Clamp(autoSaveCount + step, MIN_AUTO_SAVE_COUNT, MAX_AUTO_SAVE_COUNT);
        Save();
    }

    public bool HasCompletedScenario(ScenarioID scenarioId)
    {
        return completedScenarios.Contains(scenarioId);
    }

    public void UnCompleteScenario(ScenarioID scenarioId)
    {
        completedScenarios.Remove(scenarioId);
        Save();
    }

    /// <summary>
    /// A scenario outside the campaigns, or the first of one, is always unlocked.
    /// </summary>
    public bool IsScenarioUnlocked(ScenarioID scenarioId)
    {
        if (isUnlockAll) return true;
        foreach (ScenarioID[] campaign in new[] { BASE_CAMPAIGN, DLC1_CAMPAIGN, MPCOOP1_CAMPAIGN })
        {
            int index = Array.IndexOf(campaign, scenarioId);
            if (index > 0) return HasCompletedScenario(campaign[index - 1]);
        }
        return true;
    }

    public ScenarioID GetLowestUnlockedUncompletedBaseScenarioId()
    {
        return GetLowestUnlockedUncompleted(BASE_CAMPAIGN);
    }

    public ScenarioID GetLowestUnlockedUncompletedDLC1ScenarioId()
    {
        return GetLowestUnlockedUncompleted(DLC1_CAMPAIGN);
    }

    public ScenarioID GetLowestUnlockedUncompletedMPCoop1ScenarioId()
    {
        return GetLowestUnlockedUncompleted(MPCOOP1_CAMPAIGN);
    }

    /// <summary>
    /// The first scenario of the campaign not completed yet; the last one when all are.
    /// </summary>
    private ScenarioID GetLowestUnlockedUncompleted(ScenarioID[] campaign)
    {
        foreach (ScenarioID scenarioId in campaign)
        {
            if (IsScenarioUnlocked(scenarioId) && !HasCompletedScenario(scenarioId)) return scenarioId;
        }
        return campaign[campaign.Length - 1];
    }

    /// <summary>
    /// Best completion time (ticks) per difficulty; null before the first completion.
    /// </summary>
    public Dictionary<ScenarioDifficulty, int> GetBestTimesDict(ScenarioID scenarioId)
    {
        bestTimes.TryGetValue(scenarioId, out Dictionary<ScenarioDifficulty, int> times);
        return times;
    }

    /// <summary>
    /// 0 when there is no time yet.
    /// </summary>
    public int GetBestTime(ScenarioID scenarioId, ScenarioDifficulty difficulty)
    {
        Dictionary<ScenarioDifficulty, int> times = GetBestTimesDict(scenarioId);
        return times != null && times.TryGetValue(difficulty, out int time) ? time : 0;
    }

    /// <summary>
    /// Best time of a workshop map, by its published file id; 0 when there is none.
    /// </summary>
    public int GetBestTime(string publishedFileId, ScenarioDifficulty difficulty)
    {
        return workshopBestTimes.TryGetValue(publishedFileId, out Dictionary<ScenarioDifficulty, int> times) && times.TryGetValue(difficulty, out int time) ? time : 0;
    }

    /// <summary>
    /// Whether the last recorded result beat the best before it; stays set until cleared.
    /// </summary>
    public bool GetIsNewBestScore()
    {
        return isNewBestScore;
    }

    public void ClearIsNewBestScore()
    {
        isNewBestScore = false;
    }

    public void UnlockAll()
    {
        isUnlockAll = true;
        Save();
    }

    public void ClearCampaignProgress()
    {
        isUnlockAll = false;
        completedScenarios.Clear();
        bestTimes.Clear();
        Save();
    }

    public bool HasAchievement(AchievementID achievementId)
    {
        return achievements.ContainsKey(achievementId);
    }

    /// <summary>
    /// Records a new achievement and emits "ACHIEVEMENT_ACHIEVED"; one already held is ignored.
    /// </summary>
    public void RegisterAchievement(AchievementID achievementId, int gameTick = -1)
    {
        if (HasAchievement(achievementId)) return;

        achievements[achievementId] = gameTick;
        Save();
        GameEventAggregator.Emit("ACHIEVEMENT_ACHIEVED");
    }

    /// <summary>
    /// DLC1 ownership as the platform's store reports it; only the Epic store is asked, every
    /// other platform answers not owned.
    /// </summary>
    public bool HasDLC1()
    {
        return ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.Epic
            && ResourceSingleton<EpicStoreManager>.Instance.hasDLC;
    }

    /// <summary>
    /// Raises onInstallationsChanged when DLC ownership differs from the last check.
    /// </summary>
    public void CheckInstallations()
    {
        bool hasDLC1 = HasDLC1();
        bool isChanged = lastHasDLC1.HasValue && lastHasDLC1.Value != hasDLC1;
        lastHasDLC1 = hasDLC1;
        if (isChanged)
        {
            onInstallationsChanged?.Invoke();
        }
    }

    /// <summary>
    /// The game the program was launched to join: Steam starts a friend who joins through the
    /// inviter's rich presence with its connect string (an "mpInvite_" invite) on the launch
    /// command line. Given out once, as the invite's game id.
    /// </summary>
    public bool TryGetMultiplayerInvite(out string inviteCode)
    {
        inviteCode = null;
        if (isInviteTaken) return false;
        isInviteTaken = true;

        SteamApps.GetLaunchCommandLine(out string commandLine, 1024);
        foreach (string arg in commandLine.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            if (arg.StartsWith(MultiplayerGameSettings.INVITE_PREFIX, StringComparison.Ordinal))
            {
                MultiplayerInvite invite = new MultiplayerInvite();
                invite.Deserialise(Convert.FromBase64String(arg.Substring(MultiplayerGameSettings.INVITE_PREFIX.Length)));
                Debug.LogFormat("Invited by {0} to {1} ({2})", invite.inviterName, invite.gameTitle, invite.gameId);
                inviteCode = invite.gameId;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Lets Steam friends join the room this player is in: the invite rides on the rich
    /// presence's connect string. The room windows take it down as they close.
    /// </summary>
    public void SetMultiplayerInvite(MultiplayerGameSettings settings, bool isNewGame)
    {
        MultiplayerInvite invite = new MultiplayerInvite()
        {
            bundleVersion = settings.bundleVersion,
            gameId = settings.gameId,
            gameTitle = settings.scenarioName,
            isNewGame = isNewGame,
            inviterName = GameNetworkManager.instance.GetMyName(),
            isDLC1 = settings.isDLC1Enabled
        };
        SteamFriends.SetRichPresence("connect", MultiplayerGameSettings.INVITE_PREFIX + invite.GetSerialisationStr());
    }

    public List<string> GetLastSelectedModIds()
    {
        return lastSelectedModIds;
    }

    public List<string> GetLastSelectedCreateMapModIds()
    {
        return lastSelectedCreateMapModIds;
    }

    public List<string> GetLastSelectedMultiplayerModIds()
    {
        return lastSelectedMultiplayerModIds;
    }

    public bool IsModLastSelected(ModEntry modEntry)
    {
        return lastSelectedModIds.Contains(modEntry.GetUniqueId());
    }

    public bool IsModLastSelectedCreateMap(ModEntry modEntry)
    {
        return lastSelectedCreateMapModIds.Contains(modEntry.GetUniqueId());
    }

    public bool IsModLastSelectedMultiplayer(ModEntry modEntry)
    {
        return lastSelectedMultiplayerModIds.Contains(modEntry.GetUniqueId());
    }

    public void ToggleLastSelectedMod(ModEntry modEntry, bool isOn)
    {
        ToggleMod(lastSelectedModIds, modEntry, isOn);
    }

    public void ToggleLastSelectedCreateMapMod(ModEntry modEntry, bool isOn)
    {
        ToggleMod(lastSelectedCreateMapModIds, modEntry, isOn);
    }

    public void ToggleLastSelectedMultiplayerMod(ModEntry modEntry, bool isOn)
    {
        ToggleMod(lastSelectedMultiplayerModIds, modEntry, isOn);
    }

    private void ToggleMod(List<string> modIds, ModEntry modEntry, bool isOn)
    {
        string id = modEntry.GetUniqueId();
        modIds.Remove(id);
        if (isOn)
        {
            modIds.Add(id);
        }
        Save();
    }

    /// <summary>
    /// Drops the chosen mods that are no longer installed.
    /// </summary>
    public void VerifyLastSelectedMods()
    {
        VerifyMods(lastSelectedModIds);
    }

    public void VerifyLastSelectedCreateMapMods()
    {
        VerifyMods(lastSelectedCreateMapModIds);
    }

    public void VerifyLastSelectedMultiplayerMods()
    {
        VerifyMods(lastSelectedMultiplayerModIds);
    }

    private void VerifyMods(List<string> modIds)
    {
        if (modIds.RemoveAll(id => ResourceSingleton<ModManager>.Instance.GetMod(id) == null) > 0)
        {
            Save();
        }
    }

    /// <summary>
    /// -1 when no result is recorded for the frontier.
    /// </summary>
    public int GetBestFrontierTime(string frontierRankingsId)
    {
        return bestFrontierTimes.TryGetValue(frontierRankingsId, out int time) ? time : -1;
    }

    /// <summary>
    /// Keeps the leaderboard's own scores of this user as the best frontier results where they
    /// beat (are lower than) the ones recorded here.
    /// </summary>
    public void ProcessLeaderboardFrontierScores(List<HighScoreEntry> myScores)
    {
        foreach (HighScoreEntry entry in myScores)
        {
            if (entry.ScenarioID == null || !int.TryParse(entry.Score, out int score)) continue;
            int best = GetBestFrontierTime(entry.ScenarioID);
            if (best < 0 || score < best)
            {
                bestFrontierTimes[entry.ScenarioID] = score;
            }
        }
        Save();
    }

    /// <summary>
    /// Once the player has a name, the best campaign times won before it are sent to the
    /// leaderboard, once.
    /// </summary>
    public void CheckAutoHighScoresSubmitted()
    {
        if (hasAutoSubmittedHighScores || !HasValidName()) return;

        var scenarioIds = new List<ScenarioID>();
        var ticksList = new List<int>();
        foreach (KeyValuePair<ScenarioID, Dictionary<ScenarioDifficulty, int>> e in bestTimes)
        {
            int best = 0;
            foreach (int ticks in e.Value.Values)
            {
                if (ticks > 0 && (best == 0 || ticks < best)) best = ticks;
            }
            if (best > 0)
            {
                scenarioIds.Add(e.Key);
                ticksList.Add(best);
            }
        }
        ResourceSingleton<HighScoreManager>.Instance.SubmitAllHighScores(scenarioIds, ticksList);
        hasAutoSubmittedHighScores = true;
        Save();
    }

    /// <summary>
    /// Records this player's finished game as GameCompleteWindow reads it (completion, campaign best
    /// times, a new colour, the frontier's previous leaderboard score) and returns the leaderboard map id
    /// and score to submit; null when the game has no leaderboard.
    /// </summary>
    public string RecordGameComplete(Game game, Player player, out int score)
    {
        int victoryTick = player.GetVictoryTick();
        score = victoryTick;
        ScenarioID scenarioId = game.scenarioData != null ? game.scenarioData.scenarioId : ScenarioID._NO_SCENARIO;
        ScenarioDifficulty difficulty = game.scenarioData != null ? game.scenarioData.difficulty : ScenarioDifficulty.NORMAL;
        string mapId = null;
        ScenarioGame.Type gameType = scenarioId.GetScenarioGameType();
        bool isScenario = scenarioId > ScenarioID._RANDOM;
        if (isScenario && (gameType == ScenarioGame.Type.Core || gameType == ScenarioGame.Type.Core_DLC1) && !game.isSandbox)
        {
            wasLastScenarioCompletedNewColour = !completedScenarios.Contains(scenarioId) && scenarioPlayerColourDict.ContainsKey(scenarioId);
            completedScenarios.Add(scenarioId);
            if (!bestTimes.TryGetValue(scenarioId, out Dictionary<ScenarioDifficulty, int> times))
            {
                bestTimes[scenarioId] = times = new Dictionary<ScenarioDifficulty, int>();
            }
            isNewBestScore = !times.TryGetValue(difficulty, out int best) || best <= 0 || victoryTick < best;
            if (isNewBestScore)
            {
                times[difficulty] = victoryTick;
            }
            mapId = ((int)scenarioId).ToString();
        }
        else if (game.publishedFileId > 0 && !game.isSandbox)
        {
            mapId = game.publishedFileId.ToString();
        }
        else if (game.isFrontierValid && !game.isSandbox)
        {
            mapId = game.activeFrontierId.ToFrontierRankingsId();
            // Score mode 1 ranks the score stored inverted, so that lower is better as for times.
            score = game.frontierScoreMode == 0 ? victoryTick : int.MaxValue - player.GetVictoryScore();
            HighScoreEntry previous = ResourceSingleton<HighScoreManager>.Instance.GetMyScore(mapId);
            prevFrontierScore = previous != null ? previous.Score : "";
            int best = GetBestFrontierTime(mapId);
            isNewBestScore = best < 0 || score < best;
            if (isNewBestScore)
            {
                bestFrontierTimes[mapId] = score;
            }
        }
        Save();
        bool isLeaderboard = mapId != null && scenarioId != ScenarioID.SCENARIO_DLC1_A && (game.scenarioData == null || !game.scenarioData.IsMilitary());
        return isLeaderboard ? mapId : null;
    }

    /// <summary>
    /// The DLC's store page.
    /// </summary>
    public void OpenDLC1Link()
    {
        Application.OpenURL("https://store.example/dlc1");
    }
}
