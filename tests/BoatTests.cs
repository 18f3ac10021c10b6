using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using Xunit;

[Collection("program")]
public class BoatTests
{
    /// <summary>
    /// A coastal site near the headquarters, reachable by road, where the building may stand.
    /// </summary>
    static FloorTileLayer CoastSiteNearHome(Game game, BuildingID typeId, out FloorIntVector2 rotation)
    {
        FloorIntVector2 home = Player.me.headquarters.flag.layer.coord;
        var result = new ValidityResult();
        for (int r = 3; r < 40; r++)
            for (int dx = -r; dx <= r; dx++)
                for (int dy = -r; dy <= r; dy++)
                    foreach (FloorIntVector2 rot in new[] { FloorIntVector2.NORTH, FloorIntVector2.EAST, FloorIntVector2.SOUTH, FloorIntVector2.WEST })
                    {
                        if (Math.Max(Math.Abs(dx), Math.Abs(dy)) != r)
                            continue;
                        FloorTileLayer layer = game.floorData.GetLandLayer(home + new FloorIntVector2(dx, dy));
                        if (layer == null || layer.IsBelowWater())
                            continue;
                        if (game.IsValidBuildingPosition(Player.me, layer, typeId, Age.LEVEL_1, rot, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref result)
                            && GameTests.FindRoadPath(Player.me, Player.me.headquarters.flag.layer, layer, false) != null)
                        {
                            rotation = rot;
                            return layer;
                        }
                    }
        throw new InvalidOperationException("no coast site near home: " + result.type);
    }

