using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;

/// <summary>
/// Finds the mods on disk: local mods (folders under persistentDataPath/Mods), core mods shipped
/// under streamingAssetsPath/Mods, and installed Workshop items that hold a mod's meta.json. The
/// lists are read on first use and again on RefreshMods; Workshop installs and unsubscribes
/// re-read the Workshop list.
/// </summary>
public class ModManager : ResourceSingleton<ModManager>
{
    /// <summary>
    /// Host: the mods of a multiplayer game's host, which a client keeps under
    /// persistentDataPath/Multiplayer/&lt;gameId&gt;/Mods when it has none of its own by that id.
    /// </summary>
    public enum MultiplayerMode
    {
        None,
        Host
    }

    public static event Action onModsChanged;

    List<ModEntry> localMods;
    List<ModEntry> coreMods;
    List<ModEntry> workshopMods;

    void Awake()
    {
        WorkshopManager.onInstallEvent += WorkshopManagerOnWorkshopChanged;
        WorkshopManager.onUnsubscribeEvent += WorkshopManagerOnWorkshopChanged;
    }

    protected override void OnDestroy()
    {
        WorkshopManager.onInstallEvent -= WorkshopManagerOnWorkshopChanged;
        WorkshopManager.onUnsubscribeEvent -= WorkshopManagerOnWorkshopChanged;
        base.OnDestroy();
    }

    void WorkshopManagerOnWorkshopChanged(ulong publishedFileId)
    {
        workshopMods = null;
        onModsChanged?.Invoke();
    }

    public string GetModsDirectory()
    {
        string path = Path.Combine(Application.persistentDataPath, "Mods");
        Directory.CreateDirectory(path);
        return path;
    }

    static List<ModEntry> ReadFolders(string directory, ModEntry.Type type)
    {
        List<ModEntry> mods = new List<ModEntry>();
        if (Directory.Exists(directory))
        {
            foreach (string folder in Directory.GetDirectories(directory))
            {
                mods.Add(new ModEntry(Path.GetFileName(folder), type, folder));
            }
        }
        return mods;
    }

    public void RefreshMods()
    {
        localMods = ReadFolders(GetModsDirectory(), ModEntry.Type.Local);
        coreMods = ReadFolders(Path.Combine(Application.streamingAssetsPath, "Mods"), ModEntry.Type.Core);
        workshopMods = null;
        onModsChanged?.Invoke();
    }

    /// <summary>
    /// Deletes a local mod's folder, then lists the mods again.
    /// </summary>
    public void DeleteMod(ModEntry modEntry)
    {
        Directory.Delete(modEntry.rootDirectory, true);
        RefreshMods();
    }

    /// <summary>
    /// The local mods, as a new list the caller may sort.
    /// </summary>
    public List<ModEntry> GetMods()
    {
        if (localMods == null)
        {
            RefreshMods();
        }
        return new List<ModEntry>(localMods);
    }

    public List<ModEntry> GetCoreMods()
    {
        if (coreMods == null)
        {
            RefreshMods();
        }
        return new List<ModEntry>(coreMods);
    }

    /// <summary>
    /// Subscribed Workshop items that are installed and hold a mod.
    /// </summary>
    public List<ModEntry> GetWorkshopMods()
    {
        if (workshopMods == null)
        {
            workshopMods = new List<ModEntry>();
            PublishedFileId_t[] ids = new PublishedFileId_t[SteamUGC.GetNumSubscribedItems()];
            SteamUGC.GetSubscribedItems(ids, (uint)ids.Length);
            foreach (PublishedFileId_t id in ids)
            {
                string folder = ResourceSingleton<WorkshopManager>.Instance.GetWorkshopFolder(id);
                if (folder != null && File.Exists(Path.Combine(folder, ModEntry.META_FILENAME)))
                {
                    workshopMods.Add(new ModEntry(id.m_PublishedFileId.ToString(), ModEntry.Type.Workshop, folder));
                }
            }
        }
        return new List<ModEntry>(workshopMods);
    }

    public ModEntry GetLocalMod(string id)
    {
        return GetMods().Find(mod => mod.id == id);
    }

    public ModEntry GetWorkshopMod(string id)
    {
        return GetWorkshopMods().Find(mod => mod.id == id);
    }

    ModEntry GetCoreMod(string id)
    {
        return GetCoreMods().Find(mod => mod.id == id);
    }

    /// <summary>
    /// Finds a mod by its unique id. A map-embedded mod lives in the Mods folder of the Workshop map
    /// publishedFileId; with no map (0) it is the local mod of that name, as the map editor stores
    /// the local mods it embeds.
    /// </summary>
    public ModEntry GetMod(string uniqueId, ulong publishedFileId = 0, MultiplayerMode multiplayerMode = MultiplayerMode.None, string gameId = "")
    {
        string id = ModEntry.GetIdFromScenarioDataUniqueId(uniqueId);
        ModEntry modEntry = null;
        switch (ModEntry.GetTypeFromScenarioDataUniqueId(uniqueId))
        {
            case ModEntry.Type.Local:
                modEntry = GetLocalMod(id);
                break;
            case ModEntry.Type.Workshop:
                modEntry = GetWorkshopMod(id);
                break;
            case ModEntry.Type.Core:
                modEntry = GetCoreMod(id);
                break;
            case ModEntry.Type.MapEmbedded:
                if (publishedFileId == 0)
                {
                    modEntry = GetLocalMod(id);
                }
                else
                {
                    string mapFolder = ResourceSingleton<WorkshopManager>.Instance.GetWorkshopFolder(new PublishedFileId_t(publishedFileId));
                    modEntry = mapFolder == null ? null : FindInFolder(Path.Combine(mapFolder, "Mods"), id, ModEntry.Type.MapEmbedded);
                }
                break;
        }
        if (modEntry == null && multiplayerMode == MultiplayerMode.Host && !string.IsNullOrEmpty(gameId))
        {
            modEntry = FindInFolder(Path.Combine(Application.persistentDataPath, "Multiplayer", gameId, "Mods"), id, ModEntry.Type.MapEmbedded);
        }
        return modEntry;
    }

    static ModEntry FindInFolder(string directory, string id, ModEntry.Type type)
    {
        string folder = Path.Combine(directory, id);
        return Directory.Exists(folder) ? new ModEntry(id, type, folder) : null;
    }
}
