using System;
using UnityEngine;

/// <summary>
/// A saved game: the header the load and replay windows show (name, bundle version, ticks, time of
/// saving, scenario, thumbnail), the game state as Game.Serialise wrote it, and the state at the
/// game's last load with the commands played since, from which the game can be replayed.
/// </summary>
public class SaveGame : ISerialisable
{
	/// <summary>
	/// Where the file lives: the user's saves folder or a bug report's folder.
	/// </summary>
	public enum Type
	{
		USER,
		BUG_REPORT
	}

	/// <summary>
	/// The game as it was at its last load (or start) and the user commands processed since then.
	/// An empty lastLoadGameData means no replay is available.
	/// </summary>
	public class PreviousGameData : ISerialisable
	{
		public byte[] lastLoadGameData = new byte[0];
		public UserCommandSet userCommandSet = new UserCommandSet();

		public int Serialise(byte[] buffer, int offset)
		{
			offset = DataEncoder.Encode(lastLoadGameData, buffer, offset, lastLoadGameData.Length);
			offset = DataEncoder.EncodeObj(userCommandSet, buffer, offset);
			return offset;
		}

		public int Deserialise(byte[] buffer, int offset)
		{
			offset = DataEncoder.Decode(out lastLoadGameData, buffer, offset);
			offset = DataEncoder.DecodeObj(out userCommandSet, buffer, offset);
			return offset;
		}
	}

	/// <summary>
	/// The bundle version of the data being read now (a save, scenario or command set); versioned
	/// Deserialise methods read newer fields only from the version that added them.
	/// </summary>
	public static int currentDeserialiseBundleVersion = Game.LATEST_BUNDLE_VERSION;

	/// <summary>
	/// The file name, with extension; set when the file is read or written, not saved in it.
	/// </summary>
	public string filename;

	public int bundleVersion = Game.LATEST_BUNDLE_VERSION;

	/// <summary>
	/// The name the user gave the save.
	/// </summary>
	public string name;

	public int gameTicks;

	public DateTime userTimestamp;

	public ScenarioData scenarioData;

	public Texture2D thumbnail;

	/// <summary>
	/// The game state, exactly as long as Game.Serialise wrote it.
	/// </summary>
	public byte[] gameData = new byte[0];

	public PreviousGameData previousGameData = new PreviousGameData();

	/// <summary>
	/// The bundle version comes first and is published before anything else is read. A save from a
	/// newer build stops there (the rest is in a layout this build does not know).
	/// </summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(bundleVersion, buffer, offset);
		offset = DataEncoder.Encode(name, buffer, offset);
		offset = DataEncoder.Encode(gameTicks, buffer, offset);
		offset = DataEncoder.Encode(userTimestamp.Ticks, buffer, offset);
		offset = DataEncoder.EncodeObj(scenarioData, buffer, offset);
		offset = DataEncoder.Encode(thumbnail, buffer, offset);
		offset = DataEncoder.Encode(gameData, buffer, offset, gameData.Length);
		offset = DataEncoder.EncodeObj(previousGameData, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out bundleVersion, buffer, offset);
		currentDeserialiseBundleVersion = bundleVersion;
		if (bundleVersion > Game.LATEST_BUNDLE_VERSION)
		{
			return offset;
		}
		offset = DataEncoder.Decode(out name, buffer, offset);
		offset = DataEncoder.Decode(out gameTicks, buffer, offset);
		offset = DataEncoder.Decode(out long userTimestampTicks, buffer, offset);
		userTimestamp = new DateTime(userTimestampTicks);
		offset = DataEncoder.DecodeObj(out scenarioData, buffer, offset);
		offset = DataEncoder.Decode(out thumbnail, buffer, offset);
		offset = DataEncoder.Decode(out gameData, buffer, offset);
		offset = DataEncoder.DecodeObj(out previousGameData, buffer, offset);
		return offset;
	}

	public override string ToString()
	{
		return "SaveGame - filename:" + filename + ", name:" + name + ", bundleVersion:" + bundleVersion + ", gameTicks:" + gameTicks;
	}
}
