using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One mod found on disk: a folder holding meta.json (title, description, version), an optional
/// thumbnail.png, the codex override JSON files and an optional MapGeneration.json. A local mod
/// also keeps its Workshop publish record in .workshop.json, which is not part of its content.
/// </summary>
public class ModEntry
{
    public enum Type
    {
        Local,
        Workshop,
        Core,
        MapEmbedded
    }

    /// <summary>
    /// The mod's own description, read from meta.json.
    /// </summary>
    public class MetaData
    {
        public string title = "";
        public string description = "";
        public string version = "";
        public int versionBundle;
    }

    /// <summary>
    /// What a local mod remembers of its Workshop item.
    /// </summary>
    class PublishRecord
    {
        public ulong workshopPublishedFileId;
        public int workshopVisibility;
        public DateTime lastPublishedDateTime;
    }

    public const string META_FILENAME = "meta.json";
    public const string THUMBNAIL_FILENAME = "thumbnail.png";
    public const string MAP_GENERATION_FILENAME = "MapGeneration.json";
    public const string PUBLISH_RECORD_FILENAME = ".workshop.json";

    /// <summary>
    /// Unique ids are the mod id behind a prefix naming its type, e.g. "__EM_abc" for the
    /// map-embedded mod "abc"; indexed by Type.
    /// </summary>
    static readonly string[] uniqueIdPrefixes = { "__LM_", "__WS_", "__CO_", "__EM_" };

    /// <summary>
    /// The folder name for local, core and embedded mods; the published file id for workshop mods.
    /// </summary>
    public string id;
    public Type type;
    public string rootDirectory;
    /// <summary>
    /// Null when meta.json is missing or unreadable.
    /// </summary>
    public MetaData metaData;
    public Texture2D thumbnail;
    /// <summary>
    /// The newest write time of the mod's files.
    /// </summary>
    public DateTime lastUpdatedDateTime;
    /// <summary>
    /// DateTime.MinValue when never published.
    /// </summary>
    public DateTime lastPublishedDateTime = DateTime.MinValue;
    /// <summary>
    /// 0 when not on the Workshop.
    /// </summary>
    public ulong workshopPublishedFileId;
    /// <summary>
    /// 0 public, 1 friends only, 2 private.
    /// </summary>
    public int workshopVisibility;

    public ModEntry(string id, Type type, string rootDirectory)
    {
        this.id = id;
        this.type = type;
        this.rootDirectory = rootDirectory;
        if (type == Type.Workshop && ulong.TryParse(id, out ulong publishedFileId))
        {
            workshopPublishedFileId = publishedFileId;
        }
        RefreshAll();
    }

    public static string GetScenarioDataUniqueId(string id, Type type)
    {
        return uniqueIdPrefixes[(int)type] + id;
    }

    /// <summary>
    /// An id without a known prefix is taken as a local mod's folder name.
    /// </summary>
    public static Type GetTypeFromScenarioDataUniqueId(string uniqueId)
    {
        for (int i = 0; i < uniqueIdPrefixes.Length; i++)
        {
            if (uniqueId != null && uniqueId.StartsWith(uniqueIdPrefixes[i], StringComparison.Ordinal))
            {
                return (Type)i;
            }
        }
        return Type.Local;
    }

    public static string GetIdFromScenarioDataUniqueId(string uniqueId)
    {
        foreach (string prefix in uniqueIdPrefixes)
        {
            if (uniqueId != null && uniqueId.StartsWith(prefix, StringComparison.Ordinal))
            {
                return uniqueId.Substring(prefix.Length);
            }
        }
        return uniqueId;
    }

    public string GetUniqueId()
    {
        return GetScenarioDataUniqueId(id, type);
    }

