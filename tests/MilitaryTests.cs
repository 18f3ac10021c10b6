using System;
using System.Linq;
using MiroRix.UI;
using StandIn;
using Xunit;

[Collection("program")]
public class MilitaryTests
{
    /// <summary>A running random game of two players with territory on, at top speed.</summary>
    static Game StartTwoPlayerGame()
    {
        TestProgram.Start();
        var settings = new MapGenerationSettings { seed = 7, sizeType = MapGenerationSettings.SizeType.Tiny };
        settings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
        settings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
        CoreManager.instance.PlayRandomGame(settings, null, false, null);
        for (int i = 0; i < 600 && !(Game.instance != null && Game.instance.isRunning && !(WindowManager.instance.GetCurrentWindow() is LoadingGameWindow)); i++)
            Host.Frame();
        Assert.True(Game.instance.isRunning && Game.instance.isTerritoryEnabled);
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        foreach (Player player in Game.instance.playerManager.players)
        {
            Game.instance.RecordUserCommand(new DebugResearchTechUserCommand((TechID)20), player);
            Game.instance.RecordUserCommand(new DebugResearchTechUserCommand((TechID)50), player);
        }
        return Game.instance;
    }

    /// <summary>A standing level-1 watchtower of the player's, placed by command on the first valid site the filter allows.</summary>
    internal static Building PlaceTower(Game game, Player player, FloorIntVector2 centre, Func<FloorTileLayer, bool> isWanted, TerritoryOwnershipRequirementType territory = TerritoryOwnershipRequirementType.PlayerOwned)
    {
        var result = new ValidityResult();
        for (int r = 0; r < 30; r++)
            for (int dx = -r; dx <= r; dx++)
                for (int dy = -r; dy <= r; dy++)
                {
                    FloorTileLayer layer = game.floorData.GetLandLayer(centre + new FloorIntVector2(dx, dy));
                    if (layer != null && isWanted(layer) && game.IsValidBuildingPosition(player, layer, BuildingID.Watchtower, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, territory, false, ref result))
                    {
                        var create = new CreateBuildingUserCommand(BuildingID.Watchtower, Age.LEVEL_1, 0, false, 0, layer, territory, Building.State.ACTIVE, isCreateFlag: true);
                        game.RecordUserCommand(create, player);
                        Assert.NotNull(create.createdBuilding);
                        return create.createdBuilding;
                    }
                }
        throw new InvalidOperationException("no watchtower site: " + result.type);
    }

    static int Distance(FloorTileLayer a, FloorTileLayer b) => Math.Max(Math.Abs(a.coord.x - b.coord.x), Math.Abs(a.coord.y - b.coord.y));

    static int DistanceSqr(FloorTileLayer a, FloorTileLayer b) => (a.coord.x - b.coord.x) * (a.coord.x - b.coord.x) + (a.coord.y - b.coord.y) * (a.coord.y - b.coord.y);

