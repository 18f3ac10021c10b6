/*
 * The user's save games, kept as ".colonistsgame" files in persistentDataPath/Saves: listing
 * (newest first), reading the header only for the lists, reading a whole save for a load, writing
 * the running game, deleting, and autosaving every ProjectRomeUser.me.autoSaveInterval minutes of
 * play into autoSaveCount rotating files. A file is gzip of: int header length, the SaveGameMeta,
 * then the SaveGame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using MiroRix.UI;
using UnityEngine;

public class SaveGameManager : ResourceSingleton<SaveGameManager>
{
	public const string EXTENSION = ".colonistsgame";
	const string AUTOSAVE_NAME = "Autosave";

	/// <summary>
	/// The same value as SaveGame.currentDeserialiseBundleVersion.
	/// </summary>
	public static int currentDeserialiseBundleVersion
	{
		get { return SaveGame.currentDeserialiseBundleVersion; }
		set { SaveGame.currentDeserialiseBundleVersion = value; }
	}

	/// <summary>
	/// True while a custom (user or workshop) scenario written by bundle 1164 is loaded: that build
	/// wrote its terrain and flora data in the newer layout while marking it older.
	/// </summary>
	public static bool isWeird1164CustomScenarioBug;

	/// <summary>
	/// The game state shared with ScenarioGame, which writes and reads it whole.
	/// </summary>
	public byte[] tempGameBuffer = new byte[0];
	public int lastTempGameBufferLength;
	public byte[] tempUserCommandSetBuffer = new byte[1 << 16];
	public byte[] tempMultiplayerUploadBuffer = new byte[1 << 20];

	/// <summary>
	/// A save was written or deleted: its file name, or null when the whole list changed.
	/// </summary>
	public event Action<string> onSaveGamesChanged;

	byte[] writeBuffer = new byte[1 << 20];
	Game lastSavedGame;
	int lastSavedGameTick = -1;
	float autosaveTimer;

	#region Paths

	public string GetSaveGameDirectory()
	{
		string path = Path.Combine(Application.persistentDataPath, "Saves");
		Directory.CreateDirectory(path);
		return path;
	}

	string GetPath(SaveGameFile file)
	{
		if (file.type == SaveGame.Type.BUG_REPORT)
			return Path.Combine(BugReportManager.GetUserBugReportDirectory(), file.folder ?? "", file.filename);
		return Path.Combine(string.IsNullOrEmpty(file.folder) ? GetSaveGameDirectory() : file.folder, file.filename);
	}

	public string GetSubmitScoreSavePath()
	{
		return Path.Combine(GetSaveGameDirectory(), "_submit" + EXTENSION);
	}

	#endregion

	#region Listing and reading

	/// <summary>
	/// The user's saves, most recently written first.
	/// </summary>
	public List<SaveGameFile> GetSaveGameFiles()
	{
		List<SaveGameFile> files = new List<SaveGameFile>();
		foreach (FileInfo fileInfo in new DirectoryInfo(GetSaveGameDirectory()).GetFiles("*" + EXTENSION))
		{
			files.Add(new SaveGameFile { type = SaveGame.Type.USER, filename = fileInfo.Name, timestamp = fileInfo.LastWriteTime });
		}
		files.Sort((a, b) => b.timestamp.CompareTo(a.timestamp));
		return files;
	}

	public SaveGameFile GetMostRecentSaveGameFile()
	{
		List<SaveGameFile> files = GetSaveGameFiles();
		return files.Count > 0 ? files[0] : null;
	}

	/// <summary>
	/// The user's save of that name, or, for a path to a file elsewhere, that file; null if there is
	/// no such file.
	/// </summary>
	public SaveGameFile GetSaveGameFile(string filename)
	{
		if (string.IsNullOrEmpty(filename))
			return null;
		string name = Path.GetFileName(filename);
		string folder = Path.GetDirectoryName(filename);
		if (string.IsNullOrEmpty(folder))
			return GetSaveGameFiles().Find(file => string.Equals(file.filename, name, StringComparison.OrdinalIgnoreCase));
		if (!File.Exists(filename))
			return null;
		return new SaveGameFile { type = SaveGame.Type.USER, folder = folder, filename = name, timestamp = File.GetLastWriteTime(filename) };
	}

	/// <summary>
	/// The header of a save; folder null means the user's saves folder. Null if unreadable.
	/// </summary>
	public SaveGameMeta GetSaveGameMeta(string filename, string folder)
	{
		string path = Path.Combine(folder ?? GetSaveGameDirectory(), filename);
		try
		{
			using (GZipStream stream = new GZipStream(File.OpenRead(path), CompressionMode.Decompress))
			{
				byte[] lengthBytes = new byte[4];
				stream.ReadExactly(lengthBytes, 0, 4);
				byte[] metaBytes = new byte[BitConverter.ToInt32(lengthBytes, 0)];
				stream.ReadExactly(metaBytes, 0, metaBytes.Length);
				SaveGameMeta meta = new SaveGameMeta();
				meta.Deserialise(metaBytes, 0);
				return meta;
			}
		}
		catch (Exception e)
		{
			Debug.LogWarningFormat("Couldn't read save game meta of {0}: {1}", path, e.Message);
			return null;
		}
	}

	/// <summary>
	/// The whole save, or null if the file can't be read. A save from a newer build keeps only its
	/// bundleVersion (Game's load refuses it).
	/// </summary>
	public SaveGame GetSaveGame(SaveGameFile saveGameFile)
	{
		string path = GetPath(saveGameFile);
		try
		{
			byte[] data = null;
			using (FileStream fileStream = File.OpenRead(path))
			{
				Decompress(fileStream, ref data);
			}
			int offset = 4 + BitConverter.ToInt32(data, 0);
			SaveGame saveGame = new SaveGame();
			isWeird1164CustomScenarioBug = false;
			saveGame.Deserialise(data, offset);
			saveGame.filename = saveGameFile.filename;
			return saveGame;
		}
		catch (Exception e)
		{
			Debug.LogErrorFormat("Couldn't read save game {0}: {1}", path, e);
			return null;
		}
		finally
		{
			currentDeserialiseBundleVersion = Game.LATEST_BUNDLE_VERSION;
		}
	}

	/// <summary>
	/// Reads the whole gzip stream into buffer, which is grown when too small (it may stay longer
	/// than the data).
	/// </summary>
	public static void Decompress(Stream stream, ref byte[] buffer)
	{
		using (GZipStream gzip = new GZipStream(stream, CompressionMode.Decompress, true))
		using (MemoryStream memory = new MemoryStream())
		{
			gzip.CopyTo(memory);
			int length = (int)memory.Length;
			if (buffer == null || buffer.Length < length)
				buffer = new byte[length];
			Buffer.BlockCopy(memory.GetBuffer(), 0, buffer, 0, length);
		}
	}

	#endregion

	#region Writing and deleting

	/// <summary>
	/// Writes with a buffer that grows until the whole serialisation fits; returns exactly its bytes.
	/// </summary>
	public byte[] SerialiseToBytes(Func<byte[], int> serialise)
	{
		while (true)
		{
			try
			{
				int length = serialise(writeBuffer);
				byte[] bytes = new byte[length];
				Buffer.BlockCopy(writeBuffer, 0, bytes, 0, length);
				return bytes;
			}
			catch (Exception e) when ((e is IndexOutOfRangeException || e is ArgumentException) && writeBuffer.Length < (1 << 30))
			{
				writeBuffer = new byte[writeBuffer.Length * 2];
			}
		}
	}

	/// <summary>
	/// Saves the running game under saveName. An autosave goes to the first free or the oldest of
	/// the autoSaveCount autosave slots ("Autosave_1", ...) instead.
	/// </summary>
	public void WriteSaveGame(string saveName, bool isAutosave)
	{
		Game game = Game.instance;
		if (isAutosave)
			saveName = GetAutosaveSlotName(saveName);
		string filename = ToFilename(saveName) + EXTENSION;

		SaveGame saveGame = new SaveGame
		{
			filename = filename,
			name = saveName,
			gameTicks = game.gameTick,
			userTimestamp = DateTime.Now,
			scenarioData = game.scenarioData,
			thumbnail = new Texture2D(160, 90, TextureFormat.RGB24, false),
			gameData = SerialiseToBytes(buffer => game.Serialise(buffer, 0)),
		};
		if (game.lastLoadGameData != null)
		{
			saveGame.previousGameData.lastLoadGameData = game.lastLoadGameData;
			saveGame.previousGameData.userCommandSet = new UserCommandSet { bundleVersion = Game.LATEST_BUNDLE_VERSION, commands = game.userCommandQueue.processedCommands };
		}
		SaveGameMeta meta = CreateMeta(game, saveGame);

		byte[] metaBytes = SerialiseToBytes(buffer => meta.Serialise(buffer, 0));
		byte[] saveBytes = SerialiseToBytes(buffer => saveGame.Serialise(buffer, 0));
		string path = Path.Combine(GetSaveGameDirectory(), filename);
		using (GZipStream gzip = new GZipStream(File.Create(path), CompressionLevel.Fastest))
		{
			gzip.Write(BitConverter.GetBytes(metaBytes.Length), 0, 4);
			gzip.Write(metaBytes, 0, metaBytes.Length);
			gzip.Write(saveBytes, 0, saveBytes.Length);
		}
		Debug.LogFormat("Saved game: {0} ({1} bytes of game state)", path, saveGame.gameData.Length);

		MarkUnchanged(game);
		onSaveGamesChanged?.Invoke(null);
	}

	SaveGameMeta CreateMeta(Game game, SaveGame saveGame)
	{
		SaveGameMeta meta = new SaveGameMeta
		{
			bundleVersion = saveGame.bundleVersion,
			version = ResourceSingleton<ProjectRomeSettings>.Instance.version,
			thumbnail = saveGame.thumbnail,
			gameTicks = saveGame.gameTicks,
			scenarioId = game.scenarioData != null ? game.scenarioData.scenarioId : ScenarioID._NO_SCENARIO,
			isSandbox = game.isSandbox,
			isNetworkGame = game.networkMode == Game.NetworkMode.NETWORKED,
			multiplayerGameSettings = game.multiplayerGameSettings,
		};
		if (game.isSandbox)
			meta.gameType = SaveGameMeta.GameType.Sandbox;
		else if (game.isFrontierValid)
		{
			meta.gameType = SaveGameMeta.GameType.Frontier;
			meta.gameTitle = game.activeFrontierId;
		}
		else if (game.isChallengeEnabled)
			meta.gameType = SaveGameMeta.GameType.Challenge;
		else if (game.publishedFileId != 0)
			meta.gameType = SaveGameMeta.GameType.Workshop;
		else if (game.scenarioData == null || meta.scenarioId == ScenarioID._RANDOM)
			meta.gameType = SaveGameMeta.GameType.Random;
		else if (meta.scenarioId <= ScenarioID._RANDOM)
			meta.gameType = SaveGameMeta.GameType.Local;
		else
			meta.gameType = meta.scenarioId.GetScenarioGameType() == ScenarioGame.Type.Core_DLC1 ? SaveGameMeta.GameType.DLC : SaveGameMeta.GameType.Core;
		return meta;
	}

	static string ToFilename(string name)
	{
		foreach (char c in Path.GetInvalidFileNameChars())
			name = name.Replace(c, '_');
		return name;
	}

	string GetAutosaveSlotName(string saveName)
	{
		int count = Mathf.Max(1, ProjectRomeUser.me.autoSaveCount);
		string oldestName = null;
		DateTime oldest = DateTime.MaxValue;
		for (int i = 1; i <= count; i++)
		{
			string name = saveName + "_" + i;
			string path = Path.Combine(GetSaveGameDirectory(), ToFilename(name) + EXTENSION);
			if (!File.Exists(path))
				return name;
			DateTime written = File.GetLastWriteTime(path);
			if (written < oldest)
			{
				oldest = written;
				oldestName = name;
			}
		}
		return oldestName;
	}

	public void DeleteSaveGame(SaveGameFile saveGameFile)
	{
		string path = GetPath(saveGameFile);
		if (File.Exists(path))
			File.Delete(path);
		onSaveGamesChanged?.Invoke(saveGameFile.filename);
	}

	public void DeleteAllSaveGames()
	{
		foreach (SaveGameFile saveGameFile in GetSaveGameFiles())
			File.Delete(GetPath(saveGameFile));
		onSaveGamesChanged?.Invoke(null);
	}

	#endregion

	#region Changes and autosave

	/// <summary>
	/// True unless the game was just saved or loaded and has not ticked since.
	/// </summary>
	public bool HasChangedSinceSave(Game game)
	{
		return game != lastSavedGame || game.gameTick != lastSavedGameTick;
	}

	/// <summary>
	/// The game as it is now counts as saved (Game calls it after a load).
	/// </summary>
	public void MarkUnchanged(Game game)
	{
		lastSavedGame = game;
		lastSavedGameTick = game.gameTick;
	}

	void Update()
	{
		int interval = ProjectRomeUser.me.autoSaveInterval;
		if (Game.instance == null || CoreManager.instance == null || CoreManager.instance.mode != CoreManager.Mode.GAMEPLAY || CoreManager.instance.IsPaused() || interval == int.MaxValue)
		{
			return;
		}
		autosaveTimer += Time.unscaledDeltaTime;
		if (autosaveTimer < interval * 60f)
		{
			return;
		}
		autosaveTimer = 0f;
		if (WindowManager.instance == null)
		{
			WriteSaveGame(AUTOSAVE_NAME, true);
			return;
		}
		WindowManager.instance.OpenWindowOverlay<SavingGameWindow>(new SavingGameWindowParams
		{
			saveName = AUTOSAVE_NAME,
			isAutosave = true,
			message = I2.Loc.LocalizationManager.GetTranslation("AutoSaving"),
		});
	}

	#endregion
}
