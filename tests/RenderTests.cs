using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class RenderTests
{
    /// <summary>The render stands on the entity's tile (x and z of the tile's ground).</summary>
    static void AssertOnTile(Entity entity, FloorTileLayer layer)
    {
        Vector3 ground = GameRender.instance.floorRender.GetGroundLocation(layer);
        Vector3 pos = entity.GetRender().transform.position;
        Assert.True(Mathf.Abs(pos.x - ground.x) < 1f && Mathf.Abs(pos.z - ground.z) < 1f, entity + " at " + pos + ", tile at " + ground);
    }

    static bool IsIntro() => CameraManager.instance.introSequencer.mode != IntroSequencer.Mode._NONE;

    /// <summary>
    /// Renders: every entity of a new random game has a render of its own class on its tile; the
    /// headquarters lands and starts the game; a placed mine's render stands on its tile with its
    /// construction overlay; walking units' renders follow them; the headquarters' production effects
    /// play while its worker works; a destroyed building's render is hidden through the queue and
    /// removed.
    /// </summary>
    [Fact]
    public void EntitiesGetRendersThatFollowThemShowTheirStateAndPlayTheirEffects()
    {
        Game game = GameTests.StartRandomGame(isSkippingLanding: false);
        Player me = Player.me;
        Headquarters hq = (Headquarters)me.headquarters;
        Assert.All(game.GetAllEntities(), entity => Assert.NotNull(entity.GetRender()));
        Assert.IsType<HeadquartersRender>(hq.GetRender());
        AssertOnTile(hq, hq.occupierData.mainBaseLayer);
        Assert.IsType<FlagRender>(hq.flag.GetRender());
        AssertOnTile(hq.flag, hq.flag.layer);
        Assert.IsType<HeadquartersUtilityUnitRender>(me.units.Single(unit => unit.typeId == UnitID.COLONY_SHIP_WORKER).GetRender());
        Assert.All(me.units.Where(unit => unit.typeId == UnitID.UTILITY), unit => Assert.IsType<UtilityUnitRender>(unit.GetRender()));
        Flora flora = game.GetAllEntities().OfType<Flora>().First();
        Assert.IsAssignableFrom<FloraRender>(flora.GetRender());
        AssertOnTile(flora, flora.occupierData.mainBaseLayer);
        WaterContent fish = game.GetAllEntities().OfType<WaterContent>().First();
        Assert.IsType<WaterContentRender>(fish.GetRender());
        AssertOnTile(fish, fish.occupierData.mainBaseLayer);
        NaturalResource stone = game.GetAllEntities().OfType<NaturalResource>().First();
        AssertOnTile(stone, stone.occupierData.mainBaseLayer);

        // The landing: the camera circles the rocket, closes up on the captain, zooms out; the game
        // paused meanwhile is started by it.
        Assert.True(IsIntro());
        CoreManager.instance.PauseGame();
        for (int i = 0; i < 1200 && IsIntro(); i++)
            Host.Frame();
        Assert.False(IsIntro());
        Assert.False(CoreManager.instance.IsPaused());
        Assert.True(((HeadquartersRender)hq.GetRender()).captainUnit == null);

        // A stone mine by the headquarters, joined by a road.
        FloorTileLayer site = CommandTests.SiteNearHome(game, BuildingID.Surface_Mine);
        var create = new CreateBuildingUserCommand(BuildingID.Surface_Mine, Age.LEVEL_1, 0, false, 0, site, isCreateFlag: true);
        game.RecordUserCommand(create, me);
        Building mine = create.createdBuilding;
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, me.headquarters.flag.layer, mine.flag.layer)), me);
        Host.Frame();
        var mineRender = Assert.IsAssignableFrom<BuildingRender>(mine.GetRender());
        AssertOnTile(mine, mine.occupierData.mainBaseLayer);
        Assert.NotNull(mine.flag.GetRender());
        Assert.Equal(Building.State.UNDER_CONSTRUCTION, mine.state);
        Assert.NotNull(mineRender.overlayHolder);

        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        bool followed = false, struck = false;
        for (int i = 0; i < 6000 && !(followed && struck && mine.state == Building.State.ACTIVE); i++)
        {
            Host.Frame();
            foreach (Unit unit in me.units.Where(unit => unit.locomotorData != null && unit.locomotorData.isMoving))
            {
                FloorVector3 pos = unit.locomotorData.pos2.ToWorldFloorVector3FromLocoPos();
                Vector3 rendered = unit.GetRender().transform.position;
                Assert.True(Mathf.Abs(rendered.x - pos.ToWorldVector3().x) < 0.01f && Mathf.Abs(rendered.z - pos.ToWorldVector3().z) < 0.01f, unit + " drawn at " + rendered);
                followed = true;
            }
            struck |= ((HeadquartersRender)hq.GetRender()).productionRender.productionPrts[0].isPlaying;
        }
        Assert.True(followed);
        Assert.Equal(Building.State.ACTIVE, mine.state);
        Assert.True(struck);

        // Destroyed: its render stays until the end of the frame, when the hide queue takes it down.
        game.RecordUserCommand(new DestroyBuildingUserCommand(mine), me);
        Assert.True(mine.isDestroyed);
        Assert.Same(mineRender, mine.GetRender());
        Host.Frame();
        Assert.Null(mine.GetRender());
        Assert.True(mineRender == null);
    }

    /// <summary>
    /// Effects: each tile the players won at the start played its gain effect; a building placed by
    /// the player raises dust where it stands; the one-shot effects go back to their pool once run.
    /// </summary>
    [Fact]
    public void WonTilesAndAPlacedBuildingPlayEffectsThatGoBackToTheirPool()
    {
        Game game = GameTests.StartRandomGame();
        var pools = ResourceSingleton<AssetPoolManager>.Instance.poolDict;
        var territory = pools[typeof(TerritoryGainTileEffectRender)];
        var dust = pools[typeof(PlaceBuildingDustEffectRender)];
        int wonTiles = game.floorData.tiles.Cast<FloorTile>().Count(tile => tile.owner != null);
        Assert.True(territory.takenPool.Count + territory.availablePool.Count >= wonTiles);

        FloorTileLayer site = CommandTests.SiteNearHome(game, BuildingID.Surface_Mine);
        var create = new CreateBuildingUserCommand(BuildingID.Surface_Mine, Age.LEVEL_1, 0, false, 0, site, isCreateFlag: true);
        game.RecordUserCommand(create, Player.me);
        Host.Frame();
        AssetPoolItem placeDust = Assert.Single(dust.takenPool);
        Assert.Equal(create.createdBuilding.GetRender().transform.position, placeDust.transform.position);
        for (int i = 0; i < 300 && dust.takenPool.Count + territory.takenPool.Count > 0; i++)
            Host.Frame();
        Assert.Empty(dust.takenPool);
        Assert.Empty(territory.takenPool);
    }
}
