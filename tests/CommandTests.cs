/*
 * Integration tests that start the game program in-process, drive a live random game frame by
 * frame through Host, and issue player actions as command objects through game.RecordUserCommand,
 * then check the game state that results. The helpers StartGame, FreeLayerNearHome and
 * SiteNearHome supply a running game and valid tiles near the player's headquarters, so most tests
 * follow the same order: start, find a tile, record commands, assert. Several tests also call
 * Process directly on a spent or refused command and expect false. One test replays a save on a
 * fresh game. Another builds every concrete command class by reflection, fills it with seeded
 * Sample values and checks a round trip through UserCommandSet. The xUnit collection keeps these
 * tests from running in parallel, as they share static state such as Game.instance, Player.me and
 * CoreManager.instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using Xunit;

[Collection("program")]
public class CommandTests
{
    /// <summary>A value of a plain field type, different per seed; null for types the test leaves unset.</summary>
    static object Sample(Type type, int seed, bool isPart = false)
    {
        // The modulus keeps the value in 1..120; seed 125 gives 1 + 5 = 6.
        if (type == typeof(int)) return 1 + seed % 120;
        if (type == typeof(long)) return 100000L + seed;
        if (type == typeof(short)) return (short)(10 + seed);
        // The modulus keeps the value in 1..200 before the cast, so it neither wraps nor becomes
        // zero; seed 250 gives 1 + 50 = 51.
        if (type == typeof(byte)) return (byte)(1 + seed % 200);
        if (type == typeof(float)) return 0.5f + seed;
        if (type == typeof(double)) return 0.25 + seed;
        // Booleans get no seed variation; each filled bool field is set to true.
        if (type == typeof(bool)) return true;
        if (type == typeof(string)) return "value " + seed;
        if (type.IsEnum)
        {
            Array values = Enum.GetValues(type);
            // Index 0 of Enum.GetValues is skipped, so the choice cycles over the remaining
            // members; with four values and seed 7 it picks index 1 + 7 % 3 = 2. An enum with one
            // member yields null, so its field is left unset.
            return values.Length > 1 ? values.GetValue(1 + seed % (values.Length - 1)) : null;
        }
        if (type == typeof(int[])) return new[] { seed, seed + 1 };
        if (type == typeof(List<int>)) return new List<int> { seed, seed + 1 };
        if (type == typeof(List<string>)) return new List<string> { "a" + seed, "b" };
        // Layer references and other serialisable parts: a filled instance.
        if (!isPart && typeof(ISerialisable).IsAssignableFrom(type) && type.IsClass && !typeof(UserCommand).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            object part = Activator.CreateInstance(type);
            foreach (FieldInfo field in Fields(type))
            {
                // seed is a by-value parameter, so incrementing it here gives each field of the
                // part its own value without advancing the caller's seed.
                object value = Sample(field.FieldType, seed++, true);
                if (value != null) field.SetValue(part, value);
            }
            return part;
        }
        // Null tells callers to leave the field at its default. The round-trip test also uses it
        // to skip the field comparison.
        return null;
    }

    /// <summary>A running random game, started as the program does; territory is off (nothing claims tiles yet).</summary>
    internal static Game StartGame(MapGenerationSettings settings = null, List<string> modIds = null, bool isFogOfWar = false)
    {
        // The program is started and run for a few frames before a random game is requested.
        TestProgram.Start();
        Host.RunFrames(5);
        // With no settings given, territory is disabled, so flag and building checks are not held
        // back by unclaimed land.
        CoreManager.instance.PlayRandomGame(settings ?? new MapGenerationSettings { isTerritoryDisabled = true }, null, isFogOfWar, modIds);
        // Runs up to 600 frames and stops once a game exists, is running and the loading window is
        // no longer current.
        for (int i = 0; i < 600 && !(Game.instance != null && Game.instance.isRunning && !(MiroRix.UI.WindowManager.instance.GetCurrentWindow() is LoadingGameWindow)); i++)
            Host.Frame();
        // On failure, the message carries the last 20 program log lines.
        Assert.True(Game.instance != null && Game.instance.isRunning, string.Join("\n", TestProgram.log.TakeLast(20)));
        TestProgram.SkipLanding();
        return Game.instance;
    }

    /// <summary>A free land tile near the player's headquarters where a flag may stand.</summary>
    internal static FloorTileLayer FreeLayerNearHome(Game game)
    {
        // The search centres on the main base layer of the player's first building, not on the
        // headquarters' flag as SiteNearHome does.
        FloorIntVector2 home = Player.me.buildings[0].occupierData.mainBaseLayer.coord;
        // For each r from 2 to 11 the whole square of side 2r + 1 is scanned again, so inner tiles
        // are rechecked. At r = 2 the first tile tried is home + (-2, -2). The first land layer
        // that accepts a flag wins.
        for (int r = 2; r < 12; r++)
            for (int dx = -r; dx <= r; dx++)
                for (int dy = -r; dy <= r; dy++)
                {
                    FloorTileLayer layer = game.floorData.GetLandLayer(home + new FloorIntVector2(dx, dy));
                    if (layer != null && game.CanPlaceFlag(Player.me, layer))
                        return layer;
                }
        // Reached only when no tile within 11 steps in x and y accepts a flag.
        throw new InvalidOperationException("no free tile near home");
    }

    [Fact]
    public void PlayerCommandsChangeTheRunningGame()
    {
        Game game = StartGame();
        Player me = Player.me;

        // Each recorded command's effect is asserted on the very next line, so RecordUserCommand
        // is expected to apply it at once.
        game.RecordUserCommand(new ChangeColonyNameUserCommand("New Harbour"), me);
        game.RecordUserCommand(new ChangeColonyColourUserCommand((PlayerColourId)3), me);
        Assert.Equal("New Harbour", me.name);
        Assert.Equal((PlayerColourId)3, me.colourId);

        FloorTileLayer layer = FreeLayerNearHome(game);
        game.RecordUserCommand(new CreateFlagUserCommand(layer), me);
        // Assert.Single both checks that exactly one of the player's flags stands on that layer
        // and returns it.
        Flag flag = Assert.Single(me.flags, f => f.layer == layer);

        var destroy = new DestroyFlagUserCommand(flag);
        game.RecordUserCommand(destroy, me);
        Assert.True(flag.isDestroyed);
        Assert.DoesNotContain(flag, me.flags);
        // The flag is gone: the same command again changes nothing.
        Assert.False(destroy.Process());

        // A bakery with its flag, joined to the headquarters by a road.
        FloorTileLayer site = SiteNearHome(game, BuildingID.Bakery);
        // isCreateFlag is true, so the bakery gets a flag, which the road on the next steps needs
        // as its end.
        var create = new CreateBuildingUserCommand(BuildingID.Bakery, Age.LEVEL_1, 0, false, 0, site, isCreateFlag: true);
        game.RecordUserCommand(create, me);
        Building bakery = Assert.Single(me.buildings, b => b.typeId == BuildingID.Bakery);
        Assert.Same(bakery, create.createdBuilding);
        // The path runs from the headquarters' flag to the bakery's flag. Assert.Single below
        // means this is the player's only land route.
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, me.headquarters.flag.layer, bakery.flag.layer)), me);
        LandRoute road = Assert.Single(me.landRoutes);

        // A transport rule on the bakery's flag, added and removed.
        game.RecordUserCommand(new AddFlagTransportRuleUserCommand(bakery.flag, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL), me);
        Assert.Contains(ItemID.LOGS, bakery.flag.bannedFullItemTypeIds);
        // The rule is removed by item and rule type, with null as the second argument; HasAnyRule
        // confirms that no rule is left on the flag.
        game.RecordUserCommand(new RemoveFlagTransportRuleUserCommand(bakery.flag, null, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL), me);
        Assert.False(bakery.flag.HasAnyRule());

        // Production switched off; switching it off again changes nothing.
        game.RecordUserCommand(new ChangeBuildingProductionStateUserCommand(bakery, false), me);
        Assert.False(bakery.productionData.isEnabled);
        // A fresh command asking for the state the bakery already has returns false from Process.
        Assert.False(new ChangeBuildingProductionStateUserCommand(bakery, false) { playerId = me.gameId }.Process());

        var destroyRoad = new DestroyLandRouteUserCommand(road);
        game.RecordUserCommand(destroyRoad, me);
        Assert.True(road.isDestroyed);
        Assert.Empty(me.landRoutes);
        var destroyBakery = new DestroyBuildingUserCommand(bakery);
        game.RecordUserCommand(destroyBakery, me);
        Assert.True(bakery.isDestroyed);
        Assert.DoesNotContain(bakery, me.buildings);
        // Their targets are gone: the commands again, and those aimed at the gone flag and bakery, return false.
        Assert.False(destroyRoad.Process());
        Assert.False(destroyBakery.Process());
        // This targets the first flag, destroyed earlier, not the bakery's flag.
        Assert.False(new AddFlagTransportRuleUserCommand(flag, ItemID.LOGS, TransportRuleType.BLACKLIST_FULL).Process());
        // The balance command aimed at the destroyed bakery is refused as well.
        Assert.False(new ChangeBuildingProductionBalanceUserCommand(bakery, 10).Process());

        // The count of 11 is the recorded commands only: name, colour, flag created and destroyed,
        // bakery, road, rule added and removed, production, road and bakery destroyed. Commands
        // run through Process directly are not counted.
        Host.RunFrames(10);
        Assert.Equal(11, game.userCommandQueue.processedCommands.Count);
        Assert.True(game.gameTick > 1);
    }

    /// <summary>
    /// A tile near the headquarters where the building may be placed facing north, that a road can
    /// reach from the headquarters' flag (or from the given flag's layer).
    /// </summary>
    internal static FloorTileLayer SiteNearHome(Game game, BuildingID typeId, FloorTileLayer from = null)
    {
        // Centred on the headquarters' flag layer. The rings start at r = 3, one further out than
        // FreeLayerNearHome.
        FloorIntVector2 home = Player.me.headquarters.flag.layer.coord;
        // The same result is reused for every check, so the exception reports the type of the last
        // failure.
        var result = new ValidityResult();
        for (int r = 3; r < 12; r++)
            for (int dx = -r; dx <= r; dx++)
                for (int dy = -r; dy <= r; dy++)
                {
                    FloorTileLayer layer = game.floorData.GetLandLayer(home + new FloorIntVector2(dx, dy));
                    // A tile is taken only if the building fits there facing north on player-owned
                    // land and GameTests.FindRoadPath finds a road from the start layer to it.
                    if (layer != null && game.IsValidBuildingPosition(Player.me, layer, typeId, Age.LEVEL_1, FloorIntVector2.NORTH, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref result)
                        && GameTests.FindRoadPath(Player.me, from ?? Player.me.headquarters.flag.layer, layer) != null)
                        return layer;
                }
        throw new InvalidOperationException("no building site near home: " + result.type);
    }

    [Fact]
    public void RecordedCommandsReplayOnAFreshGameToTheSameState()
    {
        Game game = StartGame();
        FloorTileLayer layer = FreeLayerNearHome(game);
        game.RecordUserCommand(new ChangeColonyNameUserCommand("Replayed"), Player.me);
        // Frames are run after each command and before the save is written.
        Host.RunFrames(5);
        game.RecordUserCommand(new CreateFlagUserCommand(layer), Player.me);
        Host.RunFrames(5);
        // Only the uid and the layer coordinate are kept. The replayed game has its own objects,
        // so the flag is found again by uid.
        int flagUId = Assert.Single(Player.me.flags, f => f.layer == layer).uid;
        ResourceSingleton<SaveGameManager>.Instance.WriteSaveGame("command replay", false);
        SaveGameFile file = ResourceSingleton<SaveGameManager>.Instance.GetMostRecentSaveGameFile();

        CoreManager.instance.QuitGameAndReplay(file);
        // Waits up to 600 frames until Game.instance is a different game object, is back in LIVE
        // playback mode and is running.
        for (int i = 0; i < 600 && (Game.instance == game || Game.instance.playbackMode != Game.PlaybackMode.LIVE || !Game.instance.isRunning); i++)
            Host.Frame();

        Game replay = Game.instance;
        Assert.NotSame(game, replay);
        Assert.True(replay.isRunning);
        Assert.Equal("Replayed", Player.me.name);
        Flag flag = Assert.Single(Player.me.flags, f => f.uid == flagUId);
        Assert.Equal(layer.coord, flag.layer.coord);
        // The replay must have processed exactly these two commands, in recording order,
        // identified by their byte type ids.
        Assert.Equal(new[] { UserCommand.Type.Change_Colony_Name, UserCommand.Type.Create_Flag },
            replay.userCommandQueue.processedCommands.Select(c => (UserCommand.Type)c.byteTypeId));
    }

    /// <summary>State of this machine only, which the commands do not send.</summary>
    static readonly string[] localFields = { "isReplay", "preparedEntityUIdOffset", "hadPrepared", "isHost" };

    /// <summary>
    /// Instance fields of any visibility, excluding readonly fields, delegates and the
    /// machine-local names above. Private fields declared on base classes are not returned by
    /// GetFields with these flags, but inherited public and protected ones are.
    /// </summary>
    static IEnumerable<FieldInfo> Fields(Type type) =>
        type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !localFields.Contains(f.Name));

    [Fact]
    public void EveryCommandTypeSerialisesAndReadsBackEqual()
    {
        TestProgram.Start();
        // Some commands read the game's bundle version while reading back.
        CoreManager.instance.CreateGame();
        Host.Frame();
        // Every concrete UserCommand subclass in that assembly, ordered by name so that the order,
        // and hence the seeds, stays the same between runs.
        var types = typeof(UserCommand).Assembly.GetTypes()
            .Where(t => typeof(UserCommand).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(UserCommand))
            .OrderBy(t => t.Name).ToList();
        // The lower bound checks that type discovery found the command classes and did not return
        // a near-empty list.
        Assert.True(types.Count > 130, "command classes: " + types.Count);

        var set = new UserCommandSet { bundleVersion = Game.LATEST_BUNDLE_VERSION };
        foreach (Type type in types)
        {
            // true allows a non-public parameterless constructor.
            var command = (UserCommand)Activator.CreateInstance(type, true);
            // Seeds start at the number of commands already in the set and rise per field, so
            // commands get different values. The third command starts at seed 2, and its second
            // field gets 3.
            int seed = set.commands.Count;
            foreach (FieldInfo field in Fields(type))
            {
                object value = Sample(field.FieldType, seed++);
                // typeId is left as the constructor set it.
                if (value != null && field.Name != "typeId")
                    field.SetValue(command, value);
            }
            set.commands.Add(command);
        }

        // A buffer of 1 << 22 = 4,194,304 bytes to hold the whole set.
        var buffer = new byte[1 << 22];
        int length = set.GetSerialisation(buffer);
        var read = new UserCommandSet();
        // Deserialise must consume exactly the number of bytes the serialisation wrote.
        Assert.Equal(length, read.Deserialise(buffer, 0));

        Assert.Equal(set.commands.Count, read.commands.Count);
        var faults = new List<string>();
        for (int i = 0; i < set.commands.Count; i++)
        {
            UserCommand written = set.commands[i], back = read.commands[i];
            Assert.IsType(written.GetType(), back);
            Assert.Equal(written.byteTypeId, back.byteTypeId);
            foreach (FieldInfo field in Fields(written.GetType()))
            {
                // Fields that Sample leaves unset or fills with a part are not compared value by
                // value. Differences in parts are caught by the byte comparison below.
                if (Sample(field.FieldType, 0) is null or ISerialisable) continue;
                object a = field.GetValue(written), b = field.GetValue(back);
                // Collections other than strings are compared element by element, since lists and
                // arrays do not override Equals. Everything else uses Equals.
                bool same = a is System.Collections.IEnumerable ea && !(a is string) && b is System.Collections.IEnumerable eb
                    ? ea.Cast<object>().SequenceEqual(eb.Cast<object>()) : Equals(a, b);
                if (!same) faults.Add($"{written.GetType().Name}.{field.Name}: {a} -> {b}");
            }
            if (!written.GetSerialisation().SequenceEqual(back.GetSerialisation()))
                faults.Add(written.GetType().Name + ": bytes differ");
        }
        // All mismatches across every command are gathered first, so one run reports every fault.
        Assert.True(faults.Count == 0, string.Join("\n", faults));
    }

    /// <summary>A road bridge and a tunnel built by command, then removed; the removals again return false.</summary>
    [Fact]
    public void BridgesAndTunnelsAreBuiltAndRemoved()
    {
        Game game = StartGame();
        Player me = Player.me;
        FloorIntVector2 home = me.headquarters.flag.layer.coord;
        FloorTileLayer start = null, end = null;
        var segments = new List<RoadBridgeSegmentLayerResult>();
        var result = new ValidityResult();
        // Searches rows at y offset r from the headquarters' flag for a start tile and a tile 4
        // further along x. The loop conditions stop at the first pair found.
        for (int r = 3; r < 20 && end == null; r++)
            for (int dx = -r; dx <= r && end == null; dx++)
            {
                start = game.floorData.GetLandLayer(home + new FloorIntVector2(dx, r));
                FloorTileLayer to = game.floorData.GetLandLayer(home + new FloorIntVector2(dx + 4, r));
                if (start == null || to == null)
                    continue;
                game.ValidateRoadBridge(me, RoadBridgeID.Wood, start, to, false, 2, out _, out _, ref segments, ref result);
                // A pair is accepted only when its result is NotResearched and no segment has an
                // error, so missing research is the only thing that blocks the bridge.
                if (result.type == ValidityResultType.NotResearched && segments.All(s => !s.isError))
                    end = to;
            }
        Assert.NotNull(end);
        // Not yet researched: no bridge.
        var createBridge = new CreateRoadBridgeUserCommand(RoadBridgeID.Wood, FloorIntVector2.EAST, start, end, 2, false);
        game.RecordUserCommand(createBridge, me);
        // The middle tile lies 2 steps along x from the start, between the two ends.
        FloorTile middle = game.floorData.GetFloorTile(start.coord + new FloorIntVector2(2, 0));
        Assert.DoesNotContain(middle.layers, l => l.type == FloorTileLayer.Type.ROAD_BRIDGE);

        // A debug command researches a tech, after which the identical bridge command succeeds.
        game.RecordUserCommand(new DebugResearchTechUserCommand((TechID)130), me);
        game.RecordUserCommand(new CreateRoadBridgeUserCommand(RoadBridgeID.Wood, FloorIntVector2.EAST, start, end, 2, false), me);
        FloorTileLayer deck = Assert.Single(middle.layers, l => l.type == FloorTileLayer.Type.ROAD_BRIDGE);
        Assert.True(deck.HasOccupier(out RoadBridgeSegment segment));
        RoadBridge bridge = segment.parentRoadBridge;
        // The bridge is expected to consist of three segments.
        Assert.Equal(3, bridge.segments.Count);
        // No second bridge over the first.
        Assert.False(new CreateRoadBridgeUserCommand(RoadBridgeID.Wood, FloorIntVector2.EAST, start, end, 2, false) { playerId = me.gameId }.Process());
        Assert.Same(me, bridge.ownerData.owner);
        // The bridge is placed by command but is not yet complete.
        Assert.False(bridge.IsComplete());

        var removeBridge = new RemoveRoadBridgeUserCommand(bridge);
        game.RecordUserCommand(removeBridge, me);
        Assert.True(bridge.isDestroyed);
        Assert.DoesNotContain(middle.layers, l => l.type == FloorTileLayer.Type.ROAD_BRIDGE);
        Assert.False(removeBridge.Process());

        // A tunnel of three tiles going east from a free tile.
        int rotation = Enumerable.Range(0, 4).First(i => FloorIntVector2.CreateFromRotationInt(i) == FloorIntVector2.EAST);
        var offsets = new List<FloorIntVector2>();
        // Candidate mouths are dx 3 to 14 on the row at y offset -3. First throws if none is a
        // valid brick tunnel.
        FloorTileLayer mouth = Enumerable.Range(3, 12).Select(dx => game.floorData.GetLandLayer(home + new FloorIntVector2(dx, -3)))
            .First(layer => game.IsValidTunnel(me, TunnelID.Brick, layer, rotation, ref offsets, out _, out _));
        var coords = new List<FloorIntVector2> { mouth.coord, mouth.coord + FloorIntVector2.EAST, mouth.coord + FloorIntVector2.EAST * 2 };
        game.RecordUserCommand(new CreateTunnelUserCommand(TunnelID.Brick, rotation, coords, mouth.topHeight - 2, mouth.topHeight), me);
        Assert.True(mouth.HasOccupier(out TunnelSegment mouthSegment));
        Tunnel tunnel = mouthSegment.parentTunnel;
        // The tunnel's segments must sit on the three given coordinates in the same order.
        Assert.Equal(coords, tunnel.segments.Select(s => s.occupierData.mainBaseLayer.coord));
        // A second tunnel at the same mouth is refused.
        Assert.False(new CreateTunnelUserCommand(TunnelID.Brick, rotation, coords, 0, 1) { playerId = me.gameId }.Process());

        var removeTunnel = new RemoveTunnelUserCommand(tunnel);
        game.RecordUserCommand(removeTunnel, me);
        Assert.True(tunnel.isDestroyed);
        Assert.False(mouth.HasOccupier(out TunnelSegment _));
        Assert.False(removeTunnel.Process());
    }

    /// <summary>Storage rules on a storehouse and import/export links between it and a bakery; none apply once a building is gone.</summary>
    [Fact]
    public void StorageAndImportExportRulesFollowCommands()
    {
        Game game = StartGame();
        Player me = Player.me;
        game.RecordUserCommand(new CreateBuildingUserCommand(BuildingID.Storehouse_Small, Age.LEVEL_1, 0, false, 0, SiteNearHome(game, BuildingID.Storehouse_Small), isCreateFlag: true), me);
        // The bakery's site is sought after the storehouse is created, so the storehouse already
        // stands when the bakery site is checked.
        game.RecordUserCommand(new CreateBuildingUserCommand(BuildingID.Bakery, Age.LEVEL_1, 0, false, 0, SiteNearHome(game, BuildingID.Bakery), isCreateFlag: true), me);
        Building store = Assert.Single(me.buildings, b => b.typeId == BuildingID.Storehouse_Small);
        Building bakery = Assert.Single(me.buildings, b => b.typeId == BuildingID.Bakery);
        // The storage rules below act on the storehouse's temporary storage.
        BuildingStorageData storage = store.temporaryStorageData;

        game.RecordUserCommand(new AddBuildingStorageRuleUserCommand(store, ItemID.LOGS, 5), me);
        Assert.Equal(5, storage.GetRule(ItemID.LOGS).maxAmount);
        // The capacity for the item follows the rule's maximum amount.
        Assert.Equal(5, storage.GetCapacityForItem(ItemID.LOGS));
        // One rule per item type.
        Assert.False(new AddBuildingStorageRuleUserCommand(store, ItemID.LOGS, 7).Process());
        game.RecordUserCommand(new ChangeBuildingStorageRuleUserCommand(store, ItemID.LOGS, 8), me);
        Assert.Equal(8, storage.GetCapacityForItem(ItemID.LOGS));
        game.RecordUserCommand(new RemoveBuildingStorageRuleUserCommand(store, ItemID.LOGS), me);
        Assert.Null(storage.GetRule(ItemID.LOGS));
        // Once the rule is gone, both removing and changing it again return false.
        Assert.False(new RemoveBuildingStorageRuleUserCommand(store, ItemID.LOGS).Process());
        Assert.False(new ChangeBuildingStorageRuleUserCommand(store, ItemID.LOGS, 3).Process());

        game.RecordUserCommand(new ChangeBuildingStorageForceExportUserCommand(store.uid, EntityStorageData.StorageType.Temporary, true), me);
        Assert.True(storage.isForceExport);
        // The same force-export change aimed at the Incoming storage type returns false for this
        // storehouse.
        Assert.False(new ChangeBuildingStorageForceExportUserCommand(store.uid, EntityStorageData.StorageType.Incoming, true).Process());

        // Import into the storehouse from the bakery, with storage type None; the bakery then
        // appears in the storehouse's import set.
        game.RecordUserCommand(new AddBuildingImportRuleUserCommand(store, bakery, EntityStorageData.StorageType.None), me);
        Assert.Contains(bakery, storage.importBuildingHash);
        game.RecordUserCommand(new RemoveBuildingImportRuleUserCommand(store, bakery, EntityStorageData.StorageType.None), me);
        Assert.Empty(storage.importBuildingHash);
        game.RecordUserCommand(new AddBuildingExportRuleUserCommand(bakery, store), me);
        Assert.Contains(store, bakery.outgoingStorageData.exportBuildingHash);
        game.RecordUserCommand(new RemoveBuildingExportRuleUserCommand(bakery, store), me);
        Assert.Empty(bakery.outgoingStorageData.exportBuildingHash);
        // The storehouse's export rule to the bakery is added only to be cleared, which leaves its
        // export set empty.
        game.RecordUserCommand(new AddBuildingExportRuleUserCommand(store, bakery), me);
        game.RecordUserCommand(new ClearBuildingExportRulesUserCommand(store), me);
        Assert.Empty(storage.exportBuildingHash);

        game.RecordUserCommand(new DestroyBuildingUserCommand(bakery), me);
        // After the bakery is destroyed, every rule command that names it returns false, whether
        // it is the source or the target.
        Assert.False(new AddBuildingImportRuleUserCommand(store, bakery, EntityStorageData.StorageType.None).Process());
        Assert.False(new AddBuildingExportRuleUserCommand(store, bakery).Process());
        Assert.False(new RemoveBuildingExportRuleUserCommand(store, bakery).Process());
        Assert.False(new ClearBuildingExportRulesUserCommand(bakery).Process());
    }

    /// <summary>Under fog of war, a player whose building comes into sight is revealed at peace: neither side is a fully belligerent AI.</summary>
    [Fact]
    public void SeeingAnotherPlayerRevealsItAtPeace()
    {
        // Two player specs are added, so the game has at least one player besides Player.me.
        var settings = new MapGenerationSettings { isTerritoryDisabled = true };
        settings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
        settings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
        Game game = StartGame(settings, isFogOfWar: true);
        Player me = Player.me;
        Player other = game.playerManager.players.First(p => p != me);
        // Under fog of war the two players start unknown to each other.
        Assert.False(me.GetRelationship(other).IsKnown());

        // Fog is revealed for me on the tile under the other player's headquarters.
        other.headquarters.occupierData.mainBaseLayer.parentTile.RevealFogOfWar(me, 1);
        // Runs one frame more than the visibility refresh interval, so a refresh falls within the
        // wait.
        Host.RunFrames(Game.VISIBILITY_REFRESH_INTERVAL + 1);
        // Both directions of the relationship become PEACE, and a friendly-discovery notification
        // reaches me.
        Assert.Equal(PlayerRelationship.Status.PEACE, me.GetRelationship(other).status);
        Assert.Equal(PlayerRelationship.Status.PEACE, other.GetRelationship(me).status);
        Assert.Contains(me.notifications, n => n is Notification2PlayerFriendlyDiscovered);
    }

    /// <summary>War, peace and alliance between two players, seen by both; then the rival concedes and the other wins by domination.</summary>
    [Fact]
    public void PlayersChangeRelationshipsAndConcede()
    {
        var settings = new MapGenerationSettings { isTerritoryDisabled = true };
        settings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
        settings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
        // A domination victory condition is added, so the game can end once the rival is gone.
        settings.victoryConditions.Add(new ScenarioVictoryDominationInfo());
        Game game = StartGame(settings);
        Player me = Player.me;
        Player other = game.playerManager.players.First(p => p != me);

        // A war declared by me is seen from both sides, and my newest notification is the war
        // declaration.
        game.RecordUserCommand(new ChangePlayerRelationshipUserCommand(me, other, PlayerRelationship.Status.WAR), me);
        Assert.Equal(PlayerRelationship.Status.WAR, me.GetRelationship(other).status);
        Assert.Equal(PlayerRelationship.Status.WAR, other.GetRelationship(me).status);
        Assert.IsType<Notification2PlayerWarDeclared>(me.notifications.Last());
        // Peace is recorded as the other player's command, with other as the sender.
        game.RecordUserCommand(new ChangePlayerRelationshipUserCommand(other, me, PlayerRelationship.Status.PEACE), other);
        Assert.Equal(PlayerRelationship.Status.PEACE, me.GetRelationship(other).status);
        Assert.IsType<Notification2PlayerPeaceDeclared>(me.notifications.Last());
        game.RecordUserCommand(new ChangePlayerRelationshipUserCommand(me, other, PlayerRelationship.Status.ALLIES), me);
        Assert.Equal(PlayerRelationship.Status.ALLIES, other.GetRelationship(me).status);

        // The only rival concedes: a domination game is won.
        Assert.False(game.playerManager.isGameComplete);
        // The concede is recorded for the other player, leaving me the only active player, and the
        // game is complete.
        game.RecordUserCommand(new ConcedeGameUserCommand(), other);
        Assert.True(other.didConcede);
        Assert.Equal(Player.GameplayState.Defeated, other.gameplayState);
        Assert.Equal(Player.GameplayState.Active, me.gameplayState);
        Assert.True(me.gameCompleteData.IsWinner());
        Assert.True(game.playerManager.isGameComplete);
        // A concede command built with playerId 200 returns false when processed.
        Assert.False(new ConcedeGameUserCommand { playerId = 200 }.Process());
    }
}
