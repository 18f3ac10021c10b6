using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a scenario's metadata, its ScenarioData and the shared game buffer. The byte layout
/// depends on bundleVersion.
/// </summary>
public class ScenarioGame : ISerialisable
{
	/////////////////////////////////////////////////////////////
	// Constants:
	/////////////////////////////////////////////////////////////

	// Built-In Workshop Item Tags
	public const string coreTag = "Map";
	/// <summary>
	/// Set by RefreshBuiltInTags from the player count. One player gives Peaceful and more than one
	/// gives Military.
	/// </summary>
	public const string peacefulPlayerCountTag = "Peaceful";
	public const string militaryPlayerCountTag = "Military";

	/// <summary>
	/// Scenarios types
	/// </summary>
	public enum Type : byte
	{
		/// <summary>
		/// Core game
		/// </summary>
		Core,
		/// <summary>
		/// Created/modified by the player
		/// </summary>
		User,
		/// <summary>
		/// Created/modified by the player. Exported to the workshop
		/// </summary>
		Workshop,
		Core_Multiplayer_Coop1,
		/// <summary>
		/// A frontier combination scenario map
		/// </summary>
		Frontier,
		/// <summary>
		/// A campaign level
		/// </summary>
		Challenge,
		Core_DLC1,
		/// <summary>
		/// Sandbox
		/// </summary>
		Sandbox,
		/// <summary>
		/// Random map generator
		/// </summary>
		Random,
		/// <summary>
		/// Multiplayer Start Positions
		/// </summary>
		Core_Multiplayer
	}

	/////////////////////////////////////////////////////////////

	public Type type;

	/// <summary>
	/// An internal ID that is assigned to the scenario
	/// </summary>
	public int id;

	/// <summary>
	/// The filename of the save game
	/// </summary>
	public string filename;
	
	/// <summary>
	/// The name of the scenario
	/// </summary>
	public string title;

	/// <summary>
	/// A player-defined description for the scenario
	/// </summary>
	public string description;

	/// <summary>
	/// Used to tell how old the scenario is
	/// </summary>
	public int bundleVersion;

	/// <summary>
	/// This is a little icon graphic that lets the player know what the
	/// scenario is about.
	/// </summary>
	public Texture2D thumbnail;

	/// <summary>
	/// The date at which this scenario was last modified
	/// </summary>
	public DateTime modifiedTimestamp;

	/// <summary>
	/// The date at which this scenario was created
	/// </summary>
	public DateTime createdTimestamp;

	/// <summary>
	/// The date at which this scenario was last saved/published
	/// Only used if the scenario is a workshop item
	/// </summary>
	public DateTime publishedTimestamp;

	/// <summary>
	/// The scenario data
	/// </summary>
	public ScenarioData scenarioData;

	public List<ScenarioGameVerificationError> tempVerificationErrors;

	/// <summary>
	/// True if this scenario has been verified.
	/// </summary>
	public bool isVerifiedPlayable;

	/// <summary>
	/// ID issued by the workshop if this scenario is a workshop item
	/// Is a uint64 according to Steamworks SDK.
	/// </summary>
	public ulong workshopPublishedFileId;

	/// <summary>
	/// False if the scenario was saved at a newer, unsupported bundle version
	/// </summary>
	public bool isValidBundle;

	public byte workshopVisibility;

	public List<string> workshopTags;

	public static byte[] scenarioTerrainDataBuffer;

	//////////

	/// <summary>
	/// True if only the scenario data was loaded, without the terrain data
	/// </summary>
	public bool isMetaOnly;

	/// <summary>
	/// Details the file that the scenario was saved in
	/// </summary>
	public ScenarioFile scenarioFile;

	/// <summary>
	/// A new scenario has empty strings and carries only the core tag.
	/// </summary>
	public ScenarioGame()
	{
		title = "";
		description = "";
		scenarioData = new ScenarioData();
		workshopTags = new List<string> { coreTag };
	}

	public bool HasUnpublishedChanges()
	{
		// A gap of more than 5 seconds counts as unpublished. For example, modified at 10:00:07
		// and published at 10:00:00 gives 7 s, which returns true; a 3 s gap returns false. A
		// publish time later than the modified time gives a negative gap, which returns false.
		double secondsOutOfSync = modifiedTimestamp.Subtract(publishedTimestamp).TotalSeconds;
		return (secondsOutOfSync > 5);
	}

	public void RefreshBuiltInTags()
	{
		// With zero players, only the core tag is kept.
		workshopTags.Clear();
		workshopTags.Add(coreTag);
		if (scenarioData.players.Count == 1)
		{
			workshopTags.Add(peacefulPlayerCountTag);
		}
		else if (scenarioData.players.Count > 1)
		{
			workshopTags.Add(militaryPlayerCountTag);
		}
	}

	public string GenerateMetadata()
	{
		ScenarioGameMetadata meta = new ScenarioGameMetadata();
		// Records the running build's bundle version, not this scenario's bundleVersion field.
		meta.bundleVersion = ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion;
		meta.playerCount = scenarioData.players.Count;
		// Victory conditions come only from NORMAL difficulty. Without that entry, the metadata
		// carries none.
		if (scenarioData.victoryConditionsDict.ContainsKey(ScenarioDifficulty.NORMAL))
		{
			meta.victoryConditions = scenarioData.victoryConditionsDict[ScenarioDifficulty.NORMAL];

			// Description strings are stored only when the scenario requires mods.
			if (scenarioData.requiredModIds.Count > 0)
			{
				foreach (ScenarioVictoryConditionInfo victoryConditionInfo in meta.victoryConditions)
				{
					meta.victoryConditionStrs.Add(new ScenarioGameMetadata.VictoryConditionStr
					{
						victoryConditionInfo 	= victoryConditionInfo,
						description 			= victoryConditionInfo.GetDescription(true)
					});
				}
			}
		}
		meta.needsDLC1 = scenarioData.isDLC1Enabled;

		return meta.EncodeToStr();
	}

