/*
 * Runs periodic checks over the AI player's buildings and issues commands to fix what it finds: it
 * destroys surface mines that have run out of resources, adds a supply storehouse beside workshops
 * whose inputs travel far, forces cow farms to a production balance of 1, and places a well near
 * residences whose water travels far. Process picks up to five buildings per call, choosing the
 * ones with the oldest stamps in lastCheckedDict. ProcessBuilding then restamps each one with the
 * current tick, which moves it to the back of that queue. Residences that already got a well are
 * kept in a set; it is saved as entities, read back as uids, and rebuilt into buildings after
 * loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AI2CheckBuildingEfficiencyJob : AI2Job
{
    /// <summary>
    /// Maps a building uid to the game tick when it was last checked or created. Process only ever
    /// chooses buildings that have an entry here, so entries come only from OnBuildingCreated, from
    /// ProcessBuilding and from saved data.
    /// </summary>
    private Dictionary<int, int> lastCheckedDict = new Dictionary<int, int>();
    /// <summary>
    /// Scratch list of input items, refilled for each processed workshop; it holds nothing of use
    /// between calls.
    /// </summary>
    private List<ItemID> checkItemTypes = new List<ItemID>();

    private int currentProcessWeight;
    /// <summary>
    /// Residences that have already had a well placed for them; the residence check skips them from
    /// then on.
    /// </summary>
    private HashSet<Building> residenceWellProcessedBuildingHash = new HashSet<Building>();
    /// <summary>
    /// Uids read by Deserialise, turned into buildings in OnPostDeserialise once entities can be
    /// looked up.
    /// </summary>
    private HashSet<int> ppResidenceWellProcessedBuildingUIdHash = new HashSet<int>();
    /// <summary>
    /// Longest water journey allowed, counted as the number of layers on the shortest recorded
    /// arrival path, before a residence asks for a well.
    /// </summary>
    private const int RESIDENCE_WELL_MAX_DISTANCE = 20;

    /// <summary>
    /// Fixed identifier 23 for this job type; the setter discards any value assigned.
    /// </summary>
    public override byte byteTypeId
    {
        get
        {
            return 23;
        }
        set
        {
        }
    }

    // Constructor
    public AI2CheckBuildingEfficiencyJob()
    {
    }

    public override void OnPostDeserialise(AI2LogicData logicData)
    {
        base.OnPostDeserialise(logicData);

        // Uids whose building no longer resolves are dropped, so the rebuilt set can be smaller
        // than the saved one.
        foreach (int id in ppResidenceWellProcessedBuildingUIdHash)
        {
            Building building = Game.instance.GetEntityByUId<Building>(id);
            if (building != null)
            {
                residenceWellProcessedBuildingHash.Add(building);
            }

        }
    }

    public override void OnBuildingCreated(Building building)
    {
        base.OnBuildingCreated(building);

        // Stamping the creation tick puts the building into the check queue, behind every building
        // with an older stamp.
        lastCheckedDict[building.uid] = Game.instance.gameTick;
    }

    public override bool Process(ref AI2JobProcessLog processLog)
    {
        // On easy difficulty the job does nothing and still reports success.
        if (logicData.scenarioDifficulty == HumanPlayerScenarioData.Difficulty.EASY)
        {
            // Not available in easiest mode
            return true;
        }

        Building checkBuilding = null;

        // Up to five checks per call. Each pass rescans for the smallest stamp; since
        // ProcessBuilding restamps the chosen building with the current tick, the next pass picks
        // the next-oldest. With fewer than five tracked buildings, the same building can be chosen
        // again within one call.
        for (int i = 0; i < 5; i++)
        {

            checkBuilding = null;

            int leastOldTick = int.MaxValue;
            foreach (Building building in player.buildings)
            {
                int tickValue;
                if (lastCheckedDict.TryGetValue(building.uid, out tickValue))
                {
                    // The strict comparison sends ties to the building that comes earliest in
                    // player.buildings.
                    if (tickValue < leastOldTick)
                    {
                        leastOldTick = tickValue;
                        checkBuilding = building;
                    }
                }
            }

            if (checkBuilding != null)
            {
                ProcessBuilding(checkBuilding);

            }

        }

        return true;
    }

    private void ProcessBuilding(Building building)
    {
        //----------SPECIFIC CHECKS----------------

        if (building.typeId == BuildingID.Surface_Mine)
        {
            // A surface mine left idle for lack of natural resources is torn down.
            if (building.GetReasonForIdleWorker().reasonType == BuildingIdleWorkerReason.ReasonType.NoNaturalResources)
            {
                Game.instance.RecordUserCommand(new DestroyBuildingUserCommand(building), player);
            }
        }
        else if (building.typeId == BuildingID.Cider_Press || building.typeId == BuildingID.Bakery || building.typeId == BuildingID.Blacksmith || building.typeId == BuildingID.Blast_Furnace
            || building.typeId == BuildingID.Brickyard || building.typeId == BuildingID.Tannery)
        {
            // Only finished workshops are tested for a storehouse; ones still under construction
            // are just restamped.
            bool isUnderConstruction = building.IsUnderConstruction();
            if (!isUnderConstruction)
            {
                //Storehouse
                checkItemTypes.Clear();

                if (building.typeId == BuildingID.Blast_Furnace)
                {
                    checkItemTypes.Add(ItemID.IRON_ORE);
                    checkItemTypes.Add(ItemID.COAL);
                }
                else if (building.typeId == BuildingID.Cider_Press)
                {
                    checkItemTypes.Add(ItemID.APPLES);
                }
                else if (building.typeId == BuildingID.Brickyard)
                {
                    checkItemTypes.Add(ItemID.CLAY);
                    checkItemTypes.Add(ItemID.COAL);
                }
                else if (building.typeId == BuildingID.Bakery)
                {
                    checkItemTypes.Add(ItemID.FLOUR);
                    checkItemTypes.Add(ItemID.WATER);
                    checkItemTypes.Add(ItemID.COAL);
                }
                else if (building.typeId == BuildingID.Tannery)
                {
                    checkItemTypes.Add(ItemID.HIDE);
                    checkItemTypes.Add(ItemID.SALT);
                }
                else if (building.typeId == BuildingID.Blacksmith)
                {
                    checkItemTypes.Add(ItemID.PLANKS);
                    checkItemTypes.Add(ItemID.IRON);
                    checkItemTypes.Add(ItemID.COAL);
                }


                // For each input item, the lengths of its recent arrivals (layers travelled) are
                // summed and counted so they can be averaged.
                foreach (ItemID itemTypeId in checkItemTypes)
                {
                    int journeyCount = 0;
                    int journeyNum = 0;
                    foreach (BuildingItemArrivalRecord record in building.buildingLifetimeStatsData.recentItemArrivals)
                    {
                        if (record.itemTypeId == itemTypeId)
                        {
                            journeyCount += record.journeyLayerRefs.Count;
                            journeyNum++;
                        }
                    }

                    // At least four arrivals are needed before the average counts. Example:
                    // arrivals of 20, 24, 28 and 32 layers give 104 / 4 = 26, which reaches 24 and
                    // leads to the import check; three arrivals never do.
                    if (journeyNum >= 4)
                    {
                        float averageJourneyCount = (float)journeyCount / (float)journeyNum;
                        if (averageJourneyCount >= 24f)
                        {
                            HashSet<Building> importBuildings = building.GetImportBuildings(ItemDemandBase.SourceType.Production);
                            // Only a workshop with no production-sourced import building gets a
                            // storehouse; one that already imports from somewhere is left alone.
                            if (importBuildings == null || importBuildings.Count == 0)
                            {
                                //Create a storehouse

                                if (logicData.TryBuildBuildingClosestToLayer(BuildingID.Storehouse_Small, building.occupierData.GetMainEntranceLayer(), 12))
                                {
                                    // After a successful placement within 12 of the main entrance,
                                    // lastCreatedBuilding is taken as the new storehouse.
                                    Building storehouse = logicData.lastCreatedBuilding;

                                    // Storage rules give each input a quantity for each workshop
                                    // type, with charcoal stored beside coal for the blast
                                    // furnace, brickyard and blacksmith. The cider press falls
                                    // through to the last branch, which stores 8 of the item that
                                    // triggered the check.
                                    if (building.typeId == BuildingID.Blast_Furnace)
                                    {
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.IRON_ORE, 6), player);
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.COAL, 6), player);
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.CHARCOAL, 4), player);
                                    }
                                    else if (building.typeId == BuildingID.Brickyard)
                                    {
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.CLAY, 6), player);
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.COAL, 6), player);
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.CHARCOAL, 4), player);
                                    }
                                    else if (building.typeId == BuildingID.Bakery)
                                    {
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.FLOUR, 8), player);
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.WATER, 4), player);
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.COAL, 4), player);
                                    }
                                    else if (building.typeId == BuildingID.Tannery)
                                    {
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.HIDE, 8), player);
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.SALT, 8), player);
                                    }
                                    else if (building.typeId == BuildingID.Blacksmith)
                                    {
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.PLANKS, 6), player);
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.IRON, 6), player);
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.COAL, 2), player);
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, ItemID.CHARCOAL, 2), player);
                                    }
                                    else
                                    {
                                        Game.instance.RecordUserCommand(new AddBuildingStorageRuleUserCommand(storehouse, itemTypeId, 8), player);
                                    }

                                    // The storehouse exports to the workshop, and the workshop
                                    // imports from it into incoming storage, which links the pair
                                    // in both directions.
                                    Game.instance.RecordUserCommand(new AddBuildingExportRuleUserCommand(storehouse, building), player);
                                    Game.instance.RecordUserCommand(new AddBuildingImportRuleUserCommand(building, storehouse, EntityStorageData.StorageType.Incoming), player);

                                    // Leaves the input loop after one storehouse, so a workshop
                                    // gets at most one per check. A failed placement moves on to
                                    // the next input instead.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Correct production output
        else if (building.typeId == BuildingID.Cow_Farm)
        {
            // Any production balance other than 1 is reset to 1 on every check.
            if (building.productionData.productionBalance != 1)
            {
                Game.instance.RecordUserCommand(new ChangeBuildingProductionBalanceUserCommand(building, 1), player);
            }
        }
        else if (building.typeId == BuildingID.Residence)
        {
            if (!residenceWellProcessedBuildingHash.Contains(building))
            {
                // Shortest water journey among recent arrivals. It stays int.MaxValue when no
                // water has arrived, and then nothing is done.
                int lowestWaterJourney = int.MaxValue;

                foreach (BuildingItemArrivalRecord record in building.buildingLifetimeStatsData.recentItemArrivals)
                {
                    if (record.itemTypeId == ItemID.WATER)
                    {
                        int journeyLength = record.journeyLayerRefs.Count;

                        if (journeyLength < lowestWaterJourney)
                        {
                            lowestWaterJourney = journeyLength;
                        }
                    }
                }


                if (lowestWaterJourney < int.MaxValue)
                {
                    // Example: a shortest journey of 21 layers exceeds 20 and asks for a well,
                    // while 20 does not.
                    if (lowestWaterJourney > RESIDENCE_WELL_MAX_DISTANCE)
                    {
                        //Check no wells are coming
                        if (player.buildingsConstructionDict[BuildingID.Well].Count == 0)
                        {
                            //Build a well
                            if (logicData.TryBuildBuildingClosestToLayer(BuildingID.Well, building.occupierData.entranceLayers[0].coord, 10))
                            {
                                // The residence is marked only on a successful placement. A failed
                                // attempt, or a well already under construction, leaves it to be
                                // tried again on a later check.
                                residenceWellProcessedBuildingHash.Add(building);
                            }
                        }
                    }
                }
            }
        }

        // Every processed building is restamped, whichever branch ran, which sends it to the back
        // of the queue.
        lastCheckedDict[building.uid] = Game.instance.gameTick;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Writes the dictionary, then the residence entities, then base data; Deserialise must
        // read them in the same order.
        offset = DataEncoder.EncodeIntIntDict(lastCheckedDict, buffer, offset);
        offset = DataEncoder.EncodeEntities(residenceWellProcessedBuildingHash, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // The residence set comes back as uids only, and OnPostDeserialise turns them into
        // buildings.
        offset = DataEncoder.DecodeIntIntDict(out lastCheckedDict, buffer, offset);
        offset = DataEncoder.DecodeEntities(out ppResidenceWellProcessedBuildingUIdHash, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