    /// <summary>
    /// Re-reads the meta, thumbnail, file times and publish record from the mod's folder.
    /// </summary>
    public void RefreshAll()
    {
        string metaPath = Path.Combine(rootDirectory, META_FILENAME);
        try
        {
            metaData = File.Exists(metaPath) ? JsonConvert.DeserializeObject<MetaData>(File.ReadAllText(metaPath)) : null;
        }
        catch (JsonException e)
        {
            Debug.LogWarningFormat("Couldn't read {0}: {1}", metaPath, e.Message);
            metaData = null;
        }

        string thumbnailPath = Path.Combine(rootDirectory, THUMBNAIL_FILENAME);
        thumbnail = null;
        if (File.Exists(thumbnailPath))
        {
            thumbnail = new Texture2D(2, 2);
            if (!thumbnail.LoadImage(File.ReadAllBytes(thumbnailPath)))
            {
                thumbnail = null;
            }
        }

        lastUpdatedDateTime = DateTime.MinValue;
        if (Directory.Exists(rootDirectory))
        {
            foreach (string file in Directory.GetFiles(rootDirectory, "*", SearchOption.AllDirectories))
            {
                DateTime writeTime = File.GetLastWriteTime(file);
                if (Path.GetFileName(file) != PUBLISH_RECORD_FILENAME && writeTime > lastUpdatedDateTime)
                {
                    lastUpdatedDateTime = writeTime;
                }
            }
        }

        string recordPath = Path.Combine(rootDirectory, PUBLISH_RECORD_FILENAME);
        if (type == Type.Local && File.Exists(recordPath))
        {
            PublishRecord record = JsonConvert.DeserializeObject<PublishRecord>(File.ReadAllText(recordPath));
            workshopPublishedFileId = record.workshopPublishedFileId;
            workshopVisibility = record.workshopVisibility;
            lastPublishedDateTime = record.lastPublishedDateTime;
        }
    }

    public bool IsPublished()
    {
        return workshopPublishedFileId != 0;
    }

    /// <summary>
    /// Changed more than 5 seconds after the last publish, as for scenarios.
    /// </summary>
    public bool HasUnpublishedChanges()
    {
        return lastUpdatedDateTime.Subtract(lastPublishedDateTime).TotalSeconds > 5;
    }

    /// <summary>
    /// Records a successful publish of this local mod as the given Workshop item.
    /// </summary>
    public void OnPublish(ulong publishedFileId, int visibility)
    {
        workshopPublishedFileId = publishedFileId;
        workshopVisibility = visibility;
        lastPublishedDateTime = DateTime.Now;
        SavePublishRecord();
    }

    public void OnUnpublish()
    {
        workshopPublishedFileId = 0;
        lastPublishedDateTime = DateTime.MinValue;
        SavePublishRecord();
    }

    void SavePublishRecord()
    {
        string recordPath = Path.Combine(rootDirectory, PUBLISH_RECORD_FILENAME);
        if (workshopPublishedFileId == 0)
        {
            File.Delete(recordPath);
            return;
        }
        File.WriteAllText(recordPath, JsonConvert.SerializeObject(new PublishRecord { workshopPublishedFileId = workshopPublishedFileId, workshopVisibility = workshopVisibility, lastPublishedDateTime = lastPublishedDateTime }, Formatting.Indented));
    }

    /// <summary>
    /// Applies the mod's MapGeneration.json over CoreManager's active map generation spec. The
    /// spec is copied first, since the active spec may be the default one.
    /// </summary>
    public void ProcessMapGenerationContent()
    {
        string path = Path.Combine(rootDirectory, MAP_GENERATION_FILENAME);
        if (!File.Exists(path))
        {
            return;
        }
        MapGenerationSpec spec = JsonConvert.DeserializeObject<MapGenerationSpec>(JsonConvert.SerializeObject(CoreManager.instance.activeMapGenerationSpec));
        JsonConvert.PopulateObject(File.ReadAllText(path), spec);
        CoreManager.instance.activeMapGenerationSpec = spec;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("ModEntry - id: {0}, type: {1}, title: {2}", id, type, metaData?.title);
    }
}