    internal static Building PlaceOnCoast(Game game, BuildingID typeId, bool withRoad = true)
    {
        foreach (int tech in new[] { 50, 65, 66 })
            game.RecordUserCommand(new DebugResearchTechUserCommand((TechID)tech), Player.me);
        FloorTileLayer site = CoastSiteNearHome(game, typeId, out FloorIntVector2 rotation);
        var create = new CreateBuildingUserCommand(typeId, Age.LEVEL_1, rotation.ToRotationInt(), false, 0, site, initialState: Building.State.ACTIVE, isCreateFlag: true);
        game.RecordUserCommand(create, Player.me);
        Assert.NotNull(create.createdBuilding);
        if (withRoad)
            game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(Player.me, Player.me.headquarters.flag.layer, site, false)), Player.me);
        return create.createdBuilding;
    }

    /// <summary>
    /// A coast building stands with the row by its entrance on sea-floor Water (the terrain of its rows out over the
    /// sea is not verified) and its berth in the sea. Inland, the row is refused.
    /// </summary>
    [Fact]
    public void CoastBuildingsNeedWaterByTheEntrance()
    {
        Game game = CommandTests.StartGame();
        FloorTileLayer harbour = CoastSiteNearHome(game, BuildingID.Harbour, out FloorIntVector2 rotation);
        Assert.Equal(TerrainId.Water, game.floorData.GetLandLayer(harbour.coord - rotation).terrainType1);
        Assert.True(game.floorData.GetLandLayer(harbour.coord - rotation + FloorIntVector2.Rotate(new FloorIntVector2(0, 4), rotation)).IsBelowWater());
        var result = new ValidityResult();
        Assert.False(game.IsValidBuildingPosition(Player.me, CommandTests.FreeLayerNearHome(game), BuildingID.Harbour, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0,
            TerritoryOwnershipRequirementType.PlayerOwned, true, ref result));
        Assert.Equal(ValidityResultType.InvalidTerrain, result.type);
    }

    /// <summary>A boatyard's dock lays down a lugger, its builder works the delivered planks and iron into it, and the boat is launched.</summary>
    [Fact]
    public void BoatyardBuildsABoat()
    {
        Game game = CommandTests.StartGame();
        Building yard = PlaceOnCoast(game, BuildingID.Boat_Yard);
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        game.RecordUserCommand(new StartBoatConstructionUserCommand(yard, 0, BoatID.Lugger, false), Player.me);
        BoatYardDock dock = yard.boatyardDocksData.docks[0];
        Assert.True(dock.IsWorking());

        for (int i = 0; i < 60000 && dock.IsWorking(); i++)
        {
            // The build costs are handed to the yard one item at a time.
            RunningCost missing = dock.runningCosts.Find(cost => cost.currentAmount + Player.me.items.Count(item => item.typeId == cost.cost.itemTypeId) < cost.cost.quantity);
            if (missing != null && yard.incomingStorageData.storedItemCount == 0)
                game.RecordUserCommand(new DebugAddItemUserCommand(yard, missing.cost.itemTypeId), Player.me);
            Host.Frame();
        }
        Assert.False(dock.IsWorking());
        Boat boat = Assert.Single(Player.me.boats);
        Assert.IsType<TransportBoat>(boat);
        Assert.Equal(BoatID.Lugger, boat.typeId);
        Assert.Equal(Boat.State.IDLE, boat.state);
        Assert.Same(yard, boat.constructionBoatYard);
        Assert.Contains(Player.me.units, unit => unit.typeId == UnitID.BOAT_BUILDER && unit.workerBuilding == yard);
    }

    /// <summary>
    /// A storehouse site reached by road only from the second harbour demands logs; the headquarters' logs go
    /// by road to the first harbour, are loaded into a transport boat given both harbours as stops, unloaded at the
    /// second harbour and carried on to the site.
    /// </summary>
    [Fact]
    public void TransportBoatCarriesItemsBetweenPorts()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        Building a = PlaceOnCoast(game, BuildingID.Harbour), b = PlaceOnCoast(game, BuildingID.Harbour, false);
        var createSite = new CreateBuildingUserCommand(BuildingID.Storehouse_Small, Age.LEVEL_1, 0, false, 0, TrainTests.SiteNear(game, b.flag.layer, BuildingID.Storehouse_Small), isCreateFlag: true);
        game.RecordUserCommand(createSite, me);
        Building site = createSite.createdBuilding;
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, b.flag.layer, site.flag.layer)), me);

        game.RecordUserCommand(new CreateTestTransportBoatUserCommand(a), me);
        var boat = Assert.IsType<TransportBoat>(Assert.Single(me.boats));
        game.RecordUserCommand(new ChangeVehicleStopsModificationStateUserCommand(boat.uid, true), me);
        game.RecordUserCommand(new ConfirmBoatModifiedVehicleStops2UserCommand(boat, new List<Building> { a, b }), me);
        Assert.Same(a, boat.dockedPort);

        List<Item> logs = me.items.Where(item => item.destinationBuilding == site).ToList();
        Assert.NotEmpty(logs);
        var stores = new List<EntityStorageData>();
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        for (int i = 0; i < 8000 && !logs.All(item => item.isDestroyed); i++)
        {
            Host.Frame();
            EntityStorageData at = logs[0].currentStorageLocation?.storageBlock?.entityStorage;
            if (at != null && at != stores.LastOrDefault())
                stores.Add(at);
        }
        // Parked in the first harbour's outgoing storage, loaded, and unloaded into the second harbour's incoming
        // storage, from which it goes on by road.
        int loaded = stores.IndexOf(boat.storageData);
        Assert.True(loaded > 0 && stores[loaded - 1] == a.transportOutgoingStorageData && stores[loaded + 1] == b.transportIncomingStorageData,
            string.Join(" ", stores.Select(store => store.entity)));
        Assert.All(logs, item => Assert.True(item.isDestroyed && item.destinationArrivalBuildingUId == site.uid));
    }

    /// <summary>
    /// Boat commands: a transport boat at the yard's berth is paused, sailed by hand to open water, its port calls
    /// cleared and the boat destroyed; aimed at the gone boat, the commands return false.
    /// </summary>
    [Fact]
    public void BoatCommandsChangeTheBoatAndFailOnceItIsGone()
    {
        Game game = CommandTests.StartGame();
        Building yard = PlaceOnCoast(game, BuildingID.Boat_Yard);
        game.RecordUserCommand(new CreateTestTransportBoatUserCommand(yard), Player.me);
        var boat = Assert.IsType<TransportBoat>(Assert.Single(Player.me.boats));
        Assert.Equal(Boat.State.IDLE, boat.state);

        var disable = new ChangeTransportBoatControlStateUserCommand(boat, TransportBoat.ControlState.DISABLED);
        game.RecordUserCommand(disable, Player.me);
        Assert.Equal(TransportBoat.ControlState.DISABLED, boat.controlState);
        Assert.False(disable.Process());

        // Sailed by hand to a water tile some way off: it moves there and lies idle.
        FloorIntVector2 start = boat.boatLocomotorData.currentLayer.coord;
        FloorTileLayer target = null;
        for (int d = 6; d < 12 && boat.state != Boat.State.IN_MOTION; d++)
            foreach (FloorIntVector2 dir in new[] { FloorIntVector2.NORTH, FloorIntVector2.EAST, FloorIntVector2.SOUTH, FloorIntVector2.WEST })
            {
                target = game.floorData.GetTopWaterLayer(start + dir * d);
                if (target == null || boat.state == Boat.State.IN_MOTION)
                    continue;
                game.RecordUserCommand(new NavigateBoatUserCommand(boat, target), Player.me);
                if (boat.state == Boat.State.IN_MOTION)
                    break;
            }
        Assert.Equal(Boat.State.IN_MOTION, boat.state);
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        for (int i = 0; i < 5000 && boat.state == Boat.State.IN_MOTION; i++)
            Host.Frame();
        Assert.Equal(Boat.State.IDLE, boat.state);
        Assert.Same(target, boat.boatLocomotorData.currentLayer);

        game.RecordUserCommand(new ChangeVehicleStopsModificationStateUserCommand(boat.uid, true), Player.me);
        game.RecordUserCommand(new ConfirmBoatModifiedVehicleStops2UserCommand(boat, new List<Building> { yard }), Player.me);
        Assert.False(boat.isModifyingVehicleStops);
        Assert.Same(yard, Assert.Single(boat.vehicleStops).building);
        game.RecordUserCommand(new ClearPortCallsUserCommand(boat), Player.me);
        Assert.Empty(boat.vehicleStops);

        var destroy = new DestroyBoatUserCommand(boat);
        game.RecordUserCommand(destroy, Player.me);
        Assert.True(boat.isDestroyed);
        Assert.Empty(Player.me.boats);
        Assert.False(destroy.Process());
        Assert.False(new NavigateBoatUserCommand(boat, target).Process());
        Assert.False(new ClearPortCallsUserCommand(boat).Process());
        Assert.False(new ConfirmBoatModifiedVehicleStops2UserCommand(boat, new List<Building> { yard }).Process());
        Assert.False(new ChangeTransportBoatControlStateUserCommand(boat, TransportBoat.ControlState.ACTIVE).Process());
        Assert.False(new AdvanceTransportBoatPortUserCommand(boat).Process());
    }

    /// <summary>
    /// A fishing station placed finished launches its fishing boat with its captain aboard; the boat sails
    /// to a deep-sea fish spot, fishes it and brings the catch home, where it is unloaded as items. Nothing in
    /// the code depletes a spot (the map overview counts them as infinite): it stays, free for the next boat.
    /// </summary>
    [Fact]
    public void FishingBoatFishesAndLandsItsCatch()
    {
        // The station is not offered in the base definitions (isAvailable false): a mod the player chooses offers it.
        string mod = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Mods", "fishing");
        System.IO.Directory.CreateDirectory(mod);
        System.IO.File.WriteAllText(System.IO.Path.Combine(mod, ModEntry.META_FILENAME), "{\"title\": \"Fishing\"}");
        System.IO.File.WriteAllText(System.IO.Path.Combine(mod, "Buildings.json"), "{\"buildings\": [], \"enabledBuildingIds\": [" + (int)BuildingID.Fishing_Station + "]}");
        Game game = CommandTests.StartGame(null, new List<string> { "__LM_fishing" });
        Assert.True(game.codex.GetBuildingInfo(BuildingID.Fishing_Station).isAvailable);
        System.IO.Directory.Delete(mod, true);
        foreach (int tech in new[] { 50, 65 })
            game.RecordUserCommand(new DebugResearchTechUserCommand((TechID)tech), Player.me);
        FloorTileLayer site = CoastSiteNearHome(game, BuildingID.Fishing_Station, out FloorIntVector2 rotation);
        var create = new CreateBuildingUserCommand(BuildingID.Fishing_Station, Age.LEVEL_1, rotation.ToRotationInt(), false, 0, site, initialState: Building.State.ACTIVE, isCreateFlag: true);
        game.RecordUserCommand(create, Player.me);
        Building station = create.createdBuilding;
        var production = Assert.IsType<BuildingProductionFishingBoatData>(station.productionData);
        FishingBoat boat = production.boat;
        Assert.Same(boat, Assert.Single(Player.me.boats));
        var captain = Assert.IsType<FishingBoatCaptainUnit>(Assert.Single(boat.workerUnits));
        Assert.Contains(captain, station.workerUnits);
        WaterContent spot = production.targetWaterContent;
        Assert.NotNull(spot);
        Assert.Equal(FishingBoat.TargetMode.WaterContent_PreQueue, boat.targetMode);

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        bool fished = false;
        for (int i = 0; i < 60000 && production.producedItemCounts.Count == 0; i++)
        {
            fished |= boat.IsFishing() && spot.fishProviderData.activeBoat == boat && !station.pierData.dockedBoats.Contains(boat);
            Host.Frame();
        }
        Assert.True(fished);
        ItemStack caught = spot.fishProviderData.GetInfo().resourcesGenerated[0];
        Assert.Equal(caught.quantity, production.producedItemCounts[caught.itemTypeId]);
        Assert.Equal(caught.quantity, station.productionStorageData.GetStoredAmountOfItem(caught.itemTypeId));
        Assert.Empty(boat.GetCatchResourceStacks());
        Assert.False(spot.isDestroyed);
        Assert.Null(spot.fishProviderData.activeBoat);
    }
}
