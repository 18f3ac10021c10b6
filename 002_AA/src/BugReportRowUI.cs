/*
 * Builds one row for a bug-report folder by scanning its ".colonistsgame" files and putting each
 * into one of four slots: main save, last load, last autosave or oldest autosave. For each slot it
 * reads the save's metadata to show its game time and reads a matching compressed command list,
 * which the replay buttons later feed into LoadAndReplayGame. A slot's group is shown only when
 * its save file was found. The load and replay buttons use the file in their slot, going through
 * the QuitGame calls when a game is already running. Deactivate empties every slot so a pooled row
 * starts clean on its next Init.
 */
using TMPro;
using UnityEngine;
using DarkTonic.MasterAudio;
using System;
using System.IO;
using System.Globalization;
using MiroRix.UI;
using I2.Loc;
using System.Collections.Generic;

public class BugReportRowUI : AssetPoolItem
{
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI timestampLbl;

    public GameObject mainGrp;
    public TextMeshProUGUI mainTimestampLbl;
    public GameObject mainGrpContinueReplayGrp;
    public GameObject lastLoadGrp;
    public TextMeshProUGUI lastLoadTimestampLbl;
    public GameObject lastAutosaveGrp;
    public TextMeshProUGUI lastAutosaveTimestampLbl;
    public GameObject oldestAutosaveGrp;
    public TextMeshProUGUI oldestAutosaveTimestampLbl;

    [Header("audio")]
    [SoundGroup]
    public string saveGameButtonSFX;
    [SoundGroup]
    public string deleteGameButtonSFX;

    private string bugReportFolder;

    private float lastClick;

    /// <summary>
    /// Main save of the folder: any ".colonistsgame" file whose name matches none of the autosave
    /// or last-load patterns.
    /// </summary>
    private SaveGameFile saveGameFile;

    private SaveGameFile lastLoadSaveGameFile;

    private SaveGameFile lastAutosaveSaveGameFile;

    private SaveGameFile oldestAutosaveSaveGameFile;

    /// <summary>
    /// Each list stays null when its commands file is absent or fails to deserialise; only
    /// continueCommands decides whether a group is shown.
    /// </summary>
    private List<UserCommand> continueCommands;
    private List<UserCommand> lastLoadCommands;
    private List<UserCommand> lastAutosaveCommands;
    private List<UserCommand> oldestAutosaveCommands;

    public event Action<SaveGameFile> onSelect;
    public event Action<SaveGameFile> onDoubleClick;

