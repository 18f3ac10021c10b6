using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class InGameUITests
{
    /// <summary>The pointer on a map tile, a left click, and a few frames for the input to act.</summary>
    static void ClickTile(FloorTileLayer layer)
    {
        Vector3 world = layer.coord.ToWorldFloorVector3FromCoord().ToWorldVector3();
        world.y = layer.avgLayerHeight * 0.1f;
        Host.MoveMouse(CameraManager.instance.cam.WorldToScreenPoint(world));
        Host.RunFrames(2);
        Host.Click(0);
        Host.RunFrames(3);
    }

    /// <summary>
    /// J21 in-game UI: the HUD of a random game started from the main menu changes the speed,
    /// selects the headquarters by a click, lists the build menu, shows a finished construction's
    /// notification, lists the market, lists the techs by age and starts a research, opens the map
    /// overview from its top-left button and follows the tutorial's first steps.
    /// </summary>
    [Fact]
    public void TheHudDrivesTheGame()
    {
        Game game = GameTests.StartRandomGame();
        GameUI ui = GameUI.instance;
        Player me = Player.me;
        Assert.True(ui.isGameInited);
        Assert.Equal(InputManager.InputMode.SELECT, InputManager.instance.currentInputState.inputMode);
        Assert.NotNull(Tooltip2UI.instance);

        // Speed widget.
        int speed = CoreManager.instance.GetGameSpeedIndex();
        ui.gameSpeedWidgetUI.ClickIncSpeed();
        Assert.Equal(speed + 1, CoreManager.instance.GetGameSpeedIndex());
        Assert.EndsWith(": x2", ui.gameSpeedWidgetUI.mainLbl.text);

        // A click on the headquarters opens its info panel at its summary.
        Building hq = me.headquarters;
        CameraManager.instance.GoToSafeHeadquartersPos();
        ClickTile(hq.occupierData.mainBaseLayer);
        Assert.Same(hq, ui.entityInfoPanel2UI.entity);
        Assert.True(ui.entityInfoPanel2UI.summaryUI.gameObject.activeSelf);
        Assert.Equal(Lexicon.GetDescription(hq.typeId).ParseGameText(), ui.entityInfoPanel2UI.summaryUI.infoLbl.text);

        // Control-click on it opens the build menu: a toggle per category, an icon per buildable
        // definition; a category shows its icons, an icon picks its building.
        Host.PressKey(KeyCode.LeftControl);
        ClickTile(hq.occupierData.mainBaseLayer);
        Host.ReleaseKey(KeyCode.LeftControl);
        Assert.Equal(ConstructionPanelUI.Mode.Build, ui.constructionPanelUI.mode);
        var grid = ui.constructionPanelUI.buildingGridUI;
        Assert.Equal(Enum.GetValues(typeof(Building.Category)).Length - 1, grid.groups.Count);
        Assert.Equal(game.codex.buildings.Count(info => info.isAvailable && info.category != Building.Category.None), grid.icons.Count);
        grid.groups.First(group => group.buildingCategory == Building.Category.Storage).mainTgl.isOn = true;
        var shown = grid.icons.Where(icon => icon.gameObject.activeSelf).ToList();
        Assert.Contains(shown, icon => icon.buildingInfo.typeId == BuildingID.Storehouse_Small);
        Assert.All(shown, icon => Assert.Equal(Building.Category.Storage, icon.buildingInfo.category));
        shown.First(icon => icon.buildingInfo.typeId == BuildingID.Storehouse_Small).mainTgl.isOn = true;
        Assert.Equal(ConstructionBuildingGridUI.Tab.BUILDINGS, grid.tab);
        Assert.Equal(BuildingID.Storehouse_Small, grid.selectedBuildingTypeId);

        // A finished construction is a notification, shown in the HUD's toast.
        var (store, workshop) = SaveAndResearchTests.BuildWorkshop(game);
        Assert.Contains(me.notifications, n => n is Notification2BuildingConstructionComplete && n.entityUId == workshop.uid);
        Assert.True(ui.infoToast.gameObject.activeSelf);
        Assert.Equal(Lexicon.GetTitle(Notification2.Type.BUILDING_CONSTRUCTION_COMPLETE), ui.infoToast.titleLbl.text);

        // The market's top-left button: prices, then contracts.
        GameTopLeftButton Button(GameUI.TopLeftPanelType type) => ui.topLeftButtons.First(button => button.panelType == type);
        ui.ClickTopLeftButton(Button(GameUI.TopLeftPanelType.MARKET));
        Assert.True(ui.marketPanel.gameObject.activeSelf);
        ui.marketPanel.ClickMarketSection(true);
        Assert.Contains(Lexicon.GetName(game.marketData.itemDict.Values.First().itemTypeId) + ": ", ui.marketPanel.marketPanelUI.pricesLbl.text);
        ui.marketPanel.ClickContractsSection(true);
        int owed = game.marketData.activeContracts.Sum(contract => contract.runningCosts.Count);
        Assert.Equal(owed, ui.marketPanel.contractsPanelUI.rowHolderTfm.GetComponentsInChildren<MarketPanelContractsRowRunningCostRowUI>().Length);

        // The map overview's top-left button closes the market and opens the overview.
        ui.ClickTopLeftButton(Button(GameUI.TopLeftPanelType.MAP_OVERVIEW));
        Assert.False(ui.marketPanel.gameObject.activeSelf);
        Assert.True(ui.mapOverviewPanelUI.gameObject.activeSelf);
        Assert.True(Button(GameUI.TopLeftPanelType.MAP_OVERVIEW).selectedGrp.activeSelf);
        ui.ClickTopLeftButton(Button(GameUI.TopLeftPanelType.MAP_OVERVIEW));
        Assert.False(ui.mapOverviewPanelUI.gameObject.activeSelf);

        // The tech overview, opened for the workshop: a group per workshop age, and a research started there.
        ui.OpenTechResearchOverviewPanel(workshop);
        var tech = ui.techResearchOverview2PanelUI;
        Assert.Equal(new[] { Age.LEVEL_1, Age.LEVEL_2, Age.LEVEL_3 }, tech.techGroupPanelUIs.Select(group => group.age));
        var items = tech.techItemHolderTfm.GetComponentsInChildren<TechResearchOverview2TechGroupMainPanelTechItemUI>();
        Assert.NotEmpty(items);
        tech.SelectTech(TechID.LAND_ROUTES_STONE);
        Assert.True(tech.startResearchBtn.interactable);
        tech.ClickStartResearch();
        Assert.Equal(TechID.LAND_ROUTES_STONE, workshop.techResearchData.GetActiveResearchProject().techId);
        Assert.False(tech.gameObject.activeSelf);

        // The first tutorial, started by hand (its map is a scenario file that isn't shipped): its
        // panel opens and its dialogue follows the segments as Next is clicked.
        game.tutorialManager2 = new TutorialManager2(new Tutorial1().Create());
        game.tutorialManager2.Advance();
        var dialogue = ui.tutorialBlackoutDialogueOverlayUI;
        Assert.True(ui.tutorial1PanelUI.gameObject.activeSelf);
        Assert.Equal(Lexicon.GetTutorialDialogue(TutorialDialogueID.T1_Intro1).ParseGameText(), dialogue.bodyLbl.text);
        dialogue.ClickNext();
        Assert.Equal(Lexicon.GetTutorialDialogue(TutorialDialogueID.T1_Intro2).ParseGameText(), dialogue.bodyLbl.text);
        dialogue.ClickNext();
        Assert.Equal(TutorialDialogueID.T1_KeyboardControls, game.tutorialManager2.currentSegment.dialogueId);
        Assert.Equal(Lexicon.GetTutorialDialogue(TutorialDialogueID.T1_KeyboardControls).ParseGameText(), dialogue.bodyLbl.text);
        // A segment with objectives offers no Next.
        Assert.False(dialogue.nextBtn.gameObject.activeSelf);
    }
}
