/*
 * In-game pause menu. When opened from gameplay it pauses the game and records in wasPaused that
 * it did so, so closing the menu resumes play. On open it shows or hides buttons based on network
 * mode, host status, DevTools and build type. Actions either open other windows, ask for
 * confirmation in an AlertWindow overlay when there are unsaved changes, or are deferred through
 * SetCloseFunc until the window has closed. In networked games a non-host player is offered a
 * concede instead of a plain quit.
 */
using System.Collections;
using MiroRix.Network;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameMenuWindowParams : WindowParams
{
    /// <summary>
    /// Pause state is touched only when this is true.
    /// </summary>
    public bool isFromGame;
}

public class GameMenuWindow : ProjectRomeWindow
{
    public Button saveGameBtn;
    public Button loadGameBtn;
    public Button returnToMapEditorBtn;
    public Button rateMapBtn;
    public Button replayBtn;
    public Button bugReportsBtn;
    public GameObject concedeGameGrp;
    public TextMeshProUGUI versionLbl;

    /// <summary>
    /// True only when this menu paused the game itself, and DoClose toggles the pause back only in
    /// that case. Because the field is static, it keeps its last value when the menu is opened
    /// without isFromGame.
    /// </summary>
    public static bool wasPaused;

    protected override void Enable()
    {
        base.Enable();

        DevTools.onToggled += DevTools_onToggled;
    }

    protected override void Disable()
    {
        base.Disable();

        DevTools.onToggled -= DevTools_onToggled;
    }

    void DevTools_onToggled(bool isOn)
    {
        // The bug reports button is visible only while DevTools is on. This runs on every toggle
        // and once at open.
        bugReportsBtn.gameObject.SetActive(isOn);
    }

    void DoClose()
    {
        if (wasPaused) {
            wasPaused = false;
            CoreManager.instance.TogglePauseGame();
        }

        MasterAudio.PlaySoundAndForget(AudioManager.instance.closeWindowSFX, 1f);
        CloseSelf();
    }

    void DoPostcardMode()
    {
        // Screenshot mode is switched on only after the menu has closed.
        SetCloseFunc(() => {
            GameUI.instance.SetScreenshotMode(true);
        });

        CloseSelf();
    }