    /// <summary>
    /// Init does not clear the slot fields itself; it relies on Deactivate having nulled them when
    /// the row went back to the pool.
    /// </summary>
    public void Init(DirectoryInfo directoryInfo)
    {
        bugReportFolder = directoryInfo.FullName;
        titleLbl.text = directoryInfo.Name;
        timestampLbl.text = directoryInfo.LastWriteTime.ToString(CultureInfo.CurrentCulture);

        // Blanked first so a slot whose metadata can't be read shows an empty time instead of one
        // left from a previous folder.
        mainTimestampLbl.text = "";
        lastLoadTimestampLbl.text = "";
        lastAutosaveTimestampLbl.text = "";
        oldestAutosaveTimestampLbl.text = "";

        FileInfo[] fileInfos = directoryInfo.GetFiles();

        foreach (FileInfo fileInfo in fileInfos)
        {
            // An ordinal, case-sensitive match, so files with other extensions or other casing are
            // ignored.
            if (string.Equals(fileInfo.Extension, ".colonistsgame"))
            {
                string fileNameNoExt = Path.GetFileNameWithoutExtension(fileInfo.Name);
                // The exact names "_last_autosave" and "_oldest_autosave" are tested before the
                // broader "autosave" check, so those two never fall into the catch-all autosave
                // branch.
                if (string.Equals(fileNameNoExt, "_last_load"))
                {
                    lastLoadSaveGameFile = new SaveGameFile { type = SaveGame.Type.BUG_REPORT, folder = directoryInfo.Name, filename = fileInfo.Name };
                    
                    // Metadata is looked up under the user bug-report directory joined with this
                    // folder's name, while the commands file is read from the folder's full path.
                    SaveGameMeta sgm = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameMeta(lastLoadSaveGameFile.filename, Path.Combine(BugReportManager.GetUserBugReportDirectory(), lastLoadSaveGameFile.folder));
                    if (sgm != null)
                    {
                        lastLoadTimestampLbl.text = sgm.gameTicks.FormatGameTimeWordy();
                    }

                    string lastLoadPath = Path.Combine(directoryInfo.FullName, "last_load_commands.colonistsucs");
                    if (File.Exists(lastLoadPath))
                    {
                        // A failed deserialise is logged and leaves lastLoadCommands null; the
                        // slot's save file stays set, so its load button still works.
                        try
                        {
                            using (FileStream lastLoadFileStream = File.OpenRead(lastLoadPath))
                            {
                                // The file is decompressed into a buffer on SaveGameManager shared by all
                                // slots; Deserialise must read it before the next slot decompresses into
                                // the same buffer.
                                SaveGameManager.Decompress(lastLoadFileStream, ref ResourceSingleton<SaveGameManager>.Instance.tempUserCommandSetBuffer);
                            }

                            UserCommandSet lastLoadCommandSet = new UserCommandSet();
                            lastLoadCommandSet.Deserialise(ResourceSingleton<SaveGameManager>.Instance.tempUserCommandSetBuffer);
                            lastLoadCommands = lastLoadCommandSet.commands;
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("oh no - e:" + e);
                        }
                    }
                }
                else if (fileNameNoExt.Equals("_last_autosave"))
                {
                    lastAutosaveSaveGameFile = new SaveGameFile { type = SaveGame.Type.BUG_REPORT, folder = directoryInfo.Name, filename = fileInfo.Name };
                    SaveGameMeta sgm = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameMeta(lastAutosaveSaveGameFile.filename, Path.Combine(BugReportManager.GetUserBugReportDirectory(), lastAutosaveSaveGameFile.folder));
                    if (sgm != null)
                    {
                        lastAutosaveTimestampLbl.text = sgm.gameTicks.FormatGameTimeWordy();
                    }

                    // Reads the same commands file name as the catch-all autosave branch below.
                    string lastAutosavePath = Path.Combine(directoryInfo.FullName, "last_autosave_commands.colonistsucs");
                    if (File.Exists(lastAutosavePath))
                    {
                        try
                        {
                            using (FileStream lastLoadFileStream = File.OpenRead(lastAutosavePath))
                            {
                                SaveGameManager.Decompress(lastLoadFileStream, ref ResourceSingleton<SaveGameManager>.Instance.tempUserCommandSetBuffer);
                            }

                            UserCommandSet lastLoadCommandSet = new UserCommandSet();
                            lastLoadCommandSet.Deserialise(ResourceSingleton<SaveGameManager>.Instance.tempUserCommandSetBuffer);
                            lastAutosaveCommands = lastLoadCommandSet.commands;
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("oh no - e:" + e);
                        }
                    }
                }
                else if (fileNameNoExt.Equals("_oldest_autosave"))
                {
                    oldestAutosaveSaveGameFile = new SaveGameFile { type = SaveGame.Type.BUG_REPORT, folder = directoryInfo.Name, filename = fileInfo.Name };
                    SaveGameMeta sgm = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameMeta(oldestAutosaveSaveGameFile.filename, Path.Combine(BugReportManager.GetUserBugReportDirectory(), oldestAutosaveSaveGameFile.folder));
                    if (sgm != null)
                    {
                        oldestAutosaveTimestampLbl.text = sgm.gameTicks.FormatGameTimeWordy();
                    }

                    string lastLoadPath = Path.Combine(directoryInfo.FullName, "oldest_autosave_commands.colonistsucs");
                    if (File.Exists(lastLoadPath))
                    {
                        try
                        {
                            using (FileStream lastLoadFileStream = File.OpenRead(lastLoadPath))
                            {
                                SaveGameManager.Decompress(lastLoadFileStream, ref ResourceSingleton<SaveGameManager>.Instance.tempUserCommandSetBuffer);
                            }

                            UserCommandSet lastLoadCommandSet = new UserCommandSet();
                            lastLoadCommandSet.Deserialise(ResourceSingleton<SaveGameManager>.Instance.tempUserCommandSetBuffer);
                            oldestAutosaveCommands = lastLoadCommandSet.commands;
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("oh no - e:" + e);
                        }
                    }
                }
                else if (fileNameNoExt.Contains("autosave"))
                {
                    if (lastAutosaveSaveGameFile != null && string.Equals(Path.GetFileNameWithoutExtension(lastAutosaveSaveGameFile.filename), "_last_autosave"))
                    {
                        continue;
                    }
                    lastAutosaveSaveGameFile = new SaveGameFile { type = SaveGame.Type.BUG_REPORT, folder = directoryInfo.Name, filename = fileInfo.Name };
                    SaveGameMeta sgm = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameMeta(lastAutosaveSaveGameFile.filename, Path.Combine(BugReportManager.GetUserBugReportDirectory(), lastAutosaveSaveGameFile.folder));
                    if (sgm != null)
                    {
                        lastAutosaveTimestampLbl.text = sgm.gameTicks.FormatGameTimeWordy();
                    }

                    string lastAutosavePath = Path.Combine(directoryInfo.FullName, "last_autosave_commands.colonistsucs");
                    if (File.Exists(lastAutosavePath))
                    {
                        try
                        {
                            using (FileStream lastLoadFileStream = File.OpenRead(lastAutosavePath))
                            {
                                SaveGameManager.Decompress(lastLoadFileStream, ref ResourceSingleton<SaveGameManager>.Instance.tempUserCommandSetBuffer);
                            }

                            UserCommandSet lastLoadCommandSet = new UserCommandSet();
                            lastLoadCommandSet.Deserialise(ResourceSingleton<SaveGameManager>.Instance.tempUserCommandSetBuffer);
                            lastAutosaveCommands = lastLoadCommandSet.commands;
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("oh no - e:" + e);
                        }
                    }
                }
                else
                {
                    saveGameFile = new SaveGameFile { type = SaveGame.Type.BUG_REPORT, folder = directoryInfo.Name, filename = fileInfo.Name };
                    SaveGameMeta sgm = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameMeta(saveGameFile.filename, Path.Combine(BugReportManager.GetUserBugReportDirectory(), saveGameFile.folder));
                    if (sgm != null)
                    {
                        mainTimestampLbl.text = sgm.gameTicks.FormatGameTimeWordy();
                    }

                    // The continue commands belong to the main save and feed ClickContinueReplay.
                    string continueCommandsPath = Path.Combine(directoryInfo.FullName, "continue_commands.colonistsucs");
                    if (File.Exists(continueCommandsPath))
                    {
                        try
                        {
                            using (FileStream lastLoadFileStream = File.OpenRead(continueCommandsPath))
                            {
                                SaveGameManager.Decompress(lastLoadFileStream, ref ResourceSingleton<SaveGameManager>.Instance.tempUserCommandSetBuffer);
                            }

                            UserCommandSet lastLoadCommandSet = new UserCommandSet();
                            lastLoadCommandSet.Deserialise(ResourceSingleton<SaveGameManager>.Instance.tempUserCommandSetBuffer);
                            continueCommands = lastLoadCommandSet.commands;
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("oh no - e:" + e);
                        }
                    }
                }
            }
        }

        mainGrp.SetActive(saveGameFile != null);
        // The continue-replay group needs its command list, so it stays hidden when the file was
        // missing or failed to deserialise even though the main save exists.
        mainGrpContinueReplayGrp.SetActive(continueCommands != null);
        lastLoadGrp.SetActive(lastLoadSaveGameFile != null);
        lastAutosaveGrp.SetActive(lastAutosaveSaveGameFile != null);
        oldestAutosaveGrp.SetActive(oldestAutosaveSaveGameFile != null);
    }

