/*
 * The scenario (map) files: the core ones shipped in StreamingAssets/Scenarios/<type>, the user's
 * own in persistentDataPath/Scenarios, and installed workshop items (each in its own folder). A
 * ".colonistsmap" file is gzip of a ScenarioGame; reading only the metadata stops before the game
 * buffer, while a full load puts the buffer into SaveGameManager.tempGameBuffer for Game to read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Steamworks;
using UnityEngine;

public class ScenarioManager : ResourceSingleton<ScenarioManager>
{
	/// <summary>
	/// The lists the scenario windows page through; Custom is the user's maps as the scenario manager
	/// window names them.
	/// </summary>
	public enum ViewType
	{
		User,
		Core,
		Core_DLC1,
		Core_Multiplayer_Coop1,
		Core_Multiplayer,
		Custom = User
	}

	public const string EXTENSION = ".colonistsmap";

	/// <summary>
	/// The missions of each shipped campaign in order; a mission's number is its place (the UI
	/// tutorial of the base campaign is unnumbered).
	/// </summary>
	static readonly ScenarioID[] BASE_CAMPAIGN = { ScenarioID.SCENARIO_TUTORIAL_UI, ScenarioID.SCENARIO_A, ScenarioID.SCENARIO_B, ScenarioID.SCENARIO_C, ScenarioID.SCENARIO_D, ScenarioID.SCENARIO_F, ScenarioID.SCENARIO_J, ScenarioID.SCENARIO_K };
	static readonly ScenarioID[][] NUMBERED_CAMPAIGNS =
	{
		new[] { ScenarioID.SCENARIO_DLC1_A, ScenarioID.SCENARIO_DLC1_J_MES_YO, ScenarioID.SCENARIO_DLC1_M_CE_FOR_THREE, ScenarioID.SCENARIO_DLC1_EDITOR_A },
		new[] { ScenarioID.SCENARIO_MP_A },
		new[] { ScenarioID.SCENARIO_MPCOOP1_A },
	};

	static readonly ScenarioGame.Type[] CORE_TYPES = { ScenarioGame.Type.Core, ScenarioGame.Type.Core_DLC1, ScenarioGame.Type.Core_Multiplayer_Coop1, ScenarioGame.Type.Core_Multiplayer };

	List<ScenarioFile> coreScenarioFiles;
	List<ScenarioGame> coreScenarios;
	List<ScenarioFile> userScenarioFiles = new List<ScenarioFile>();
	List<ScenarioFile> workshopScenarioFiles = new List<ScenarioFile>();

	#region Directories and files

	public string GetScenarioDirectory(ScenarioGame.Type type)
	{
		if (type.IsCore())
			return Path.Combine(Application.streamingAssetsPath, "Scenarios", type.ToString());
		string path = Path.Combine(Application.persistentDataPath, "Scenarios");
		Directory.CreateDirectory(path);
		return path;
	}

	static string GetPath(ScenarioFile scenarioFile)
	{
		string root = string.IsNullOrEmpty(scenarioFile.rootDirectory) ? ResourceSingleton<ScenarioManager>.Instance.GetScenarioDirectory(scenarioFile.type) : scenarioFile.rootDirectory;
		return Path.Combine(root, scenarioFile.filename);
	}

	static List<ScenarioFile> ListFiles(ScenarioGame.Type type, string directory, ulong publishedFileId)
	{
		List<ScenarioFile> files = new List<ScenarioFile>();
		if (!Directory.Exists(directory))
			return files;
		foreach (FileInfo fileInfo in new DirectoryInfo(directory).GetFiles("*" + EXTENSION))
		{
			files.Add(new ScenarioFile { type = type, filename = fileInfo.Name, timestamp = fileInfo.LastWriteTime, rootDirectory = directory, publishedFileId = publishedFileId });
		}
		return files;
	}

	/// <summary>
	/// Re-reads the file list of the user's maps or of the installed workshop items.
	/// </summary>
	public void RefreshScenarios(ScenarioGame.Type type)
	{
		if (type == ScenarioGame.Type.User)
		{
			userScenarioFiles = ListFiles(ScenarioGame.Type.User, GetScenarioDirectory(ScenarioGame.Type.User), 0);
		}
		else if (type == ScenarioGame.Type.Workshop)
		{
			workshopScenarioFiles.Clear();
			PublishedFileId_t[] ids = new PublishedFileId_t[SteamUGC.GetNumSubscribedItems()];
			SteamUGC.GetSubscribedItems(ids, (uint)ids.Length);
			foreach (PublishedFileId_t id in ids)
			{
				string folder = ResourceSingleton<WorkshopManager>.Instance.GetWorkshopFolder(id);
				if (folder != null)
					workshopScenarioFiles.AddRange(ListFiles(ScenarioGame.Type.Workshop, folder, id.m_PublishedFileId));
			}
		}
		else if (type.IsCore())
		{
			coreScenarioFiles = null;
			coreScenarios = null;
		}
	}

	public List<ScenarioFile> GetUserScenarioFiles()
	{
		return new List<ScenarioFile>(userScenarioFiles);
	}

	public List<ScenarioFile> GetWorkshopScenarioFiles()
	{
		return workshopScenarioFiles;
	}

	public ScenarioFile GetWorkshopScenarioFile(ulong publishedFileId)
	{
		string folder = ResourceSingleton<WorkshopManager>.Instance.GetWorkshopFolder(new PublishedFileId_t(publishedFileId));
		if (folder == null)
			return null;
		List<ScenarioFile> files = ListFiles(ScenarioGame.Type.Workshop, folder, publishedFileId);
		return files.Count > 0 ? files[0] : null;
	}

	public List<ScenarioFile> GetCoreScenarioFiles()
	{
		if (coreScenarioFiles == null)
		{
			coreScenarioFiles = new List<ScenarioFile>();
			foreach (ScenarioGame.Type type in CORE_TYPES)
				coreScenarioFiles.AddRange(ListFiles(type, GetScenarioDirectory(type), 0));
		}
		return new List<ScenarioFile>(coreScenarioFiles);
	}

	#endregion

	#region Reading

	/// <summary>
	/// Reads a scenario file; metaOnly stops before the game buffer. Null if the file is missing,
	/// unreadable or from a newer build.
	/// </summary>
	ScenarioGame Read(ScenarioFile scenarioFile, bool metaOnly)
	{
		string path = GetPath(scenarioFile);
		try
		{
			byte[] data = null;
			using (FileStream stream = File.OpenRead(path))
			{
				SaveGameManager.Decompress(stream, ref data);
			}
			ScenarioGame scenarioGame = new ScenarioGame { isMetaOnly = metaOnly, type = scenarioFile.type, filename = scenarioFile.filename, scenarioFile = scenarioFile };
			if (!metaOnly)
				ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer = null;
			int offset = scenarioGame.Deserialise(data, 0);
			if (!metaOnly && ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer == null)
				ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer = new byte[0];
			if (offset < 0)
			{
				Debug.LogWarningFormat("Scenario {0} was saved by a newer build (bundle {1})", path, scenarioGame.bundleVersion);
				return null;
			}
			if (!metaOnly)
				SaveGameManager.isWeird1164CustomScenarioBug = scenarioGame.bundleVersion == 1164 && !scenarioFile.type.IsCore();
			return scenarioGame;
		}
		catch (Exception e)
		{
			if (ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer == null)
				ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer = new byte[0];
			Debug.LogErrorFormat("Couldn't read scenario {0}: {1}", path, e);
			return null;
		}
	}

	public ScenarioGame LoadScenarioGame(ScenarioFile scenarioFile)
	{
		return Read(scenarioFile, false);
	}

	public ScenarioGame LoadScenarioGame(ScenarioGame.Type type, string filename, string rootDirectory)
	{
		return Read(new ScenarioFile { type = type, filename = filename, rootDirectory = rootDirectory }, false);
	}

	public ScenarioGame GetScenarioGameMeta(ScenarioFile scenarioFile)
	{
		return Read(scenarioFile, true);
	}

	public List<ScenarioGame> GetUserScenarios()
	{
		List<ScenarioGame> scenarios = new List<ScenarioGame>();
		foreach (ScenarioFile scenarioFile in userScenarioFiles)
		{
			ScenarioGame scenarioGame = Read(scenarioFile, true);
			if (scenarioGame != null)
				scenarios.Add(scenarioGame);
		}
		return scenarios;
	}

	public ScenarioGame GetUserScenario(string filename)
	{
		return Read(new ScenarioFile { type = ScenarioGame.Type.User, filename = filename }, true);
	}

	/// <summary>
	/// The shipped scenarios' metadata (read once).
	/// </summary>
	public List<ScenarioGame> GetCoreScenarios()
	{
		if (coreScenarios == null)
		{
			coreScenarios = new List<ScenarioGame>();
			foreach (ScenarioFile scenarioFile in GetCoreScenarioFiles())
			{
				ScenarioGame scenarioGame = Read(scenarioFile, true);
				if (scenarioGame != null)
					coreScenarios.Add(scenarioGame);
			}
		}
		return coreScenarios;
	}

	/// <summary>
	/// The metadata of the shipped scenario with that id, or null.
	/// </summary>
	public ScenarioGame GetCoreScenario(ScenarioID scenarioId)
	{
		return GetCoreScenarios().Find(scenarioGame => scenarioGame.scenarioData.scenarioId == scenarioId);
	}

	/// <summary>
	/// The shipped scenario with that id read whole, its game in the shared buffer; null if none.
	/// </summary>
	public ScenarioGame LoadCoreScenarioGame(ScenarioID scenarioId)
	{
		ScenarioGame meta = GetCoreScenario(scenarioId);
		return meta != null ? Read(meta.scenarioFile, false) : null;
	}

	#endregion

	#region Scenario kinds

	/// <summary>
	/// The mission number within its campaign; 0 for the UI tutorial and unnumbered scenarios.
	/// </summary>
	public int GetScenarioIdNumber(ScenarioID scenarioId)
	{
		int index = Array.IndexOf(BASE_CAMPAIGN, scenarioId);
		if (index >= 0)
			return index;
		foreach (ScenarioID[] campaign in NUMBERED_CAMPAIGNS)
		{
			index = Array.IndexOf(campaign, scenarioId);
			if (index >= 0)
				return index + 1;
		}
		return 0;
	}

	/// <summary>
	/// A shipped scenario with more than one player (opponents to fight).
	/// </summary>
	public bool IsMilitaryScenario(ScenarioID scenarioId)
	{
		ScenarioGame scenarioGame = GetCoreScenario(scenarioId);
		return scenarioGame != null && scenarioGame.scenarioData.IsMilitary();
	}

	/// <summary>
	/// A shipped single-player scenario, won by building up (medals for time).
	/// </summary>
	public bool IsEconomicScenario(ScenarioID scenarioId)
	{
		ScenarioGame scenarioGame = GetCoreScenario(scenarioId);
		return scenarioGame != null && !scenarioGame.scenarioData.IsMilitary();
	}

	public bool IsCoreMultiplayerScenario(ScenarioID scenarioId)
	{
		ScenarioGame.Type type = scenarioId.GetScenarioGameType();
		return type == ScenarioGame.Type.Core_Multiplayer || type == ScenarioGame.Type.Core_Multiplayer_Coop1;
	}

	#endregion

	#region Writing and deleting

	/// <summary>
	/// Saves the map being edited as a scenario of the type under filename (without extension);
	/// keepWorkshopId keeps its link to a published workshop item.
	/// </summary>
	public ScenarioGame SaveScenarioGame(ScenarioGame.Type type, Game game, string filename, bool keepWorkshopId)
	{
		ScenarioGame scenarioGame = game.editorCurrentScenarioGame;
		scenarioGame.type = type;
		scenarioGame.filename = filename + EXTENSION;
		scenarioGame.scenarioFile = new ScenarioFile { type = type, filename = scenarioGame.filename };
		if (!keepWorkshopId)
			scenarioGame.workshopPublishedFileId = 0;
		if (scenarioGame.createdTimestamp == default(DateTime))
			scenarioGame.createdTimestamp = DateTime.Now;
		scenarioGame.RefreshBuiltInTags();
		Verify(scenarioGame);
		ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer = ResourceSingleton<SaveGameManager>.Instance.SerialiseToBytes(buffer => game.Serialise(buffer, 0));
		scenarioGame.isMetaOnly = false;
		WriteSave(scenarioGame, true);
		return scenarioGame;
	}

	/// <summary>
	/// Checks the map for each kind of verification error; it is playable when none is a blocker:
	/// it needs players, each with a start on dry ground, a title, and a Domination goal needs
	/// someone to dominate.
	/// </summary>
	static void Verify(ScenarioGame scenarioGame)
	{
		List<ScenarioGameVerificationError> errors = scenarioGame.tempVerificationErrors = new List<ScenarioGameVerificationError>();
		ScenarioData scenarioData = scenarioGame.scenarioData;
		List<ScenarioPlayer> players = new List<ScenarioPlayer>(scenarioData.players);
		foreach (ScenarioTeam team in scenarioData.teams)
			players.AddRange(team.players);
		if (!players.Exists(player => player.isPlayer) && scenarioData.teams.Count == 0)
			errors.Add(new ScenarioGameVerificationError { type = ScenarioGameVerificationError.Type.No_Playable_Players, level = ScenarioGameVerificationError.Level.BLOCKER });
		foreach (ScenarioPlayer player in players)
		{
			ScenarioPlayerStartMarker startMarker = player.GetStartMarker();
			FloorTileLayer layer = startMarker != null ? startMarker.occupierData.mainBaseLayer : player.hqStartingLayerRef != null ? Game.instance.floorData.GetFloorTileLayerByRef(player.hqStartingLayerRef) : null;
			if (layer == null)
			{
				errors.Add(new ScenarioGameVerificationError { type = ScenarioGameVerificationError.Type.Unset_Starting_Player_Position, level = ScenarioGameVerificationError.Level.BLOCKER, scenarioPlayer = player });
				continue;
			}
			// The headquarters stands on the start and opens onto the tile it faces.
			FloorIntVector2 entrance = layer.coord + (startMarker != null ? startMarker.occupierData.rotation : player.hqRotation);
			if (layer.IsBelowWater() || !Game.instance.floorData.IsInBounds(entrance) || Game.instance.floorData.GetLandLayer(entrance).IsBelowWater())
				errors.Add(new ScenarioGameVerificationError { type = ScenarioGameVerificationError.Type.Invalid_Starting_Player_Position, level = ScenarioGameVerificationError.Level.BLOCKER, scenarioPlayer = player });
		}
		if (string.IsNullOrWhiteSpace(scenarioGame.title))
			errors.Add(new ScenarioGameVerificationError { type = ScenarioGameVerificationError.Type.No_Title, level = ScenarioGameVerificationError.Level.BLOCKER });
		if (scenarioGame.thumbnail == null)
			errors.Add(new ScenarioGameVerificationError { type = ScenarioGameVerificationError.Type.No_Thumbnail, level = ScenarioGameVerificationError.Level.WARNING });
		bool hasVictoryConditions = false;
		foreach (List<ScenarioVictoryConditionInfo> conditions in scenarioData.victoryConditionsDict.Values)
		{
			hasVictoryConditions |= conditions.Count > 0;
			if (players.Count < 2 && conditions.Exists(condition => condition.typeId == ScenarioVictoryID.Domination) && !errors.Exists(error => error.type == ScenarioGameVerificationError.Type.Domination_No_Enemies))
				errors.Add(new ScenarioGameVerificationError { type = ScenarioGameVerificationError.Type.Domination_No_Enemies, level = ScenarioGameVerificationError.Level.BLOCKER });
			if (!scenarioData.isMarketEnabled && conditions.Exists(condition => condition.typeId == ScenarioVictoryID.Cash_Money_Balance) && !errors.Exists(error => error.type == ScenarioGameVerificationError.Type.Cash_Goal_No_Market))
				errors.Add(new ScenarioGameVerificationError { type = ScenarioGameVerificationError.Type.Cash_Goal_No_Market, level = ScenarioGameVerificationError.Level.WARNING });
		}
		if (!hasVictoryConditions)
			errors.Add(new ScenarioGameVerificationError { type = ScenarioGameVerificationError.Type.No_Victory_Conditions, level = ScenarioGameVerificationError.Level.WARNING });
		foreach (Entity entity in Game.instance.GetAllEntities())
		{
			// A mountain mine is worked from a building on the tile its info names.
			if (entity is Flora flora && flora.GetInfo() is MountainNaturalResourceMineInfo mineInfo)
			{
				FloorIntVector2 coord = flora.occupierData.mainBaseLayer.coord + FloorIntVector2.Rotate(mineInfo.buildingMainBaseLayerOffset, flora.occupierData.rotation);
				FloorTileLayer layer = Game.instance.floorData.IsInBounds(coord) ? Game.instance.floorData.GetLandLayer(coord) : null;
				if (layer == null || layer.IsBelowWater() || layer.occupier != null)
					errors.Add(new ScenarioGameVerificationError { type = ScenarioGameVerificationError.Type.Unreachable_Mountain_Mines, level = ScenarioGameVerificationError.Level.WARNING, entity = flora });
			}
		}
		foreach (string modId in scenarioData.requiredModIds)
		{
			if (ModEntry.GetTypeFromScenarioDataUniqueId(modId) == ModEntry.Type.Local)
				errors.Add(new ScenarioGameVerificationError { type = ScenarioGameVerificationError.Type.Local_Mod_Activated, level = ScenarioGameVerificationError.Level.WARNING });
		}
		scenarioGame.isVerifiedPlayable = !errors.Exists(error => error.level == ScenarioGameVerificationError.Level.BLOCKER);
	}

	/// <summary>
	/// Writes the scenario to its file at the latest bundle version; isModified stamps it as changed
	/// now. A scenario read for its metadata only gets its game buffer back from its file first.
	/// </summary>
	public void WriteSave(ScenarioGame scenarioGame, bool isModified)
	{
		ScenarioFile scenarioFile = scenarioGame.scenarioFile ?? new ScenarioFile { type = scenarioGame.type, filename = scenarioGame.filename };
		if (scenarioGame.isMetaOnly && Read(scenarioFile, false) == null)
		{
			Debug.LogErrorFormat("Couldn't rewrite scenario {0}: its file can't be read", scenarioFile);
			return;
		}
		if (isModified)
			scenarioGame.modifiedTimestamp = DateTime.Now;
		scenarioGame.bundleVersion = Game.LATEST_BUNDLE_VERSION;
		byte[] bytes = ResourceSingleton<SaveGameManager>.Instance.SerialiseToBytes(buffer => scenarioGame.Serialise(buffer, 0));
		string path = GetPath(scenarioFile);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (GZipStream gzip = new GZipStream(File.Create(path), CompressionLevel.Fastest))
		{
			gzip.Write(bytes, 0, bytes.Length);
		}
		RefreshScenarios(scenarioFile.type);
	}

	public void DeleteScenario(ScenarioGame scenarioGame)
	{
		DeleteScenario(scenarioGame.scenarioFile ?? new ScenarioFile { type = scenarioGame.type, filename = scenarioGame.filename });
	}

	public void DeleteScenario(ScenarioFile scenarioFile)
	{
		string path = GetPath(scenarioFile);
		if (File.Exists(path))
			File.Delete(path);
		RefreshScenarios(scenarioFile.type);
	}

	#endregion
}
