/*
 * Drives trains through the game's user commands on a generated map. BuildLine uses StationSites
 * and IsStationSite to find a spot for two stations, places them, lays two track pieces joining
 * their platforms and builds a road to the first station; both tests start from this line. The
 * first test follows logs from the headquarters, through a train, to a storehouse site near the
 * second station, and checks the route overlay along the way. The second test works each track and
 * train command, then destroys the track, train and station and expects every command aimed at
 * them to return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using Xunit;

/// <summary>
/// Joins the program collection, so these tests never run alongside the other tests that boot the
/// same engine.
/// </summary>
[Collection("program")]
public class TrainTests
{
    /// <summary>
    /// Two built stations facing north placed by command, their platform tracks on one row joined by
    /// two pieces laid by command, and a road from the headquarters to the first.
    /// </summary>
    static (Building, Building, List<Track>) BuildLine(Game game)
    {
        Player me = Player.me;
        // Both techs are granted by debug command before any station or track is placed.
        game.RecordUserCommand(new DebugResearchTechUserCommand(TechID.ENGINEERING_1), me);
        game.RecordUserCommand(new DebugResearchTechUserCommand(TechID.TRAIN_STATION), me);
        var (siteA, siteB) = StationSites(game);
        // The stations start ACTIVE, so they stand finished and the tests need no construction
        // before using them.
        var createA = new CreateBuildingUserCommand(BuildingID.Small_Train_Station, Age.LEVEL_1, 0, false, 0, siteA, initialState: Building.State.ACTIVE, isCreateFlag: true);
        var createB = new CreateBuildingUserCommand(BuildingID.Small_Train_Station, Age.LEVEL_1, 0, false, 0, siteB, initialState: Building.State.ACTIVE, isCreateFlag: true);
        game.RecordUserCommand(createA, me);
        game.RecordUserCommand(createB, me);
        Building a = createA.createdBuilding, b = createB.createdBuilding;
        Assert.NotNull(a);
        Assert.NotNull(b);
        // Platform tracks run along the row two tiles behind the main tile, away from the entrance.
        var tracksA = new List<Track>();
        a.trainStationData.GetPlatform(0).GetTracks(tracksA);
        // The five tracks match the five tiles that IsStationSite required, at x offsets -1 to +3
        // from the entrance. For example, an entrance at (10,20) gives platform tracks at x 9 to
        // 13 on row 17.
        Assert.Equal(5, tracksA.Count);
        Assert.All(tracksA, track => Assert.Equal(siteA.coord.y - 3, track.occupierData.mainBaseCoord.y));

        var laid = new List<Track>();
        // Laying starts from tracksA[0], and each new piece becomes the source of the next,
        // filling the gap tiles at +4 and +5. With the entrance at (10,20) these are (14,17) and
        // (15,17), and the second station's platform starts at (16,17).
        Track source = tracksA[0];
        for (int i = 0; i < 2; i++)
        {
            FloorTileLayer cell = game.floorData.GetLandLayer(siteA.coord + new FloorIntVector2(4 + i, -3));
            var lay = new CreateTrackUserCommand(TrackID.STANDARD, cell, 1, 1, cell.topHeight, TrackLandMode.LAND, source, BridgeID._NONE);
            game.RecordUserCommand(lay, me);
            Assert.NotNull(lay.createdTrack);
            laid.Add(source = lay.createdTrack);
        }
        // The last piece joined the piece it was laid from and the second station's platform track.
        Assert.Equal(2, source.neighbourTrackLocalConnections.Count);
        // The neighbour that is not laid[0] must carry platform data, which shows that the line
        // reached the second station's platform.
        Assert.NotNull(source.neighbourTrackLocalConnections.Values.Single(track => track != laid[0]).platformNeighbourData);
        // Only the first station gets a road here; StationSites has already checked that a path
        // from the headquarters' flag reaches its entrance.
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, me.headquarters.flag.layer, a.flag.layer)), me);
        return (a, b, laid);
    }

    /// <summary>Entrances of two north-facing stations whose platform tracks lie on one row two tiles apart; the first reachable by road from the headquarters.</summary>
    internal static (FloorTileLayer, FloorTileLayer) StationSites(Game game)
    {
        Player me = Player.me;
        FloorIntVector2 home = me.headquarters.flag.layer.coord;
        var result = new ValidityResult();
        // Squares of radius 3 to 19 around the headquarters' flag are scanned in full, so inner
        // tiles are tried again on each pass; the first pair that passes every check is returned.
        for (int r = 3; r < 20; r++)
            for (int dx = -r; dx <= r; dx++)
                for (int dy = -r; dy <= r; dy++)
                {
                    FloorTileLayer a = game.floorData.GetLandLayer(home + new FloorIntVector2(dx, dy));
                    // The second entrance lies seven tiles east, which leaves a two-tile gap
                    // between the two five-tile platforms. A tile that yields no land layer gives
                    // null, and that spot is skipped.
                    FloorTileLayer b = a == null ? null : game.floorData.GetLandLayer(a.coord + new FloorIntVector2(7, 0));
                    if (b == null || !IsStationSite(game, a) || !IsStationSite(game, b))
                        continue;
                    FloorTileLayer gap1 = game.floorData.GetLandLayer(a.coord + new FloorIntVector2(4, -3)), gap2 = game.floorData.GetLandLayer(a.coord + new FloorIntVector2(5, -3));
                    // Both gap tiles must accept a standard track heading east, and the first
                    // entrance must be reachable by road from home.
                    if (game.IsValidTrackPosition(me, TrackID.STANDARD, FloorIntVector2.EAST, null, gap1.topHeight, gap1, false, ref result)
                        && game.IsValidTrackPosition(me, TrackID.STANDARD, FloorIntVector2.EAST, null, gap2.topHeight, gap2, false, ref result)
                        && GameTests.FindRoadPath(me, me.headquarters.flag.layer, a) != null)
                        return (a, b);
                }
        // Thrown when no square up to radius 19 holds such a pair, which fails the calling test.
        throw new InvalidOperationException("no station sites near home");
    }

    static bool IsStationSite(Game game, FloorTileLayer layer)
    {
        var result = new ValidityResult();
        // Range(-1, 5) yields x offsets -1 to 3 on row y - 3, the five platform tiles. Passing
        // them as required track layers makes the position check cover those tiles as well.
        var trackLayers = Enumerable.Range(-1, 5).Select(x => new FloorTileLayerDirections { layer = game.floorData.GetLandLayer(layer.coord + new FloorIntVector2(x, -3)) }).ToList();
        // The station must face north and stand on territory the player owns.
        return game.IsValidBuildingPosition(Player.me, layer, BuildingID.Small_Train_Station, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref result, requiredTrackLayers: trackLayers);
    }

    /// <summary>A tile near the layer where the building may stand facing north, reachable by road from it.</summary>
    internal static FloorTileLayer SiteNear(Game game, FloorTileLayer from, BuildingID typeId)
    {
        var result = new ValidityResult();
        // Uses the same square scan as StationSites, but only for radius 3 to 11 and around the
        // given layer rather than home. The first tile that is a valid north-facing site and is
        // reachable by road from that layer is returned.
        for (int r = 3; r < 12; r++)
            for (int dx = -r; dx <= r; dx++)
                for (int dy = -r; dy <= r; dy++)
                {
                    FloorTileLayer layer = game.floorData.GetLandLayer(from.coord + new FloorIntVector2(dx, dy));
                    if (layer != null && game.IsValidBuildingPosition(Player.me, layer, typeId, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref result)
                        && GameTests.FindRoadPath(Player.me, from, layer) != null)
                        return layer;
                }
        throw new InvalidOperationException("no building site near " + from);
    }

    /// <summary>
    /// A storehouse site reached by road only from the second station demands logs; the
    /// headquarters' logs go by road to the first station, are loaded into the train there, unloaded
    /// at the second station and carried on to the site.
    /// </summary>
    [Fact]
    public void TrainCarriesItemsFromOneStationToTheOther()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        var (a, b, laid) = BuildLine(game);
        // The storehouse site is sought and joined by road only near the second station, so the
        // headquarters' logs are expected to reach it by way of the train.
        var createSite = new CreateBuildingUserCommand(BuildingID.Storehouse_Small, Age.LEVEL_1, 0, false, 0, SiteNear(game, b.flag.layer, BuildingID.Storehouse_Small), isCreateFlag: true);
        game.RecordUserCommand(createSite, me);
        Building site = createSite.createdBuilding;
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, b.flag.layer, site.flag.layer)), me);

        // The train is created on the first station's platform 0 and is expected to start docked
        // there.
        var createTrain = new CreateTrainUserCommand(a, 0, TrainID.STANDARD);
        game.RecordUserCommand(createTrain, me);
        Train train = createTrain.createdTrain;
        Assert.True(train.IsDocked() && train.dockedStation == a);
        // The train enters modification state before its stops are confirmed. The confirm, listing
        // a then b, ends that state, as the second test checks.
        game.RecordUserCommand(new ChangeVehicleStopsModificationStateUserCommand(train.uid, true), me);
        game.RecordUserCommand(new ConfirmTrainModifiedVehicleStops2UserCommand(train, new List<Building> { a, b }), me);
        // The first station's panel draws the train's route from it on the map, over the laid track to
        // the second station's platform; closing it takes it off.
        GameUI.instance.SelectEntity(a);
        Assert.Equal(EntityInfo2PanelUI.Section.STATION_TRAINS, GameUI.instance.entityInfoPanel2UI.currentSection);
        RouteOverlayRender route = Assert.Single(GameRender.instance.floorRender.routeOverlayRenderManager.activeOverlays);
        Assert.Equal(RouteOverlayRender.Type.HARBOUR_ROUTES_OUT, route.type);
        Assert.All(laid, track => Assert.Contains(track.occupierData.mainBaseLayer, route.layers));
        var platformB = new List<Track>();
        b.trainStationData.GetPlatform(0).GetTracks(platformB);
        // Some layer of the route must hold a track of the second station's platform, so the drawn
        // route spans the whole line.
        Assert.Contains(route.layers, layer => platformB.Any(track => track.occupierData.mainBaseLayer == layer));
        GameUI.instance.entityInfoPanel2UI.ClickClose();
        Assert.Empty(GameRender.instance.floorRender.routeOverlayRenderManager.activeOverlays);

        // By this point, three of the player's items already name the site as their destination;
        // these are the logs the test follows.
        List<Item> logs = me.items.Where(item => item.destinationBuilding == site).ToList();
        Assert.Equal(3, logs.Count);
        var stops = new List<Entity>();
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        // Runs up to 5000 frames at top speed until all three logs are destroyed; the last
        // assertion ties that to their arrival at the site.
        for (int i = 0; i < 5000 && !logs.All(item => item.isDestroyed); i++)
        {
            Host.Frame();
            // The first log's holder is read every frame and recorded only when it changes, which
            // builds its chain of holders, such as …, a, a hopper, b, ….
            Entity at = logs[0].currentStorageLocation?.storageBlock?.entityStorage?.entity;
            if (at != null && at != stops.LastOrDefault())
                stops.Add(at);
        }
        int loaded = stops.FindIndex(entity => entity is TrainHopper hopper && train.hoppers.Contains(hopper));
        // A hopper of this train must come directly after station a and directly before station b.
        // The check loaded > 0 also rules out a hopper in the first slot or none at all (-1). On
        // failure, the message lists the recorded stops.
        Assert.True(loaded > 0 && stops[loaded - 1] == a && stops[loaded + 1] == b, string.Join(" ", stops));
        Assert.All(logs, item => Assert.True(item.isDestroyed && item.destinationArrivalBuildingUId == site.uid));
    }

    /// <summary>
    /// The track and train commands change the game as they say, and return false once their
    /// track, train or station is gone.
    /// </summary>
    [Fact]
    public void TrackAndTrainCommandsChangeTheLineAndFailOnceItIsGone()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        var (a, b, laid) = BuildLine(game);
        var createTrain = new CreateTrainUserCommand(a, 0, TrainID.STANDARD);
        game.RecordUserCommand(createTrain, me);
        Train train = createTrain.createdTrain;
        // Creating the train adds it to the player's trains and docks it at the first station.
        Assert.Contains(train, me.trains);
        Assert.Contains(train, a.trainStationData.dockedTrains);
        game.RecordUserCommand(new ChangeVehicleStopsModificationStateUserCommand(train.uid, true), me);
        Assert.True(train.isModifyingVehicleStops);
        game.RecordUserCommand(new ConfirmTrainModifiedVehicleStops2UserCommand(train, new List<Building> { a, b }), me);
        Assert.False(train.isModifyingVehicleStops);
        VehicleStop stopA = train.vehicleStops[0];
        Assert.Equal(new[] { a, b }, train.vehicleStops.Select(stop => stop.building));

        // A full blacklist for logs at the first stop makes both the stop and the train's first
        // track connection reject them.
        game.RecordUserCommand(new AddVehicleStopTransportRuleUserCommand(null, train, stopA, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL), me);
        Assert.False(stopA.DoesAcceptItemAtAll(ItemID.LOGS));
        Assert.False(train.trackConnections[0].DoesAcceptAtStart(ItemID.LOGS, default));
        // Stops given again in another order: the kept station keeps its stop and rules.
        game.RecordUserCommand(new ConfirmTrainModifiedVehicleStops2UserCommand(train, new List<Building> { b, a }), me);
        Assert.Same(stopA, train.vehicleStops[1]);
        Assert.False(train.trackConnections.Single(connection => connection.startStation == a).DoesAcceptAtStart(ItemID.LOGS, default));
        game.RecordUserCommand(new RemoveVehicleStopTransportRuleUserCommand(null, train, stopA, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL), me);
        Assert.True(stopA.DoesAcceptItemAtAll(ItemID.LOGS));

        // One way towards the first station: the train can't set off for the second.
        game.RecordUserCommand(new ChangeTrackOneWaySignalUserCommand(laid[0], FloorIntVector2.SOUTH), me);
        Assert.Equal(FloorIntVector2.SOUTH, laid[0].oneWayDirection);
        Assert.False(new AdvanceTrainStationUserCommand(train).Process());
        game.RecordUserCommand(new ChangeTrackOneWaySignalUserCommand(laid[0], FloorIntVector2.ZERO), me);
        // Setting the same control state twice returns false the second time, yet a disabled train
        // still advances by command, leaving a for b.
        game.RecordUserCommand(new ChangeTrainControlStateUserCommand(train, Train.ControlState.DISABLED), me);
        Assert.Equal(Train.ControlState.DISABLED, train.controlState);
        Assert.False(new ChangeTrainControlStateUserCommand(train, Train.ControlState.DISABLED).Process());
        game.RecordUserCommand(new AdvanceTrainStationUserCommand(train), me);
        Assert.Equal(Train.State.IN_MOTION, train.state);
        Assert.Same(b, train.targetStation);
        Assert.DoesNotContain(train, a.trainStationData.dockedTrains);
        // Clearing the stops also removes b's incoming track connections and sets the moving train
        // to idle.
        game.RecordUserCommand(new ClearTrainStopsUserCommand(train), me);
        Assert.Empty(train.vehicleStops);
        Assert.DoesNotContain(b.incomingTransportConnections, connection => connection is TrackConnection);
        Assert.Equal(Train.State.IDLE, train.state);

        // Destroying the second laid piece leaves the first piece with a single neighbour.
        var destroyTrack = new DestroyTrackUserCommand(laid[1]);
        game.RecordUserCommand(destroyTrack, me);
        Assert.True(laid[1].isDestroyed);
        Assert.Single(laid[0].neighbourTrackLocalConnections);
        var destroyTrain = new DestroyTrainUserCommand(train);
        game.RecordUserCommand(destroyTrain, me);
        // Destroying the train also destroys its engine and empties the player's list of trains.
        Assert.True(train.isDestroyed && train.engine.isDestroyed);
        Assert.Empty(me.trains);
        var destroyStation = new DestroyBuildingUserCommand(b);
        game.RecordUserCommand(destroyStation, me);
        Assert.True(b.isDestroyed);

        // Their targets are gone.
        Assert.False(destroyTrack.Process());
        // The same destroy command objects are replayed, and every command aimed at the destroyed
        // track, train or station must return false.
        Assert.False(new RemoveTrackUserCommand(laid[1]).Process());
        Assert.False(new ChangeTrackOneWaySignalUserCommand(laid[1], FloorIntVector2.NORTH).Process());
        Assert.False(new CreateTrackUserCommand(TrackID.STANDARD, laid[1].occupierData.mainBaseLayer, 1, 1, 0, TrackLandMode.LAND, laid[1], BridgeID._NONE).Process());
        Assert.False(destroyTrain.Process());
        Assert.False(new AdvanceTrainStationUserCommand(train).Process());
        Assert.False(new ClearTrainStopsUserCommand(train).Process());
        Assert.False(new ChangeTrainControlStateUserCommand(train, Train.ControlState.ACTIVE).Process());
        Assert.False(new ChangeVehicleStopsModificationStateUserCommand(train.uid, false).Process());
        // The confirm fails even though station a still stands, because the train it names is
        // gone.
        Assert.False(new ConfirmTrainModifiedVehicleStops2UserCommand(train, new List<Building> { a }).Process());
        Assert.False(new AddVehicleStopTransportRuleUserCommand(null, train, stopA, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL).Process());
        Assert.False(new RemoveVehicleStopTransportRuleUserCommand(null, train, stopA, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL).Process());
        // Creating a train at the destroyed second station fails as well.
        Assert.False(new CreateTrainUserCommand(b, 0, TrainID.STANDARD).Process());
    }
}
