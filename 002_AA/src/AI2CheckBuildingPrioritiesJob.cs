/*
 * Sets the AI player's construction priorities on each call from the current state of its economy.
 * Watchtowers under construction are prioritised when trees are scarce or the player has no sheep
 * farm, fishing hut or vegetable farm. The sheep farm and fishing hut priority drops to 0 while no
 * meat or fish has been produced, and the residence priority drops to 0 while there are fewer than
 * four residences. When neither food nor housing is needed the first workshop is prioritised, and
 * last, the oldest building of a listed type whose costs are all produced items is prioritised. No
 * state is kept across calls, so saving writes only base data.
 */
using System;
using System.Collections.Generic;

public class AI2CheckBuildingPrioritiesJob : AI2Job
{
    /// <summary>
    /// Value written back to the sheep farm, fishing hut and residence construction priorities once
    /// their need has passed.
    /// </summary>
    const int WATCHTOWER_DEFAULT_PRIORITY = 10;

    /// <summary>
    /// Building types the final pass looks at; filled once in the constructor and never changed
    /// after that.
    /// </summary>
    private HashSet<BuildingID> buildingTypesNeedingPrioritisationHash;

    /// <summary>
    /// Scratch list of candidates for the final pass, cleared at its start.
    /// </summary>
    private List<Building> buildingsUnderConstructionToCheck;

    public override byte byteTypeId
    {
        get
        {
            return 21;
        }
        set
        {
        }
    }

    // Constructor
    public AI2CheckBuildingPrioritiesJob()
    {
        buildingTypesNeedingPrioritisationHash = new HashSet<BuildingID>();

        buildingTypesNeedingPrioritisationHash.Add(BuildingID.Well);
        buildingTypesNeedingPrioritisationHash.Add(BuildingID.Sheep_Farm);
        buildingTypesNeedingPrioritisationHash.Add(BuildingID.Blast_Furnace);
        buildingTypesNeedingPrioritisationHash.Add(BuildingID.Blacksmith);
        buildingTypesNeedingPrioritisationHash.Add(BuildingID.Printing_Press);
        buildingTypesNeedingPrioritisationHash.Add(BuildingID.Orchard);
        buildingTypesNeedingPrioritisationHash.Add(BuildingID.Cider_Press);
        buildingTypesNeedingPrioritisationHash.Add(BuildingID.Workshop);
        buildingTypesNeedingPrioritisationHash.Add(BuildingID.Storehouse_Small);
        buildingTypesNeedingPrioritisationHash.Add(BuildingID.Storehouse);

        buildingsUnderConstructionToCheck = new List<Building>();
    }


    public override void OnPostDeserialise(AI2LogicData logicData)
    {
        base.OnPostDeserialise(logicData);
    }

