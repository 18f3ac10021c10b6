using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using Xunit;

[Collection("program")]
public class BuildingCommandTests
{
    static Building Build(Game game, BuildingID typeId, Building.State state)
    {
        Player me = Player.me;
        var create = new CreateBuildingUserCommand(typeId, Age.LEVEL_1, 0, false, 0, CommandTests.SiteNearHome(game, typeId), initialState: state, isCreateFlag: true);
        game.RecordUserCommand(create, me);
        Building building = create.createdBuilding;
        Assert.NotNull(building);
        game.RecordUserCommand(new CreateRoadUserCommand(LandRouteID.DIRT_ROAD, GameTests.FindRoadPath(me, me.headquarters.flag.layer, building.flag.layer)), me);
        return building;
    }

    static bool RunUntil(Func<bool> done, int frames = 6000)
    {
        CoreManager.instance.SetGameSpeed(CoreManager.instance.GetMaxGameSpeedIndex());
        for (int i = 0; i < frames && !done(); i++)
            Host.Frame();
        return done();
    }

    /// <summary>
    /// J17: a site paused and resumed is built; a residence upgrade waits for research, pauses,
    /// and completes once its costs arrive; a building deconstructed is removed. The commands return false once the building is gone.
    /// </summary>
    [Fact]
    public void BuildingsAreBuiltUpgradedAndDeconstructed()
    {
        Game game = CommandTests.StartGame();
        Player me = Player.me;
        Building residence = Build(game, BuildingID.Residence, Building.State.UNDER_CONSTRUCTION);
        game.RecordUserCommand(new ChangeBuildingConstructionStatusUserCommand(residence, true), me);
        Assert.True(residence.isConstructionPaused);
        RunUntil(() => false, 600);
        Assert.Equal(0f, residence.constructionData.GetProgress());
        game.RecordUserCommand(new ChangeBuildingConstructionStatusUserCommand(residence, false), me);
        Assert.True(RunUntil(() => !residence.IsUnderConstruction()));

        // Not researched yet: no upgrade.
        game.RecordUserCommand(new ChangeBuildingUpgradeUserCommand(residence, true), me);
        Assert.False(residence.isUpgrading);
        game.RecordUserCommand(new DebugResearchTechUserCommand(TechID.CONSTRUCTION_MEDIEVAL), me);
        Building store = Build(game, BuildingID.Storehouse_Small, Building.State.ACTIVE);
        for (int i = 0; i < 4; i++)
        {
            game.RecordUserCommand(new DebugAddItemUserCommand(store, ItemID.PLANKS), me);
            game.RecordUserCommand(new DebugAddItemUserCommand(store, ItemID.STONE), me);
        }
        game.RecordUserCommand(new ChangeResidenceAutoUpgradeUserCommand(residence, true), me);
        Assert.True(residence.isUpgrading);
        game.RecordUserCommand(new ChangeBuildingUpgradeUserCommand(residence, false), me);
        Assert.False(residence.isUpgrading);
        Assert.DoesNotContain(ItemID.PLANKS, residence.itemTypeDemandDict.Keys);
        game.RecordUserCommand(new ChangeBuildingUpgradeUserCommand(residence, true), me);
        game.RecordUserCommand(new ChangeBuildingUpgradeStatusUserCommand(residence, true), me);
        Assert.True(residence.isUpgradePaused);
        Assert.False(RunUntil(() => residence.age != Age.LEVEL_1, 3000));
        game.RecordUserCommand(new ChangeBuildingUpgradeStatusUserCommand(residence, false), me);
        Assert.True(RunUntil(() => residence.age == Age.LEVEL_2));
        Assert.False(residence.isUpgrading);
        Assert.Equal(0, store.temporaryStorageData.GetStoredAmountOfItem(ItemID.PLANKS));

        // Deconstructed: removed after its build time.
        var deconstruct = new StartBuildingDeconstructionUserCommand(residence);
        game.RecordUserCommand(deconstruct, me);
        Assert.True(residence.IsDeconstructing());
        Assert.True(RunUntil(() => residence.isDestroyed));
        Assert.DoesNotContain(residence, me.buildings);
        Assert.False(deconstruct.Process());
        Assert.False(new ChangeBuildingConstructionStatusUserCommand(residence, true).Process());
        Assert.False(new ChangeBuildingUpgradeUserCommand(residence, true).Process());
        Assert.False(new ChangeBuildingUpgradeStatusUserCommand(residence, true).Process());
        Assert.False(new ChangeResidenceAutoUpgradeUserCommand(residence, true).Process());
    }
}