	public ScenarioGameMetadata GetMetadata(string metadataStr)
	{
		ScenarioGameMetadata meta = new ScenarioGameMetadata();
		meta.DecodeFromStr(metadataStr);

		return meta;
	}

	/// <summary>
	/// Writes from offset 0, so the result is the number of bytes written.
	/// </summary>
	public int GetSerialisation(byte[] buffer)
	{
		return Serialise(buffer, 0);
	}

	/// <summary>
	/// Order must match Deserialise. Before 55, the game buffer comes ahead of the timestamp and
	/// scenarioData. From 55 on it comes last, so a metadata-only read can stop before it.
	/// </summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(id, buffer, offset);
		offset = DataEncoder.Encode(title, buffer, offset);
		offset = DataEncoder.Encode(description, buffer, offset);
		offset = DataEncoder.Encode(bundleVersion, buffer, offset);
		offset = DataEncoder.EncodeNullable(thumbnail, buffer, offset);
		offset = DataEncoder.Encode(workshopPublishedFileId, buffer, offset);
		offset = DataEncoder.Encode(workshopVisibility, buffer, offset);
		offset = DataEncoder.Encode(workshopTags, buffer, offset);
		offset = DataEncoder.Encode(createdTimestamp.Ticks, buffer, offset);
		offset = DataEncoder.Encode(publishedTimestamp.Ticks, buffer, offset);
		offset = DataEncoder.Encode(isVerifiedPlayable, buffer, offset);

		if (bundleVersion < 55)
		{
			// The whole length of the shared SaveGameManager buffer is written.
			offset = DataEncoder.Encode(ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer, buffer, offset, (int)ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer.Length);
			offset = DataEncoder.Encode(modifiedTimestamp.Ticks, buffer, offset);
			offset = DataEncoder.EncodeObj(scenarioData, buffer, offset);
		}
		else if (bundleVersion >= 55)
		{
			offset = DataEncoder.Encode(modifiedTimestamp.Ticks, buffer, offset);
			offset = DataEncoder.EncodeObj(scenarioData, buffer, offset);
			offset = DataEncoder.Encode(ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer, buffer, offset, (int)ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer.Length);
		}
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out id, buffer, offset);
		offset = DataEncoder.Decode(out title, buffer, offset);
		offset = DataEncoder.Decode(out description, buffer, offset);
		offset = DataEncoder.Decode(out bundleVersion, buffer, offset);

		// store the bundle version temporarily for use during deserialization
		SaveGame.currentDeserialiseBundleVersion = bundleVersion;

		// A file from a newer build than the one running is rejected with -1. Only id, title,
		// description and bundleVersion have been set by then. Callers must check for -1 before
		// using the result as an offset.
		isValidBundle = (bundleVersion <= ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion);

		if (!isValidBundle)
		{
			return -1;
		}

		// From 550 on, the thumbnail may be stored as null.
		if (bundleVersion >= 550)
		{
			offset = DataEncoder.DecodeNullable(out thumbnail, buffer, offset);
		}
		else
		{
			offset = DataEncoder.Decode(out thumbnail, buffer, offset);
		}

		// Older files lack the workshop fields and timestamps, so these keep whatever values the
		// object already held.
		if (bundleVersion >= 537)
		{
			offset = DataEncoder.Decode(out workshopPublishedFileId, buffer, offset); 
			offset = DataEncoder.Decode(out workshopVisibility, buffer, offset);
			offset = DataEncoder.Decode(out workshopTags, buffer, offset);
			offset = DataEncoder.Decode(out long createdTimestampTicks, buffer, offset);
			createdTimestamp = new DateTime(createdTimestampTicks);
			offset = DataEncoder.Decode(out long publishedTimestampTicks, buffer, offset);
			publishedTimestamp = new DateTime(publishedTimestampTicks);
		}

		if (bundleVersion >= 540)
		{
			offset = DataEncoder.Decode(out isVerifiedPlayable, buffer, offset);
		}
		
		if (bundleVersion < 55)
		{
			// In this older layout the buffer comes before the timestamp and scenarioData. A
			// metadata-only read therefore returns without loading either of them.
			if (isMetaOnly)
			{
				return offset;
			}
			
			int startBufferPos = offset;
			offset = DataEncoder.DecodeBytes(ref ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer, buffer, offset);
			// Records how many input bytes the buffer took up. This is set only for pre-55 files.
			ResourceSingleton<SaveGameManager>.Instance.lastTempGameBufferLength = (offset - startBufferPos);
			offset = DataEncoder.Decode(out long modifiedTimestampTicks, buffer, offset);
			modifiedTimestamp = new DateTime(modifiedTimestampTicks);
			offset = DataEncoder.DecodeObj(out scenarioData, buffer, offset);
		}
		else if (bundleVersion >= 55)
		{
			offset = DataEncoder.Decode(out long modifiedTimestampTicks, buffer, offset);
			modifiedTimestamp = new DateTime(modifiedTimestampTicks);
			offset = DataEncoder.DecodeObj(out scenarioData, buffer, offset);

			// From 55 on, a metadata-only read still gets the timestamp and scenarioData and skips
			// only the game buffer.
			if (isMetaOnly)
			{
				return offset;
			}
			
			offset = DataEncoder.DecodeBytes(ref ResourceSingleton<SaveGameManager>.Instance.tempGameBuffer, buffer, offset);
		}

		return offset;
	}
}
