/*
 * One colony in the running game, human or AI: its id, name, colour and team, the entities it owns
 * (kept in lists and by building type and age), the techs it has researched, its item stocks and
 * its own repeatable random numbers. Player.me is the player on this machine; Player.noone (game
 * id 254) owns what nobody owns. Saved as its own fields; entity lists are rebuilt as the entities
 * load and name their owner again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : ISerialisable
{
    public enum GameplayState
    {
        Active,
        Defeated,
    }

    public const byte NO_PLAYER_ID = 255;
    public const byte NOONE_GAME_ID = 254;

    public static Player me;
    public static Player noone = new Player { gameId = NOONE_GAME_ID, name = "noone" };

    public byte gameId;
    public string name = "";
    public PlayerColourId colourId;
    public Team team;
    public bool isAI;
    public int randomSeed;
    int randomCount;

    public GameplayState gameplayState = GameplayState.Active;
    public bool didConcede;
    public Player vanquisherPlayer;
    byte ppVanquisherGameId = NO_PLAYER_ID;

    /// <summary>
    /// The AI that plays this colony; null for a human player.
    /// </summary>
    public AI2LogicData ai2;
    public AI2LogicData ai { get { return ai2; } }

    public PlayerCashMoneyData cashMoneyData = new PlayerCashMoneyData();
    public PlayerTraderData traderData = new PlayerTraderData();
    public PlayerVictoryPointData victoryPointData = new PlayerVictoryPointData();
    public PlayerGameCompleteData gameCompleteData = new PlayerGameCompleteData();

    /// <summary>
    /// Units asked for and not yet handed to a building that makes them, in order of asking.
    /// </summary>
    public List<UnitDemand> unitDemands = new List<UnitDemand>();

    public Building headquarters;
    public List<Building> buildings = new List<Building>();
    public List<Building> residences = new List<Building>();
    public List<Flag> flags = new List<Flag>();
    public List<Unit> units = new List<Unit>();
    public List<Boat> boats = new List<Boat>();
    public List<Item> items = new List<Item>();
    public List<LandRoute> landRoutes = new List<LandRoute>();
    public List<Train> trains = new List<Train>();

    /// <summary>
    /// The player's train signal blocks by uid.
    /// </summary>
    public Dictionary<int, TrainSignalBlock> trainSignalBlockDict = new Dictionary<int, TrainSignalBlock>();
    int nextTrainSignalBlockUId;

    /// <summary>
    /// Finished buildings by type, buildings being built by type, and finished buildings by age and
    /// type. Every type has a list, so callers index them directly.
    /// </summary>
    public Dictionary<BuildingID, List<Building>> buildingsDict = new Dictionary<BuildingID, List<Building>>();
    public Dictionary<BuildingID, List<Building>> buildingsConstructionDict = new Dictionary<BuildingID, List<Building>>();
    public Dictionary<Age, Dictionary<BuildingID, List<Building>>> ageBuildingsDict = new Dictionary<Age, Dictionary<BuildingID, List<Building>>>();
    /// <summary>
    /// Buildings of each type, finished or not; and how many of a type may be built (no entry: no
    /// limit).
    /// </summary>
    public Dictionary<BuildingID, List<Building>> buildingsUpgradeDict = new Dictionary<BuildingID, List<Building>>();
    public Dictionary<BuildingID, int> buildingConstructionPriorityDict = new Dictionary<BuildingID, int>();
    public Dictionary<BuildingID, int> buildingCountDict = new Dictionary<BuildingID, int>();
    public Dictionary<BuildingID, int> buildingCountLimitDict = new Dictionary<BuildingID, int>();

    public Dictionary<ItemID, int> itemQuantityDict = new Dictionary<ItemID, int>();
    public Dictionary<Item.Category, int> itemCategoryQuantityDict = new Dictionary<Item.Category, int>();
    public HashSet<ItemID> producedItemHash = new HashSet<ItemID>();

    public HashSet<TechID> researchedTechHash = new HashSet<TechID>();
    public Dictionary<TechID, int> repeatableResearchAmountDict = new Dictionary<TechID, int>();

    public int availableTreeCount;
    public int blockedRoadsCount;
    public int maxBlockedRoadsCount;
    public int manualItemDestructionCount;

    /// <summary>
    /// What the player copied from one building or flag, to paste on others.
    /// </summary>
    public HashSet<int> clipboardExportBuildingUIdHash = new HashSet<int>();
    public HashSet<int> clipboardImportBuildingUIdHash = new HashSet<int>();
    public HashSet<int> clipboardConstructionImportBuildingUIdHash = new HashSet<int>();
    public HashSet<ItemID> clipboardBlacklistItemTypeIdHash = new HashSet<ItemID>();
    public HashSet<ItemID> clipboardBlacklistExcStorageItemTypeIdHash = new HashSet<ItemID>();
    public HashSet<ItemID> clipboardWhitelistItemTypeIdHash = new HashSet<ItemID>();
    public HashSet<ItemID> clipboardWhitelistStorageOnlyItemTypeIdHash = new HashSet<ItemID>();

    /// <summary>
    /// The network client id of this player's seat in a networked game (the key of its speed
    /// requests); else its game id.
    /// </summary>
    public int uid { get { return Game.instance.GetMultiplayerClientId(this); } }

    public Player()
    {
        foreach (BuildingID buildingTypeId in System.Enum.GetValues(typeof(BuildingID)))
        {
            buildingsDict[buildingTypeId] = new List<Building>();
            buildingsConstructionDict[buildingTypeId] = new List<Building>();
            buildingsUpgradeDict[buildingTypeId] = new List<Building>();
            buildingConstructionPriorityDict[buildingTypeId] = 0;
            buildingCountDict[buildingTypeId] = 0;
        }
        foreach (Age age in System.Enum.GetValues(typeof(Age)))
        {
            Dictionary<BuildingID, List<Building>> dict = new Dictionary<BuildingID, List<Building>>();
            foreach (BuildingID buildingTypeId in System.Enum.GetValues(typeof(BuildingID)))
                dict[buildingTypeId] = new List<Building>();
            ageBuildingsDict[age] = dict;
        }
        foreach (Item.Category category in System.Enum.GetValues(typeof(Item.Category)))
            itemCategoryQuantityDict[category] = 0;
        InitVisibility();
        tutorialManager.player = this;
        if (Game.instance != null && Game.instance.codex != null)
            InitPriorities();
    }

    /// <summary>
    /// Sets up the player's money, trade and victory records for a new game.
    /// </summary>
    public void OnCreation(float startingCashMoney)
    {
        cashMoneyData.OnCreation(this, startingCashMoney);
        traderData.OnCreation(this);
        victoryPointData.OnCreation(this);
        tutorialManager.OnCreation(this);
    }

    /// <summary>
    /// A player timestamp fell due (see Game.MarkNextPlayerTimestamp): 60 and
    /// PLAYER_RECHECK_CONDITIONAL recheck the victory conditions, 200 checks the market contracts.
    /// </summary>
    public void ProcessAction(int action)
    {
        if (action == 60 || action == (int)TimestampAction.PLAYER_RECHECK_CONDITIONAL)
            Game.instance.victoryData.RecheckVictoryConditions(this, ScenarioVictoryID.None);
        else if (action == 200)
            Game.instance.marketData.CheckContracts();
    }

    public bool IsMe()
    {
        return this == me;
    }

    public bool IsAI()
    {
        return isAI;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("Player[{0}:{1}]", gameId, name);
    }

    #region RANDOM

    /// <summary>
    /// A number from min (inclusive) to max (exclusive) drawn from the player's seed, the given seed
    /// and how many numbers the player has drawn, so a replayed game draws the same ones.
    /// </summary>
    public int GetRandomRange(int min, int max, int seed)
    {
        if (max <= min)
            return min;
        return min + (int)(NextRandom(seed) % (uint)(max - min));
    }

    public float GetRandomRange(float min, float max, int seed)
    {
        return min + (max - min) * (NextRandom(seed) / (float)uint.MaxValue);
    }

    uint NextRandom(int seed)
    {
        // A 32-bit finaliser (murmur3) over the mixed inputs.
        uint h = (uint)randomSeed * 0x9E3779B1u ^ (uint)seed * 0x85EBCA77u ^ (uint)(randomCount++) * 0xC2B2AE3Du ^ gameId;
        h ^= h >> 16;
        h *= 0x85EBCA6Bu;
        h ^= h >> 13;
        h *= 0xC2B2AE35u;
        h ^= h >> 16;
        return h;
    }

    #endregion

    #region GAMEPLAY STATE

    /// <summary>
    /// The player has reached its end: it finished at the position after those already done, on
    /// the final entity (null when none).
    /// </summary>
    public void RegisterVictory(Entity finalEntity)
    {
        if (gameCompleteData.HasFinished())
            return;
        int position = 1;
        foreach (Player other in Game.instance.playerManager.players)
        {
            if (other != this && other.gameCompleteData.HasFinished())
                position++;
        }
        gameCompleteData.RegisterGameComplete(position, finalEntity != null ? finalEntity.uid : -1);
        Game.instance.victoryData.completedPlayers.Add(this);
        if (IsMe())
            GameEventAggregator.Emit("meGameCompleteRegistered");
    }

    /// <summary>
    /// The player gives up: it is defeated, by nobody.
    /// </summary>
    public void ConcedeDefeat()
    {
        didConcede = true;
        gameplayState = GameplayState.Defeated;
        gameCompleteData.gameCompleteTick = Game.instance.gameTick;
        GameEventAggregator.Emit("playerDefeated", this);
        GameEventAggregator.Emit("PLAYER_GAMEPLAY_STATE_CHANGED");
        foreach (Player other in Game.instance.playerManager.GetOtherPlayers(this))
            Game.instance.victoryData.RecheckVictoryConditions(other, ScenarioVictoryID.Domination);
    }

    /// <summary>
    /// The tick the player finished at (its last tick so far when it has not).
    /// </summary>
    public int GetVictoryTick()
    {
        return gameCompleteData.HasFinished() ? gameCompleteData.gameCompleteTick : Game.instance.gameTick;
    }

    /// <summary>
    /// A game ranked by score counts the player's money.
    /// </summary>
    public int GetVictoryScore()
    {
        return Mathf.FloorToInt(cashMoneyData.GetAmount());
    }

    public void PrioritiseBuilding(Building building)
    {
        building.isPrioritised = true;
        if (IsMe())
            GameEventAggregator.Emit("mePrioritisedBuildingsChanged");
    }

    public void DeprioritiseBuilding(Building building)
    {
        building.isPrioritised = false;
        if (IsMe())
            GameEventAggregator.Emit("mePrioritisedBuildingsChanged");
    }

    /// <summary>
    /// Prioritisation commands sent but not yet played (networked games): the panel shows their
    /// outcome at once.
    /// </summary>
    readonly List<ChangeBuildingPrioritisationUserCommand> preparedPrioritisationCommands = new List<ChangeBuildingPrioritisationUserCommand>();

    public void AddPreparedChangePrioritisationCommand(ChangeBuildingPrioritisationUserCommand command)
    {
        preparedPrioritisationCommands.Add(command);
        if (IsMe())
            GameEventAggregator.Emit("mePrioritisedBuildingsChanged");
    }

    public void RemovePreparedChangePrioritisationCommand(ChangeBuildingPrioritisationUserCommand command)
    {
        preparedPrioritisationCommands.Remove(command);
    }

    /// <summary>
    /// Whether the building is prioritised once the player's waiting commands have played.
    /// </summary>
    public bool IsPreparedPrioritisedBuilding(Building building)
    {
        for (int i = preparedPrioritisationCommands.Count - 1; i >= 0; i--)
        {
            if (preparedPrioritisationCommands[i].buildingUId == building.uid)
                return preparedPrioritisationCommands[i].isOn;
        }
        return building.isPrioritised;
    }

    #endregion

    #region IDENTITY

    public void ChangeColour(PlayerColourId newColourId)
    {
        colourId = newColourId;
    }

    public void ChangeColonyName(string newName)
    {
        name = newName;
    }

    #endregion

    #region ENTITIES

    /// <summary>
    /// Counts the building in; under construction it sits in buildingsConstructionDict until
    /// OnBuildingConstructed moves it to the finished lists.
    /// </summary>
    public void OnAddBuilding(Building building)
    {
        if (buildings.Contains(building))
            return;
        buildings.Add(building);
        buildingCountDict[building.typeId]++;
        if (building.typeId == BuildingID.Colony_Ship && headquarters == null)
            headquarters = building;
        if (building.IsUnderConstruction())
            buildingsConstructionDict[building.typeId].Add(building);
        else
            AddFinishedBuilding(building);
    }

    public void OnBuildingConstructed(Building building)
    {
        buildingsConstructionDict[building.typeId].Remove(building);
        AddFinishedBuilding(building);
        Game.instance.victoryData.RecheckVictoryConditions(this, ScenarioVictoryID.Construct_Building);
    }

    void AddFinishedBuilding(Building building)
    {
        if (!buildingsDict[building.typeId].Contains(building))
            buildingsDict[building.typeId].Add(building);
        if (!ageBuildingsDict[building.age][building.typeId].Contains(building))
            ageBuildingsDict[building.age][building.typeId].Add(building);
        if (building.typeId == BuildingID.Residence && !residences.Contains(building))
            residences.Add(building);
    }

    /// <summary>
    /// Moves a finished building from its old age's list to its new one.
    /// </summary>
    public void OnBuildingAgeChanged(Building building, Age previousAge)
    {
        if (ageBuildingsDict[previousAge][building.typeId].Remove(building))
            ageBuildingsDict[building.age][building.typeId].Add(building);
    }

    public void OnRemoveBuilding(Building building)
    {
        if (!buildings.Remove(building))
            return;
        buildingCountDict[building.typeId]--;
        buildingsDict[building.typeId].Remove(building);
        buildingsConstructionDict[building.typeId].Remove(building);
        foreach (Dictionary<BuildingID, List<Building>> dict in ageBuildingsDict.Values)
            dict[building.typeId].Remove(building);
        residences.Remove(building);
        if (headquarters == building)
            headquarters = null;
    }

    public List<Building> GetBuildingsByType(BuildingID buildingTypeId)
    {
        return buildingsDict[buildingTypeId];
    }

    /// <summary>
    /// Appends the finished buildings of the type to the list and returns it.
    /// </summary>
    public List<Building> GetBuildingsByType(BuildingID buildingTypeId, List<Building> appendTo)
    {
        appendTo.AddRange(buildingsDict[buildingTypeId]);
        return appendTo;
    }

    /// <summary>
    /// Appends the finished buildings of the type and age that are a T to the list.
    /// </summary>
    public void GetBuildingsByType<T>(BuildingID buildingTypeId, Age age, List<T> appendTo) where T : Building
    {
        foreach (Building building in ageBuildingsDict[age][buildingTypeId])
        {
            if (building is T typed)
                appendTo.Add(typed);
        }
    }

    /// <summary>
    /// Sites of types with a lower number get their construction costs first (0 = first).
    /// </summary>
    public void ChangeBuildingConstructionPriority(BuildingID buildingTypeId, int priority)
    {
        buildingConstructionPriorityDict[buildingTypeId] = priority;
    }

    /// <summary>
    /// The best road the player's research allows.
    /// </summary>
    public LandRouteID GetCurrentRoadTypeId()
    {
        if (HasResearchedTech(TechID.LAND_ROUTES_BRICK))
            return LandRouteID.BRICK_ROAD;
        if (HasResearchedTech(TechID.LAND_ROUTES_STONE))
            return LandRouteID.STONE_ROAD;
        return LandRouteID.DIRT_ROAD;
    }

    public void OnAddFlag(Flag flag)
    {
        if (!flags.Contains(flag))
            flags.Add(flag);
    }

    public void OnRemoveFlag(Flag flag)
    {
        flags.Remove(flag);
    }

    public void OnAddUnit(Unit unit)
    {
        if (!units.Contains(unit))
            units.Add(unit);
    }

    public void OnRemoveUnit(Unit unit)
    {
        units.Remove(unit);
    }

    public void OnAddBoat(Boat boat)
    {
        if (!boats.Contains(boat))
            boats.Add(boat);
    }

    public void OnRemoveBoat(Boat boat)
    {
        boats.Remove(boat);
    }

    /// <summary>
    /// Counts an item the player now owns into its stock of that item and category.
    /// </summary>
    public void OnAddTrain(Train train)
    {
        if (!trains.Contains(train))
            trains.Add(train);
    }

    public void OnRemoveTrain(Train train)
    {
        trains.Remove(train);
    }

    public TrainSignalBlock CreateTrainSignalBlock()
    {
        TrainSignalBlock block = new TrainSignalBlock();
        block.OnCreation(nextTrainSignalBlockUId++);
        trainSignalBlockDict[block.uid] = block;
        return block;
    }

    public TrainSignalBlock GetTrainSignalBlock(int blockUId)
    {
        return trainSignalBlockDict.TryGetValue(blockUId, out TrainSignalBlock block) ? block : null;
    }

    public void OnAddItem(Item item)
    {
        if (items.Contains(item))
            return;
        items.Add(item);
        ChangeItemQuantity(item.typeId, 1);
    }

    public void OnRemoveItem(Item item)
    {
        if (items.Remove(item))
            ChangeItemQuantity(item.typeId, -1);
    }

    void ChangeItemQuantity(ItemID itemTypeId, int change)
    {
        itemQuantityDict.TryGetValue(itemTypeId, out int amount);
        itemQuantityDict[itemTypeId] = amount + change;
        ResourceInfo itemInfo = Game.instance.codex.GetItemInfo(itemTypeId);
        if (itemInfo != null)
        {
            itemCategoryQuantityDict.TryGetValue(itemInfo.category, out int categoryAmount);
            itemCategoryQuantityDict[itemInfo.category] = categoryAmount + change;
        }
    }

    public void OnAddLandRoute(LandRoute landRoute, bool isLoading)
    {
        if (!landRoutes.Contains(landRoute))
            landRoutes.Add(landRoute);
    }

    public void OnDestroyLandRoute(LandRoute landRoute)
    {
        landRoutes.Remove(landRoute);
    }

    public void RegisterItemProduced(ItemID itemTypeId)
    {
        producedItemHash.Add(itemTypeId);
        producedItemCountDict.TryGetValue(itemTypeId, out int count);
        producedItemCountDict[itemTypeId] = count + 1;
    }

    public bool HasProducedItem(ItemID itemTypeId)
    {
        return producedItemHash.Contains(itemTypeId);
    }

    public void RegisterManualItemDestruction()
    {
        manualItemDestructionCount++;
    }

    #endregion

    #region DEMANDS

    /// <summary>
    /// The building wants amount more items of the type for that purpose: added to its demand
    /// for it, or a new demand. presetTimeMark (when not -1) is the tick the demand dates from.
    /// Items that can now reach it are routed at once.
    /// </summary>
    public ItemDemand DemandItem(Building building, ItemID itemTypeId, int amount, ItemDemandBase.SourceType sourceType, int presetTimeMark = -1)
    {
        ItemDemand demand = building.FindItemDemand(itemTypeId, sourceType);
        if (demand != null)
            demand.amount += amount;
        else
        {
            demand = new ItemDemand(building, itemTypeId, amount, sourceType);
            building.AddItemDemand(demand);
        }
        if (presetTimeMark > -1)
            demand.timeMark = presetTimeMark;
        RecheckAllItemExports();
        return demand;
    }

    public ItemCategoryDemand DemandItemCategory(Building building, Item.Category itemCategory, int amount, ItemDemandBase.SourceType sourceType)
    {
        ItemCategoryDemand demand = null;
        if (building.itemCategoryDemandDict.TryGetValue(itemCategory, out Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand> bySource))
            bySource.TryGetValue(sourceType, out demand);
        if (demand != null)
            demand.amount += amount;
        else
        {
            demand = new ItemCategoryDemand(building, itemCategory, amount, sourceType);
            building.AddItemCategoryDemand(demand);
        }
        RecheckAllItemExports();
        return demand;
    }

    public ItemCategoryDemand DemandCategoryItem(Building building, Item.Category itemCategory, int amount, ItemDemandBase.SourceType sourceType)
    {
        return DemandItemCategory(building, itemCategory, amount, sourceType);
    }

    /// <summary>
    /// Every item of the player waiting in a storage without a destination looks for one again:
    /// those in a building leave through its export queue, those at a flag re-route from it.
    /// </summary>
    public void RecheckAllItemExports()
    {
        foreach (Item item in items.ToArray())
        {
            if (item.isDestroyed || !item.NeedsDestination() || item.currentStorageLocation == null || item.currentStorageLocation.storageBlock == null)
                continue;
            Entity holder = item.currentStorageLocation.storageBlock.entityStorage.entity;
            if (holder is Building building)
            {
                // Stored items wait for a reachable destination; RefreshRoute throws away those it cannot route.
                if (!building.IsUnderConstruction() && item.CalculateDestination(null, building) && item.RefreshRoute(null, building, null, building))
                    building.AddItemToExportQueue(item);
            }
            else if (holder is Flag flag)
                item.RefreshRoute(flag, null, null, flag);
        }
    }

    /// <summary>
    /// A flag was placed on, or a path removed from, the layer: buildings entered from it connect
    /// to its flag, and waiting items look for routes again.
    /// </summary>
    public void RecheckBuildingTransportConnectionsFromLayer(FloorTileLayer layer)
    {
        Flag flag = layer.flag;
        if (flag != null && !flag.isDestroyed && flag.ownerData.owner == this)
        {
            foreach (Building building in buildings)
            {
                if (!building.isDestroyed && building.occupierData.entranceLayers.Contains(layer))
                    building.AddFlag(flag);
            }
        }
        RecheckAllItemExports();
    }

    public void OnCreateTransportConnection(TransportConnection transportConnection)
    {
        RecheckAllItemExports();
    }

    /// <summary>
    /// The entity (a building or a land route) wants a unit of the type; a building of the player
    /// that makes units sends one when it can (see ProcessUnitDemands).
    /// </summary>
    public void DemandUnit(UnitID unitTypeId, Entity sourcingEntity, int buildingUnitId)
    {
        unitDemands.Add(new UnitDemand
        {
            unitTypeId = unitTypeId,
            sourcingEntity = sourcingEntity,
            buildingUnitId = buildingUnitId,
            player = this,
            checkTick = Game.instance.gameTick,
        });
    }

    /// <summary>
    /// Hands waiting unit demands to the player's active unit-making building nearest the asking
    /// entity; demands of entities that are gone are dropped.
    /// </summary>
    public void ProcessUnitDemands()
    {
        for (int i = 0; i < unitDemands.Count; i++)
        {
            UnitDemand demand = unitDemands[i];
            if (demand.sourcingEntity == null || demand.sourcingEntity.isDestroyed)
            {
                unitDemands.RemoveAt(i--);
                continue;
            }
            Building maker = GetNearestUnitMaker(demand.sourcingEntity);
            if (maker == null)
                return;
            unitDemands.RemoveAt(i--);
            maker.botCreationData.CreateAndDeployUnit(demand, maker.flag);
        }
    }

    Building GetNearestUnitMaker(Entity sourcingEntity)
    {
        Building best = null;
        float bestDistance = float.MaxValue;
        FloorIntVector2 target = sourcingEntity.occupierData != null ? sourcingEntity.occupierData.mainBaseCoord : FloorIntVector2.ZERO;
        foreach (Building building in buildings)
        {
            if (building.botCreationData == null || building.isDestroyed || building.IsUnderConstruction() || building.flag == null)
                continue;
            float distance = FloorIntVector2.Distance(building.occupierData.mainBaseCoord, target);
            if (distance < bestDistance)
            {
                best = building;
                bestDistance = distance;
            }
        }
        return best;
    }

    #endregion

    #region RESEARCH

    public bool HasResearchedTech(TechID techTypeId)
    {
        return researchedTechHash.Contains(techTypeId);
    }

    /// <summary>
    /// Marks the tech researched; a repeatable tech also counts one more research.
    /// </summary>
    public void AddResearchedTech(TechID techTypeId, Building researchBuilding, bool isPreResearched)
    {
        researchedTechHash.Add(techTypeId);
        TechInfo techInfo = Game.instance.codex.GetTechInfo(techTypeId);
        if (techInfo != null && techInfo.repeatAmount > 0)
        {
            repeatableResearchAmountDict.TryGetValue(techTypeId, out int amount);
            repeatableResearchAmountDict[techTypeId] = amount + 1;
        }
        if (!isPreResearched)
        {
            AddNotification(new Notification2TechResearchComplete { techTypeId = techTypeId }, researchBuilding != null ? researchBuilding.uid : -1, FloorIntVector2.ZERO);
        }
    }

    /// <summary>
    /// Available, not yet researched (or still repeatable) and every required tech researched.
    /// </summary>
    public bool CanResearchTech(TechID techTypeId)
    {
        TechInfo techInfo = Game.instance.codex.GetTechInfo(techTypeId);
        if (techInfo == null || !techInfo.isAvailable)
            return false;
        if (HasResearchedTech(techTypeId) && GetRepeatableResearchAmount(techTypeId) >= techInfo.repeatAmount)
            return false;
        foreach (Requirement requirement in techInfo.requirements)
        {
            if (requirement.type == Requirement.Type.Tech_Researched && !HasResearchedTech((TechID)requirement.targetId))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Researched techs of the given class, each counted as often as it was researched.
    /// </summary>
    IEnumerable<T> GetResearchedTechInfos<T>() where T : TechInfo
    {
        foreach (TechID techTypeId in researchedTechHash)
        {
            if (Game.instance.codex.GetTechInfo(techTypeId) is T techInfo)
            {
                int times = Mathf.Max(1, GetRepeatableResearchAmount(techTypeId));
                for (int i = 0; i < times; i++)
                    yield return techInfo;
            }
        }
    }

    /// <summary>
    /// How many times faster the building type produces: each researched speed tech for it takes
    /// its share off the process time.
    /// </summary>
    public float GetBuildingProductionSpeedMultiplier(BuildingID buildingTypeId)
    {
        float timeFactor = 1f;
        foreach (BuildingProductionSpeedTechInfo techInfo in GetResearchedTechInfos<BuildingProductionSpeedTechInfo>())
        {
            if (techInfo.buildingTypeId == buildingTypeId)
                timeFactor *= 1f - techInfo.processReductionFactor;
        }
        return timeFactor > 0f ? 1f / timeFactor : 1f;
    }

    public bool HasResearchSpeedBonus()
    {
        return GetResearchSpeedMultiplier() > 1f;
    }

    public float GetResearchSpeedMultiplier()
    {
        float timeFactor = 1f;
        foreach (ResearchSpeedTechInfo techInfo in GetResearchedTechInfos<ResearchSpeedTechInfo>())
            timeFactor *= 1f - techInfo.processReductionFactor;
        return timeFactor > 0f ? 1f / timeFactor : 1f;
    }

    /// <summary>
    /// The share of a tree's growth time that researched coppicing removes.
    /// </summary>
    public float GetFloraGrowthMultiplier()
    {
        float bonus = 0f;
        foreach (CoppicingTechInfo techInfo in GetResearchedTechInfos<CoppicingTechInfo>())
            bonus += techInfo.growthSpeedBonus;
        return Mathf.Clamp01(bonus);
    }

    /// <summary>
    /// How much faster the player's vehicles go with the speed techs researched.
    /// </summary>
    public float GetVehicleSpeedMultiplier()
    {
        float multiplier = 1f;
        foreach (BoatSpeedBoostTechInfo techInfo in GetResearchedTechInfos<BoatSpeedBoostTechInfo>())
            multiplier += techInfo.boostAmount;
        return multiplier;
    }

    /// <summary>
    /// The damage multiplier of the highest damage tech researched for the projectile type; each
    /// tier gives the whole multiplier, so tiers don't stack.
    /// </summary>
    public float GetProjectileDamageMultiplier(ProjectileID projectileTypeId)
    {
        float multiplier = 1f;
        if (projectileTypeId == ProjectileID.ARROW)
        {
            foreach (ArrowDamageTechInfo techInfo in GetResearchedTechInfos<ArrowDamageTechInfo>())
                multiplier = Mathf.Max(multiplier, techInfo.damageMultiplier);
        }
        else
        {
            foreach (CannonballDamageTechInfo techInfo in GetResearchedTechInfos<CannonballDamageTechInfo>())
                multiplier = Mathf.Max(multiplier, techInfo.damageMultiplier);
        }
        return multiplier;
    }

    public int GetRepeatableResearchAmount(TechID techTypeId)
    {
        return repeatableResearchAmountDict.TryGetValue(techTypeId, out int amount) ? amount : 0;
    }

    #endregion

    #region RELATIONSHIPS

    /// <summary>
    /// This player's view of each other player, by the other's game id; made when first asked for.
    /// Teammates start as allies, everyone else as unknown.
    /// </summary>
    public Dictionary<byte, PlayerRelationship> relationshipDict = new Dictionary<byte, PlayerRelationship>();
    List<PlayerRelationship> ppRelationships = new List<PlayerRelationship>();

    public PlayerRelationship GetRelationship(Player otherPlayer)
    {
        if (!relationshipDict.TryGetValue(otherPlayer.gameId, out PlayerRelationship relationship))
        {
            relationship = new PlayerRelationship();
            relationship.OnCreate(this, otherPlayer);
            if (team != null && team == otherPlayer.team)
                relationship.status = PlayerRelationship.Status.ALLIES;
            relationshipDict[otherPlayer.gameId] = relationship;
        }
        return relationship;
    }

    /// <summary>
    /// Set while a player seen for the first time is revealed, so its status change is announced
    /// as a discovery.
    /// </summary>
    static bool isRevealingPlayer;

    /// <summary>
    /// Another player found, or war or peace with one, is announced to this machine's player.
    /// </summary>
    public void OnRelationshipChanged(PlayerRelationship relationship, PlayerRelationship.Status previousStatus)
    {
        if (!IsMe())
            return;
        if (isRevealingPlayer)
        {
            if (relationship.status == PlayerRelationship.Status.WAR)
                AddNotification(new Notification2PlayerHostileDiscovered { player = relationship.otherPlayer }, -1, FloorIntVector2.ZERO);
            else
                AddNotification(new Notification2PlayerFriendlyDiscovered { player = relationship.otherPlayer }, -1, FloorIntVector2.ZERO);
        }
        else if (relationship.status == PlayerRelationship.Status.WAR)
            AddNotification(new Notification2PlayerWarDeclared { player = relationship.otherPlayer }, -1, FloorIntVector2.ZERO);
        else if (relationship.status == PlayerRelationship.Status.PEACE && previousStatus == PlayerRelationship.Status.WAR)
            AddNotification(new Notification2PlayerPeaceDeclared { player = relationship.otherPlayer }, -1, FloorIntVector2.ZERO);
    }

    #endregion

    #region NOTIFICATIONS

    /// <summary>
    /// The player's notifications, oldest first; each expires after the codex's notification
    /// length.
    /// </summary>
    public List<Notification2> notifications = new List<Notification2>();
    int nextNotificationId;

    /// <summary>
    /// Dates and numbers the notification, drops expired ones and tells the UI ("meNotificationAdded"
    /// for this machine's player).
    /// </summary>
    public Notification2 AddNotification(Notification2 notification, int entityUId, FloorIntVector2 focusCoord)
    {
        int tick = Game.instance.gameTick;
        int length = Mathf.RoundToInt(Game.instance.codex.playerInfo.defaultNotificationLength * CoreManager.ticksPerSecond);
        notifications.RemoveAll(_n => _n.expiryTime <= tick);
        notification.OnCreation(nextNotificationId++, gameId, entityUId, tick, tick + length);
        notification.SetCoord(focusCoord);
        notifications.Add(notification);
        if (IsMe())
            GameEventAggregator.Emit("meNotificationAdded", notification);
        return notification;
    }

    public void CreateNewTradeContractNotification(MarketContract contract)
    {
        AddNotification(new Notification2TradeContractNew { marketContract = contract }, -1, FloorIntVector2.ZERO);
    }

    public void CreateCompletedTradeContractNotification(MarketContract contract)
    {
        AddNotification(new Notification2TradeContractComplete { rewardReputation = contract.reputationReward, rewardCashMoney = contract.cashMoneyReward }, -1, FloorIntVector2.ZERO);
    }

    public void CreateTraderReputationIncreasedNotification(TraderReputation traderReputation)
    {
        AddNotification(new Notification2TraderReputationIncreased { traderReputation = traderReputation }, -1, FloorIntVector2.ZERO);
    }

    /// <summary>
    /// A player (this one or another) took control of a runestone.
    /// </summary>
    public void CreateRunestoneGainedNotification(Player gainingPlayer, Runestone runestone)
    {
        AddNotification(new Notification2PlayerGainedRunestone { player = gainingPlayer, runestone = runestone }, runestone.uid, FloorIntVector2.ZERO);
    }

    #endregion

    #region HELP AND ADVICE

    public bool hasCompletedTutorial;
    public bool hasSeenWatchtowerUpgrade;
    public bool hasSeenSurfaceMineUpgrade;
    public bool hasSeenShaftMineUnlock;

    /// <summary>
    /// The legacy objective chain; its objectives are checked when the player lays routes.
    /// </summary>
    public TutorialManager tutorialManager = new TutorialManager();

    /// <summary>
    /// Advice that applies to the player now.
    /// </summary>
    public HashSet<AdviceType> activeAdviceHash = new HashSet<AdviceType>();

    /// <summary>
    /// The coords of every tile the player's foresters are set to plant on.
    /// </summary>
    public HashSet<FloorIntVector2> forestryLayersCoordsHash = new HashSet<FloorIntVector2>();

    public void RegisterSeenMap()
    {
        ProjectRomeUser.me.hasCheckedMap = true;
        ProjectRomeUser.me.Save();
    }

    public void RegisterSeenMarketPanel()
    {
        ProjectRomeUser.me.hasCheckedMarketPanel = true;
        ProjectRomeUser.me.Save();
    }

    public void RegisterWatchtowerUpgradeSeen() { hasSeenWatchtowerUpgrade = true; }
    public void RegisterSurfaceMineUpgradeSeen() { hasSeenSurfaceMineUpgrade = true; }
    public void RegisterShaftMineUnlockSeen() { hasSeenShaftMineUnlock = true; }

    /// <summary>
    /// Rechecks whether the advice applies now (FORESTRY_NO_TILES: the player has a finished
    /// forester but no tile to plant on) and tells the UI when that changed.
    /// </summary>
    public void ForceCheckAdvice(AdviceType adviceType)
    {
        bool applies = false;
        if (adviceType == AdviceType.FORESTRY_NO_TILES)
            applies = forestryLayersCoordsHash.Count == 0 && buildings.Exists(_b => _b.typeId.IsTreePlanter() && !_b.IsUnderConstruction());
        bool changed = applies ? activeAdviceHash.Add(adviceType) : activeAdviceHash.Remove(adviceType);
        if (changed && IsMe())
            GameEventAggregator.Emit("meAdviceChanged");
    }

    /// <summary>
    /// The player's own marked coords on the grid overlay, drawn as one overlay.
    /// </summary>
    public Dictionary<FloorIntVector2, PlayerFixedOverlayCoordEntry> fixedOverlayCoordDict = new Dictionary<FloorIntVector2, PlayerFixedOverlayCoordEntry>();
    int fixedOverlayGridId = -1;

    public void AddFixedCoordGridOverlay(FloorIntVector2 coord)
    {
        fixedOverlayCoordDict[coord] = new PlayerFixedOverlayCoordEntry { coord = coord };
        RedrawFixedCoordGridOverlay();
    }

    public void RemoveFixedCoordGridOverlay(FloorIntVector2 coord)
    {
        if (fixedOverlayCoordDict.Remove(coord))
            RedrawFixedCoordGridOverlay();
    }

    void RedrawFixedCoordGridOverlay()
    {
        if (GameRender.instance == null)
            return;
        GridOverlayRenderManager manager = GameRender.instance.floorRender.gridOverlayRenderManager;
        if (fixedOverlayGridId > -1)
            manager.ClearById(fixedOverlayGridId);
        fixedOverlayGridId = manager.DrawOverlay(GridOverlayRender.Type.CoordOverlay, new List<PlayerFixedOverlayCoordEntry>(fixedOverlayCoordDict.Values), true, 3);
    }

    #endregion

    #region PRIORITIES

    /// <summary>
    /// The order items are moved in (first = most urgent): each item's index in it.
    /// </summary>
    public Dictionary<ItemID, int> itemTransportPriorities = new Dictionary<ItemID, int>();
    List<int> itemTransportOrder = new List<int>();

    /// <summary>
    /// Orders of demand purposes per item ("I<id>") or category ("C<id>"), and of building types
    /// within one purpose ("I<id>:<purpose>"); each is a list of values, first served first.
    /// </summary>
    public Dictionary<string, List<int>> consumptionPriorityOrders = new Dictionary<string, List<int>>();

    void InitPriorities()
    {
        itemTransportOrder.Clear();
        foreach (ItemID itemTypeId in Game.instance.codex.playerInfo.defaultResourceTransportPriorities)
        {
            if (!itemTransportOrder.Contains((int)itemTypeId))
                itemTransportOrder.Add((int)itemTypeId);
        }
        foreach (ItemID itemTypeId in System.Enum.GetValues(typeof(ItemID)))
        {
            if (!itemTransportOrder.Contains((int)itemTypeId))
                itemTransportOrder.Add((int)itemTypeId);
        }
        RefreshItemTransportPriorities();
        List<BuildingID> constructionOrder = Game.instance.codex.playerInfo.defaultBuildingConstructionPriorities;
        foreach (BuildingID buildingTypeId in System.Enum.GetValues(typeof(BuildingID)))
        {
            int index = constructionOrder.IndexOf(buildingTypeId);
            buildingConstructionPriorityDict[buildingTypeId] = index < 0 ? constructionOrder.Count : index;
        }
    }

    void RefreshItemTransportPriorities()
    {
        itemTransportPriorities.Clear();
        for (int i = 0; i < itemTransportOrder.Count; i++)
            itemTransportPriorities[(ItemID)itemTransportOrder[i]] = i;
    }

    static void MoveToIndex(List<int> order, int value, int newIndex)
    {
        order.Remove(value);
        order.Insert(Mathf.Clamp(newIndex, 0, order.Count), value);
    }

    public void ChangeItemTransportPriority(ItemID itemTypeId, int newIndex)
    {
        MoveToIndex(itemTransportOrder, (int)itemTypeId, newIndex);
        RefreshItemTransportPriorities();
    }

    /// <summary>
    /// The order for the key, made from the codex's default purpose order (or empty, for building
    /// types) when first changed.
    /// </summary>
    List<int> GetConsumptionOrder(string key, bool isSourceTypeOrder)
    {
        if (!consumptionPriorityOrders.TryGetValue(key, out List<int> order))
        {
            order = new List<int>();
            if (isSourceTypeOrder)
            {
                foreach (ItemDemandBase.SourceType sourceType in Game.instance.codex.playerInfo.defaultSourceDemandPriorities)
                    order.Add((int)sourceType);
            }
            consumptionPriorityOrders[key] = order;
        }
        return order;
    }

    /// <summary>
    /// The order set for the item, else for its category; null when neither was set.
    /// </summary>
    List<int> FindConsumptionOrder(Item item, string suffix)
    {
        List<int> order;
        if (consumptionPriorityOrders.TryGetValue("I" + (int)item.typeId + suffix, out order) || consumptionPriorityOrders.TryGetValue("C" + (int)item.category + suffix, out order))
            return order;
        return null;
    }

    /// <summary>
    /// How early the purpose comes in the item's order (the codex default unless set): the first
    /// counts most, unlisted purposes 0.
    /// </summary>
    public int GetSourceTypeRank(Item item, ItemDemandBase.SourceType sourceType)
    {
        List<int> order = FindConsumptionOrder(item, "");
        if (order == null)
        {
            List<ItemDemandBase.SourceType> defaultOrder = Game.instance.codex.playerInfo.defaultSourceDemandPriorities;
            int defaultIndex = defaultOrder.IndexOf(sourceType);
            return defaultIndex < 0 ? 0 : defaultOrder.Count - defaultIndex;
        }
        int index = order.IndexOf((int)sourceType);
        return index < 0 ? 0 : order.Count - index;
    }

    /// <summary>
    /// How early the building type comes among those ordered for the item and purpose: the first
    /// counts most, types not ordered 0.
    /// </summary>
    public int GetBuildingTypeRank(Item item, ItemDemandBase.SourceType sourceType, int entityTypeId)
    {
        List<int> order = FindConsumptionOrder(item, ":" + (int)sourceType);
        int index = order == null ? -1 : order.IndexOf(entityTypeId);
        return index < 0 ? 0 : order.Count - index;
    }

    public void ChangeItemConsumptionPriority(ItemID itemTypeId, ItemDemandBase.SourceType sourceType, int newIndex)
    {
        MoveToIndex(GetConsumptionOrder("I" + (int)itemTypeId, true), (int)sourceType, newIndex);
    }

    public void ChangeItemConsumptionPriority(Item.Category itemCategory, ItemDemandBase.SourceType sourceType, int newIndex)
    {
        MoveToIndex(GetConsumptionOrder("C" + (int)itemCategory, true), (int)sourceType, newIndex);
    }

    public void ChangeItemConsumptionPriority(ItemID itemTypeId, ItemDemandBase.SourceType sourceType, int entityTypeId, int newIndex)
    {
        MoveToIndex(GetConsumptionOrder("I" + (int)itemTypeId + ":" + (int)sourceType, false), entityTypeId, newIndex);
    }

    public void ChangeItemCategoryConsumptionPriority(Item.Category itemCategory, ItemDemandBase.SourceType sourceType, int entityTypeId, int newIndex)
    {
        MoveToIndex(GetConsumptionOrder("C" + (int)itemCategory + ":" + (int)sourceType, false), entityTypeId, newIndex);
    }

    #endregion

    #region BUILDING QUERIES

    /// <summary>
    /// The storage components of the player's buildings that store items.
    /// </summary>
    public List<BuildingStorageData> buildingStorageDatas
    {
        get
        {
            List<BuildingStorageData> result = new List<BuildingStorageData>();
            foreach (Building building in buildings)
            {
                if (!building.isDestroyed && building.storageData is BuildingStorageData storageData)
                    result.Add(storageData);
            }
            return result;
        }
    }

    public void GetStorageBuildings(List<Building> appendTo)
    {
        foreach (BuildingStorageData storageData in buildingStorageDatas)
            appendTo.Add((Building)storageData.entity);
    }

    /// <summary>
    /// The player's finished train stations.
    /// </summary>
    public List<Building> trainStations
    {
        get { return buildings.FindAll(_b => _b.trainStationData != null && !_b.isDestroyed && !_b.IsUnderConstruction()); }
    }

    public Building GetResearchingBuildingForTech(TechID techTypeId)
    {
        foreach (Building building in buildings)
        {
            if (building.techResearchData == null || building.isDestroyed)
                continue;
            BuildingTechResearchProject project = building.techResearchData.GetActiveResearchProject();
            if (project != null && project.techId == techTypeId)
                return building;
        }
        return null;
    }

    public bool IsResearchingTech(TechID techTypeId)
    {
        return GetResearchingBuildingForTech(techTypeId) != null;
    }

    #endregion

    #region NATURE

    public int plantedTreeCount;

    public void OnTreePlanted(Flora flora)
    {
        plantedTreeCount++;
    }

    /// <summary>
    /// A tree grew up in the player's territory (recounted with the visibility refresh).
    /// </summary>
    public void OnTreeGrown(Tree tree)
    {
        availableTreeCount++;
    }

    /// <summary>
    /// A deposit in the player's territory was used up.
    /// </summary>
    public void OnNaturalResourceDestroyed(NaturalResource naturalResource)
    {
        if (visibleNaturalResourceCount.TryGetValue(naturalResource.typeId, out int count) && count > 0)
            visibleNaturalResourceCount[naturalResource.typeId] = count - 1;
    }

    #endregion

    #region VISIBILITY

    /// <summary>
    /// What the player has seen of the map (explored tiles; everything without fog of war): deposit
    /// groups and mountain mines by resource, deposits counted by resource, water contents and
    /// their groups by kind, islands.
    /// </summary>
    public Dictionary<NaturalResourceID, HashSet<int>> visibleNaturalResourceGroupIdDict = new Dictionary<NaturalResourceID, HashSet<int>>();
    public Dictionary<NaturalResourceID, HashSet<int>> visibleMountainNaturalResourceMineUIdDict = new Dictionary<NaturalResourceID, HashSet<int>>();
    public Dictionary<NaturalResourceID, int> visibleNaturalResourceCount = new Dictionary<NaturalResourceID, int>();
    public Dictionary<WaterContentID, HashSet<int>> visibleWaterContentUIdDict = new Dictionary<WaterContentID, HashSet<int>>();
    public Dictionary<WaterContentID, HashSet<int>> visibleWaterContentGroupIdDict = new Dictionary<WaterContentID, HashSet<int>>();
    public List<FloorLandMass> discoveredLandMasses = new List<FloorLandMass>();
    bool isVisibilityRefreshed;
    /// <summary>
    /// Deposit groups and mountain mines that have reached the player's territory.
    /// </summary>
    readonly HashSet<int> availableNaturalResourceGroupIds = new HashSet<int>();
    readonly HashSet<int> availableMountainNaturalResourceMineUIds = new HashSet<int>();

    void InitVisibility()
    {
        foreach (NaturalResourceID typeId in System.Enum.GetValues(typeof(NaturalResourceID)))
        {
            visibleNaturalResourceGroupIdDict[typeId] = new HashSet<int>();
            visibleMountainNaturalResourceMineUIdDict[typeId] = new HashSet<int>();
            visibleNaturalResourceCount[typeId] = 0;
        }
        foreach (WaterContentID typeId in System.Enum.GetValues(typeof(WaterContentID)))
        {
            visibleWaterContentUIdDict[typeId] = new HashSet<int>();
            visibleWaterContentGroupIdDict[typeId] = new HashSet<int>();
        }
    }

    bool IsSeen(Entity entity)
    {
        if (entity.occupierData == null || entity.occupierData.mainBaseLayer == null)
            return false;
        return !Game.instance.settings.isFogOfWar || entity.occupierData.mainBaseLayer.parentTile.GetFogOfWar(this) != FloorTile.FogOfWar.UNEXPLORED;
    }

    /// <summary>
    /// Adds what the player now sees, recounts deposits and grown trees in its territory. Newly
    /// seen deposit groups and islands, and deposit groups and mines newly in its territory, are
    /// announced, except on the first refresh of a game.
    /// </summary>
    public void RefreshVisibility()
    {
        Game game = Game.instance;
        bool isAnnounce = isVisibilityRefreshed;
        foreach (NaturalResourceID typeId in new List<NaturalResourceID>(visibleNaturalResourceCount.Keys))
            visibleNaturalResourceCount[typeId] = 0;
        foreach (NaturalResourceGroup group in game.naturalResourceGroups)
        {
            bool isSeen = false;
            int availableCount = 0;
            foreach (NaturalResource naturalResource in group.naturalResources)
            {
                if (!naturalResource.isDestroyed && IsSeen(naturalResource))
                {
                    isSeen = true;
                    visibleNaturalResourceCount[naturalResource.typeId]++;
                    if (naturalResource.occupierData.mainBaseLayer.parentTile.owner == this)
                        availableCount++;
                }
            }
            if (isSeen && visibleNaturalResourceGroupIdDict[group.naturalResourceTypeId].Add(group.id) && isAnnounce)
                AddNotification(new Notification2NaturalResourceGroupVisible { naturalResourceTypeId = group.naturalResourceTypeId, groupId = group.id, amount = group.naturalResources.Count }, -1, group.centreCoord);
            if (availableCount > 0 && availableNaturalResourceGroupIds.Add(group.id) && isAnnounce)
                AddNotification(new Notification2NaturalResourceGroupAvailable { naturalResourceTypeId = group.naturalResourceTypeId, groupId = group.id, amount = availableCount }, -1, group.centreCoord);
        }
        foreach (MountainNaturalResourceMine mine in game.mountainNaturalResourceMines)
        {
            if (!mine.isDestroyed && IsSeen(mine) && visibleMountainNaturalResourceMineUIdDict[mine.naturalResourceTypeId].Add(mine.uid) && isAnnounce)
                AddNotification(new Notification2MountainNaturalResourceMineVisible { naturalResourceTypeId = mine.naturalResourceTypeId, amount = mine.amount }, mine.uid, mine.occupierData.mainBaseLayer.coord);
            if (!mine.isDestroyed && IsSeen(mine) && mine.occupierData.mainBaseLayer.parentTile.owner == this && availableMountainNaturalResourceMineUIds.Add(mine.uid) && isAnnounce)
                AddNotification(new Notification2MountainNaturalResourceMineAvailable { naturalResourceTypeId = mine.naturalResourceTypeId, amount = mine.amount }, mine.uid, mine.occupierData.mainBaseLayer.coord);
        }
        availableTreeCount = 0;
        foreach (Entity entity in game.GetAllEntities())
        {
            if (entity is WaterContent waterContent && IsSeen(waterContent))
            {
                bool isNew = visibleWaterContentUIdDict[waterContent.typeId].Add(waterContent.uid);
                if (waterContent.groupId > -1)
                {
                    if (visibleWaterContentGroupIdDict[waterContent.typeId].Add(waterContent.groupId) && isAnnounce)
                        AddNotification(new Notification2WaterContentGroupVisible { waterContentTypeId = waterContent.typeId }, waterContent.uid, waterContent.occupierData.mainBaseLayer.coord);
                }
                else if (isNew && isAnnounce)
                    AddNotification(new Notification2WaterContentVisible(), waterContent.uid, waterContent.occupierData.mainBaseLayer.coord);
            }
            else if (entity is Tree tree && !tree.isDestroyed && tree.state == Flora.State.GROWN && tree.occupierData != null && tree.occupierData.mainBaseLayer != null && tree.occupierData.mainBaseLayer.parentTile.owner == this)
                availableTreeCount++;
            // Under fog of war, another player's building in sight reveals that player.
            else if (game.settings.isFogOfWar && entity is Building building && !building.isDestroyed && building.ownerData.owner != null && building.ownerData.owner != this && IsSeen(building)
                && !GetRelationship(building.ownerData.owner).IsKnown())
            {
                isRevealingPlayer = true;
                GetRelationship(building.ownerData.owner).Reveal();
                isRevealingPlayer = false;
            }
        }
        if (game.floorData != null)
        {
            foreach (FloorLandMass landMass in game.floorData.landMasses)
            {
                if (!discoveredLandMasses.Contains(landMass) && IsLandMassSeen(game.floorData, landMass))
                {
                    discoveredLandMasses.Add(landMass);
                    if (isAnnounce)
                        AddNotification(new Notification2LandMassDiscovered(), -1, landMass.GetCentreCoord());
                }
            }
        }
        isVisibilityRefreshed = true;
    }

    bool IsLandMassSeen(FloorData floorData, FloorLandMass landMass)
    {
        if (!Game.instance.settings.isFogOfWar)
            return true;
        for (int x = landMass.minX; x <= landMass.maxX; x++)
        {
            for (int y = landMass.minY; y <= landMass.maxY; y++)
            {
                FloorTile tile = floorData.GetFloorTile(new FloorIntVector2(x, y));
                if (tile != null && tile.GetLandLayer() != null && !tile.GetLandLayer().IsFullyBelowSeaLevel() && tile.GetFogOfWar(this) != FloorTile.FogOfWar.UNEXPLORED)
                    return true;
            }
        }
        return false;
    }

    #endregion

    #region STATISTICS

    /// <summary>
    /// Stock of each item and category sampled over the last day (playerItemQuantityRecordsPerDay
    /// samples) and the last week (4 a day), oldest first.
    /// </summary>
    public Dictionary<ItemID, Queue<int>> itemQuantityDayHistoryDict = new Dictionary<ItemID, Queue<int>>();
    public Dictionary<ItemID, Queue<int>> itemQuantityWeekHistoryDict = new Dictionary<ItemID, Queue<int>>();
    public Dictionary<Item.Category, Queue<int>> itemCategoryQuantityDayHistoryDict = new Dictionary<Item.Category, Queue<int>>();
    public Dictionary<Item.Category, Queue<int>> itemCategoryQuantityWeekHistoryDict = new Dictionary<Item.Category, Queue<int>>();

    /// <summary>
    /// How many of the player's buildings wait for an item (or category) they demand.
    /// </summary>
    public Dictionary<ItemID, int> itemUrgentDemandBuildingCountDict = new Dictionary<ItemID, int>();
    public Dictionary<Item.Category, int> itemCategoryUrgentDemandBuildingCounts = new Dictionary<Item.Category, int>();

    /// <summary>
    /// Items made of each type since the game began, the counts at each day sample, and the best
    /// rate (items per day) reached for each and overall.
    /// </summary>
    public Dictionary<ItemID, int> producedItemCountDict = new Dictionary<ItemID, int>();
    Dictionary<ItemID, Queue<int>> producedItemCountHistoryDict = new Dictionary<ItemID, Queue<int>>();
    public Dictionary<ItemID, float> highestItemProductionRateDict = new Dictionary<ItemID, float>();
    public float highestGlobalResourceProductionRate;

    /// <summary>
    /// The share of the player's working production buildings that started a production during a
    /// day, summed over the game's days, and how many days were summed.
    /// </summary>
    public float wholeGameGlobalProductivityValue;
    public int wholeGameGlobalProductivityCount;
    Dictionary<int, int> productionStartCountDict = new Dictionary<int, int>();

    /// <summary>
    /// The player's pending energy recheck; null when none is pending.
    /// </summary>
    public PlayerActionTimestamp nextEnergyTimestamp;

    static void PushSample<T>(Dictionary<T, Queue<int>> dict, T key, int value, int maxCount)
    {
        if (!dict.TryGetValue(key, out Queue<int> queue))
            dict[key] = queue = new Queue<int>();
        queue.Enqueue(value);
        while (queue.Count > maxCount)
            queue.Dequeue();
    }

    /// <summary>
    /// Called every tick: takes the stock and production samples when they fall due.
    /// </summary>
    public void ProcessStatistics(int gameTick)
    {
        int perDay = Mathf.Max(1, Game.instance.codex.playerInfo.playerItemQuantityRecordsPerDay);
        int dayInterval = Mathf.Max(1, NumberExtensions.ticksPerGameDay / perDay);
        int weekInterval = NumberExtensions.ticksPerGameDay / 4;
        bool isDaySample = gameTick % dayInterval == 0;
        bool isWeekSample = gameTick % weekInterval == 0;
        if (!isDaySample && !isWeekSample)
            return;
        foreach (ItemID itemTypeId in new List<ItemID>(itemQuantityDict.Keys))
        {
            if (isDaySample)
                PushSample(itemQuantityDayHistoryDict, itemTypeId, itemQuantityDict[itemTypeId], perDay);
            if (isWeekSample)
                PushSample(itemQuantityWeekHistoryDict, itemTypeId, itemQuantityDict[itemTypeId], 28);
        }
        foreach (Item.Category category in new List<Item.Category>(itemCategoryQuantityDict.Keys))
        {
            if (isDaySample)
                PushSample(itemCategoryQuantityDayHistoryDict, category, itemCategoryQuantityDict[category], perDay);
            if (isWeekSample)
                PushSample(itemCategoryQuantityWeekHistoryDict, category, itemCategoryQuantityDict[category], 28);
        }
        if (isDaySample)
        {
            foreach (ItemID itemTypeId in new List<ItemID>(producedItemCountDict.Keys))
            {
                PushSample(producedItemCountHistoryDict, itemTypeId, producedItemCountDict[itemTypeId], perDay * 7 + 1);
                float rate = GetProductionRate(itemTypeId, ItemStatsMode.LAST_DAY);
                highestItemProductionRateDict.TryGetValue(itemTypeId, out float highest);
                highestItemProductionRateDict[itemTypeId] = Mathf.Max(highest, rate);
                highestGlobalResourceProductionRate = Mathf.Max(highestGlobalResourceProductionRate, rate);
            }
            RecountUrgentDemands();
            if (IsMe())
                GameEventAggregator.Emit("ME_ITEM_QUANTITY_HISTORY_CHANGED");
        }
        if (gameTick % NumberExtensions.ticksPerGameDay == 0)
            SampleProductivity();
    }

    void RecountUrgentDemands()
    {
        itemUrgentDemandBuildingCountDict.Clear();
        itemCategoryUrgentDemandBuildingCounts.Clear();
        foreach (Building building in buildings)
        {
            foreach (KeyValuePair<ItemID, Dictionary<ItemDemandBase.SourceType, ItemDemand>> pair in building.itemTypeDemandDict)
            {
                if (HasOpenDemand(pair.Value.Values))
                {
                    itemUrgentDemandBuildingCountDict.TryGetValue(pair.Key, out int count);
                    itemUrgentDemandBuildingCountDict[pair.Key] = count + 1;
                }
            }
            foreach (KeyValuePair<Item.Category, Dictionary<ItemDemandBase.SourceType, ItemCategoryDemand>> pair in building.itemCategoryDemandDict)
            {
                if (HasOpenDemand(pair.Value.Values))
                {
                    itemCategoryUrgentDemandBuildingCounts.TryGetValue(pair.Key, out int count);
                    itemCategoryUrgentDemandBuildingCounts[pair.Key] = count + 1;
                }
            }
        }
    }

    static bool HasOpenDemand<T>(IEnumerable<T> demands) where T : ItemDemandBase
    {
        foreach (T demand in demands)
        {
            if (demand != null && demand.amount > 0 && demand.sourceType != ItemDemandBase.SourceType.Storage)
                return true;
        }
        return false;
    }

    void SampleProductivity()
    {
        int total = 0;
        int productive = 0;
        foreach (Building building in buildings)
        {
            if (building.productionData == null || building.isDestroyed || building.IsUnderConstruction() || !building.productionData.isEnabled)
                continue;
            total++;
            productionStartCountDict.TryGetValue(building.uid, out int lastCount);
            if (building.productionData.productionStartCount > lastCount)
                productive++;
            productionStartCountDict[building.uid] = building.productionData.productionStartCount;
        }
        if (total == 0)
            return;
        wholeGameGlobalProductivityValue += productive / (float)total;
        wholeGameGlobalProductivityCount++;
    }

    /// <summary>
    /// Items of the type made per game day: over the last day (NOW, LAST_DAY), or the last week's
    /// daily mean (LAST_WEEK, LAST_MONTH).
    /// </summary>
    float GetProductionRate(ItemID itemTypeId, ItemStatsMode statsMode)
    {
        if (!producedItemCountHistoryDict.TryGetValue(itemTypeId, out Queue<int> history) || history.Count == 0)
            return 0f;
        producedItemCountDict.TryGetValue(itemTypeId, out int now);
        int perDay = Mathf.Max(1, Game.instance.codex.playerInfo.playerItemQuantityRecordsPerDay);
        int[] samples = history.ToArray();
        int days = statsMode == ItemStatsMode.LAST_WEEK || statsMode == ItemStatsMode.LAST_MONTH ? 7 : 1;
        int back = Mathf.Min(samples.Length, perDay * days);
        float spanDays = back / (float)perDay;
        return spanDays > 0f ? (now - samples[samples.Length - back]) / spanDays : 0f;
    }

    public void CalculateGlobalItemProductionScores(ItemID itemTypeId, out float currentRate, out float maxRate, ItemStatsMode statsMode)
    {
        currentRate = GetProductionRate(itemTypeId, statsMode);
        highestItemProductionRateDict.TryGetValue(itemTypeId, out maxRate);
        maxRate = Mathf.Max(maxRate, currentRate);
    }

    public void CalculateGlobalItemCategoryProductionScores(Item.Category itemCategory, out float currentRate, out float maxRate, ItemStatsMode statsMode)
    {
        currentRate = 0f;
        maxRate = 0f;
        foreach (ItemID itemTypeId in Game.instance.codex.GetItemsByCategory(itemCategory))
        {
            CalculateGlobalItemProductionScores(itemTypeId, out float itemRate, out float itemMax, statsMode);
            currentRate += itemRate;
            maxRate += itemMax;
        }
    }

    #endregion

    #region SERIALISE

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(gameId, buffer, offset);
        offset = DataEncoder.Encode(name ?? "", buffer, offset);
        offset = DataEncoder.Encode(colourId, buffer, offset);
        offset = DataEncoder.Encode(isAI, buffer, offset);
        offset = DataEncoder.Encode(randomSeed, buffer, offset);
        offset = DataEncoder.Encode(randomCount, buffer, offset);
        offset = DataEncoder.Encode(gameplayState, buffer, offset);
        offset = DataEncoder.Encode(didConcede, buffer, offset);
        offset = DataEncoder.Encode(vanquisherPlayer != null ? vanquisherPlayer.gameId : NO_PLAYER_ID, buffer, offset);
        offset = DataEncoder.Encode(producedItemHash, buffer, offset);
        offset = DataEncoder.Encode(researchedTechHash, buffer, offset);
        offset = DataEncoder.Encode(repeatableResearchAmountDict, buffer, offset);
        offset = DataEncoder.Encode(buildingCountLimitDict, buffer, offset);
        offset = DataEncoder.Encode(blockedRoadsCount, buffer, offset);
        offset = DataEncoder.Encode(maxBlockedRoadsCount, buffer, offset);
        offset = DataEncoder.Encode(manualItemDestructionCount, buffer, offset);
        offset = DataEncoder.Encode(availableTreeCount, buffer, offset);
        offset = DataEncoder.Encode(buildingConstructionPriorityDict, buffer, offset);
        offset = DataEncoder.EncodeObj(cashMoneyData, buffer, offset);
        offset = DataEncoder.EncodeObj(traderData, buffer, offset);
        offset = DataEncoder.EncodeObj(victoryPointData, buffer, offset);
        offset = DataEncoder.EncodeObj(gameCompleteData, buffer, offset);
        offset = DataEncoder.EncodeList(unitDemands, buffer, offset);
        offset = DataEncoder.EncodeObj(ai2, buffer, offset);
        offset = DataEncoder.Encode(nextTrainSignalBlockUId, buffer, offset);
        offset = DataEncoder.EncodeList(new List<TrainSignalBlock>(trainSignalBlockDict.Values), buffer, offset);
        offset = DataEncoder.EncodeList(new List<PlayerRelationship>(relationshipDict.Values), buffer, offset);
        offset = DataEncoder.Encode(nextNotificationId, buffer, offset);
        offset = DataEncoder.EncodeExtList(notifications, buffer, offset);
        offset = DataEncoder.Encode(hasCompletedTutorial, buffer, offset);
        offset = DataEncoder.Encode(hasSeenWatchtowerUpgrade, buffer, offset);
        offset = DataEncoder.Encode(hasSeenSurfaceMineUpgrade, buffer, offset);
        offset = DataEncoder.Encode(hasSeenShaftMineUnlock, buffer, offset);
        offset = DataEncoder.EncodeObj(tutorialManager, buffer, offset);
        List<int> forestryCoords = new List<int>();
        foreach (FloorIntVector2 coord in forestryLayersCoordsHash)
        {
            forestryCoords.Add(coord.x);
            forestryCoords.Add(coord.y);
        }
        offset = DataEncoder.Encode(forestryCoords.ToArray(), buffer, offset);
        offset = DataEncoder.Encode(itemTransportOrder.ToArray(), buffer, offset);
        offset = DataEncoder.Encode(consumptionPriorityOrders.Count, buffer, offset);
        foreach (KeyValuePair<string, List<int>> pair in consumptionPriorityOrders)
        {
            offset = DataEncoder.Encode(pair.Key, buffer, offset);
            offset = DataEncoder.Encode(pair.Value.ToArray(), buffer, offset);
        }
        offset = DataEncoder.Encode(producedItemCountDict, buffer, offset);
        offset = DataEncoder.Encode(highestItemProductionRateDict, buffer, offset);
        offset = DataEncoder.Encode(highestGlobalResourceProductionRate, buffer, offset);
        offset = DataEncoder.Encode(wholeGameGlobalProductivityValue, buffer, offset);
        offset = DataEncoder.Encode(wholeGameGlobalProductivityCount, buffer, offset);
        offset = DataEncoder.Encode(plantedTreeCount, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out gameId, buffer, offset);
        offset = DataEncoder.Decode(out name, buffer, offset);
        offset = DataEncoder.Decode(out colourId, buffer, offset);
        offset = DataEncoder.Decode(out isAI, buffer, offset);
        offset = DataEncoder.Decode(out randomSeed, buffer, offset);
        offset = DataEncoder.Decode(out randomCount, buffer, offset);
        offset = DataEncoder.Decode(out gameplayState, buffer, offset);
        offset = DataEncoder.Decode(out didConcede, buffer, offset);
        offset = DataEncoder.Decode(out ppVanquisherGameId, buffer, offset);
        offset = DataEncoder.Decode(out producedItemHash, buffer, offset);
        offset = DataEncoder.Decode(out researchedTechHash, buffer, offset);
        offset = DataEncoder.Decode(out repeatableResearchAmountDict, buffer, offset);
        offset = DataEncoder.Decode(out buildingCountLimitDict, buffer, offset);
        offset = DataEncoder.Decode(out blockedRoadsCount, buffer, offset);
        offset = DataEncoder.Decode(out maxBlockedRoadsCount, buffer, offset);
        offset = DataEncoder.Decode(out manualItemDestructionCount, buffer, offset);
        offset = DataEncoder.Decode(out availableTreeCount, buffer, offset);
        offset = DataEncoder.Decode(out buildingConstructionPriorityDict, buffer, offset);
        offset = DataEncoder.DecodeObj(out cashMoneyData, buffer, offset);
        offset = DataEncoder.DecodeObj(out traderData, buffer, offset);
        offset = DataEncoder.DecodeObj(out victoryPointData, buffer, offset);
        offset = DataEncoder.DecodeObj(out gameCompleteData, buffer, offset);
        offset = DataEncoder.DecodeList(out unitDemands, buffer, offset);
        offset = DataEncoder.DecodeObj(out ai2, buffer, offset);
        offset = DataEncoder.Decode(out nextTrainSignalBlockUId, buffer, offset);
        offset = DataEncoder.DecodeList(out List<TrainSignalBlock> blocks, buffer, offset);
        trainSignalBlockDict.Clear();
        foreach (TrainSignalBlock block in blocks)
            trainSignalBlockDict[block.uid] = block;
        offset = DataEncoder.DecodeList(out ppRelationships, buffer, offset);
        offset = DataEncoder.Decode(out nextNotificationId, buffer, offset);
        offset = DataEncoder.DecodeExtList(out notifications, buffer, offset);
        offset = DataEncoder.Decode(out hasCompletedTutorial, buffer, offset);
        offset = DataEncoder.Decode(out hasSeenWatchtowerUpgrade, buffer, offset);
        offset = DataEncoder.Decode(out hasSeenSurfaceMineUpgrade, buffer, offset);
        offset = DataEncoder.Decode(out hasSeenShaftMineUnlock, buffer, offset);
        offset = DataEncoder.DecodeObj(out tutorialManager, buffer, offset);
        tutorialManager.player = this;
        offset = DataEncoder.Decode(out int[] forestryCoords, buffer, offset);
        forestryLayersCoordsHash.Clear();
        for (int i = 0; i + 1 < forestryCoords.Length; i += 2)
            forestryLayersCoordsHash.Add(new FloorIntVector2(forestryCoords[i], forestryCoords[i + 1]));
        offset = DataEncoder.Decode(out int[] transportOrder, buffer, offset);
        itemTransportOrder = new List<int>(transportOrder);
        RefreshItemTransportPriorities();
        offset = DataEncoder.Decode(out int orderCount, buffer, offset);
        consumptionPriorityOrders.Clear();
        for (int i = 0; i < orderCount; i++)
        {
            offset = DataEncoder.Decode(out string key, buffer, offset);
            offset = DataEncoder.Decode(out int[] order, buffer, offset);
            consumptionPriorityOrders[key] = new List<int>(order);
        }
        offset = DataEncoder.Decode(out producedItemCountDict, buffer, offset);
        offset = DataEncoder.Decode(out highestItemProductionRateDict, buffer, offset);
        offset = DataEncoder.Decode(out highestGlobalResourceProductionRate, buffer, offset);
        offset = DataEncoder.Decode(out wholeGameGlobalProductivityValue, buffer, offset);
        offset = DataEncoder.Decode(out wholeGameGlobalProductivityCount, buffer, offset);
        offset = DataEncoder.Decode(out plantedTreeCount, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Links what the player saved as ids once every player is read.
    /// </summary>
    public void OnPostDeserialise(PlayerManager playerManager)
    {
        vanquisherPlayer = playerManager.GetPlayerByGameId(ppVanquisherGameId);
        relationshipDict.Clear();
        foreach (PlayerRelationship relationship in ppRelationships)
        {
            relationship.OnPostDeserialise();
            if (relationship.otherPlayer != null)
                relationshipDict[relationship.otherPlayer.gameId] = relationship;
        }
        cashMoneyData.OnPostDeserialise(this);
        traderData.OnPostDeserialise(this);
    }

    /// <summary>
    /// Links what refers to entities once every entity is read.
    /// </summary>
    public void OnPostDeserialiseEntities()
    {
        victoryPointData.OnPostDeserialise(this);
        foreach (TrainSignalBlock block in trainSignalBlockDict.Values)
            block.OnPostDeserialise();
        foreach (UnitDemand unitDemand in unitDemands)
            unitDemand.OnPostDeserialise();
        if (ai2 != null)
            ai2.OnPostDeserialise(this);
        foreach (Notification2 notification in notifications)
            notification.OnPostDeserialise();
    }

    #endregion
}
