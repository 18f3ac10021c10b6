/*
 * Drives the program against its online services, one xUnit test per feature: today's frontier
 * played to a win and ranked, archived frontiers, bug reports written, uploaded and loaded back,
 * the new-version notice, the locked DLC and a challenge whose map is absent. Each test relaunches
 * the program with TestProgram.Start, sometimes several times, and moves it on only by calling
 * Host.Frame through RunUntil or Host.RunFrames. WinTheFrontier is shared by the ranking test, and
 * AssertRankingsAskOnceWhileServiceIsDown is internal so other tests can reuse it.
 */
using System.IO;
using System.Linq;
using MiroRix.UI;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class OnlineServicesTests
{
    static T WaitForWindow<T>() where T : Window => SharedGroundTests.WaitForWindow<T>();

    /// <summary>Frames until the condition holds (at most n).</summary>
    static void RunUntil(System.Func<bool> condition, int n = 600)
    {
        // Stops silently once n frames have run with the condition still false; callers assert the
        // outcome themselves, so a timeout shows up in the next assertion.
        for (int i = 0; i < n && !condition(); i++)
            Host.Frame();
    }

    /// <summary>
    /// Today's frontier from the service's list, played from the frontiers window with a storehouse to
    /// build as its goal; the storehouse's road is laid after `roadDelay` frames. Returns the game
    /// complete window, opened once the score was submitted.
    /// </summary>
    static GameCompleteWindow WinTheFrontier(int roadDelay)
    {
        TestProgram.Start();
        WaitForWindow<MainMenuWindow>().ClickFrontiers();
        var window = WaitForWindow<FrontiersWindow>();
        // Header rows only appear once the frontier list has arrived, so this waits on the service
        // before a frontier is looked up.
        RunUntil(() => window.rowHolderTfm.GetComponentsInChildren<FrontiersWindowFrontierHeaderRowUI>().Length > 0);
        var frontier = CoreManager.instance.GetLatestActiveFrontier();
        Assert.True(frontier.id.IsActiveFrontier());
        // The extra victory condition is added before ClickPlay, so the game this row starts has a
        // goal the test can reach.
        frontier.settings.victoryConditions.Add(new ScenarioVictoryConstructBuildingsInfo { buildingTypeId = BuildingID.Storehouse_Small });
        window.rowHolderTfm.GetComponentsInChildren<FrontiersWindowFrontierHeaderRowUI>().First().ClickPlay();
        RunUntil(() => Game.instance != null && Game.instance.isRunning && WindowManager.instance.GetCurrentWindow() == null);
        TestProgram.SkipLanding();
        var game = Game.instance;
        Assert.Equal(frontier.id, game.activeFrontierId);

        var me = Player.me;
        var layer = CommandTests.SiteNearHome(game, BuildingID.Storehouse_Small);
        // The storehouse goes down as a site with a flag at a spot near home, and the road from
        // the headquarters flag comes roadDelay frames later, so a larger delay gives a later
        // victory tick (600 here against 0 in the second run).
        game.RecordUserCommand(new CreateBuildingUserCommand(BuildingID.Storehouse_Small, Age.LEVEL_1, 0, false, 0, layer, isCreateFlag: true), me);
        // Runs at the top speed so a win fits in the 30000-frame budget below.
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        Host.RunFrames(roadDelay);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, me.headquarters.flag.layer, layer)), me);
        // The submitting window comes first; the game complete window is awaited after it, once
        // the score was sent.
        RunUntil(() => WindowManager.instance.GetCurrentWindow() is SubmittingHighScoreWindow, 30000);
        return WaitForWindow<GameCompleteWindow>();
    }

    [Fact]
    public void FinishedFrontierIsRankedAndABetterTimeReplacesIt()
    {
        // On a later day the service serves that day's frontier as current and the earlier ones as archived.
        System.Environment.SetEnvironmentVariable("GAME_SERVICE_DATE", "2027-01-15");
        TestProgram.Start();
        WaitForWindow<MainMenuWindow>().ClickFrontiers();
        var frontiers = WaitForWindow<FrontiersWindow>();
        RunUntil(() => frontiers.rowHolderTfm.GetComponentsInChildren<FrontiersWindowFrontierHeaderRowUI>().Length > 0, 6000);
        // Archived frontiers are loaded on request; more than one frontier means the archive
        // arrived alongside the current one.
        frontiers.rowHolderTfm.GetComponentInChildren<FrontiersWindowLoadArchiveRowUI>().ClickLoad();
        RunUntil(() => CoreManager.instance.serverFrontiers.Count > 1, 6000);
        System.Environment.SetEnvironmentVariable("GAME_SERVICE_DATE", null);
        // Frontiers are 14 days apart, newest first; for 2027-01-15 the active one is 2027-01-11,
        // the latest on or before that date, and each earlier one steps back 14 days.
        Assert.Equal(new[] { "2027-01-11", "2026-12-28", "2026-12-14", "2026-11-30" }, CoreManager.instance.serverFrontiers.Select(f => f.id));
        Assert.Equal("2027-01-11", CoreManager.instance.serverFrontiers.Single(f => f.status == CoreManager.ServerFrontier.Status.ACTIVE).id);

        // A name, from the options; a blank one is refused.
        TestProgram.Start();
        WaitForWindow<MainMenuWindow>().ClickOptions();
        WaitForWindow<OptionsWindow>().ClickGameControlsSettings();
        WaitForWindow<GameControlsWindow>().OnChangeUsername();
        var nameWindow = WaitForWindow<SetUsernameWindow>();
        // A whitespace-only name shows the error group and leaves the name as it was.
        nameWindow.nameIpt.text = "   ";
        nameWindow.ClickOK();
        Assert.True(nameWindow.errorGrp.activeSelf);
        nameWindow.nameIpt.text = "Frontier Ada";
        nameWindow.ClickOK();
        Assert.Equal("Frontier Ada", ProjectRomeUser.me.name);

        RunUntil(() => CoreManager.instance.GetLatestActiveFrontier() != null);
        var frontierId = CoreManager.instance.GetLatestActiveFrontier().id;
        var mapId = frontierId.ToFrontierRankingsId();
        // Dropping any stored best time and saving makes the first win count as a new best
        // whatever earlier tests left in the profile.
        ProjectRomeUser.me.bestFrontierTimes.Remove(mapId);
        ProjectRomeUser.me.Save();
        var complete = WinTheFrontier(600);
        // The score is the victory tick, stored as its decimal string; as the only entry it ranks
        // 1.
        int firstTime = Player.me.GetVictoryTick();
        Assert.Equal(firstTime, ProjectRomeUser.me.GetBestFrontierTime(mapId));
        var myScore = ResourceSingleton<HighScoreManager>.Instance.GetMyScore(mapId);
        Assert.Equal(firstTime.ToString(), myScore.Score);
        Assert.Equal(1, myScore.Rank);

        // With the service unreachable the game complete window's leaderboard asks once, then stops loading.
        AssertRankingsAskOnceWhileServiceIsDown(complete.ClickLeaderboard, complete.rankingsLoadingGrp);

        // The rankings list it, from the service.
        WindowManager.instance.OpenWindow<RankingsWindow>(new RankingsWindowParams { frontierId = frontierId });
        var rankings = WaitForWindow<RankingsWindow>();
        RunUntil(() => rankings.rankingsHolderTfm.GetComponentsInChildren<PlayScenario3WindowRankingEntryUI>().Length > 0);
        var row = Assert.Single(rankings.rankingsHolderTfm.GetComponentsInChildren<PlayScenario3WindowRankingEntryUI>());
        Assert.Equal("Frontier Ada", row.nameLbl.text);
        Assert.Equal(firstTime, row.score);

        // Played again with no wait, the faster time replaces it; the previous one was kept for the window.
        WinTheFrontier(0);
        int secondTime = Player.me.GetVictoryTick();
        Assert.True(secondTime < firstTime);
        Assert.Equal(firstTime.ToString(), ProjectRomeUser.me.prevFrontierScore);
        Assert.Equal(secondTime.ToString(), ResourceSingleton<HighScoreManager>.Instance.GetMyScore(mapId).Score);
        // A fresh fetch, waited on until finished; a single entry shows the better time replaced
        // the old one rather than being added beside it.
        var request = ResourceSingleton<HighScoreManager>.Instance.FetchScores(mapId).Send();
        RunUntil(() => request.State == BestHTTP.HTTPRequestStates.Finished);
        var entry = Assert.Single(ResourceSingleton<HighScoreManager>.Instance.GetScoresByScenario(mapId));
        Assert.Equal(secondTime.ToString(), entry.Score);
    }

    class Faulty : MonoBehaviour
    {
        /// <summary>
        /// Throws on every frame it runs, which the bug report manager is expected to catch and
        /// report.
        /// </summary>
        void Update() => throw new System.InvalidOperationException("faulty update");
    }

    [Fact]
    public void BugReportsAreUploadedListedAndLoadedBack()
    {
        var game = CommandTests.StartGame();
        // Kept so the report loaded back can be checked to resume at or after this tick.
        int tick = game.gameTick;
        WindowManager.instance.OpenWindow<GameMenuWindow>(new GameMenuWindowParams { isFromGame = true });
        WaitForWindow<GameMenuWindow>().ClickReportBug();
        // Read before the window opens; a new report changes this name, which is how the automatic
        // one is detected.
        string name = BugReportManager.lastBugReportFilename;
        RunUntil(() => WindowManager.instance.GetCurrentWindow() is BugCaughtWindow);
        Assert.Contains("Type: MANUAL", File.ReadAllText(Path.Combine(BugReportManager.GetUserBugReportDirectory(), name, "report.txt")));

        // An exception during play is reported by itself.
        WindowManager.instance.GetCurrentWindow().CloseSelf();
        new GameObject("faulty").AddComponent<Faulty>();
        RunUntil(() => BugReportManager.lastBugReportFilename != name, 60);
        Assert.NotEqual(name, BugReportManager.lastBugReportFilename);
        Assert.Contains("faulty update", File.ReadAllText(Path.Combine(BugReportManager.GetUserBugReportDirectory(), BugReportManager.lastBugReportFilename, "report.txt")));
        // Destroyed so later frames stop throwing and writing more reports.
        Object.Destroy(GameObject.Find("faulty"));

        // The service lists the manual one; downloaded into a fresh profile's folder, it loads.
        TestProgram.Start();
        // The local copy is deleted, so the row below can only load the report by downloading it
        // from the service.
        Directory.Delete(Path.Combine(BugReportManager.GetUserBugReportDirectory(), name), true);
        WindowManager.instance.OpenWindow<LoadBugReportGameWindow>();
        var window = WaitForWindow<LoadBugReportGameWindow>();
        RunUntil(() => window.contents.GetComponentsInChildren<BugReportGameRow>().Length > 0);
        // The service lists each report by its folder name with a .zip extension.
        var row = window.contents.GetComponentsInChildren<BugReportGameRow>().Single(r => r.bugReport.filename == name + ".zip");
        row.ClickLoad();
        RunUntil(() => Game.instance != null && Game.instance.isRunning && WindowManager.instance.GetCurrentWindow() == null, 1200);
        Assert.True(Game.instance.gameTick >= tick);
    }

    [Fact]
    public void NewVersionIsAnnouncedOnce()
    {
        TestProgram.Start();
        // An older last-run version, saved, makes the next launch announce the update.
        ProjectRomeUser.me.lastRunVersion = "1400";
        ProjectRomeUser.me.Save();
        TestProgram.Start();
        var window = WaitForWindow<NewVersionWindow>();
        Assert.Equal("1400", window.previousVersionLbl.text);
        window.ClickClose();
        WaitForWindow<MainMenuWindow>();
        // A third launch goes straight to the main menu, so the notice shows only once.
        TestProgram.Start();
        WaitForWindow<MainMenuWindow>();
    }

    [Fact]
    public void DLCWindowStaysLockedWhenNotOwned()
    {
        TestProgram.Start();
        var menu = WaitForWindow<MainMenuWindow>();
        // Without the DLC the locked button stands in place of the play button, and clicking it
        // opens the DLC window with its Steam group shown.
        Assert.True(menu.dlc1LockedBtn.gameObject.activeSelf);
        Assert.False(menu.dlc1Btn.gameObject.activeSelf);
        menu.ClickNewDLC1Game();
        Assert.True(WaitForWindow<DLC1Window>().steamButtonGrp.activeSelf);
    }

    [Fact]
    public void AChallengeWithoutItsMapSaysSo()
    {
        TestProgram.Start();
        WaitForWindow<MainMenuWindow>().ClickChallenges();
        var window = WaitForWindow<ChallengesWindow>();
        var rows = window.rowHolder.GetComponentsInChildren<ChallengeWindowChallengeHeaderRowUI>();
        Assert.Equal(4, rows.Length);
        // The first challenge's map is absent: an alert says so and the challenge flag stays off.
        rows[0].Click();
        Assert.Contains("Scenario not found", WaitForWindow<AlertWindow>().messageLbl.text);
        Assert.False(CoreManager.instance.injectIsChallengeEnabled);
    }

    /// <summary>With the score service unreachable, opening rankings asks once, then stops loading.</summary>
    internal static void AssertRankingsAskOnceWhileServiceIsDown(System.Action openRankings, GameObject rankingsLoadingGrp)
    {
        var settings = ResourceSingleton<ProjectRomeSettings>.Instance;
        string serviceURL = settings.highScoreURL;
        // Port 1 on the loopback address gives an endpoint that refuses the request.
        settings.highScoreURL = "http://127.0.0.1:1/";
        // Counts the log lines before and after; one more means a single request, and the 300
        // frames give any retry time to appear.
        int asked = TestProgram.log.Count(line => line == "RefreshRankings()");
        openRankings();
        Host.RunFrames(300);
        // Restored before the assertions, so a failing check does not leave the other tests
        // pointing at the unreachable address.
        settings.highScoreURL = serviceURL;
        Assert.Equal(asked + 1, TestProgram.log.Count(line => line == "RefreshRankings()"));
        Assert.False(rankingsLoadingGrp.activeSelf);
    }
}
