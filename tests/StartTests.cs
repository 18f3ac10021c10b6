/*
 * Boots the program and checks its start: buildings and items are loaded, the core is in main-menu
 * mode with the main menu window on top, and frames keep running until Quit is clicked. The Epic
 * test sets the platform before boot, then expects a successful login and the DLC to be reported
 * not owned, before and after checkout opens.
 */
using MiroRix.UI;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class StartTests
{
    [Fact]
    public void StartsInMainMenuAndRunsUntilTold()
    {
        TestProgram.Start();
        Host.RunFrames(30);

        Assert.NotEmpty(Buildings.buildings);
        Assert.NotEmpty(Items.Get());
        Assert.Equal(CoreManager.Mode.MAIN_MENU, CoreManager.instance.mode);
        var mainMenu = Assert.IsType<MainMenuWindow>(WindowManager.instance.GetCurrentWindow());
        // RunUntilQuit(120) must return 120 while the menu sits idle, and 0 once Quit has been
        // clicked.
        Assert.Equal(120, Host.RunUntilQuit(120));

        mainMenu.ClickQuit();
        Assert.Equal(0, Host.RunUntilQuit(120));
    }

    [Fact]
    public void EpicBuildChecksTheDlcWhichStaysUnowned()
    {
        TestProgram.Start(() => ResourceSingleton<ProjectRomeSettings>.Instance.platformType = ProjectRomeSettings.PlatformType.Epic);
        Host.RunFrames(10);
        var log = TestProgram.log;

        Assert.Contains("logincallbackinfo.ResultCode: Success", log);
        Assert.Contains("-- itemOwnership: " + ResourceSingleton<EpicStoreManager>.Instance.dlcAudienceId + "=NotOwned", log);
        Assert.False(ResourceSingleton<EpicStoreManager>.Instance.hasDLC);

        ResourceSingleton<EpicStoreManager>.Instance.OpenDLCCheckout();
        Host.RunFrames(3);
        Assert.False(ResourceSingleton<EpicStoreManager>.Instance.hasDLC);
    }
}
