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
        Assert.True(condition(), string.Join("\n", TestProgram.log.TakeLast(40)));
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
    /// J24 mods and Workshop: the mod manager lists the local mods and marks the broken one; the base codex
    /// is exported as a template and a mod made from it changes a building's cost, which a random game
    /// chosen with it plays with; the mod is published, changed with notes (blank ones refused), found by
    /// search and subscribed by another user, who installs it and unsubscribes; then it is unpublished.
    /// </summary>
    [Fact]
    public void J24_ModsReachTheGameAndTravelThroughTheWorkshop()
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
}