    /// <summary>
    /// Clearing the events drops subscribers from the previous use of this pooled row, and clearing
    /// the slots lets Init's null checks reflect only the next folder.
    /// </summary>
    public override void Deactivate()
    {
        onSelect = null;
        onDoubleClick = null;
        saveGameFile = null;
        lastLoadSaveGameFile = null;
        lastAutosaveSaveGameFile = null;
        oldestAutosaveSaveGameFile = null;
        continueCommands = null;
        lastLoadCommands = null;
        lastAutosaveCommands = null;
        oldestAutosaveCommands = null;

        base.Deactivate();
    }

    private void DoDelete()
    {
        MasterAudio.PlaySoundAndForget(deleteGameButtonSFX, 1.0f, null, 0f, null);

        // Holding either Alt key skips the confirmation alert.
        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
        {
            // don't bother asking for confirmation
            ConfirmDelete();
        }
        else
        {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams { message = "DeleteSavegameWarning".Loc(), yesAction = ConfirmDelete });
        }
    }

    /// <summary>
    /// The report's folder and its zip go, and so does its row.
    /// </summary>
    private void ConfirmDelete()
    {
        Directory.Delete(bugReportFolder, true);
        File.Delete(bugReportFolder + ".zip");
        ResourceSingleton<AssetPoolManager>.Instance.ResetItem(this);
    }

    /// <summary>
    /// Does nothing without a main save; during gameplay the file goes to QuitGame rather than
    /// LoadGame.
    /// </summary>
    public void ClickLoad()
    {
        if (saveGameFile == null)
        {
            return;
        }

        Debug.LogFormat("saveGameFile--- : {0}", saveGameFile.filename);

        if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
        {
            CoreManager.instance.QuitGame(saveGameFile);
        }
        else
        {
            CoreManager.instance.LoadGame(saveGameFile);
        }
    }

    public void ClickLoadFromLastLoad()
    {
        if (lastLoadSaveGameFile == null)
        {
            return;
        }

        if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
        {
            CoreManager.instance.QuitGame(lastLoadSaveGameFile);
        }
        else
        {
            CoreManager.instance.LoadGame(lastLoadSaveGameFile);
        }
    }

    public void ClickLoadFromLastAutoSave()
    {
        if (lastAutosaveSaveGameFile == null)
        {
            return;
        }

        if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
        {
            CoreManager.instance.QuitGame(lastAutosaveSaveGameFile);
        }
        else
        {
            CoreManager.instance.LoadGame(lastAutosaveSaveGameFile);
        }
    }

    public void ClickLoadFromOldestAutoSave()
    {
        if (oldestAutosaveSaveGameFile == null)
        {
            return;
        }

        if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
        {
            CoreManager.instance.QuitGame(oldestAutosaveSaveGameFile);
        }
        else
        {
            CoreManager.instance.LoadGame(oldestAutosaveSaveGameFile);
        }
    }

    /// <summary>
    /// Replays the main save from its own contents; during gameplay QuitGameAndReplay is used
    /// instead of ReplayGame.
    /// </summary>
    public void ClickReplay()
    {
        if (saveGameFile == null)
        {
            return;
        }

        if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY)
        {
            CoreManager.instance.QuitGameAndReplay(saveGameFile);
        }
        else
        {
            CoreManager.instance.ReplayGame(saveGameFile);
        }
    }

    /// <summary>
    /// Only acts outside gameplay; in gameplay mode the click does nothing. It pairs the main save
    /// with the commands read from the continue file.
    /// </summary>
    public void ClickContinueReplay()
    {
        if (saveGameFile == null)
        {
            return;
        }

        if (CoreManager.instance.mode != CoreManager.Mode.GAMEPLAY)
        {
            CoreManager.instance.LoadAndReplayGame(saveGameFile, continueCommands);
        }
    }

    /// <summary>
    /// Like ClickContinueReplay but for the last-load slot and its command list, which may be null
    /// if its commands file was missing.
    /// </summary>
    public void ClickReplayFromLastLoad()
    {
        if (lastLoadSaveGameFile == null)
        {
            return;
        }

        if (CoreManager.instance.mode != CoreManager.Mode.GAMEPLAY)
        {
            CoreManager.instance.LoadAndReplayGame(lastLoadSaveGameFile, lastLoadCommands);
        }
    }

    /// <summary>
    /// Replays the last-autosave slot with its commands; only outside gameplay.
    /// </summary>
    public void ClickReplayFromLastAutoSave()
    {
        if (lastAutosaveSaveGameFile == null)
        {
            return;
        }

        if (CoreManager.instance.mode != CoreManager.Mode.GAMEPLAY)
        {
            CoreManager.instance.LoadAndReplayGame(lastAutosaveSaveGameFile, lastAutosaveCommands);
        }
    }

    /// <summary>
    /// Replays the oldest-autosave slot with its commands; only outside gameplay.
    /// </summary>
    public void ClickReplayFromOldestAutoSave()
    {
        if (oldestAutosaveSaveGameFile == null)
        {
            return;
        }

        if (CoreManager.instance.mode != CoreManager.Mode.GAMEPLAY)
        {
            CoreManager.instance.LoadAndReplayGame(oldestAutosaveSaveGameFile, oldestAutosaveCommands);
        }
    }

    public void ClickDelete()
    {
        DoDelete();
    }
}
