using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class InGameUITests
{
    /// <summary>The pointer on a map tile, and a few frames for the input to follow it.</summary>
    static void PointAtTile(FloorTileLayer layer)
    {
        Vector3 world = layer.coord.ToWorldFloorVector3FromCoord().ToWorldVector3();
        world.y = layer.avgLayerHeight * 0.1f;
        Host.MoveMouse(CameraManager.instance.cam.WorldToScreenPoint(world));
        Host.RunFrames(2);
    }

    /// <summary>The pointer on a map tile, a left click, and a few frames for the input to act.</summary>
    static void ClickTile(FloorTileLayer layer)
    {
        PointAtTile(layer);
        Host.Click(0);
        Host.RunFrames(3);
    }

    /// <summary>
    /// In-game UI: the HUD of a random game started from the main menu changes the speed,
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

        // The landing holds input back until it ends.
        for (int i = 0; i < 1200 && CameraManager.instance.introSequencer.mode != IntroSequencer.Mode._NONE; i++)
            Host.Frame();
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
        // The pick puts the input in placement: the storehouse follows the pointer as a preview, a
        // click orders it there, a right click leaves placement and its preview.
        Assert.Equal(InputManager.InputMode.BUILDING, InputManager.instance.currentInputState.inputMode);
        FloorTileLayer spot = game.floorData.GetLandLayer(CommandTests.SiteNearHome(game, BuildingID.Storehouse_Small).coord - FloorIntVector2.NORTH);
        PointAtTile(spot);
        Building preview = Assert.IsType<Building>(spot.preparedOccupier);
        Assert.Equal((BuildingID.Storehouse_Small, Building.State.TEMPORARY), (preview.typeId, preview.state));
        Host.Click(0);
        Host.RunFrames(3);
        Building placed = Assert.Single(me.buildings, building => building.typeId == BuildingID.Storehouse_Small);
        Assert.Same(spot, placed.occupierData.mainBaseLayer);
        Assert.True(placed.IsUnderConstruction());
        Host.Click(1);
        Host.RunFrames(2);
        Assert.Equal(InputManager.InputMode.SELECT, InputManager.instance.currentInputState.inputMode);
        Assert.Null(spot.preparedOccupier);
        game.RecordUserCommand(new DestroyBuildingUserCommand(placed), me);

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

        // The unrevealed rows' toggles, switched off (as their toggle events do), stay off with no
        // unknown markers when the overview opens again: deposits, then fishing spots.
        var resources = ui.mapOverviewPanelUI.naturalResourceSubPanelUI;
        var waters = ui.mapOverviewPanelUI.waterContentsSubPanelUI;
        ui.ClickTopLeftButton(Button(GameUI.TopLeftPanelType.MAP_OVERVIEW));
        Assert.NotEmpty(resources.indicatorHolderTfm.GetComponentsInChildren<MapOverviewUnknownNaturalResourceIndicatorUI>());
        resources.unrevealedNaturalResourceRowUI.indicatorTgl.isOn = false;
        resources.unrevealedNaturalResourceRowUI.OnClickIndicatorToggled(false);
        ui.mapOverviewPanelUI.ClickFishCat(true);
        Assert.NotEmpty(waters.indicatorHolderTfm.GetComponentsInChildren<MapOverviewUnknownWaterContentIndicatorUI>());
        waters.unrevealedWaterContentSpotsRowUI.indicatorTgl.isOn = false;
        waters.unrevealedWaterContentSpotsRowUI.OnClickIndicatorToggled(false);
        ui.ClickTopLeftButton(Button(GameUI.TopLeftPanelType.MAP_OVERVIEW));
        ui.ClickTopLeftButton(Button(GameUI.TopLeftPanelType.MAP_OVERVIEW));
        Assert.False(waters.unrevealedWaterContentSpotsRowUI.indicatorTgl.isOn);
        Assert.Empty(waters.indicatorHolderTfm.GetComponentsInChildren<MapOverviewUnknownWaterContentIndicatorUI>());
        ui.mapOverviewPanelUI.ClickResourceCat(true);
        Assert.False(resources.unrevealedNaturalResourceRowUI.indicatorTgl.isOn);
        Assert.Empty(resources.indicatorHolderTfm.GetComponentsInChildren<MapOverviewUnknownNaturalResourceIndicatorUI>());
        ui.ClickTopLeftButton(Button(GameUI.TopLeftPanelType.MAP_OVERVIEW));
        Assert.False(ui.mapOverviewPanelUI.gameObject.activeSelf);

        // Selected, the idle workshop shows its research section.
        ui.SelectEntity(workshop);
        Assert.Equal(EntityInfo2PanelUI.Section.BUILDING_TECH_RESEARCH, ui.entityInfoPanel2UI.currentSection);
        Assert.True(ui.entityInfoPanel2UI.buildingTechResearchUI.gameObject.activeSelf);
        Assert.False(ui.entityInfoPanel2UI.summaryUI.gameObject.activeSelf);
        Host.RunFrames(30);
        // The top-left tech alert counts the idle workshop.
        Assert.True(ui.topLeftTechAlertUI.gameObject.activeSelf);
        Assert.Equal("1", ui.topLeftTechAlertUI.mainLbl.text);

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
        // The workshop's open section follows the running project.
        Assert.True(ui.entityInfoPanel2UI.buildingTechResearchUI.progressGrp.gameObject.activeSelf);
        Host.RunFrames(30);
        // With its one workshop researching, the alert hides.
        Assert.False(ui.topLeftTechAlertUI.gameObject.activeSelf);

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
        string exception = TestProgram.log.FirstOrDefault(line => line.Contains("Exception"));
        Assert.True(exception == null, exception);
    }

    /// <summary>
    /// The first planks a sawmill's worker saws are announced with the worker's name, in the HUD's
    /// toast; the planks after them are not.
    /// </summary>
    [Fact]
    public void FirstProductOfAUnitIsANotification()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        game.RecordUserCommand(new CreateBuildingUserCommand(BuildingID.Sawmill, Age.LEVEL_1, 0, false, 0, CommandTests.SiteNearHome(game, BuildingID.Sawmill), initialState: Building.State.ACTIVE, isCreateFlag: true), me);
        Building sawmill = me.buildings.Last();
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, me.headquarters.flag.layer, sawmill.flag.layer)), me);
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        int Sawn() => sawmill.productionData.producedItemCounts.TryGetValue(ItemID.PLANKS, out int count) ? count : 0;
        for (int i = 0; i < 40000 && Sawn() < 2; i++)
            Host.Frame();
        Assert.True(Sawn() >= 2);
        var first = Assert.Single(me.notifications.OfType<Notification2FirstResourceGenerated>());
        Assert.Equal((ItemID.PLANKS, sawmill.uid), (first.itemTypeId, first.entityUId));
        Assert.Contains(sawmill.workerUnits, unit => unit.GetName() == first.botName);
        Assert.True(GameUI.instance.infoToast.gameObject.activeSelf);
    }

    /// <summary>
    /// A trade terminal's info panel: its orders section opens for it, the item pick adds a one-off
    /// rule or order for one of the picked item and no longer offers an item already ruled; the
    /// contract pick lists what the active contracts still want; the prioritise command records.
    /// </summary>
    [Fact]
    public void TradeTerminalPanelAddsRulesFromTheItemPick()
    {
        Building terminal = TradeTests.StartWithTerminal(out Game game);
        GameUI ui = GameUI.instance;
        ui.SelectEntity(terminal);
        var panel = ui.entityInfoPanel2UI;
        Assert.Equal(EntityInfo2PanelUI.Section.TRADE_TERMINAL_ORDERS, panel.currentSection);
        Assert.True(panel.tradeTerminalOrdersUI.gameObject.activeSelf);
        Assert.False(panel.summaryUI.gameObject.activeSelf);

        SelectResourceTypeRowUI[] PickRows(Action open)
        {
            open();
            var window = SharedGroundTests.WaitForWindow<SelectResourceTypeWindow>();
            return window.rowHolderTfm.GetComponentsInChildren<SelectResourceTypeRowUI>();
        }
        PickRows(panel.tradeTerminalOrdersUI.ClickAddSellRule).Single(row => row.nameLbl.text == ItemID.STONE.ToName()).Click();
        var rule = Assert.Single(terminal.tradeTerminalData.sellingRules);
        Assert.Equal((ItemID.STONE, BuildingTradeTerminalSellingRule.Type.ONE_OFF), (rule.itemTypeId, rule.type));
        Host.RunFrames(30);
        Assert.DoesNotContain(PickRows(panel.tradeTerminalOrdersUI.ClickAddSellRule), row => row.nameLbl.text == ItemID.STONE.ToName());
        MiroRix.UI.WindowManager.instance.GetCurrentWindow().CloseSelf();
        Host.RunFrames(30);

        PickRows(panel.tradeTerminalOrdersUI.ClickAddPurchaseOrder).Single(row => row.nameLbl.text == ItemID.TOOLS.ToName()).Click();
        var order = Assert.Single(terminal.tradeTerminalData.purchaseOrders);
        Assert.Equal((ItemID.TOOLS, BuildingTradeTerminalPurchaseOrder.Type.ONE_OFF), (order.itemTypeId, order.type));
        Host.RunFrames(30);

        panel.tradeTerminalOrdersUI.ClickEngageMarketContract();
        Assert.True(panel.selectMarketContractSidePanelUI.gameObject.activeSelf);
        Assert.Equal(game.marketData.activeContracts.Sum(contract => contract.runningCosts.Count), panel.selectMarketContractSidePanelUI.rowHolderTfm.GetComponentsInChildren<EntityInfoSelectMarketContractRunningCostRowUI>().Length);

        // Outside the tutorial a building's panel offers prioritising.
        Assert.True(panel.commandPanelUI.gameObject.activeSelf);
        panel.commandPanelUI.ClickPrioritise();
        Assert.True(Player.me.IsPreparedPrioritisedBuilding(terminal));
        Assert.True(panel.commandPanelUI.deprioritiseBtn.gameObject.activeSelf);
    }
}
