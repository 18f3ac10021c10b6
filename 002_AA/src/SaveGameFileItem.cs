using System;
using UnityEngine;

public class SaveGameFileItem
{
	public SaveGame.Type type;

	/// <summary>
	/// The name of the file.
	/// </summary>
	public string filename;

	/// <summary>
	/// Used to tell how old a save game is. Old ones
	/// will be discarded.
	/// </summary>
	public int bundleVersion;

	/// <summary>
	/// This is a little icon graphic that lets the player know what the save is
	/// about.
	/// </summary>
	public Texture2D thumbnail;

	/// <summary>
	/// This is the save game's name, as given by the user.
	/// </summary>
	public string name;

	/// <summary>
	/// The time (number of ticks) since Rome began at the time of saving.
	/// </summary>
	public int gameTimestamp;

	/// <summary>
	/// This is the time at which the save game was created by the user.
	/// </summary>
	public DateTime userTimestamp;

	public ScenarioData scenarioData;

	public bool hasLoadReplayAvailable;

	/// <summary>
	/// Builds a listing entry from a loaded save, so the menu can show saves without keeping the
	/// SaveGame objects.
	/// </summary>
	public static SaveGameFileItem CreateFromSaveGame(SaveGame.Type type, SaveGame saveGame)
	{
		SaveGameFileItem item = new SaveGameFileItem
		{
			type = type,
			filename = saveGame.filename,
			bundleVersion = saveGame.bundleVersion,
			name = saveGame.name,
			gameTimestamp = saveGame.gameTicks,
			userTimestamp = saveGame.userTimestamp,
			scenarioData = saveGame.scenarioData,
			hasLoadReplayAvailable = (saveGame.previousGameData.lastLoadGameData.Length != 0)
		};
		// The item gets its own texture of the same size, in ARGB32 with no mipmaps, rather than
		// sharing the save's texture.
		item.thumbnail = new Texture2D(saveGame.thumbnail.width, saveGame.thumbnail.height, TextureFormat.ARGB32, false);
		try
		{
			Graphics.CopyTexture(saveGame.thumbnail, item.thumbnail);
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogException(ex);
		}
		return item;
	}

	public override string ToString()
	{
		return "filename:" + filename + ", name:" + name;
	}
}
