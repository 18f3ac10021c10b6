/*
 * Runs the game's main menu, where each Click handler opens another window, loads a save, opens an
 * external page or quits. On opening, ProcessOpen applies the dev-tools state and calls
 * RefreshContent to set which buttons and badges are visible. OnOpenComplete then checks for a
 * pending multiplayer invite. While enabled, the window listens to the dev-tools toggle and to
 * installation changes, and an installation change runs RefreshContent again. A separate set of
 * test handlers allocates and copies large byte arrays to probe how much memory can be obtained.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiroRix.Network;
using MiroRix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuWindow : ProjectRomeWindow
{
    public GameObject frontierNewGrp;
	public Button dlc1Btn;
    public Button dlc1LockedBtn;
	public Button customMapBtn;
	public Button loadAndReplayBtn;

	[Header("Multiplayer")]
	public Button multiplayerBtn;
	public Button multiplayerLockedBtn;

	[Header("DevOnly")]
	public Button replayBtn;
    public GameObject replayLineGrp;
    public Button bugReportsBtn;

	[Header("Text")]
	public TextMeshProUGUI versionLbl;
	public TextMeshProUGUI testTxt;

	private byte[] resizeBuffer;
	/// <summary>
	/// Keeps the last large test buffer referenced, so its memory stays allocated after the handler
	/// returns.
	/// </summary>
	private byte[] finalDataBuffer;

	//memory issue testing
	private enum Mode
	{
		/// <summary>
		/// INC grows the test size by 1 MB after each failed attempt, and DOUBLE doubles it.
		/// </summary>
		INC,
		DOUBLE
	}

	/// <summary>
	/// Subscribes to two static events, and Disable must remove exactly these handlers so that the
	/// events stop calling into this window while it is disabled.
	/// </summary>
	protected override void Enable()
	{
		base.Enable();

		DevTools.onToggled += DevTools_onToggled;
        ProjectRomeUser.onInstallationsChanged += ProjectRomeUserOnonInstallationsChanged;
	}

    protected override void Disable()
    {
	    base.Disable();

	    DevTools.onToggled -= DevTools_onToggled;
	    ProjectRomeUser.onInstallationsChanged -= ProjectRomeUserOnonInstallationsChanged;
    }

	/// <summary>
	/// The load-and-replay button is hidden whatever the toggle state, and only the bug-reports
	/// button follows it.
	/// </summary>
	private void DevTools_onToggled(bool isOn)
    {
        loadAndReplayBtn.gameObject.SetActive(false);
        bugReportsBtn.gameObject.SetActive(isOn);
    }

    private void ProjectRomeUserOnonInstallationsChanged()
    {
        RefreshContent();
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
	    // The toggle event fires only on a change, so the current dev-tools state is applied by
	    // hand on every open.
	    DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);

        RefreshContent();

        return base.ProcessOpen(parameters);
    }

    protected override void OnOpenComplete()
    {
	    base.OnOpenComplete();

        // A pending invite code produces a yes/no alert over the menu, and nothing happens when
        // there is none.
        if (ProjectRomeUser.me.TryGetMultiplayerInvite(out var inviteCode))
        {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
            {
                message = "You've been invited to join a multiplayer game (" + inviteCode + ")\n\nJoin?",
                yesAction = () =>
                {
                    // The join window is not opened here directly; it is passed to SetCloseFunc
                    // with the invite code as gameId, and the menu then closes itself.
                    SetCloseFunc(() =>
                    {
                        WindowManager.instance.OpenWindow<JoinMultiplayerDownloadingWindow>(new JoinMultiplayerDownloadingWindowParams()
                        {
                            gameId =  inviteCode
                        });
                    });
                    CloseSelf();
                    return;
                }
            });
        }
    }

    /// <summary>
    /// Recomputes each visibility flag from current settings and user state, so it can run
    /// repeatedly; it runs on every open and on every installation change.
    /// </summary>
    private void RefreshContent()
    {
        versionLbl.text = ResourceSingleton<ProjectRomeSettings>.Instance.version;
        UIManager.instance.OnUpdateDebug();

        // The two DLC1 buttons are exclusive: with DLC1 inactive both are hidden, and otherwise
        // owners see the play button and everyone else sees the locked one.
        dlc1Btn.gameObject.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.IsDLC1Active() && ProjectRomeUser.me.HasDLC1());
        dlc1LockedBtn.gameObject.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.IsDLC1Active() && !ProjectRomeUser.me.HasDLC1());
        customMapBtn.gameObject.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.GOG);

        // The new-frontier badge shows only when a latest active frontier exists and its id
        // differs from the last seen one; last seen 4 with latest 5 shows it, while both at 5
        // hides it.
        CoreManager.ServerFrontier latestFrontier = CoreManager.instance.GetLatestActiveFrontier();
        if (latestFrontier == null)
        {
            frontierNewGrp.SetActive(false);
        }
        else
        {
            frontierNewGrp.SetActive(ProjectRomeUser.me.lastSeenLatestFrontier != latestFrontier.id);
        }

        // Replay controls appear when dev tools are on, or in any build type other than RELEASE.
        bool showReplayBtn = ResourceSingleton<DevTools>.Instance.isOn || ResourceSingleton<ProjectRomeSettings>.Instance.buildType != ProjectRomeSettings.BuildType.RELEASE;
        replayBtn.gameObject.SetActive(showReplayBtn);
        replayLineGrp.SetActive(showReplayBtn);

        // Exactly one of the multiplayer and locked-multiplayer buttons is visible, and it is the
        // unlocked one if either multiplayer flag is set.
        bool showMultiplayer = ResourceSingleton<ProjectRomeSettings>.Instance.isMultiplayerEnabled || (ResourceSingleton<ProjectRomeSettings>.Instance.isMPCoop1Preview);
        multiplayerBtn.gameObject.SetActive(showMultiplayer);
        multiplayerLockedBtn.gameObject.SetActive(!showMultiplayer);

        // Every refresh ends any live network connection.
        if (GameNetworkManager.instance.IsConnected())
        {
            GameNetworkManager.instance.Disconnect();
        }
	}

    /// <summary>
    /// Probes for a buffer that TestAlloc can fill by allocating testSize bytes and letting
    /// TestAlloc copy 200 MB into it. A buffer that is too short makes Buffer.BlockCopy throw
    /// ArgumentException, and the size then grows by mode before the next try. Starting from 1 MB,
    /// INC tries 1, 2 and so on and succeeds at 200 MB, while DOUBLE tries 1, 2, 4 up to 128 MB and
    /// succeeds at 256 MB. An OutOfMemoryException is logged and returns null.
    /// </summary>
    private byte[] TestSave(Mode mode, int startSize)
    {
	    int testSize = startSize;
	    bool test = false;
	    while (!test && testSize < int.MaxValue)
	    {
		    try
		    {
			    //try to allocate
			    Debug.Log("trying to save: " + testSize + ", mb:" + (testSize / 1024f / 1024f));
			    byte[] data = new byte[testSize];
                int actuallyAllocated = TestAlloc(data, 0);
  
                //else if it did, try to copy a fully initialized buffer
                Debug.Log("_____yep: " + actuallyAllocated + ", mb:" + (actuallyAllocated / 1024f / 1024f));

			    GC.Collect();

                // The result holds only the 200 MB that TestAlloc wrote, not the whole probed
                // buffer (256 MB in the DOUBLE case).
                byte[] actuallyAllocatedData = new byte[actuallyAllocated];
                Buffer.BlockCopy(data, 0, actuallyAllocatedData, 0, actuallyAllocated);
				
                test = true;
				
                return actuallyAllocatedData;
		    }
		    catch (ArgumentException)
		    {
			    if (mode == Mode.INC)
			    {
				    testSize += 1024 * 1024; //1MB
			    }
			    else if (mode == Mode.DOUBLE)
			    {
				    testSize *= 2;
			    }
			    GC.Collect();
		    }
		    catch (OutOfMemoryException e)
		    {
			    Debug.LogError(e);
			    break;
		    }
	    }

	    return null;
    }

    /// <summary>
    /// Writes four zeroed 50 MB blocks one after another from offset, 200 MB in all, and returns
    /// the end offset. Each block is a fresh allocation on top of the target. A target shorter than
    /// offset plus 200 MB makes BlockCopy throw partway through.
    /// </summary>
    private int TestAlloc(byte[] buffer, int offset)
    {
        int loops = 4; //200mb
        while (loops-- > 0)
        {
            byte[] localData = new byte[1024 * 1024 * 50]; //50MB
            Buffer.BlockCopy(localData, 0, buffer, offset, localData.Length);
            offset += localData.Length;
        }

        return offset;
    }

	public void ClickTest1()
	{
		Debug.Log("ClickTest1");
		finalDataBuffer = new byte[300 * 1024 * 1024];
	}

	public void ClickTestDouble()
	{
		Debug.Log("TestDouble");
		TestSave(Mode.DOUBLE, 1024 * 1024);
	}

	public void ClickTestInc()
	{
		Debug.Log("TestInc");
		TestSave(Mode.INC, 1024 * 1024);
	}

	public void ClickStartBigger()
	{
		Debug.Log("ClickStartBigger");
		// Because 260 MB already exceeds the 200 MB that TestAlloc needs, the first attempt
		// succeeds unless memory runs out.
		TestSave(Mode.INC, 260 * 1024 * 1024);
	}

	/// <summary>
	/// Runs the same probe as TestSave without exception handling. Starting at 210 MB, the buffer
	/// already fits 200 MB, so one pass stores a 200 MB copy in finalDataBuffer. Any allocation or
	/// copy exception reaches the caller.
	/// </summary>
	public void ClickNoTry()
	{
		Debug.Log("ClickNoTry");

		int testSize = 210 * 1024 * 1024;
		bool test = false;
		while (!test && testSize < int.MaxValue)
		{
			Debug.Log("trying to save: " + testSize + ", mb:" + (testSize / 1024f / 1024f));

			if (testSize < 210 * 1024 * 1024)
			{
				byte[] data = new byte[testSize];
				testSize += 2 * 1024 * 1024;
				continue;
			}

			byte[] data2 = new byte[testSize];

			int actuallyAllocated = TestAlloc(data2, 0);

			//else if it did, try to copy a fully initialized buffer
			Debug.Log("_____yep: " + actuallyAllocated + ", mb:" + (actuallyAllocated / 1024f / 1024f));
			finalDataBuffer = new byte[actuallyAllocated];
			Buffer.BlockCopy(data2, 0, finalDataBuffer, 0, actuallyAllocated);

			test = true;
		}
	}

    //button presses

    public void ClickRandomGame()
    {
        WindowManager.instance.OpenWindow<PlayRandomGameWindow>();
    }

    public void ClickNewGame()
    {
	    WindowManager.instance.OpenWindow<PlayScenario3Window>(new PlayScenario3Window.PlayScenario3WindowParams
	    {
		    mode = PlayScenario3Window.Mode.Base
	    });
    }

	public void ClickNewDLC1Game()
	{
		if (ProjectRomeUser.me.HasDLC1())
		{
			WindowManager.instance.OpenWindow<PlayScenario3Window>(new PlayScenario3Window.PlayScenario3WindowParams
			{
				mode = PlayScenario3Window.Mode.DLC1
			});
		}
		else
		{
			WindowManager.instance.OpenWindowOverlay<DLC1Window>();
		}
	}

	public void ClickDLC1Locked()
	{
		WindowManager.instance.OpenWindowOverlay<DLC1Window>();
	}

	public void ClickCustomMaps()
	{
		WindowManager.instance.OpenWindow<ScenarioBrowserWindow>();
	}

    public void ClickContinueGame()
    {
        CoreManager.instance.LoadGame(ResourceSingleton<SaveGameManager>.Instance.GetMostRecentSaveGameFile());
    }

    public void ClickLoadGame()
    {
        WindowManager.instance.OpenWindow<LoadGameWindow>();
    }

    public void ClickBugReportsGame()
    {
        WindowManager.instance.OpenWindow<BugReportsWindow>();
    }

    public void ClickReplayGame()
    {
        WindowManager.instance.OpenWindow<ReplayGameWindow>();
    }

    public void ClickMyScenarios()
    {
        WindowManager.instance.OpenWindow<PlayScenarioWindow>(new PlayScenarioWindowParams()
        {
            type = ScenarioGame.Type.User
        });
    }

    public void ClickSandbox()
    {
        // The sandbox intro comes first until it has been seen; its OK opens the sandbox window.
        if (PlayerPrefs.GetInt("PP_SEEN_SANDBOX_INTRO", 0) == 0)
        {
            WindowManager.instance.OpenWindow<SandboxIntroWindow>();
            return;
        }
	    WindowManager.instance.OpenWindow<PlaySandboxWindow>();
    }

    public void ClickMultiplayer()
    {
        WindowManager.instance.OpenWindow<MultiplayerMenuWindow>();
    }

    public void ClickMultiplayerLocked()
    {
        WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
        {
            message = I2.Loc.LocalizationManager.GetTranslation("MultiplayerLiveDate")
        });
    }

    public void ClickChallenges()
    {
        WindowManager.instance.OpenWindow<ChallengesWindow>();
    }

    public void ClickFrontiers()
    {
        WindowManager.instance.OpenWindow<FrontiersWindow>();
    }

    public void ClickDownloadNewVersion()
    {
        Application.OpenURL("https://studio.example/project-rome?secret=YOUR_DOWNLOAD_SECRET");
    }

    public void ClickPatchNotes()
    {
        CoreManager.instance.OpenHelp();
    }

    public void ClickDiscord()
    {
        CoreManager.instance.OpenDiscord();
    }

    public void ClickSoundtrack()
    {
        Application.OpenURL("https://composer.example/album/the-colonists-original-game-soundtrack");
    }
    
    public void ClickMapEditor()
    {
        WindowManager.instance.OpenWindow<MapEditorMenuWindow>();
    }

    public void ClickModManager()
    {
        // With the GOG platform type ModsMenuWindow opens; otherwise the mod browser opens on its
        // manage-my-mods page, marked as coming from the main menu.
        if (ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.GOG)
        {
            WindowManager.instance.OpenWindow<ModsMenuWindow>();
        }
        else
        {
            WindowManager.instance.OpenWindow<ModBrowserWindow>(new ModBrowserWindow.ModBrowserWindowParams()
            {
                sourceType = ModBrowserWindow.SourceType.MainMenu,
                pageMode = ModBrowserWindow.PageMode.ManageMyMods,
            });
        }
    }

    public void ClickOptions()
    {
        WindowManager.instance.OpenWindow<OptionsWindow>();
    }

    public void ClickCredits()
    {
        WindowManager.instance.OpenWindow<CreditsWindow>();
    }

    public void ClickQuit()
    { 
	    Application.Quit();
    }
}
