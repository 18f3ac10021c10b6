using System.Collections.Generic;

/// <summary>
/// Keeps the AI player's stock of building materials and drink up. Every pass each check
/// weighting grows by the shortage of its item (or category) below its wanted stock; the most
/// wanted one runs: a category with a check entry (alcohol) runs that entry, an item has its
/// level 1 producer (researched, costing only items the player makes) placed beside the
/// player's flags through that building type's AI2BuildingPlacement, unless one is already under
/// construction or the player has MAX_CONSTRUCTIONS buildings under construction.
/// </summary>
public class AI2ResourceBalanceJob : AI2Job
{
    private const int WANTED_ITEM_STOCK = 20;
    private const int WANTED_CATEGORY_STOCK = 10;
    /// <summary>
    /// No producer is placed while the player has this many buildings under construction; site
    /// planning stops one earlier, so materials come first.
    /// </summary>
    public const int MAX_CONSTRUCTIONS = 3;

    private List<AI2ResourceBalanceCheckWeighting> checkWeightings = new List<AI2ResourceBalanceCheckWeighting>();
    private List<AI2CheckResourceEntry> checkEntries = new List<AI2CheckResourceEntry>();
    private List<AI2BuildingPlacement> buildingPlacements = new List<AI2BuildingPlacement>();
    private List<BuildingID> buildingPlacementTypeIds = new List<BuildingID>();

    private List<BuildingAge> tempBuildingAges = new List<BuildingAge>();

    public override byte byteTypeId
    {
        get
        {
            return (byte)Type.ResourceBalance;
        }
        set
        {
        }
    }

    /// <summary>
    /// One weighting per item that level 1 buildings cost or burn as fuel (energy, which
    /// residences make) and per item that a level 1 producer of those takes in (water for
    /// residences), and one for the alcohol category with its check entry.
    /// </summary>
    private void AddCheckWeightings()
    {
        foreach (BuildingInfo buildingInfo in Game.instance.codex.buildings)
        {
            BuildingConstructionDataInfo constructionInfo = buildingInfo.isAvailable ? buildingInfo.GetAgeCompInfo<BuildingConstructionDataInfo>(Age.LEVEL_1) : null;
            if (constructionInfo == null)
            {
                continue;
            }
            foreach (Cost cost in constructionInfo.costs)
            {
                AddCheckWeighting(cost.itemTypeId);
            }
            BuildingFuelConsumptionDataInfo fuelInfo = buildingInfo.GetAgeCompInfo<BuildingFuelConsumptionDataInfo>(Age.LEVEL_1);
            if (fuelInfo != null)
            {
                foreach (BuildingFuelConsumptionRequirement requirement in fuelInfo.fuelRequirements)
                {
                    AddCheckWeighting(requirement.itemTypeId);
                }
            }
        }
        for (int i = 0; i < checkWeightings.Count; i++)
        {
            tempBuildingAges.Clear();
            Game.instance.codex.GetBuildingTypesByItemProduction(checkWeightings[i].itemTypeId, tempBuildingAges);
            foreach (BuildingAge buildingAge in tempBuildingAges)
            {
                BuildingProductionDataInfo productionInfo = buildingAge.age == Age.LEVEL_1 ? buildingAge.buildingTypeId.ToInfo().GetAgeCompInfo<BuildingProductionDataInfo>(Age.LEVEL_1) : null;
                if (productionInfo != null)
                {
                    foreach (BuildingProductionRequirement requirement in productionInfo.itemRequirements)
                    {
                        AddCheckWeighting(requirement.itemTypeId);
                    }
                }
            }
        }
        AI2ResourceBalanceCheckWeighting alcoholWeighting = new AI2ResourceBalanceCheckWeighting();
        alcoholWeighting.itemCategory = Item.Category.ALCOHOL;
        checkWeightings.Add(alcoholWeighting);
        checkEntries.Add(new AI2CheckResourceAlcoholEntry());
    }

    private void AddCheckWeighting(ItemID itemTypeId)
    {
        if (itemTypeId != ItemID._NONE && checkWeightings.Find(_w => _w.itemTypeId == itemTypeId) == null)
        {
            AI2ResourceBalanceCheckWeighting weighting = new AI2ResourceBalanceCheckWeighting();
            weighting.itemTypeId = itemTypeId;
            checkWeightings.Add(weighting);
        }
    }

    public override bool Process(ref AI2JobProcessLog processLog)
    {
        if (checkWeightings.Count == 0)
        {
            AddCheckWeightings();
        }
        AI2ResourceBalanceCheckWeighting best = null;
        foreach (AI2ResourceBalanceCheckWeighting checkWeighting in checkWeightings)
        {
            // An item counts only while the player can place a producer of it.
            checkWeighting.weighting = checkWeighting.itemTypeId != ItemID._NONE && GetProducerTypeId(checkWeighting.itemTypeId) == BuildingID.Any
                ? 0 : System.Math.Max(0, GetWantedStock(checkWeighting) - GetStock(checkWeighting));
            checkWeighting.ProcessWeighting();
            if (checkWeighting.totalWeighting > 0 && (best == null || checkWeighting.totalWeighting > best.totalWeighting))
            {
                best = checkWeighting;
            }
        }
        if (best == null)
        {
            return true;
        }
        Log("RESOURCE", best.ToString());
        best.ClearWeighting();

        float maximumSurplusFactor = GetStock(best) / (float)GetWantedStock(best);
        if (best.itemTypeId == ItemID._NONE)
        {
            foreach (AI2CheckResourceEntry checkEntry in checkEntries)
            {
                if (checkEntry.type == AI2CheckResourceEntry.Type.Alcohol && best.itemCategory == Item.Category.ALCOHOL)
                {
                    checkEntry.Process(ref processLog, logicData, player, best, maximumSurplusFactor);
                }
            }
            return true;
        }

        BuildingID producerTypeId = GetProducerTypeId(best.itemTypeId);
        if (producerTypeId == BuildingID.Any)
        {
            return true;
        }
        if (player.buildingsConstructionDict[producerTypeId].Count > 0 || logicData.GetConstructionCount() >= MAX_CONSTRUCTIONS)
        {
            return true;
        }
        int index = buildingPlacementTypeIds.IndexOf(producerTypeId);
        if (index < 0)
        {
            AI2BuildingPlacement newPlacement = new AI2BuildingPlacement();
            newPlacement.OnCreation(producerTypeId);
            buildingPlacements.Add(newPlacement);
            buildingPlacementTypeIds.Add(producerTypeId);
            index = buildingPlacements.Count - 1;
        }
        buildingPlacements[index].Process(logicData);
        return true;
    }