    void DoLoadGame()
    {
        // Unsaved changes require confirmation before the load window opens; otherwise it opens
        // straight away.
        if (ResourceSingleton<SaveGameManager>.Instance.HasChangedSinceSave(Game.instance)) {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
                message = LocalizationManager.GetTranslation("GameMenu_UnsavedProgress"),
                yesAction = ConfirmLoadGame
            });
        } else {
            ConfirmLoadGame();
        }
    }

    void ConfirmLoadGame()
    {
        WindowManager.instance.OpenWindow<LoadGameWindow>();
    }

    void DoSaveGame()
    {
        // A default scenarioId shows the TutorialCantSave alert instead of opening the save
        // window.
        if (Game.instance.scenarioData.scenarioId == default) {
            WindowManager.instance.OpenWindow<AlertWindow>(new AlertWindowParams {
                message = LocalizationManager.GetTranslation("TutorialCantSave")
            });

            return;
        }

        WindowManager.instance.OpenWindow<SaveGameWindow>();
    }

    void DoReportBug()
    {
        // With DevTools on and Shift held, the ongoing replay bug is registered instead of a
        // normal bug report.
        if (ResourceSingleton<DevTools>.Instance.isOn && ResourceSingleton<DevTools>.Instance.IsShift()) {
            BugReportManager.RegisterOngoingReplayBug();
            return;
        }
        
        BugReportManager.RegisterBug(null);
    }

    void DoReplay()
    {
        WindowManager.instance.OpenWindow<ReplayGameWindow>();
    }

    void DoBugReports()
    {
        WindowManager.instance.OpenWindow<BugReportsWindow>();
    }

    void DoOptions()
    {
        WindowManager.instance.OpenWindow<OptionsWindow>();
    }

    void DoHelp()
    {
        CoreManager.instance.OpenHelp();
    }

    void DoDiscord()
    {
        CoreManager.instance.OpenDiscord();
    }

    void DoQuit()
    {
        // Single player and a networked host both confirm only when there are unsaved changes. A
        // networked non-host is asked to concede, and confirming records ConcedeGameUserCommand
        // rather than quitting. Any other network mode does nothing.
        if (Game.instance.networkMode == Game.NetworkMode.SINGLE_PLAYER) {
            if (ResourceSingleton<SaveGameManager>.Instance.HasChangedSinceSave(Game.instance)) {
                WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
                    message = LocalizationManager.GetTranslation("GameMenu_UnsavedProgress"),
                    yesAction = ConfirmQuit
                });
            } else {
                ConfirmQuit();
            }
        } else if (Game.instance.networkMode == Game.NetworkMode.NETWORKED) {
            if (GameNetworkManager.instance.IsHost()) {
                if (ResourceSingleton<SaveGameManager>.Instance.HasChangedSinceSave(Game.instance)) {
                    WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
                        message = LocalizationManager.GetTranslation("GameMenu_UnsavedProgress"),
                        yesAction = ConfirmQuit
                    });
                } else {
                    ConfirmQuit();
                }
            } else {
                WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
                    message = LocalizationManager.GetTranslation("GameMenu_MultiplayerConcedeCheck"),
                    yesAction = ConfirmConcede
                });            
            }
        }        
    }

    void ConfirmConcede()
    {
        Game.instance.RecordUserCommand(new ConcedeGameUserCommand(), Player.me);
    }

    void ConfirmQuit()
    {
        CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToMainMenu);
    }

    void DoExitGame()
    {
        // A networked game always asks before exiting, whatever its save state. Otherwise the
        // prompt appears only for unsaved changes, and confirming calls Application.Quit.
        if (Game.instance.networkMode == Game.NetworkMode.NETWORKED) {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
                message = "Are you sure you want to quit this multiplayer game?",
                yesAction = ConfirmExitGame
            });
            return;
        }

        if (ResourceSingleton<SaveGameManager>.Instance.HasChangedSinceSave(Game.instance)) {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams {
                message = LocalizationManager.GetTranslation("GameMenu_UnsavedProgress"),
                yesAction = ConfirmExitGame
            });
        } else {
            ConfirmExitGame();
        }
    }

    void ConfirmExitGame()
    {
        Application.Quit();
    }

    void DoConcedeGame()
    {
        // The concede command is recorded only after the menu has closed.
        SetCloseFunc(() => {
            Game.instance.RecordUserCommand(new ConcedeGameUserCommand(), Player.me);
        });

        CloseSelf();
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        GameMenuWindowParams par = parameters as GameMenuWindowParams;
        DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);

        // we only want to pause the game if we're coming from a game
        if (par != null && par.isFromGame) {
            // If the game was already paused, wasPaused stays false, so closing the menu leaves it
            // paused.
            if (!CoreManager.instance.IsPaused()) {
                wasPaused = true;
                CoreManager.instance.PauseGame();
            } else {
                wasPaused = false;
            }
        }

        // Save and load are offered in single player, with DevTools on, or to the host of a
        // networked game.
        bool canSaveLoad = Game.instance.networkMode == Game.NetworkMode.SINGLE_PLAYER || ResourceSingleton<DevTools>.Instance.isOn || (Game.instance.networkMode == Game.NetworkMode.NETWORKED && GameNetworkManager.instance.IsHost());

        saveGameBtn.gameObject.SetActive(canSaveLoad);
        loadGameBtn.gameObject.SetActive(canSaveLoad);

        // A publishedFileId of 0 means there is no workshop item, so the rate button is hidden.
        rateMapBtn.gameObject.SetActive(Game.instance.publishedFileId != 0);
        returnToMapEditorBtn.gameObject.SetActive(Game.instance.isScenarioTest);
        replayBtn.gameObject.SetActive(Game.instance.networkMode == Game.NetworkMode.SINGLE_PLAYER && (ResourceSingleton<DevTools>.Instance.isOn || ResourceSingleton<ProjectRomeSettings>.Instance.buildType != ProjectRomeSettings.BuildType.Master)); // disabled in public full for now
        // Concede is shown only in networked games, and only while the local player is not
        // Defeated.
        concedeGameGrp.SetActive(Game.instance.networkMode == Game.NetworkMode.NETWORKED && Player.me.gameplayState != Player.GameplayState.Defeated);

        versionLbl.text = ResourceSingleton<ProjectRomeSettings>.Instance.version;

        return base.ProcessOpen(parameters);
    }

    protected override void OnRightClick()
    {
        DoClose();
    }

    #region Public Methods
    public void ClickClose()
    {
        DoClose();
    }

    public void ClickPostcardMode()
    {
        DoPostcardMode();
    }

    public void ClickRateMap()
    {
        // Opens the Steam overlay on the community shared-file page for this map's id.
        ulong publishedFileId = Game.instance.publishedFileId;

        Steamworks.SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/filedetails/?id=" + publishedFileId.ToString());
    }

    public void ClickLoadGame()
    {
        DoLoadGame();
    }

    public void ClickSaveGame()
    {
        DoSaveGame();
    }

    public void ClickReplayGame()
    {
        DoReplay();
    }

    public void ClickReportBug()
    {
        DoReportBug();
    }

    public void ClickBugReports()
    {
        DoBugReports();
    }

    public void ClickOptions()
    {
        DoOptions();
    }

    public void ClickHelp()
    {
        DoHelp();
    }

    public void ClickDiscord()
    {
        DoDiscord();
    }

    public void ClickQuit()
    {
        DoQuit();
    }

    public void ClickBackToMapEditor()
    {
        CoreManager.instance.ReturnFromTestScenario();
    }

    public void ClickExitGame()
    {
        DoExitGame();
    }

    public void ClickConcedeGame()
    {
        DoConcedeGame();
    }
    #endregion
}
