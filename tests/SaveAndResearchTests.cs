using System.Linq;
using StandIn;
using Xunit;

[Collection("program")]
public class SaveAndResearchTests
{
    /// <summary>A running random game, started as the program does; territory is off.</summary>
    static Game StartGame()
    {
        TestProgram.Start();
        Host.RunFrames(5);
        CoreManager.instance.PlayRandomGame(new MapGenerationSettings { isTerritoryDisabled = true }, null, false, null);
        WaitUntilRunning();
        return Game.instance;
    }

    static void WaitUntilRunning()
    {
        for (int i = 0; i < 600 && !(Game.instance != null && Game.instance.isRunning && !(MiroRix.UI.WindowManager.instance.GetCurrentWindow() is LoadingGameWindow)); i++)
            Host.Frame();
        Assert.True(Game.instance != null && Game.instance.isRunning, string.Join("\n", TestProgram.log.TakeLast(20)));
    }

    /// <summary>A saved game, loaded through CoreManager.LoadGame, serialises to the same bytes.</summary>
    [Fact]
    public void SavedGameLoadsBackToTheSameState()
    {
        Game game = StartGame();
        Host.RunFrames(60);
        CoreManager.instance.PauseGame();
        Host.Frame();
        var saves = ResourceSingleton<SaveGameManager>.Instance;
        saves.WriteSaveGame("Load test", false);
        byte[] saved = saves.SerialiseToBytes(buffer => game.Serialise(buffer, 0));

        CoreManager.instance.LoadGame(saves.GetSaveGameFile("Load test" + SaveGameManager.EXTENSION));
        Host.Frame();
        WaitUntilRunning();
        Game loaded = Game.instance;
        Assert.NotSame(game, loaded);
        CoreManager.instance.PauseGame();
        Assert.Equal(game.gameTick, loaded.gameTick);
        Assert.Equal(game.playerManager.players.Count, loaded.playerManager.players.Count);
        Assert.Equal(saved, saves.SerialiseToBytes(buffer => loaded.Serialise(buffer, 0)));
    }

    /// <summary>A placed building with its flag, joined to the headquarters by a road.</summary>
    static Building Place(Game game, BuildingID typeId)
    {
        Player me = Player.me;
        var create = new CreateBuildingUserCommand(typeId, Age.LEVEL_1, 0, false, 0, CommandTests.SiteNearHome(game, typeId), isCreateFlag: true);
        game.RecordUserCommand(create, me);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, me.headquarters.flag.layer, create.createdBuilding.flag.layer)), me);
        return create.createdBuilding;
    }

    /// <summary>Adds the item at the storehouse by the program's debug command; false while it is full.</summary>
    static bool Add(Game game, Building store, ItemID itemTypeId)
    {
        if (!store.temporaryStorageData.HasRoom())
            return false;
        game.RecordUserCommand(new DebugAddItemUserCommand(store, itemTypeId), Player.me);
        return true;
    }

    /// <summary>A small storehouse, then a workshop built from the 4 stone added there (the headquarters has none).</summary>
    internal static (Building store, Building workshop) BuildWorkshop(Game game)
    {
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        Building store = Place(game, BuildingID.Storehouse_Small);
        for (int i = 0; i < 3000 && store.IsUnderConstruction(); i++)
            Host.Frame();
        for (int i = 0; i < 4; i++)
            Assert.True(Add(game, store, ItemID.STONE));
        Building workshop = Place(game, BuildingID.Workshop);
        for (int i = 0; i < 5000 && workshop.IsUnderConstruction(); i++)
            Host.Frame();
        Assert.Equal(Building.State.ACTIVE, workshop.state);
        return (store, workshop);
    }

    /// <summary>
    /// A workshop researches stone land routes from delivered stone and fuel; the player then
    /// has the tech, builds stone roads and may research brick roads.
    /// </summary>
    [Fact]
    public void WorkshopResearchesATechThatUnlocksWhatItUnlocks()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        var (store, workshop) = BuildWorkshop(game);
        Assert.Equal(LandRouteID.DIRT_ROAD, me.GetCurrentRoadTypeId());
        Assert.False(me.CanResearchTech(TechID.LAND_ROUTES_BRICK));

        // 20 stone over 240 s, burning 3 energy a 30 s day: 24 energy, 8 of them at the headquarters.
        int stone = 0, energy = 0;
        for (; stone < 12; stone++)
            Assert.True(Add(game, store, ItemID.STONE));
        game.RecordUserCommand(new StartTechResearchUserCommand(workshop, TechID.LAND_ROUTES_STONE), me);
        for (int i = 0; i < 10000 && !me.HasResearchedTech(TechID.LAND_ROUTES_STONE); i++)
        {
            if (stone < 20 && Add(game, store, ItemID.STONE))
                stone++;
            if (energy < 20 && Add(game, store, ItemID.ENERGY_L1))
                energy++;
            Host.Frame();
        }
        Assert.Contains(TechID.LAND_ROUTES_STONE, me.researchedTechHash);
        Assert.Null(workshop.techResearchData.GetActiveResearchProject());
        Assert.Equal(0, me.items.Count(item => item.typeId == ItemID.STONE && !item.isDestroyed));
        Assert.Equal(LandRouteID.STONE_ROAD, me.GetCurrentRoadTypeId());
        Assert.True(me.CanResearchTech(TechID.LAND_ROUTES_BRICK));
        // A known tech is not researched again.
        Assert.False(new StartTechResearchUserCommand(workshop, TechID.LAND_ROUTES_STONE) { playerId = me.gameId }.Process());
    }

    /// <summary>
    /// Starting research demands its costs, one project at a time and only where research is
    /// done; cancelling drops the project and its demands; both return false once the workshop is gone.
    /// </summary>
    [Fact]
    public void ResearchCommandsStartAndCancelAProject()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        Building workshop = BuildWorkshop(game).workshop;
        StartTechResearchUserCommand Start(Building building, TechID techId) => new StartTechResearchUserCommand(building, techId) { playerId = me.gameId };
        bool IsStoneDemanded() => workshop.itemTypeDemandDict.TryGetValue(ItemID.STONE, out var bySource) && bySource.ContainsKey(ItemDemandBase.SourceType.Production);

        Assert.False(Start(me.headquarters, TechID.LAND_ROUTES_STONE).Process());
        game.RecordUserCommand(Start(workshop, TechID.LAND_ROUTES_STONE), me);
        Assert.Equal(TechID.LAND_ROUTES_STONE, workshop.techResearchData.GetActiveResearchProject().techId);
        Assert.True(IsStoneDemanded());
        Assert.False(Start(workshop, TechID.MINING_1).Process());

        var cancel = new CancelTechResearchUserCommand(workshop) { playerId = me.gameId };
        game.RecordUserCommand(cancel, me);
        Assert.Null(workshop.techResearchData.GetActiveResearchProject());
        Assert.False(IsStoneDemanded());
        Assert.False(cancel.Process());

        game.RecordUserCommand(Start(workshop, TechID.MINING_1), me);
        game.RecordUserCommand(new DestroyBuildingUserCommand(workshop), me);
        Assert.False(Start(workshop, TechID.LAND_ROUTES_STONE).Process());
        Assert.False(cancel.Process());
    }
}