    /// <summary>
    /// The level 1 building of the build menu that produces the item, whose research the player
    /// has, whose costs it makes (its site takes them in as they come) and whose inputs it holds;
    /// Any when none.
    /// </summary>
    private BuildingID GetProducerTypeId(ItemID itemTypeId)
    {
        tempBuildingAges.Clear();
        Game.instance.codex.GetBuildingTypesByItemProduction(itemTypeId, tempBuildingAges);
        // Items taken from natural resources come from the collectors that mine them.
        NaturalResourceID naturalResourceTypeId = Game.instance.codex.GetNaturalResourceByItemTypeId(itemTypeId);
        foreach (BuildingInfo buildingInfo in Game.instance.codex.buildings)
        {
            BuildingProductionResourceCollectorDataInfo collectorInfo = buildingInfo.isAvailable ? buildingInfo.GetAgeCompInfo<BuildingProductionResourceCollectorDataInfo>(Age.LEVEL_1) : null;
            if (naturalResourceTypeId != NaturalResourceID._NONE && collectorInfo != null && collectorInfo.mineableNaturalResourceInfos.Exists(_m => _m.naturalResourceTypeId == naturalResourceTypeId))
            {
                tempBuildingAges.Add(new BuildingAge(buildingInfo.typeId, Age.LEVEL_1));
            }
        }
        foreach (BuildingAge buildingAge in tempBuildingAges)
        {
            BuildingInfo buildingInfo = buildingAge.buildingTypeId.ToInfo();
            // Buildings the build menu leaves out (the headquarters) are not placed.
            if (buildingAge.age > Age.LEVEL_1 || buildingInfo.category == Building.Category.None)
            {
                continue;
            }
            BuildingConstructionDataInfo constructionInfo = buildingInfo.GetAgeCompInfo<BuildingConstructionDataInfo>(Age.LEVEL_1);
            if (constructionInfo != null && Requirement.CheckRequirements(player, buildingInfo.requirements) && logicData.MakesBuildingCosts(buildingAge.buildingTypeId)
                && HoldsProductionInputs(buildingInfo.GetAgeCompInfo<BuildingProductionDataInfo>(Age.LEVEL_1)))
            {
                return buildingAge.buildingTypeId;
            }
        }
        return BuildingID.Any;
    }

    /// <summary>
    /// True when the player holds some of every item and category the production takes in, so a
    /// new producer would not stand idle (no residence before there is food).
    /// </summary>
    private bool HoldsProductionInputs(BuildingProductionDataInfo productionInfo)
    {
        if (productionInfo == null)
        {
            return true;
        }
        foreach (BuildingProductionRequirement requirement in productionInfo.itemRequirements)
        {
            int stock = 1;
            if (requirement.itemTypeId != ItemID._NONE)
            {
                player.itemQuantityDict.TryGetValue(requirement.itemTypeId, out stock);
            }
            else if (requirement.itemCategory != default(Item.Category))
            {
                player.itemCategoryQuantityDict.TryGetValue(requirement.itemCategory, out stock);
            }
            if (stock <= 0)
            {
                return false;
            }
        }
        return true;
    }

    private int GetWantedStock(AI2ResourceBalanceCheckWeighting checkWeighting)
    {
        return checkWeighting.itemTypeId != ItemID._NONE ? WANTED_ITEM_STOCK : WANTED_CATEGORY_STOCK;
    }

    private int GetStock(AI2ResourceBalanceCheckWeighting checkWeighting)
    {
        int stock;
        if (checkWeighting.itemTypeId != ItemID._NONE)
        {
            player.itemQuantityDict.TryGetValue(checkWeighting.itemTypeId, out stock);
        }
        else
        {
            player.itemCategoryQuantityDict.TryGetValue(checkWeighting.itemCategory, out stock);
        }
        return stock;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(checkWeightings, buffer, offset);
        offset = DataEncoder.EncodeExtList(checkEntries, buffer, offset);
        offset = DataEncoder.EncodeList(buildingPlacements, buffer, offset);
        offset = DataEncoder.EncodeList(buildingPlacementTypeIds, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList(out checkWeightings, buffer, offset);
        offset = DataEncoder.DecodeExtList(out checkEntries, buffer, offset);
        offset = DataEncoder.DecodeList(out buildingPlacements, buffer, offset);
        offset = DataEncoder.DecodeList(out buildingPlacementTypeIds, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