    /// <summary>A tower of the player's joined to the headquarters by road and one of the enemy's in its attack range (16) but out of its territory (14), both manned.</summary>
    static (Building, Building) MannedTowers(Game game, Player enemy)
    {
        Player me = Player.me;
        FloorTileLayer hqFlag = me.headquarters.flag.layer;
        Building tower = PlaceTower(game, me, hqFlag.coord, l => Distance(l, hqFlag) >= 8 && GameTests.FindRoadPath(me, hqFlag, l) != null);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, hqFlag, tower.flag.layer)), me);
        Building target = PlaceTower(game, enemy, tower.flag.layer.coord, l => DistanceSqr(l, tower.flag.layer) is > 200 and < 250, TerritoryOwnershipRequirementType.PlayerOwnerOrUnowned);
        RunUntil(() => tower.militaryData.hasSoldierOccupied && target.militaryData.hasSoldierOccupied);
        Assert.True(tower.militaryData.hasSoldierOccupied && target.militaryData.hasSoldierOccupied);
        return (tower, target);
    }

    static int OwnedTiles(Game game, Player player) => game.floorData.tiles.Cast<FloorTile>().Count(t => t.owner == player);

    static void RunUntil(Func<bool> done, int frames = 20000)
    {
        for (int i = 0; i < frames && !done(); i++)
            Host.Frame();
    }

    /// <summary>
    /// A watchtower placed by the player and joined to the headquarters by road gets its
    /// soldier, who mans it: the tower then holds the territory around it and asks for arrows.
    /// </summary>
    [Fact]
    public void WatchtowerIsMannedAndArmed()
    {
        Game game = StartTwoPlayerGame();
        Player me = Player.me;
        FloorTileLayer hqFlag = me.headquarters.flag.layer;
        Building tower = PlaceTower(game, me, hqFlag.coord, l => Distance(l, hqFlag) >= 5 && GameTests.FindRoadPath(me, hqFlag, l) != null);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, hqFlag, tower.flag.layer)), me);
        BuildingMilitaryData military = tower.militaryData;
        Assert.False(military.hasSoldierOccupied);
        int owned = OwnedTiles(game, me);

        RunUntil(() => military.hasSoldierOccupied);
        Unit soldier = military.soldierUnit;
        Assert.NotNull(soldier);
        Assert.Same(me, soldier.ownerData.owner);
        Assert.Contains(tower, military.coreLayer.parentTile.territoryEntities);
        Assert.True(OwnedTiles(game, me) > owned);
        Assert.True(tower.itemTypeDemandDict.ContainsKey(ItemID.ARROWS));
    }

    /// <summary>
    /// The player's manned tower, given arrows and set to fire at the enemy, shoots the
    /// enemy's tower nearby down to no hit points and captures it: the tower, and the tiles only it
    /// held, change hands. With the third arrow damage tier researched each shot does twice the
    /// arrow's damage: the highest tier counts, the tiers don't multiply.
    /// </summary>
    [Fact]
    public void AttackCapturesEnemyTowerAndItsTerritory()
    {
        Game game = StartTwoPlayerGame();
        Player me = Player.me, enemy = game.playerManager.players[1];
        (Building tower, Building target) = MannedTowers(game, enemy);
        Assert.Same(enemy, target.militaryData.coreLayer.parentTile.owner);
        var enemyTiles = game.floorData.tiles.Cast<FloorTile>().Where(t => t.owner == enemy && t.IsOnlyOwner(target)).ToList();
        game.RecordUserCommand(new DebugResearchTechUserCommand(TechID.ARROWS_2), me);
        game.RecordUserCommand(new DebugResearchTechUserCommand(TechID.ARROWS_3), me);

        for (int i = 0; i < 5; i++)
            game.RecordUserCommand(new DebugAddItemUserCommand(tower, ItemID.ARROWS), me);
        game.RecordUserCommand(new ChangeBuildingMilitaryFireUserCommand(tower, enemy, true), me);
        RunUntil(() => target.ownerData.owner == me, 60000);

        Assert.Same(me, target.ownerData.owner);
        Assert.Contains(target, me.buildings);
        Assert.DoesNotContain(target, enemy.buildings);
        Assert.Equal(target.militaryData.GetInfo().hitPoints, target.militaryData.hitPoints);
        Assert.NotEmpty(enemyTiles);
        Assert.All(enemyTiles, t => Assert.Same(me, t.owner));
        // Each shot does 20 (twice the arrow's 10) and, the tower's armour multiplier being 1, each
        // hit takes 20: 13 hits for 250 hit points.
        Assert.Contains(tower.militaryData.interactionLog, e => e.type == BuildingMilitaryInteractionLogEntry.Type.ATTACK);
        Assert.All(tower.militaryData.interactionLog.Where(e => e.type == BuildingMilitaryInteractionLogEntry.Type.ATTACK), e => Assert.Equal(20, e.damage));
        Assert.Equal(13, target.militaryData.interactionLog.Count(e => e.type == BuildingMilitaryInteractionLogEntry.Type.ATTACKED && e.damage == 20));
        // Three loads of six shots, one arrow each; the soldier loads a fourth while the last
        // shots fly, so one of the five arrows is left.
        Assert.Equal(1, tower.incomingStorageData.GetStoredAmountOfItem(ItemID.ARROWS));
    }

    /// <summary>
    /// The military commands change the tower as their Process says; aimed at a tower that is
    /// gone, each returns false.
    /// </summary>
    [Fact]
    public void MilitaryCommandsChangeTheTowerAndFailOnceItIsGone()
    {
        Game game = StartTwoPlayerGame();
        Player me = Player.me, enemy = game.playerManager.players[1];
        (Building tower, Building target) = MannedTowers(game, enemy);
        BuildingMilitaryData military = tower.militaryData;

        var fire = new ChangeBuildingMilitaryFireUserCommand(tower, enemy, true);
        game.RecordUserCommand(fire, me);
        Assert.Contains(enemy, military.attackTargetPlayers);
        Assert.Same(target, military.GetCurrentTargetEnemyBuilding());

        var disarm = new ChangeBuildingMilitaryArmingUserCommand(tower, false);
        game.RecordUserCommand(disarm, me);
        Assert.False(military.isAttackEnabled);
        Assert.Null(military.GetCurrentTargetEnemyBuilding());
        game.RecordUserCommand(new ChangeBuildingMilitaryArmingUserCommand(tower, true), me);
        Assert.Same(target, military.GetCurrentTargetEnemyBuilding());

        // The priority target must be another player's military building; removing it twice fails the second time.
        var priority = new SetBuildingMilitaryPriorityBuildingUserCommand(tower, target) { playerId = me.gameId };
        Assert.True(priority.Process());
        Assert.Same(target, military.priorityBuilding);
        Assert.False(new SetBuildingMilitaryPriorityBuildingUserCommand(tower, tower).Process());
        var removePriority = new RemoveBuildingMilitaryPriorityBuildingUserCommand(tower);
        Assert.True(removePriority.Process());
        Assert.Null(military.priorityBuilding);
        Assert.False(removePriority.Process());

        game.RecordUserCommand(new ChangeBuildingMilitaryFireUserCommand(tower, enemy, false), me);
        Assert.Empty(military.attackTargetPlayers);
        Assert.Null(military.GetCurrentTargetEnemyBuilding());

        game.RecordUserCommand(new DestroyBuildingUserCommand(tower), me);
        Assert.True(tower.isDestroyed);
        Assert.False(fire.Process());
        Assert.False(disarm.Process());
        Assert.False(priority.Process());
        Assert.False(removePriority.Process());
    }
}
