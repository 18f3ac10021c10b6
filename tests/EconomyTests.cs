using System.Collections.Generic;
using System.Linq;
using StandIn;
using Xunit;

[Collection("program")]
public class EconomyTests
{
    /// <summary>The building placed standing (as a scenario places it), with its flag.</summary>
    static Building PlaceActive(Game game, BuildingID typeId)
    {
        game.RecordUserCommand(new CreateBuildingUserCommand(typeId, Age.LEVEL_1, 0, false, 0, CommandTests.SiteNearHome(game, typeId), initialState: Building.State.ACTIVE, isCreateFlag: true), Player.me);
        Building building = Player.me.buildings.Last();
        Assert.Equal(typeId, building.typeId);
        return building;
    }

    static LandRoute Road(Game game, FloorTileLayer from, FloorTileLayer to)
    {
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(Player.me, from, to)), Player.me);
        return Player.me.landRoutes.Last();
    }

    /// <summary>
    /// Production chain and carriers: a sawmill joined to the headquarters by two roads through
    /// a middle flag demands logs; each road's carrier takes them a road further, the sawmill's
    /// utility unit takes them from its incoming storage into production and its worker saws two
    /// logs into a plank. Once the headquarters' starting logs are sawn, the logs its production
    /// makes follow the same way.
    /// </summary>
    [Fact]
    public void LogsCarriedOverTwoRoadsAreSawnIntoPlanks()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        var startingLogs = me.items.Where(item => item.typeId == ItemID.LOGS).ToHashSet();
        Building sawmill = PlaceActive(game, BuildingID.Sawmill);
        FloorTileLayer hqFlag = me.headquarters.flag.layer;
        List<FloorTileLayer> path = GameTests.FindRoadPath(me, hqFlag, sawmill.flag.layer);
        FloorTileLayer middle = path.Skip(2).Take(path.Count - 4).First(layer => game.CanPlaceFlag(me, layer));
        game.RecordUserCommand(new CreateFlagUserCommand(middle), me);
        LandRoute first = Road(game, hqFlag, middle), second = Road(game, middle, sawmill.flag.layer);
        Assert.Equal(2, me.landRoutes.Count);

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        var carriers = new HashSet<Unit>();
        var logs = new HashSet<Item>();
        bool IsSawn(Item item) => item.isDestroyed && item.destinationArrivalBuildingUId == sawmill.uid;
        for (int i = 0; i < 40000 && !logs.Any(item => !startingLogs.Contains(item) && IsSawn(item)); i++)
        {
            Host.Frame();
            foreach (Item item in me.items.Where(item => item.typeId == ItemID.LOGS && item.destinationBuilding == sawmill))
            {
                logs.Add(item);
                if (item.assignedUnit != null && item.assignedUnit.typeId == UnitID.CARRIER)
                    carriers.Add(item.assignedUnit);
            }
        }
        Assert.Contains(logs, item => !startingLogs.Contains(item) && IsSawn(item));
        Assert.All(startingLogs, item => Assert.True(IsSawn(item)));
        Assert.InRange(sawmill.productionData.producedItemCounts[ItemID.PLANKS], 8, 9);
        // Both roads' carriers carried the logs.
        Assert.Equal(new[] { first, second }, carriers.Select(unit => unit.landRoute).Distinct().OrderBy(road => road == second));
    }

    /// <summary>
    /// Residents' needs: water and simple food kept in a storehouse are demanded by a
    /// residence, delivered there and used up by its resident, who makes energy from them.
    /// </summary>
    [Fact]
    public void ResidenceNeedsAreDeliveredFromStorageAndConsumed()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        Building storehouse = PlaceActive(game, BuildingID.Storehouse_Small);
        game.RecordUserCommand(new DebugAddItemUserCommand(storehouse, ItemID.WATER), me);
        game.RecordUserCommand(new DebugAddItemUserCommand(storehouse, ItemID.FISH), me);
        List<Item> stored = me.items.Where(item => item.typeId == ItemID.WATER || item.typeId == ItemID.FISH).ToList();
        Assert.Equal(2, stored.Count);
        Road(game, me.headquarters.flag.layer, storehouse.flag.layer);
        Building residence = PlaceActive(game, BuildingID.Residence);
        Road(game, me.headquarters.flag.layer, residence.flag.layer);

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        for (int i = 0; i < 20000 && !residence.productionData.producedItemCounts.ContainsKey(ItemID.ENERGY_L1); i++)
            Host.Frame();
        Assert.Equal(1, residence.productionData.producedItemCounts.GetValueOrDefault(ItemID.ENERGY_L1));
        Assert.Contains(residence.workerUnits, unit => unit.typeId == UnitID.RESIDENT);
        Assert.All(stored, item => Assert.True(item.isDestroyed && item.destinationArrivalBuildingUId == residence.uid));
    }

    /// <summary>
    /// Inputs are kept at two runs' worth: a sawmill with no road asks for four logs and a worker,
    /// switching it off and on asks for no more, and it waits for logs; two logs put into its
    /// incoming storage are taken into production and sawn by its worker, not its utility units.
    /// </summary>
    [Fact]
    public void SawmillKeepsTwoRunsOfLogsAskedForAndWaitsForThem()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        Building sawmill = PlaceActive(game, BuildingID.Sawmill);
        Assert.Contains(me.unitDemands, demand => demand.sourcingEntity == sawmill && demand.unitTypeId == UnitID.DEFAULT_WORKER && demand.buildingUnitId == 0);
        ItemDemand logs = sawmill.itemTypeDemandDict[ItemID.LOGS][ItemDemandBase.SourceType.Production];
        Assert.Equal(4, logs.amount);
        Assert.Equal(BuildingIdleWorkerReason.ReasonType.NoInputItems, sawmill.GetReasonForIdleWorker().reasonType);
        game.RecordUserCommand(new ChangeBuildingProductionStateUserCommand(sawmill, false), me);
        Assert.Equal(BuildingIdleWorkerReason.ReasonType.ProductionDisabled, sawmill.GetReasonForIdleWorker().reasonType);
        game.RecordUserCommand(new ChangeBuildingProductionStateUserCommand(sawmill, true), me);
        Assert.Equal(4, logs.amount);

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        Host.RunFrames(2000);
        Assert.Empty(sawmill.productionData.producedItemCounts);
        game.RecordUserCommand(new DebugAddItemUserCommand(sawmill, ItemID.LOGS), me);
        game.RecordUserCommand(new DebugAddItemUserCommand(sawmill, ItemID.LOGS), me);
        Assert.Equal(2, sawmill.incomingStorageData.storedItemCount);
        for (int i = 0; i < 5000 && sawmill.productionData.productionStartCount == 0; i++)
        {
            Host.Frame();
            Assert.DoesNotContain(sawmill.workerUnits, unit => unit.typeId == UnitID.UTILITY && unit.state == Unit.State.WORKER_PROCESSING);
        }
        Assert.Equal(0, sawmill.incomingStorageData.storedItemCount + sawmill.productionIncomingStorageData.storedItemCount);
        for (int i = 0; i < 5000 && !sawmill.productionData.producedItemCounts.ContainsKey(ItemID.PLANKS); i++)
            Host.Frame();
        Assert.Equal(1, sawmill.productionData.producedItemCounts[ItemID.PLANKS]);
    }

    /// <summary>
    /// Two building sites close in the tile where the headquarters makes its units; the new
    /// carriers leave through the headquarters to its flag, and the carrier of the road from a
    /// free flag to the residence site (not touching the headquarters) reaches it and carries the
    /// site's logs, so the residence gets built.
    /// </summary>
    [Fact]
    public void CarriersLeaveAnEnclosedHeadquartersAndCarryOnARoadAwayFromIt()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        FloorTileLayer exit = me.headquarters.botCreationData.creationLayer;
        game.RecordUserCommand(new CreateBuildingUserCommand(BuildingID.Residence, Age.LEVEL_1, 0, false, 0, game.floorData.GetLandLayer(exit.coord + new FloorIntVector2(0, 3)), isCreateFlag: true), me);
        Building residence = me.buildings.Last();
        game.RecordUserCommand(new CreateBuildingUserCommand(BuildingID.Storehouse_Small, Age.LEVEL_1, 2, false, 0, game.floorData.GetLandLayer(exit.coord + new FloorIntVector2(2, -2)), isCreateFlag: true), me);
        Assert.Equal(BuildingID.Storehouse_Small, me.buildings.Last().typeId);
        Assert.All(exit.GetNeighbours(), layer => Assert.False(FloorTileLayerPathfinder.IsWalkable(layer)));
        FloorTileLayer free = CommandTests.FreeLayerNearHome(game);
        game.RecordUserCommand(new CreateFlagUserCommand(free), me);
        Road(game, me.headquarters.flag.layer, free);
        LandRoute road = Road(game, free, residence.flag.layer);
        Assert.DoesNotContain(me.headquarters.flag, new[] { road.flag1, road.flag2 });

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        bool isCarried = false;
        for (int i = 0; i < 5000 && residence.IsUnderConstruction(); i++)
        {
            Host.Frame();
            isCarried |= me.items.Any(item => item.destinationBuilding == residence && item.assignedUnit != null && item.assignedUnit == road.unit);
        }
        Assert.True(isCarried);
        Assert.Equal(Building.State.ACTIVE, residence.state);
    }

    /// <summary>
    /// With fish put before water in the player's item transport priorities, the carrier at the
    /// headquarters' flag takes the fish first though the older water waits beside it.
    /// </summary>
    [Fact]
    public void CarrierTakesTheHigherPriorityItemFirst()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        game.RecordUserCommand(new ChangeItemTransportPriorityUserCommand { itemId = ItemID.FISH, newIndex = 0 }, me);
        Building storehouse = PlaceActive(game, BuildingID.Storehouse_Small);
        game.RecordUserCommand(new DebugAddItemUserCommand(storehouse, ItemID.WATER), me);
        game.RecordUserCommand(new DebugAddItemUserCommand(storehouse, ItemID.FISH), me);
        Road(game, me.headquarters.flag.layer, storehouse.flag.layer);
        Building residence = PlaceActive(game, BuildingID.Residence);
        LandRoute road = Road(game, residence.flag.layer, me.headquarters.flag.layer);

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        for (int i = 0; i < 3000 && road.unit?.targetItem == null; i++)
            Host.Frame();
        Item first = road.unit.targetItem;
        Assert.Equal(ItemID.FISH, first.typeId);
        var waiting = new List<Item>();
        me.headquarters.flag.storageData.GetAllStoredItems(waiting);
        Assert.Contains(waiting, item => item.typeId == ItemID.WATER && item.uid < first.uid);
    }
}
