using System;
using System.IO;
using System.Linq;
using MiroRix.UI;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class ModTests
{
    /// <summary>Frames until the condition holds (or the limit), then asserts it with the log.</summary>
    static void FramesUntil(Func<bool> condition, int limit = 600)
    {
        for (int i = 0; i < limit && !condition(); i++)
            Host.Frame();
        Assert.True(condition(), WindowManager.instance.GetCurrentWindow()?.name + " " + (WindowManager.instance.GetCurrentWindow() as AlertWindow)?.messageLbl.text + "\n" + string.Join("\n", TestProgram.log.TakeLast(40)));
    }

    static T Current<T>() where T : Window
    {
        FramesUntil(() => WindowManager.instance.GetCurrentWindow() is T window && window.isEnabled);
        return (T)WindowManager.instance.GetCurrentWindow();
    }

    /// <summary>Boots as the user whose folder is given; the Workshop folder is shared by both users.</summary>
    static void StartAs(string userFolder, int account)
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", userFolder);
        Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", account.ToString());
        TestProgram.Start(() => PlayerPrefs.SetInt("HasSeenModInfo", 1));
    }

    static ModBrowserWindow OpenModManager()
    {
        Current<MainMenuWindow>().ClickModManager();
        return Current<ModBrowserWindow>();
    }

    static void WriteMod(string folder, string meta)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, ModEntry.META_FILENAME), meta);
    }

    /// <summary>
    /// Mods and Workshop: the mod manager lists the local mods and marks the broken one; the base codex
    /// is exported as a template and a mod made from it changes a building's cost, which a random game
    /// chosen with it plays with; the mod is published, changed with notes (blank ones refused), found by
    /// search and subscribed by another user, who installs it and unsubscribes; then it is unpublished, and
    /// the broken mod deleted.
    /// </summary>
    [Fact]
    public void ModsReachTheGameAndTravelThroughTheWorkshop()
    {
        string root = Path.Combine(Path.GetTempPath(), "modtests-" + Guid.NewGuid().ToString("N"));
        string userA = Path.Combine(root, "a"), userB = Path.Combine(root, "b");
        string savedData = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        Environment.SetEnvironmentVariable("STEAM_WORKSHOP_PATH", Path.Combine(root, "workshop"));
        try
        {
            WriteMod(Path.Combine(userA, "Mods", "cheap"), "{\"title\": \"Cheap storehouses\", \"description\": \"Storehouses for one log\", \"version\": \"1.0\"}");
            WriteMod(Path.Combine(userA, "Mods", "other"), "{\"title\": \"Other\", \"version\": \"0.1\"}");
            WriteMod(Path.Combine(userA, "Mods", "broken"), "{\"title\": ");
            StartAs(userA, 1);

            // The mod manager's My Mods: three rows, the broken one marked as unreadable.
            var browser = OpenModManager();
            browser.ClickMyMods(true);
            var rows = browser.mainRowHolderTfm.GetComponentsInChildren<ModBrowserLocalRowUI>();
            Assert.Equal(3, rows.Length);
            Assert.Equal(new[] { "Cheap storehouses", "Other" }, rows.Where(row => row.modEntry.metaData != null).Select(row => row.titleLbl.text).OrderBy(t => t));
            Assert.Equal("[ModErrorLoadingMeta]", rows.Single(row => row.modEntry.id == "broken").titleLbl.text);

            // The base codex exported as a template; the mod keeps only the small storehouse, costing one log.
            browser.ClickExportBaseCodex();
            var buildings = JObject.Parse(File.ReadAllText(Path.Combine(userA, "Codex", "Buildings.json")));
            var storehouse = buildings["buildings"].First(b => (int)b["typeId"] == (int)BuildingID.Storehouse_Small);
            var costs = storehouse.SelectTokens("$..costs[*]").ToList();
            Assert.NotEmpty(costs);
            foreach (var cost in costs)
                cost["quantity"] = 1;
            buildings["buildings"] = new JArray(storehouse);
            File.WriteAllText(Path.Combine(userA, "Mods", "cheap", "Buildings.json"), buildings.ToString());
            Current<AlertWindow>().okBtn.onClick.Invoke();

            // Chosen in the mod manager's active list, then a random game from the main menu plays with it.
            browser.ClickAvailable(true);
            var cheapRow = browser.manageAvailableRowHolderTfm.GetComponentsInChildren<ModBrowserManageRowUI>().Single(row => row.modEntry?.id == "cheap");
            cheapRow.ClickActiveToggle(true);
            Assert.Contains(browser.manageActiveRowHolderTfm.GetComponentsInChildren<ModBrowserManageRowUI>(), row => row.modEntry?.id == "cheap");
            browser.ClickClose();
            Current<MainMenuWindow>().ClickRandomGame();
            Current<PlayRandomGameWindow>().randomGamePanelUI.ClickConfirm();
            FramesUntil(() => Game.instance != null && Game.instance.isRunning && WindowManager.instance.GetCurrentWindow() == null);
            Assert.Equal(new[] { "__LM_cheap" }, Game.instance.activeModIds);
            var storehouseInfo = Game.instance.codex.GetBuildingInfo(BuildingID.Storehouse_Small);
            Assert.NotNull(storehouseInfo);
            Assert.NotSame(Buildings.Get().Find(b => b.typeId == BuildingID.Storehouse_Small), storehouseInfo);
            var construction = storehouseInfo.ageComponentsDict.Values.SelectMany(c => c).OfType<BuildingConstructionDataInfo>().ToList();
            Assert.NotEmpty(construction);
            Assert.All(construction.SelectMany(c => c.costs), cost => Assert.Equal(1, cost.quantity));
            CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToMainMenu);

            // Published from My Mods (no thumbnail: the warning is accepted).
            browser = OpenModManager();
            browser.ClickMyMods(true);
            var cheap = browser.mainRowHolderTfm.GetComponentsInChildren<ModBrowserLocalRowUI>().Single(row => row.modEntry.id == "cheap");
            cheap.ClickToggle(true);
            var panel = browser.modBrowserLocalModPanelUI;
            panel.ClickPublish();
            Current<AlertWindow>().yesBtn.onClick.Invoke();
            var publishing = Current<PublishingModWindow>();
            FramesUntil(() => publishing.publishOkGrp.activeSelf || publishing.publishErrorGrp.activeSelf);
            Assert.True(publishing.publishOkGrp.activeSelf, publishing.publishErrorMessageLbl.text);
            publishing.ClickOK();
            ulong itemId = panel.modEntry.workshopPublishedFileId;
            Assert.NotEqual(0ul, itemId);
            string item = Path.Combine(root, "workshop", "items", itemId.ToString());
            Assert.True(File.Exists(Path.Combine(item, "content", "Buildings.json")));

            // Changed: blank change notes are refused, written ones go with the update; the publish record stays home.
            File.SetLastWriteTime(Path.Combine(userA, "Mods", "cheap", "Buildings.json"), DateTime.Now.AddMinutes(1));
            panel.ClickRefresh();
            Assert.True(panel.publishChangesBtn.interactable);
            panel.ClickPublishChanges();
            Current<AlertWindow>().yesBtn.onClick.Invoke();
            var notes = Current<SetPublishModChangeNotesWindow>();
            notes.changeNotesIpt.text = "   ";
            notes.ClickSubmit();
            Assert.Same(notes, WindowManager.instance.GetCurrentWindow());
            Assert.Equal(Color.red, notes.placeholderLbl.color);
            notes.changeNotesIpt.text = "Cheaper still";
            notes.ClickSubmit();
            publishing = Current<PublishingModWindow>();
            FramesUntil(() => publishing.publishOkGrp.activeSelf || publishing.publishErrorGrp.activeSelf);
            Assert.True(publishing.publishOkGrp.activeSelf, publishing.publishErrorMessageLbl.text);
            publishing.ClickOK();
            Assert.Contains("Cheaper still", File.ReadAllText(Path.Combine(item, "item.json")));
            Assert.False(File.Exists(Path.Combine(item, "content", ModEntry.PUBLISH_RECORD_FILENAME)));
            Assert.True(File.Exists(Path.Combine(userA, "Mods", "cheap", ModEntry.PUBLISH_RECORD_FILENAME)));

            // Another user finds it by search in the Workshop browser, subscribes (seen downloading) and has it installed.
            StartAs(userB, 2);
            browser = OpenModManager();
            browser.ClickWorkshop(true);
            browser.OnEndEditSearchText("cheap");
            FramesUntil(() => browser.mainRowHolderTfm.GetComponentsInChildren<ModBrowserWorkshopRowUI>().Length > 0);
            var found = browser.mainRowHolderTfm.GetComponentsInChildren<ModBrowserWorkshopRowUI>().Single();
            Assert.Equal(itemId, found.workshopModEntryDetails.m_nPublishedFileId.m_PublishedFileId);
            found.ClickToggle(true);
            var workshopPanel = browser.modBrowserWorkshopModPanelUI;
            workshopPanel.ClickSubscribe();
            bool seenDownloading = false;
            FramesUntil(() =>
            {
                seenDownloading |= ResourceSingleton<WorkshopManager>.Instance.CheckItemState(itemId, Steamworks.EItemState.k_EItemStateDownloading);
                return ResourceSingleton<WorkshopManager>.Instance.CheckItemState(itemId, Steamworks.EItemState.k_EItemStateInstalled);
            });
            Assert.True(seenDownloading);
            var installed = ResourceSingleton<ModManager>.Instance.GetWorkshopMods().Single();
            Assert.Equal("Cheap storehouses", installed.metaData.title);
            Assert.True(File.Exists(Path.Combine(installed.rootDirectory, "Buildings.json")));
            workshopPanel.ClickUnsubscribe();
            FramesUntil(() => ResourceSingleton<ModManager>.Instance.GetWorkshopMods().Count == 0);

            // Back as its author: unpublished, the item leaves the Workshop.
            StartAs(userA, 1);
            browser = OpenModManager();
            browser.ClickMyMods(true);
            browser.mainRowHolderTfm.GetComponentsInChildren<ModBrowserLocalRowUI>().Single(row => row.modEntry.id == "cheap").ClickToggle(true);
            panel = browser.modBrowserLocalModPanelUI;
            panel.ClickUnpublish();
            panel.ClickConfirmUnpublish();
            FramesUntil(() => !Directory.Exists(item));
            FramesUntil(() => panel.modEntry.workshopPublishedFileId == 0);

            // The broken mod deleted from My Mods, once confirmed: its folder and its row are gone.
            browser.mainRowHolderTfm.GetComponentsInChildren<ModBrowserLocalRowUI>().Single(row => row.modEntry.id == "broken").ClickToggle(true);
            panel.ClickDeleteMap();
            panel.ClickConfirmDeleteMap();
            Assert.False(Directory.Exists(Path.Combine(userA, "Mods", "broken")));
            Assert.Equal(2, browser.mainRowHolderTfm.GetComponentsInChildren<ModBrowserLocalRowUI>().Length);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", savedData);
            Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", null);
            Environment.SetEnvironmentVariable("STEAM_WORKSHOP_PATH", null);
            Host.Shutdown();
            Directory.Delete(root, true);
        }
    }

    /// <summary>
    /// Maps through the Workshop: a map made and saved in the map editor is published from My Maps,
    /// found by search in another user's map browser, subscribed (the list of Workshop maps follows the
    /// install) and played.
    /// </summary>
    [Fact]
    public void MapPublishedFromTheEditorIsFoundSubscribedAndPlayed()
    {
        string root = Path.Combine(Path.GetTempPath(), "modtests-" + Guid.NewGuid().ToString("N"));
        string savedData = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        Environment.SetEnvironmentVariable("STEAM_WORKSHOP_PATH", Path.Combine(root, "workshop"));
        try
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(root, "a"));
            Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", "1");
            TestProgram.Start(() => PlayerPrefs.SetInt("PP_SEEN_MAP_EDITOR_INTRO", 1));
            Current<MainMenuWindow>().ClickMapEditor();
            Current<MapEditorMenuWindow>().ClickNewScenario();
            var create = Current<NewScenarioWindow>();
            create.ClickToggleFlat(true);
            create.ClickCreateScenario();
            FramesUntil(() => Game.instance != null && Game.instance.mode == Game.Mode.MAP_EDITOR && Game.instance.floorData != null && WindowManager.instance.GetCurrentWindow() == null);
            var start = new FloorIntVector2(Game.instance.floorData.width / 2, Game.instance.floorData.height / 2);
            MapEditorUI.instance.ClickAddPlayer();
            CameraManager.instance.CentreOnFloorPosition(start);
            Host.Frame();
            Host.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(start.x + 0.5f, Game.instance.floorData.GetLandLayer(start).avgLayerHeight * 0.1f, start.y + 0.5f)));
            Host.Frame();
            Host.Click(0);
            Host.RunFrames(3);
            Assert.Single(Game.instance.editorCurrentScenarioGame.scenarioData.players);

            // Saved from the editor's menu, then published from My Maps.
            WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
            Current<ScenarioMenuWindow>().ClickSave();
            var save = Current<SaveScenarioWindow>();
            save.nameIpt.text = "island";
            save.ClickSave();
            FramesUntil(() => File.Exists(Path.Combine(root, "a", "Scenarios", "island" + ScenarioManager.EXTENSION)));
            // No victory condition yet: saved, but not verified as playable.
            Assert.Equal("MapSavedFailVer", Current<AlertWindow>().messageLbl.text);
            Current<AlertWindow>().okBtn.onClick.Invoke();
            WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
            Current<ScenarioMenuWindow>().ClickMyMaps();
            var maps = Current<ScenarioManagerWindow>();
            FramesUntil(() => maps.contents.GetComponentsInChildren<ScenarioManagerRowUI>().Length == 1);
            maps.contents.GetComponentsInChildren<ScenarioManagerRowUI>().Single().Select(true);
            Assert.True(maps.scenarioPanel.publishGrp.activeSelf);
            string title = maps.scenarioPanel.scenarioGame.title;
            maps.scenarioPanel.ClickPublish();
            var publishing = Current<PublishingScenarioWindow>();
            FramesUntil(() => publishing.okButtonGameObject.activeSelf);
            Assert.Equal("MapPublished\n\nMapPublishedNew", publishing.messageLbl.text);
            ulong itemId = ResourceSingleton<ScenarioManager>.Instance.GetUserScenario("island" + ScenarioManager.EXTENSION).workshopPublishedFileId;
            Assert.NotEqual(0ul, itemId);

            // Another user finds it in the map browser, subscribes and plays it once installed.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(root, "b"));
            Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", "2");
            TestProgram.Start();
            Current<MainMenuWindow>().ClickCustomMaps();
            var browser = Current<ScenarioBrowserWindow>();
            browser.SetSearchType_All(true);
            browser.OnEndEditSearchText(title);
            FramesUntil(() => browser.contents.GetComponentsInChildren<ScenarioBrowserRowUI>().Length > 0);
            var row = browser.contents.GetComponentsInChildren<ScenarioBrowserRowUI>().Single();
            Assert.Equal(itemId, row.scenarioDetails.m_nPublishedFileId.m_PublishedFileId);
            row.Select();
            browser.scenarioBrowserPanel.ClickSubscribe();
            FramesUntil(() => ResourceSingleton<ScenarioManager>.Instance.GetWorkshopScenarioFiles().Count == 1);
            browser.scenarioBrowserPanel.ClickPlayNormal();
            FramesUntil(() => Game.instance != null && Game.instance.isRunning && WindowManager.instance.GetCurrentWindow() == null);
            Assert.Equal(itemId, Game.instance.publishedFileId);
            Assert.NotNull(Player.me);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", savedData);
            Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", null);
            Environment.SetEnvironmentVariable("STEAM_WORKSHOP_PATH", null);
            Host.Shutdown();
            Directory.Delete(root, true);
        }
    }

    /// <summary>
    /// A save keeps its mods as they were: one whose version changed since opens ModsChangedWindow; one no
    /// longer installed is listed (as an error) with the title and version it had; going on reloads the
    /// save with the check bypassed once, so the game runs without the window.
    /// </summary>
    [Fact]
    public void SaveWithAMissingModOpensModsChangedUnlessBypassed()
    {
        string root = Path.Combine(Path.GetTempPath(), "modtests-" + Guid.NewGuid().ToString("N"));
        string savedData = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        try
        {
            WriteMod(Path.Combine(root, "Mods", "alpha"), "{\"title\": \"Alpha Mod\", \"version\": \"1.1\", \"versionBundle\": 1}");
            WriteMod(Path.Combine(root, "Mods", "beta"), "{\"title\": \"Beta\", \"version\": \"1.0\", \"versionBundle\": 1}");
            StartAs(root, 1);
            CoreManager.instance.PlayRandomGame(new MapGenerationSettings(), "", true, new System.Collections.Generic.List<string> { "__LM_alpha", "__LM_beta" });
            FramesUntil(() => Game.instance != null && Game.instance.isRunning && WindowManager.instance.GetCurrentWindow() == null);
            var saves = ResourceSingleton<SaveGameManager>.Instance;
            saves.WriteSaveGame("mods changed test", false);

            // Beta updated: the window opens and its row says so.
            WriteMod(Path.Combine(root, "Mods", "beta"), "{\"title\": \"Beta\", \"version\": \"2.0\", \"versionBundle\": 2}");
            StartAs(root, 1);
            CoreManager.instance.LoadGame(saves.GetSaveGameFile("mods changed test" + SaveGameManager.EXTENSION));
            var changed = Current<ModsChangedWindow>();
            var rows = changed.contents.GetComponentsInChildren<ModsChangedRowUI>();
            Assert.True(rows.Single(r => r.modInstance.id == "__LM_beta").localModUpdatedGrp.activeSelf);
            Assert.False(changed.continueWarningImg.activeSelf);

            // Alpha deleted in My Mods: its row shows the title and version the save recorded.
            ResourceSingleton<ModManager>.Instance.DeleteMod(ResourceSingleton<ModManager>.Instance.GetLocalMod("alpha"));
            StartAs(root, 1);
            CoreManager.instance.LoadGame(saves.GetSaveGameFile("mods changed test" + SaveGameManager.EXTENSION));
            changed = Current<ModsChangedWindow>();
            var row = changed.contents.GetComponentsInChildren<ModsChangedRowUI>().Single(r => r.modInstance.id == "__LM_alpha");
            Assert.Equal("Alpha Mod", row.oldTitleLbl.text);
            Assert.Equal("1.1", row.oldVersionLbl.text);
            Assert.True(row.hasError);
            Assert.True(changed.continueWarningImg.activeSelf);

            changed.ClickContinue();
            Current<AlertWindow>().yesBtn.onClick.Invoke();
            FramesUntil(() => Game.instance.isRunning && WindowManager.instance.GetCurrentWindow() == null && !CoreManager.instance.injectIsBypassingModVerification);
            Assert.Equal(new[] { "__LM_alpha", "__LM_beta" }, Game.instance.activeModIds);
            Host.RunFrames(30);
            Assert.Null(WindowManager.instance.GetCurrentWindow());
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", savedData);
            Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", null);
            Host.Shutdown();
            Directory.Delete(root, true);
        }
    }

    /// <summary>
    /// The mods menu (a GOG build's mod manager button) opens the mod manager listing the local mods; with
    /// dev tools on it also offers the developers' mod manager, which exports the base codex.
    /// </summary>
    [Fact]
    public void ModsMenuOpensTheModManagersWindows()
    {
        string root = Path.Combine(Path.GetTempPath(), "modtests-" + Guid.NewGuid().ToString("N"));
        string savedData = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        try
        {
            WriteMod(Path.Combine(root, "Mods", "one"), "{\"title\": \"One\"}");
            StartAs(root, 1);
            var settings = ResourceSingleton<ProjectRomeSettings>.Instance;
            settings.platformType = ProjectRomeSettings.PlatformType.GOG;
            Current<MainMenuWindow>().ClickModManager();
            var menu = Current<ModsMenuWindow>();
            Assert.False(menu.devModManagerBtn.gameObject.activeSelf);
            menu.ClickModManager();
            var manager = Current<ModManagerWindow>();
            FramesUntil(() => manager.contents.GetComponentsInChildren<ModManagerRowUI>().Length == 1);
            Assert.Equal("one", manager.contents.GetComponentInChildren<ModManagerRowUI>().modEntry.id);
            // Delete in the mod's panel asks first; confirmed, the mod's folder and row are gone.
            manager.contents.GetComponentInChildren<ModManagerRowUI>().Select(true);
            manager.modLocalModPanelUI.ClickDeleteMap();
            Assert.True(manager.modLocalModPanelUI.deleteConfirmGrp.activeSelf);
            manager.modLocalModPanelUI.ClickConfirmDeleteMap();
            Assert.False(Directory.Exists(Path.Combine(root, "Mods", "one")));
            Assert.Empty(manager.contents.GetComponentsInChildren<ModManagerRowUI>());
            Assert.Empty(ResourceSingleton<ModManager>.Instance.GetMods());

            WindowManager.instance.OpenWindow<ModsMenuWindow>();
            menu = Current<ModsMenuWindow>();
            ResourceSingleton<DevTools>.Instance.isOn = true;
            Assert.True(menu.devModManagerBtn.gameObject.activeSelf);
            menu.ClickDevModManager();
            var dev = Current<DevModManagerWindow>();
            dev.ClickExportBaseCodex();
            Assert.True(dev.exportedGrp.activeSelf);
            Assert.True(File.Exists(Path.Combine(root, "Codex", "Buildings.json")));
            settings.platformType = ProjectRomeSettings.PlatformType.Steam;
            ResourceSingleton<DevTools>.Instance.isOn = false;
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", savedData);
            Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", null);
            Host.Shutdown();
            Directory.Delete(root, true);
        }
    }
}
