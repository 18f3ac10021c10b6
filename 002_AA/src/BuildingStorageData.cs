/*
 * Extends entity storage with building links, storage rules and force export. Capacity per item
 * type comes from the base storage, capped by a rule when the info allows rules. Adding, updating
 * or removing a rule records that rules were set and sends excess unassigned items elsewhere. It
 * then notifies listeners and has the owner recheck item exports. Import and export links live in
 * building hash sets; any effective change also triggers the owner's recheck. The prepared-command
 * lists and sets only record pending user commands for display; they are never saved. Links are
 * saved as sorted uids and resolved after loading, and rules are saved with their uid counter.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One of a building's storages (incoming, outgoing, temporary, construction, production, ...):
/// the item storage itself plus the buildings it draws from and sends to. Which demand source it
/// serves follows from its type id. A storage whose info allows rules (storage yards) holds an
/// item type only under a rule (item type and maximum amount), or any type when its default mode
/// is EVERYTHING. Commands prepared but not yet processed are kept so the UI can show them.
/// Linked buildings are saved as uids.
/// </summary>
public class BuildingStorageData : EntityStorageData
{
    /// <summary>
    /// Only consulted by rule storages for item types that have no rule.
    /// </summary>
    public enum DefaultMode
    {
        NOTHING = 0,
        EVERYTHING = 1,
    }

    /// <summary>
    /// A storage rule: keep up to maxAmount of the item type.
    /// </summary>
    public class Rule : ISerialisable
    {
        /// <summary>
        /// Taken from nextRuleUId, so it is unique within this storage; RemoveRule(int) finds rules
        /// by it.
        /// </summary>
        public int uid;
        public ItemID itemTypeId;
        public int maxAmount;

        public int Serialise(byte[] buffer, int offset)
        {
            offset = DataEncoder.Encode(uid, buffer, offset);
            offset = DataEncoder.Encode(itemTypeId, buffer, offset);
            offset = DataEncoder.Encode(maxAmount, buffer, offset);
            return offset;
        }

        public int Deserialise(byte[] buffer, int offset)
        {
            offset = DataEncoder.Decode(out uid, buffer, offset);
            offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
            offset = DataEncoder.Decode(out maxAmount, buffer, offset);
            return offset;
        }
    }

    /// <summary>
    /// Buildings this storage draws from; a HashSet keeps each link at most once.
    /// </summary>
    public HashSet<Building> importBuildingHash = new HashSet<Building>();
    public HashSet<Building> exportBuildingHash = new HashSet<Building>();
    public List<Rule> rules = new List<Rule>();
    /// <summary>
    /// Set by every rule change.
    /// </summary>
    public bool hasEverSetRules;
    public bool isForceExport;
    public event Action onRulesChanged;

    /// <summary>
    /// Next rule uid. It is saved so that uids stay unique after loading.
    /// </summary>
    int nextRuleUId;
    int[] ppImportBuildingUIds = new int[0];
    int[] ppExportBuildingUIds = new int[0];
    /// <summary>
    /// Pending user commands. They are not serialised and do not affect capacity.
    /// </summary>
    readonly List<AddBuildingStorageRuleUserCommand> preparedAdditionRules = new List<AddBuildingStorageRuleUserCommand>();
    readonly List<RemoveBuildingStorageRuleUserCommand> preparedRemovalRules = new List<RemoveBuildingStorageRuleUserCommand>();
    readonly List<ChangeBuildingStorageRuleUserCommand> preparedChangeRules = new List<ChangeBuildingStorageRuleUserCommand>();
    readonly HashSet<Building> preparedAdditionImportBuildings = new HashSet<Building>();
    readonly HashSet<Building> preparedRemovalImportBuildings = new HashSet<Building>();
    readonly HashSet<Building> preparedAdditionExportBuildings = new HashSet<Building>();
    readonly HashSet<Building> preparedRemovalExportBuildings = new HashSet<Building>();

    public Building building { get { return entity as Building; } }

    public BuildingStorageData()
    {
        typeId = TypeID.Building_Storage;
    }

    public BuildingStorageDataInfo GetBuildingStorageInfo()
    {
        return building != null ? building.GetCompInfo<BuildingStorageDataInfo>(typeId) : null;
    }

    public ItemDemandBase.SourceType GetSourceType()
    {
        // Maps the component's type id to the demand source it serves; any unlisted type counts as
        // plain Storage.
        switch (typeId)
        {
            case TypeID.Building_Storage_Construction:
            case TypeID.Building_Storage_Construction_Incoming:
                return ItemDemandBase.SourceType.Construction;
            case TypeID.Building_Storage_Production:
            case TypeID.Building_Storage_Production_Incoming:
                return ItemDemandBase.SourceType.Production;
            case TypeID.Building_Storage_Harbour_Expedition:
                return ItemDemandBase.SourceType.Expedition;
            case TypeID.Building_Storage_Temporary:
                // The temporary storage serves two sources at once, combined as flags.
                return ItemDemandBase.SourceType.TEMPORARY_STORAGE | ItemDemandBase.SourceType.DROP_OFF;
            case TypeID.Building_Storage_Trade_Ship_Sale:
            case TypeID.Building_Storage_Trade_Ship_Purchase:
                return ItemDemandBase.SourceType.Trade;
            case TypeID.Building_Storage_Road_Bridge_Construction_Yard:
                return ItemDemandBase.SourceType.Road_Bridge_Construction;
            default:
                return ItemDemandBase.SourceType.Storage;
        }
    }

    /// <summary>
    /// A building placed at the start of a game brings its info's starting items.
    /// </summary>
    public override void OnPostCreation()
    {
        base.OnPostCreation();
        BuildingStorageDataInfo info = GetBuildingStorageInfo();
        // Only an ACTIVE building with an empty storage gets starting items, so they are never
        // added on top of existing stock.
        if (info == null || building.state != Building.State.ACTIVE || storedItemCount > 0)
            return;
        foreach (ItemStack stack in info.startingItems)
        {
            // Adding stops once the storage is full; the remaining starting items are not created.
            for (int i = 0; i < stack.quantity && HasRoom(); i++)
                AutoAddItem(Game.instance.CreateItem(stack.itemTypeId, building.ownerData.owner, building, null));
        }
    }

    #region STORAGE RULES

    bool IsRuleStorage()
    {
        BuildingStorageDataInfo info = GetBuildingStorageInfo();
        return info != null && info.isAllowedRules;
    }

    public Rule GetRule(ItemID itemTypeId)
    {
        return rules.Find(r => r.itemTypeId == itemTypeId);
    }

    /// <summary>
    /// Under rules, an item type is held only up to its rule's maximum (none without a rule,
    /// unless the default mode takes everything).
    /// </summary>
    public override int GetCapacityForItem(ItemID itemTypeId)
    {
        // Example: base capacity 20 with a rule maximum of 8 gives 8. With no rule, EVERYTHING
        // mode gives 20 and NOTHING gives 0.
        int capacityForItem = base.GetCapacityForItem(itemTypeId);
        if (!IsRuleStorage())
            return capacityForItem;
        Rule rule = GetRule(itemTypeId);
        if (rule != null)
            return Math.Min(capacityForItem, rule.maxAmount);
        return GetBuildingStorageInfo().defaultMode == DefaultMode.EVERYTHING ? capacityForItem : 0;
    }

    public Rule AddRule(ItemID itemTypeId, int maxAmount)
    {
        // Refuses a duplicate item type or a negative maximum by returning null; a maximum of 0 is
        // accepted and keeps the type out.
        if (GetRule(itemTypeId) != null || maxAmount < 0)
            return null;
        // The counter only increases, so uids of removed rules are never handed out again.
        Rule rule = new Rule { uid = nextRuleUId++, itemTypeId = itemTypeId, maxAmount = maxAmount };
        rules.Add(rule);
        OnRulesChanged(itemTypeId);
        return rule;
    }

    public bool UpdateRule(ItemID itemTypeId, int maxAmount)
    {
        Rule rule = GetRule(itemTypeId);
        // Fails without a rule or with a negative maximum; a passing update changes the maximum in
        // place.
        if (rule == null || maxAmount < 0)
            return false;
        rule.maxAmount = maxAmount;
        OnRulesChanged(itemTypeId);
        return true;
    }

    public bool RemoveRule(ItemID itemTypeId)
    {
        Rule rule = GetRule(itemTypeId);
        if (rule == null)
            return false;
        rules.Remove(rule);
        OnRulesChanged(itemTypeId);
        return true;
    }

    /// <summary>
    /// Removal by rule uid (commands recorded before rules were named by item type).
    /// </summary>
    public bool RemoveRule(int ruleUId)
    {
        Rule rule = rules.Find(r => r.uid == ruleUId);
        // An unknown uid returns false; a known one takes the same path as removal by item type.
        return rule != null && RemoveRule(rule.itemTypeId);
    }

    /// <summary>
    /// Items over the new maximum look for another destination; the owner rechecks where items go.
    /// </summary>
    void OnRulesChanged(ItemID itemTypeId)
    {
        hasEverSetRules = true;
        List<Item> items = new List<Item>();
        GetUnassignedItems(items);
        // Example: 10 stored with a new maximum of 6 gives an excess of 4. Only unassigned items
        // of that type whose destination calculation succeeds count against it.
        int excess = GetStoredAmountOfItem(itemTypeId) - GetCapacityForItem(itemTypeId);
        foreach (Item item in items)
        {
            // Stops as soon as the excess is covered. A zero or negative excess, such as after
            // raising a maximum, sends nothing away.
            if (excess <= 0)
                break;
            if (item.typeId == itemTypeId && item.NeedsDestination() && item.CalculateDestination(building.flag, building))
            {
                excess--;
                // Wakes the building's utility units to carry each item that was given a
                // destination.
                building.ForceUtilityIdleCheck();
            }
        }
        onRulesChanged?.Invoke();
        Player owner = building.ownerData.owner;
        if (owner != null && owner.IsMe())
            GameEventAggregator.Emit("meStorageRulesChanged");
        // The owner recheck runs for every owner.
        owner?.RecheckAllItemExports();
    }

    public void AddAdditionPreparedStorageRule(AddBuildingStorageRuleUserCommand command)
    {
        preparedAdditionRules.Add(command);
    }

    public void RemoveAdditionPreparedStorageRule(AddBuildingStorageRuleUserCommand command)
    {
        preparedAdditionRules.Remove(command);
    }

    public void AddRemovalPreparedStorageRule(RemoveBuildingStorageRuleUserCommand command)
    {
        preparedRemovalRules.Add(command);
    }

    public void RemoveRemovalPreparedStorageRule(RemoveBuildingStorageRuleUserCommand command)
    {
        preparedRemovalRules.Remove(command);
    }

    public void AddChangePreparedStorageRule(ChangeBuildingStorageRuleUserCommand command)
    {
        preparedChangeRules.Add(command);
    }

    public void RemoveChangePreparedStorageRule(ChangeBuildingStorageRuleUserCommand command)
    {
        preparedChangeRules.Remove(command);
    }

    /// <summary>
    /// Whether a rule for the item type will exist once the prepared commands are processed.
    /// </summary>
    public bool HasPreparedRule(ItemID itemTypeId)
    {
        // A pending addition or change means a rule will exist. Otherwise an existing rule counts
        // unless a removal is pending. Example: with a rule and a pending removal, the result is
        // false.
        if (preparedAdditionRules.Exists(c => c.itemTypeId == itemTypeId) || preparedChangeRules.Exists(c => c.itemTypeId == itemTypeId))
            return true;
        return GetRule(itemTypeId) != null && !preparedRemovalRules.Exists(c => c.itemTypeId == itemTypeId);
    }

    #endregion

    #region IMPORT / EXPORT RULES

    public void AddImportBuildingRule(Building targetBuilding)
    {
        // A duplicate link makes Add return false, which skips the recheck.
        if (importBuildingHash.Add(targetBuilding))
            OnLinksChanged();
    }

    /// <summary>
    /// Drops the import link; a silent removal (the other building is going) skips the recheck.
    /// </summary>
    public void RemoveImportBuildingRule(Building targetBuilding, bool isSilent)
    {
        if (importBuildingHash.Remove(targetBuilding) && !isSilent)
            OnLinksChanged();
    }

    public void AddExportBuildingRule(Building targetBuilding)
    {
        if (exportBuildingHash.Add(targetBuilding))
            OnLinksChanged();
    }

    public void RemoveExportBuildingRule(Building targetBuilding, bool isSilent)
    {
        if (exportBuildingHash.Remove(targetBuilding) && !isSilent)
            OnLinksChanged();
    }

    /// <summary>
    /// Replaces the import links of this storage (which must be of the given storage type).
    /// </summary>
    public void SetImportBuildingRules(HashSet<Building> importBuildings, StorageType storageType)
    {
        BuildingStorageDataInfo info = GetBuildingStorageInfo();
        // A storage of another type ignores the call; a storage without info accepts it.
        if (info != null && info.storageType != storageType)
            return;
        // Copies the caller's set, so later edits to it do not reach this storage.
        importBuildingHash = new HashSet<Building>(importBuildings);
        OnLinksChanged();
    }

    public void SetExportBuildingRules(HashSet<Building> exportBuildings)
    {
        exportBuildingHash = new HashSet<Building>(exportBuildings);
        OnLinksChanged();
    }

    void OnLinksChanged()
    {
        building.ownerData.owner?.RecheckAllItemExports();
    }

    /// <summary>
    /// Prepared link sets only track pending commands; the links themselves change through the
    /// methods above.
    /// </summary>
    public void AddAdditionPreparedImportBuildingRule(Building targetBuilding) { preparedAdditionImportBuildings.Add(targetBuilding); }
    public void RemoveAdditionPreparedImportBuildingRule(Building targetBuilding) { preparedAdditionImportBuildings.Remove(targetBuilding); }
    public void AddRemovalPreparedImportBuildingRule(Building targetBuilding) { preparedRemovalImportBuildings.Add(targetBuilding); }
    public void RemoveRemovalPreparedImportBuildingRule(Building targetBuilding) { preparedRemovalImportBuildings.Remove(targetBuilding); }
    public void AddAdditionPreparedExportBuildingRule(Building targetBuilding) { preparedAdditionExportBuildings.Add(targetBuilding); }
    public void RemoveAdditionPreparedExportBuildingRule(Building targetBuilding) { preparedAdditionExportBuildings.Remove(targetBuilding); }
    public void AddRemovalPreparedExportBuildingRule(Building targetBuilding) { preparedRemovalExportBuildings.Add(targetBuilding); }
    public void RemoveRemovalPreparedExportBuildingRule(Building targetBuilding) { preparedRemovalExportBuildings.Remove(targetBuilding); }

    /// <summary>
    /// Force export sends every stored item out to where it is demanded, even to other storages.
    /// </summary>
    public void SetForceExport(bool isOn)
    {
        isForceExport = isOn;
        // The building is told as well as this storage.
        building.SetForceExport(isOn);
        // Turning force export off only clears the flags; items already given a destination keep
        // it.
        if (!isOn)
            return;
        List<Item> items = new List<Item>();
        GetUnassignedItems(items);
        foreach (Item item in items)
        {
            // Every unassigned item that needs a destination is re-routed. Each success wakes a
            // utility unit to carry it.
            if (item.NeedsDestination() && item.CalculateDestination(building.flag, building))
                building.ForceUtilityIdleCheck();
        }
    }

    #endregion

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        // Runs after every entity is loaded; uids without a matching building are dropped.
        importBuildingHash = ResolveBuildings(ppImportBuildingUIds);
        exportBuildingHash = ResolveBuildings(ppExportBuildingUIds);
    }

    static HashSet<Building> ResolveBuildings(int[] uids)
    {
        HashSet<Building> buildings = new HashSet<Building>();
        foreach (int buildingUId in uids)
        {
            Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
            if (building != null)
                buildings.Add(building);
        }
        return buildings;
    }

    static int[] ToUIds(HashSet<Building> buildings)
    {
        List<int> uids = new List<int>();
        foreach (Building building in buildings)
            uids.Add(building.uid);
        // Sorting keeps the saved bytes independent of the hash set's order.
        uids.Sort();
        return uids.ToArray();
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(ToUIds(importBuildingHash), buffer, offset);
        offset = DataEncoder.Encode(ToUIds(exportBuildingHash), buffer, offset);
        // Fields are written in the same order Deserialise reads them; both must change together.
        offset = DataEncoder.EncodeList(rules, buffer, offset);
        offset = DataEncoder.Encode(nextRuleUId, buffer, offset);
        offset = DataEncoder.Encode(hasEverSetRules, buffer, offset);
        offset = DataEncoder.Encode(isForceExport, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppImportBuildingUIds, buffer, offset);
        offset = DataEncoder.Decode(out ppExportBuildingUIds, buffer, offset);
        offset = DataEncoder.DecodeList(out rules, buffer, offset);
        offset = DataEncoder.Decode(out nextRuleUId, buffer, offset);
        offset = DataEncoder.Decode(out hasEverSetRules, buffer, offset);
        offset = DataEncoder.Decode(out isForceExport, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