    public override bool Process(ref AI2JobProcessLog processLog)
    {
        if (logicData.scenarioDifficulty == HumanPlayerScenarioData.Difficulty.EASY)
        {
            // Not available in easiest mode
            return true;
        }

        //IMPORTANT BUILDINGS//
        List<Building> watchtowers = player.buildingsConstructionDict[BuildingID.Watchtower];

        // Determine whether or not we need to prioritised wood
        bool needsOppWood = false;

        // Example: 20 trees with no sheep farm, fishing hut or vegetable farm still sets the flag,
        // and 14 trees sets it whatever farms exist.
        if (player.availableTreeCount < 15 || (player.buildingCountDict[BuildingID.Sheep_Farm] == 0 && player.buildingCountDict[BuildingID.Fishing_Hut] == 0 && player.buildingCountDict[BuildingID.Vegetable_Farm] == 0))
        {
            needsOppWood = true;
        }

        if (needsOppWood)
        {
            // Every watchtower under construction gets prioritised; ones already prioritised get
            // no command.
            foreach (Building building in watchtowers)
            {
                if (!building.isPrioritised)
                {
                    Game.instance.RecordUserCommand(new ChangeBuildingPrioritisationUserCommand(building.uid, needsOppWood), player);
                }
            }
        }

        // Only the first upgrading watchtower is handled, and it is sent needsOppWood, which can
        // be false.
        List<Building> upgradeWatchtowers = player.buildingsUpgradeDict[BuildingID.Watchtower];
        if (upgradeWatchtowers.Count > 0)
        {
            Building building = upgradeWatchtowers[0];

            if (!building.isPrioritised)
            {
                Game.instance.RecordUserCommand(new ChangeBuildingPrioritisationUserCommand(building.uid, needsOppWood), player);
            }
        }

        // Determine whether or not we need to prioritised food
        bool needsFoodConstruction = false;

        if (!player.HasProducedItem(ItemID.MEAT) && !player.HasProducedItem(ItemID.FISH))
        {
            needsFoodConstruction = true;
        }

        // A sheep farm priority of 0 stands for the current food state of both types, so commands
        // go out only when the need and that state disagree. Example: with no meat or fish yet and
        // a priority of 10, true differs from false and both priorities are set to 0; on the next
        // call the two agree and nothing is sent.
        if (needsFoodConstruction != (player.buildingConstructionPriorityDict[BuildingID.Sheep_Farm] == 0))
        {
            if (needsFoodConstruction)
            {
                Game.instance.RecordUserCommand(new ChangeBuildingConstructionPriorityUserCommand(BuildingID.Fishing_Hut, 0), player);
                Game.instance.RecordUserCommand(new ChangeBuildingConstructionPriorityUserCommand(BuildingID.Sheep_Farm, 0), player);
            }
            else
            {
                Game.instance.RecordUserCommand(new ChangeBuildingConstructionPriorityUserCommand(BuildingID.Fishing_Hut, WATCHTOWER_DEFAULT_PRIORITY), player);
                Game.instance.RecordUserCommand(new ChangeBuildingConstructionPriorityUserCommand(BuildingID.Sheep_Farm, WATCHTOWER_DEFAULT_PRIORITY), player);
            }
        }

        //Determine whether or not we need additional residences
        bool needAdditionalResidences = false;

        if (player.buildingCountDict[BuildingID.Residence] < 4)
        {
            needAdditionalResidences = true;
        }

        // The same toggle pattern applies to residences: fewer than four built means priority 0,
        // and four or more means the default of 10.
        if (needAdditionalResidences != (player.buildingConstructionPriorityDict[BuildingID.Residence] == 0))
        {
            if (needAdditionalResidences)
            {
                Game.instance.RecordUserCommand(new ChangeBuildingConstructionPriorityUserCommand(BuildingID.Residence, 0), player);
            }
            else
            {
                Game.instance.RecordUserCommand(new ChangeBuildingConstructionPriorityUserCommand(BuildingID.Residence, WATCHTOWER_DEFAULT_PRIORITY), player);
            }
        }



        List<Building> workshops;

        // Reads buildingsDict through TryGetValue, so a player with no workshop entry skips this
        // step; only the first workshop in the list is prioritised.
        if (!needsFoodConstruction && !needAdditionalResidences &&
            player.buildingsDict.TryGetValue(BuildingID.Workshop, out workshops) && workshops.Count > 0)
        {
            //We don't need new residence or food buildings

            Building building = workshops[0];

            if (!building.isPrioritised)
            {
                Game.instance.RecordUserCommand(new ChangeBuildingPrioritisationUserCommand(building.uid, true), player);
            }
        }






        // Make sure important buildings are being worked on

        buildingsUnderConstructionToCheck.Clear();

        // The order in which the set is enumerated does not matter, because the candidates are
        // sorted by creation tick afterwards.
        foreach (BuildingID buildingTypeId in buildingTypesNeedingPrioritisationHash)
        {
            //Building construction

            foreach (Building building in player.buildingsConstructionDict[buildingTypeId])
            {
                // A building qualifies only if player.HasProducedItem holds for every running-cost
                // item; the first item that fails rejects it.
                bool haveAllResources = true;

                //Check resources can make this important
                foreach (RunningCost cost in building.constructionData.runningCosts)
                {
                    if (!player.HasProducedItem(cost.cost.itemTypeId))
                    {
                        haveAllResources = false;
                        break;
                    }
                }

                if (haveAllResources)
                {
                    buildingsUnderConstructionToCheck.Add(building);
                }
            }

            // Building upgrades

            foreach (Building building in player.buildingsUpgradeDict[buildingTypeId])
            {
                // Upgrades pass the same resource test as new construction and join the same
                // candidate list.
                bool haveAllResources = true;

                //Check resources can make this important
                foreach (RunningCost cost in building.constructionData.runningCosts)
                {
                    if (!player.HasProducedItem(cost.cost.itemTypeId))
                    {
                        haveAllResources = false;
                        break;
                    }
                }

                if (haveAllResources)
                {
                    buildingsUnderConstructionToCheck.Add(building);
                }
            }
        }

        if (buildingsUnderConstructionToCheck.Count > 0)
        {
            // Sorted by oldest creation tick first, and only that building is prioritised, so this
            // step sends at most one command per call. List.Sort is unstable, so buildings created
            // on the same tick have no fixed order.
            buildingsUnderConstructionToCheck.Sort((b1, b2) => b1.buildingLifetimeStatsData.creationTick.CompareTo(b2.buildingLifetimeStatsData.creationTick));

            Building building = buildingsUnderConstructionToCheck[0];

            if (!building.isPrioritised)
            {
                Game.instance.RecordUserCommand(new ChangeBuildingPrioritisationUserCommand(building.uid, true), player);
            }
        }

        return true;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The job has no state of its own to write: the constructor rebuilds the type set, and the
        // candidate list is scratch.
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}
