/*
 * Runs a building's military state through entity lifecycle hooks and unit callbacks. Territory
 * goes through one guarded flag, so repeated claims or releases have no effect. It is claimed at
 * post-creation or construction end when there is no soldier post, otherwise when the soldier
 * first arrives, and again on capture. RefreshTargets rebuilds the enemy buildings in range and
 * the current target; CustomUpdate calls it every RANGE_CHECK_TICKS, and so does every change to
 * priority, attack players or arming. The soldier cycles between OnIdleWorkerUnit and
 * OnCompleteWorkerProcessing through loading, preparing and firing, and Fire spends loaded shots.
 * Hits go through TakeHit, which either hands the building over through Capture or asks for repair
 * items. Building and player references are saved as uids and ids and resolved in
 * OnPostDeserialise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A building's armed part (watchtowers, headquarters): its settings come from its
/// BuildingMilitaryDataInfo. Once manned by its soldier (or at once when it has no soldier post) it
/// holds the territory within its ownership range. An armed building whose owner is attacking a
/// player loads attack items, and its soldier fires projectiles at that player's military buildings
/// in range (the priority building first, else the nearest). Hits take hit points; at none the
/// building is captured by the attacker together with the territory only it held. Its repairer
/// mends hit points with repair items.
/// </summary>
public class BuildingMilitaryData : EntityDataComponent, IBuildingEntityDataComponent
{
    /// <summary>
    /// CustomUpdate refreshes targets at most once per this many ticks.
    /// </summary>
    const int RANGE_CHECK_TICKS = 30;
    /// <summary>
    /// IsOnAlert stays true for this many ticks after a hit. lastHitTick starts at minus this
    /// value, so at tick 0 the difference is exactly 600 and a new building is not on alert.
    /// </summary>
    const int ALERT_TICKS = 600;

    /// <summary>
    /// Set to the info's full value at creation, at construction end and on capture. Hits lower it
    /// to no less than 0, and repairs raise it to no more than full.
    /// </summary>
    public int hitPoints;
    /// <summary>
    /// The building's main base tile. It is the centre of the territory disc and the point all
    /// range distances are measured from. It is set on creation and after loading, and is not
    /// saved.
    /// </summary>
    public FloorTileLayer coreLayer;
    /// <summary>
    /// Replaced with a new list by each RefreshTargets and not saved; it stays empty when the
    /// building cannot attack.
    /// </summary>
    public List<Building> allBuildingsInRange = new List<Building>();
    /// <summary>
    /// Set when the soldier first reaches work and cleared on capture. Firing depends on it, and so
    /// does territory for buildings with a soldier post.
    /// </summary>
    public bool hasSoldierOccupied;
    public bool isAttackEnabled = true;
    /// <summary>
    /// Only buildings owned by these players are picked as targets; saved as sorted game ids.
    /// </summary>
    public HashSet<Player> attackTargetPlayers = new HashSet<Player>();
    public Building priorityBuilding;
    /// <summary>
    /// Shots left from the current load. Set to the fire amount (at least 1) when loading ends, and
    /// lowered by one with each Fire.
    /// </summary>
    public int loadedShots;
    /// <summary>
    /// Gets an entry for every shot fired, every hit taken from a known building and every repair.
    /// Nothing in this class removes entries.
    /// </summary>
    public List<BuildingMilitaryInteractionLogEntry> interactionLog = new List<BuildingMilitaryInteractionLogEntry>();

    public event Action onBuildingsInRangeChanged;
    public event Action<bool> onLoadingStateChanged;
    public event Action<bool> onRepairStateChanged;
    /// <summary>
    /// Invoked with true after a hit, and with false after a repair or a capture.
    /// </summary>
    public event Action<bool> onHitPointsChanged;

    Building currentTarget;
    bool isLoading;
    bool isRepairing;
    bool hasTerritory;
    int lastHitTick = -ALERT_TICKS;
    int nextRangeCheckTick;
    /// <summary>
    /// Uids and ids read by Deserialise and resolved in OnPostDeserialise; -1 means none.
    /// </summary>
    int ppPriorityBuildingUId = -1, ppCurrentTargetUId = -1;
    int[] ppAttackTargetPlayerIds = new int[0];

    Building building { get { return entity as Building; } }

    /// <summary>
    /// The soldier manning the building, null while unmanned.
    /// </summary>
    public Unit soldierUnit { get { return hasSoldierOccupied ? building.workerUnits.Find(u => u.typeId == UnitID.SOLDIER) : null; } }

    public BuildingMilitaryData()
    {
        typeId = TypeID.Building_Military;
    }

    public BuildingMilitaryDataInfo GetInfo()
    {
        return building.GetCompInfo<BuildingMilitaryDataInfo>(typeId);
    }

    public override void OnCreation(Entity entity)
    {
        base.OnCreation(entity);
        // Starts at full hit points and records the core tile before any territory is computed
        // from it.
        hitPoints = GetInfo().hitPoints;
        coreLayer = building.occupierData.mainBaseLayer;
    }

    public override void OnPostCreation()
    {
        base.OnPostCreation();
        // A building still under construction waits for OnConstructionComplete, which takes the
        // same steps.
        if (building.IsUnderConstruction())
            return;
        // With no soldier post there is nothing to wait for, so territory is claimed at once;
        // otherwise it waits for the soldier to arrive.
        if (GetUnitPositionIndex(UnitID.SOLDIER) < 0)
            ClaimTerritory();
        DemandUnits();
    }

    public override void OnPostDeserialise(Entity entity)
    {
        base.OnPostDeserialise(entity);
        coreLayer = building.occupierData.mainBaseLayer;
        priorityBuilding = ppPriorityBuildingUId > -1 ? Game.instance.GetEntityByUId<Building>(ppPriorityBuildingUId) : null;
        currentTarget = ppCurrentTargetUId > -1 ? Game.instance.GetEntityByUId<Building>(ppCurrentTargetUId) : null;
        attackTargetPlayers.Clear();
        // Ids are stored as ints and narrowed to byte for the lookup.
        foreach (int gameId in ppAttackTargetPlayerIds)
            attackTargetPlayers.Add(Game.instance.playerManager.GetPlayerByGameId((byte)gameId));
        // Tile territory is saved with the floor; only the flag that this building holds some.
        hasTerritory = GetUnitPositionIndex(UnitID.SOLDIER) < 0 || hasSoldierOccupied;
    }

    public override void OnDestroy()
    {
        // The hasTerritory guard makes this do nothing if OnDestructionStart already released the
        // territory.
        ReleaseTerritory();
        base.OnDestroy();
    }

    #region TERRITORY

    /// <summary>
    /// Builds a disc: of the (2r+1)² offsets around the core, it keeps those with x²+y² ≤ r² that
    /// lie on the floor. Example: range 2 gives 13 tiles (5 in the middle column, 3 in each column
    /// beside it, 1 at each far side). The tiles are recomputed on each call.
    /// </summary>
    List<FloorTile> GetTilesInRange()
    {
        List<FloorTile> tiles = new List<FloorTile>();
        FloorData floorData = Game.instance.floorData;
        int range = GetInfo().ownershipRange;
        for (int x = -range; x <= range; x++)
        {
            for (int y = -range; y <= range; y++)
            {
                FloorIntVector2 coord = coreLayer.coord + new FloorIntVector2(x, y);
                if (x * x + y * y <= range * range && floorData.IsInBounds(coord))
                    tiles.Add(floorData.GetFloorTile(coord));
            }
        }
        return tiles;
    }

    void ClaimTerritory()
    {
        // Claiming twice would add the building to each tile twice; the flag makes repeat calls do
        // nothing.
        if (hasTerritory)
            return;
        hasTerritory = true;
        foreach (FloorTile tile in GetTilesInRange())
            tile.AddTerritoryEntity(building);
    }

    void ReleaseTerritory()
    {
        if (!hasTerritory)
            return;
        hasTerritory = false;
        foreach (FloorTile tile in GetTilesInRange())
            tile.RemoveTerritoryEntity(building);
    }

    #endregion

    #region STATE

    public float GetHitPointsFactor()
    {
        // The divisor is at least 1, so a zero maximum causes no division by zero. Example: 30 of
        // 120 gives 0.25.
        return Mathf.Clamp01((float)hitPoints / Mathf.Max(1, GetInfo().hitPoints));
    }

    public bool IsOnAlert()
    {
        // True while any enemy military building is in range, or within ALERT_TICKS of the last
        // hit.
        return allBuildingsInRange.Count > 0 || Game.instance.gameTick - lastHitTick < ALERT_TICKS;
    }

    public bool IsRepairing()
    {
        return isRepairing;
    }

    public Building GetCurrentTargetEnemyBuilding()
    {
        return currentTarget;
    }

    /// <summary>
    /// Where projectiles aimed at this building land: its first target location, in floor units.
    /// </summary>
    public FloorVector3 GetTargetFireLocation()
    {
        List<BuildingMilitaryFireLocationOffset> locations = GetInfo().targetLocations;
        FloorTileLayer layer = coreLayer;
        int height = 0;
        if (locations.Count > 0)
        {
            // The first target location's offset picks an extra layer of the building, falling
            // back to the core tile. The 0.5 centres the point on the tile, and the location's
            // height is added to the tile top.
            layer = building.occupierData.GetAdditionalLayerByOffset(locations[0].coord) ?? coreLayer;
            height = locations[0].height;
        }
        return new FloorVector3(layer.coord.x + 0.5f, layer.topHeight + height, layer.coord.y + 0.5f);
    }

    public bool SetPriorityBuilding(Building targetBuilding)
    {
        // Refuses the building itself, non-military buildings and buildings with the same owner. A
        // priority building is only fired at while it is in range and its owner is in
        // attackTargetPlayers.
        if (targetBuilding == building || targetBuilding.militaryData == null || targetBuilding.ownerData.owner == building.ownerData.owner)
            return false;
        priorityBuilding = targetBuilding;
        RefreshTargets();
        return true;
    }

    public bool RemovePriorityBuilding()
    {
        // Returns false when there was nothing to clear.
        if (priorityBuilding == null)
            return false;
        priorityBuilding = null;
        RefreshTargets();
        return true;
    }

    /// <summary>
    /// Starts or stops firing at the given player's buildings.
    /// </summary>
    public void ToggleAttacking(Player targetPlayer, bool isOn)
    {
        // A null player is ignored. Adding a player already in the set changes nothing, but
        // targets are refreshed anyway.
        if (targetPlayer == null)
            return;
        if (isOn)
            attackTargetPlayers.Add(targetPlayer);
        else
            attackTargetPlayers.Remove(targetPlayer);
        RefreshTargets();
    }

    /// <summary>
    /// Arms or disarms the building: disarmed it takes in no attack items and does not fire.
    /// </summary>
    public void SetAttackEnabled(bool isOn)
    {
        isAttackEnabled = isOn;
        // The event carries 1 for on and 0 for off.
        building.AddEvent(EntityEvent.Type.MilitaryToggleRangeIndicator, isOn ? 1 : 0);
        RefreshTargets();
    }

    bool CanFire()
    {
        BuildingMilitaryDataInfo info = GetInfo();
        // Firing needs an attack-capable type, an armed building, a soldier in place and an active
        // state.
        return info.canAttack && isAttackEnabled && hasSoldierOccupied && building.state == Building.State.ACTIVE;
    }

    static int DistanceSqr(FloorIntVector2 a, FloorIntVector2 b)
    {
        // Returns the squared distance, which is compared with a squared range so no square root
        // is taken. Example: a gap of (3, 4) gives 25, which is in range for attackRange 5.
        int dx = a.x - b.x, dy = a.y - b.y;
        return dx * dx + dy * dy;
    }

    /// <summary>
    /// Finds the other players' attackable military buildings in range and picks the target.
    /// </summary>
    void RefreshTargets()
    {
        BuildingMilitaryDataInfo info = GetInfo();
        List<Building> inRange = new List<Building>();
        int rangeSqr = info.attackRange * info.attackRange;
        // A building that cannot attack keeps an empty in-range list, so range alone never puts it
        // on alert.
        if (info.canAttack)
        {
            foreach (Player player in Game.instance.playerManager.players)
            {
                if (player == building.ownerData.owner)
                    continue;
                foreach (Building other in player.buildings)
                {
                    // Counts only active, undestroyed military buildings of other players that can
                    // be attacked, measured core to core.
                    if (!other.isDestroyed && other.militaryData != null && other.state == Building.State.ACTIVE && other.militaryData.GetInfo().canBeAttacked
                        && DistanceSqr(other.militaryData.coreLayer.coord, coreLayer.coord) <= rangeSqr)
                        inRange.Add(other);
                }
            }
        }
        // Changed when the count differs or a building is new; the same set in another order
        // counts as unchanged.
        bool changed = inRange.Count != allBuildingsInRange.Count || !inRange.TrueForAll(allBuildingsInRange.Contains);
        allBuildingsInRange = inRange;
        if (changed)
            onBuildingsInRangeChanged?.Invoke();

        Building target = null;
        // When the building cannot fire, the target stays null, which clears the current target
        // below.
        if (CanFire())
        {
            // The priority building wins outright when it is in range and its owner is targeted;
            // the loop then ends on its first pass.
            if (priorityBuilding != null && inRange.Contains(priorityBuilding) && attackTargetPlayers.Contains(priorityBuilding.ownerData.owner))
                target = priorityBuilding;
            foreach (Building other in inRange)
            {
                if (target == priorityBuilding && target != null)
                    break;
                // Otherwise the nearest in-range building of a targeted player is chosen. On equal
                // distances the first one found stays, since the test is strict.
                if (attackTargetPlayers.Contains(other.ownerData.owner) && (target == null || DistanceSqr(other.militaryData.coreLayer.coord, coreLayer.coord) < DistanceSqr(target.militaryData.coreLayer.coord, coreLayer.coord)))
                    target = other;
            }
        }
        // The change event and the idle check run only for a new non-null target; losing the
        // target sends nothing. Checking idle workers lets a waiting soldier start on the new
        // target.
        if (target != currentTarget)
        {
            currentTarget = target;
            if (target != null)
            {
                building.AddEvent(EntityEvent.Type.MilitaryChangeTarget, 0, new BuildingMilitaryChangeTargetEvent { pos = target.militaryData.GetTargetFireLocation() });
                building.CheckForIdleWorkerUnits();
            }
        }
    }

    #endregion

    #region ITEMS

    /// <summary>
    /// Where delivered attack and repair items wait (items for a building arrive in its incoming storage).
    /// </summary>
    BuildingStorageData GetItemStorage()
    {
        // Tries incoming storage first, with production incoming storage as fallback; null if the
        // building has neither.
        return building.incomingStorageData ?? building.productionIncomingStorageData;
    }

    /// <summary>
    /// Uses up one stored item of the type; false when none is stored.
    /// </summary>
    bool ConsumeStoredItem(ItemID itemTypeId, int amount)
    {
        BuildingStorageData storage = GetItemStorage();
        // The whole amount must be stored before any item is used, so a short supply consumes
        // nothing and returns false.
        if (storage == null || storage.GetStoredAmountOfItem(itemTypeId) < amount)
            return false;
        for (int i = 0; i < amount; i++)
        {
            // One stored item is found and consumed per unit of amount.
            storage.TryFindStoredItem(itemTypeId, out Item item);
            building.ConsumeItem(item);
        }
        return true;
    }

    bool HasRepairItems()
    {
        BuildingStorageData storage = GetItemStorage();
        // Every requirement must be met in full. With an empty requirement list this returns true,
        // even without storage.
        foreach (BuildingMilitaryRepairRequirement requirement in GetInfo().repairItemRequirements)
        {
            if (storage == null || storage.GetStoredAmountOfItem(requirement.itemTypeId) < requirement.amount)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Keeps the attack and repair items demanded: a full load of attack items while armed, and
    /// the repair items while hit points are missing.
    /// </summary>
    void DemandItems()
    {
        BuildingMilitaryDataInfo info = GetInfo();
        BuildingStorageData storage = GetItemStorage();
        Player owner = building.ownerData.owner;
        // Without storage or a real owner, nothing is demanded.
        if (storage == null || owner == null || owner == Player.noone)
            return;
        BuildingMilitaryAttackRequirement attack = info.attackItemRequirement;
        // A full attack load is demanded only while the building can attack, is armed and names an
        // attack item.
        if (info.canAttack && isAttackEnabled && attack != null && attack.itemTypeId != ItemID._NONE)
            DemandUpTo(owner, attack.itemTypeId, attack.amount, storage);
        // Repair items are demanded only while hit points are below full.
        if (info.canRepair && hitPoints < info.hitPoints)
        {
            foreach (BuildingMilitaryRepairRequirement requirement in info.repairItemRequirements)
                DemandUpTo(owner, requirement.itemTypeId, requirement.amount, storage);
        }
    }

    void DemandUpTo(Player owner, ItemID itemTypeId, int amount, BuildingStorageData storage)
    {
        int demanded = 0;
        if (building.itemTypeDemandDict.TryGetValue(itemTypeId, out Dictionary<ItemDemandBase.SourceType, ItemDemand> bySource))
        {
            foreach (ItemDemand demand in bySource.Values)
                demanded += demand.GetRemainingAmount();
        }
        // Tops up to amount by subtracting the storage count and the demand still open from every
        // source. Example: amount 5, with 2 in storage and 1 still demanded, asks for 2 more; zero
        // or less asks for nothing.
        int missing = amount - storage.GetAmountOfItem(itemTypeId) - demanded;
        if (missing > 0)
            owner.DemandItem(building, itemTypeId, missing, ItemDemandBase.SourceType.Production, -1);
    }

    #endregion

    #region COMBAT

    public void TakeHit(Projectile projectile, bool isFirst, int damage)
    {
        BuildingMilitaryDataInfo info = GetInfo();
        // Armour scales the damage, which is rounded, and each hit costs at least 1. Example: 10
        // at 0.6 costs 6; 1 at 0.3 rounds to 0 and is raised to 1.
        int actualDamage = Mathf.Max(1, Mathf.RoundToInt(damage * info.armourDamageReductionMultiplier));
        hitPoints = Mathf.Max(0, hitPoints - actualDamage);
        // Restarts the alert window.
        lastHitTick = Game.instance.gameTick;
        if (projectile.sourceBuilding != null)
            AddLogEntry(BuildingMilitaryInteractionLogEntry.Type.ATTACKED, projectile.typeId, projectile.sourceBuilding, actualDamage);
        building.AddEvent(EntityEvent.Type.MilitaryTakeHit, actualDamage, new BuildingMilitaryTakeHitEvent { pos = GetTargetFireLocation(), isFirst = isFirst });
        // Only the first projectile of a volley notifies the owner, so one volley gives one
        // notification.
        if (isFirst)
            building.ownerData.owner.AddNotification(new Notification2WatchtowerAttacked { player = projectile.sourceBuilding != null ? projectile.sourceBuilding.ownerData.owner : null }, building.uid, building.occupierData.mainBaseLayer.coord);
        building.AddEvent(EntityEvent.Type.MilitaryUpdateHitPoints, hitPoints);
        onHitPointsChanged?.Invoke(true);
        // Capture needs zero hit points and a known attacker owned by another player. Otherwise
        // the building keeps its hit points, asks for repair items and checks its idle workers so
        // a repairer can start.
        if (hitPoints <= 0 && projectile.sourceBuilding != null && projectile.sourceBuilding.ownerData.owner != building.ownerData.owner)
            Capture(projectile.sourceBuilding.ownerData.owner);
        else
        {
            DemandItems();
            building.CheckForIdleWorkerUnits();
        }
    }

    /// <summary>
    /// The attacker takes the building: its workers are lost, it passes to the new owner with full
    /// hit points, and the tiles that only it held change hands with it.
    /// </summary>
    void Capture(Player newOwner)
    {
        Player oldOwner = building.ownerData.owner;
        // Tiles this building alone holds are collected before ReleaseTerritory removes it from
        // them, because after that the test could no longer find it.
        List<FloorTile> heldTiles = new List<FloorTile>();
        if (hasTerritory)
        {
            foreach (FloorTile tile in GetTilesInRange())
            {
                if (tile.IsOnlyOwner(building))
                    heldTiles.Add(tile);
            }
        }
        ReleaseTerritory();
        // Iterates a copy, since units are unassigned inside the loop. Every worker, soldier and
        // repairer alike, is destroyed.
        foreach (Unit unit in building.workerUnits.ToArray())
        {
            building.UnassignUnit(unit);
            Game.instance.DestroyUnit(unit);
        }
        // The old owner drops the building before the owner changes, and the new owner adds it
        // afterwards; the building's flags pass over in between.
        oldOwner.OnRemoveBuilding(building);
        building.SetOwner(newOwner);
        foreach (Flag buildingFlag in building.flags)
            buildingFlag.SetOwner(newOwner);
        newOwner.OnAddBuilding(building);

        // The new owner starts with full hit points, no soldier, no loaded shots and no targets.
        hitPoints = GetInfo().hitPoints;
        hasSoldierOccupied = false;
        loadedShots = 0;
        attackTargetPlayers.Clear();
        priorityBuilding = null;
        currentTarget = null;
        // Every building component is told of the capture; this component's own OnCaptured does
        // nothing.
        foreach (IBuildingEntityDataComponent comp in building.GetBuildingComponents())
            comp.OnCaptured();
        // Claims the full disc again for the building. Only tiles the old owner held through this
        // building alone change owner; shared tiles keep their owner.
        ClaimTerritory();
        foreach (FloorTile tile in heldTiles)
            tile.SetOwner(newOwner);
        if (heldTiles.Count > 0)
            oldOwner.AddNotification(new Notification2TerritoryLost { otherPlayerId = newOwner.gameId }, -1, building.occupierData.mainBaseLayer.coord);
        building.AddEvent(EntityEvent.Type.MilitaryWatchtowerCaptured);
        oldOwner.AddNotification(new Notification2WatchtowerLost { otherPlayerGameId = newOwner.gameId, buildingName = building.GetName() }, building.uid, building.occupierData.mainBaseLayer.coord);
        newOwner.AddNotification(new Notification2WatchtowerCaptured { otherPlayerGameId = oldOwner.gameId }, building.uid, building.occupierData.mainBaseLayer.coord);
        onHitPointsChanged?.Invoke(false);
        // The new owner is asked for a soldier and a repairer; until the soldier arrives, the
        // building cannot fire.
        DemandUnits();
    }

    void Fire(Unit soldier)
    {
        // With no valid target, no shot is fired and loadedShots is kept.
        if (currentTarget == null || currentTarget.isDestroyed || currentTarget.militaryData == null)
            return;
        BuildingMilitaryAttackRequirement attack = GetInfo().attackItemRequirement;
        // An arrow attack item gives arrows; any other attack item, or none, gives cannonballs.
        ProjectileID projectileTypeId = attack != null && attack.itemTypeId == ItemID.ARROWS ? ProjectileID.ARROW : ProjectileID.CANNONBALL;
        ProjectileInfo projectileInfo = Game.instance.codex.GetEntityInfo(EntityInfo.Type.PROJECTILE, (byte)projectileTypeId) as ProjectileInfo;
        // Damage is the projectile info's base damage times the owner's multiplier for that
        // projectile; missing info gives 0 damage.
        int damage = projectileInfo != null ? Mathf.RoundToInt(projectileInfo.damage * building.ownerData.owner.GetProjectileDamageMultiplier(projectileTypeId)) : 0;
        // A shot is first when none of the load has been spent yet. Example: fire amount 3 fires
        // with loadedShots at 3, 2 and 1, and only the shot at 3 is first.
        bool isFirst = loadedShots == Mathf.Max(1, GetInfo().fireAmount);
        Game.instance.CreateProjectile(projectileTypeId, building, currentTarget, isFirst, damage);
        AddLogEntry(BuildingMilitaryInteractionLogEntry.Type.ATTACK, projectileTypeId, currentTarget, damage);
        building.AddEvent(EntityEvent.Type.MilitaryFireProjectile, (int)projectileTypeId);
        loadedShots--;
    }

    void AddLogEntry(BuildingMilitaryInteractionLogEntry.Type type, ProjectileID projectileTypeId, Building other, int damage)
    {
        BuildingMilitaryInteractionLogEntry entry = new BuildingMilitaryInteractionLogEntry();
        entry.OnCreation(type, projectileTypeId, other, Game.instance.gameTick, damage);
        interactionLog.Add(entry);
    }

    #endregion

    #region UNITS

    /// <summary>
    /// Returns -1 when the building has no info or no position for the unit type.
    /// </summary>
    int GetUnitPositionIndex(UnitID unitTypeId)
    {
        BuildingInfo info = building.GetInfo();
        return info != null ? info.unitPositions.FindIndex(p => p.unitTypeId == unitTypeId) : -1;
    }

    void DemandUnits()
    {
        int soldierIndex = GetUnitPositionIndex(UnitID.SOLDIER);
        if (soldierIndex > -1)
            building.ownerData.owner.DemandUnit(UnitID.SOLDIER, building, soldierIndex);
        int repairerIndex = GetUnitPositionIndex(UnitID.MILITARY_REPAIRER);
        // A repairer is asked for only when the building can repair.
        if (repairerIndex > -1 && GetInfo().canRepair)
            building.ownerData.owner.DemandUnit(UnitID.MILITARY_REPAIRER, building, repairerIndex);
    }

    /// <summary>
    /// Returns true when the unit was given something to do. A soldier heads to work until it first
    /// arrives, stays idle without a target or the ability to fire, loads when out of shots, and
    /// otherwise starts preparing to fire.
    /// </summary>
    public bool OnIdleWorkerUnit(Unit unit)
    {
        BuildingMilitaryDataInfo info = GetInfo();
        if (unit.typeId == UnitID.SOLDIER)
        {
            if (!hasSoldierOccupied)
            {
                unit.HeadToWork();
                return true;
            }
            if (!CanFire() || currentTarget == null)
                return false;
            if (loadedShots <= 0)
            {
                BuildingMilitaryAttackRequirement attack = info.attackItemRequirement;
                // A full load of attack items must be in storage; if it is not, more are demanded
                // and the soldier waits. An attack requirement with no item loads without using
                // anything.
                if (attack != null && attack.itemTypeId != ItemID._NONE && !ConsumeStoredItem(attack.itemTypeId, attack.amount))
                {
                    DemandItems();
                    return false;
                }
                isLoading = true;
                onLoadingStateChanged?.Invoke(true);
                // loadedShots is set only when this loading finishes, in
                // OnCompleteWorkerProcessing.
                unit.StartWorkerProcessing(info.reloadTime, Unit.SubState.SOLDIER_LOADING);
                return true;
            }
            unit.StartWorkerProcessing(info.preparingFireTime, Unit.SubState.SOLDIER_PREPARING_FIRE);
            return true;
        }
        // The repairer works only while the building can repair, is damaged and holds every repair
        // item.
        if (unit.typeId == UnitID.MILITARY_REPAIRER && info.canRepair && hitPoints < info.hitPoints && HasRepairItems())
        {
            unit.HeadToWork();
            return true;
        }
        return false;
    }

    public void OnWorkerUnitReachWork(Unit unit)
    {
        if (unit.typeId == UnitID.SOLDIER)
        {
            if (!hasSoldierOccupied)
            {
                // On first arrival the soldier mans the building, which claims territory, orders
                // items and picks targets; it then goes idle so OnIdleWorkerUnit can send its next
                // step.
                hasSoldierOccupied = true;
                unit.AddEvent(EntityEvent.Type.UnitSoldierArriveAtWork);
                building.ownerData.owner.AddNotification(new Notification2MilitaryBuildingOccupied(), building.uid, building.occupierData.mainBaseLayer.coord);
                ClaimTerritory();
                DemandItems();
                RefreshTargets();
            }
            unit.ReturnToIdle();
        }
        else if (unit.typeId == UnitID.MILITARY_REPAIRER && HasRepairItems())
        {
            // Items are checked again on arrival; without them the repairer returns to idle.
            isRepairing = true;
            onRepairStateChanged?.Invoke(true);
            unit.StartWorkerProcessing(GetInfo().repairTime);
        }
        else
        {
            unit.ReturnToIdle();
        }
    }

    public void OnCompleteWorkerProcessing(Unit unit)
    {
        BuildingMilitaryDataInfo info = GetInfo();
        if (unit.typeId == UnitID.MILITARY_REPAIRER)
        {
            bool hasItems = true;
            // &= does not short-circuit, so each requirement is consumed where it can be, even
            // after another has failed. The repair applies only when all of them succeeded.
            foreach (BuildingMilitaryRepairRequirement requirement in info.repairItemRequirements)
                hasItems &= ConsumeStoredItem(requirement.itemTypeId, requirement.amount);
            if (hasItems)
            {
                // Capped at full. Example: full 100, with 90 held and 25 per repair, gives 100.
                hitPoints = Mathf.Min(info.hitPoints, hitPoints + info.hitPointsPerRepair);
                AddLogEntry(BuildingMilitaryInteractionLogEntry.Type.REPAIRED, ProjectileID.ARROW, building, info.hitPointsPerRepair);
                building.AddEvent(EntityEvent.Type.MilitaryUpdateHitPoints, hitPoints);
                onHitPointsChanged?.Invoke(false);
            }
            isRepairing = false;
            onRepairStateChanged?.Invoke(false);
            DemandItems();
            unit.ReturnToIdle(Unit.State.WORKER_FROM_PROCESSING);
            return;
        }
        // Soldier cycle: loading, then idle, then preparing (preparingFireTime), then firing
        // (fireTime) and Fire. It goes back to preparing (fireInterval) and firing until the shots
        // run out or the target or the ability to fire is lost. The soldier then goes idle, and
        // OnIdleWorkerUnit reloads.
        switch (unit.subState)
        {
            case Unit.SubState.SOLDIER_LOADING:
                loadedShots = Mathf.Max(1, info.fireAmount);
                isLoading = false;
                onLoadingStateChanged?.Invoke(false);
                DemandItems();
                break;
            case Unit.SubState.SOLDIER_PREPARING_FIRE:
                // The target and the ability to fire are checked again, since either may have
                // changed during preparation.
                if (currentTarget != null && CanFire())
                {
                    unit.StartWorkerProcessing(info.fireTime, Unit.SubState.SOLDIER_FIRING);
                    return;
                }
                break;
            case Unit.SubState.SOLDIER_FIRING:
                Fire(unit);
                if (loadedShots > 0 && currentTarget != null && CanFire())
                {
                    unit.StartWorkerProcessing(info.fireInterval, Unit.SubState.SOLDIER_PREPARING_FIRE);
                    return;
                }
                break;
        }
        // Every case that does not start another step leaves the soldier idle.
        unit.ReturnToIdle();
    }

    public bool OnIdleUtilityUnit(Unit unit)
    {
        // Utility units get no work from this component.
        return false;
    }

    public void OnConstructionComplete()
    {
        // On completion: full hit points, territory at once when there is no soldier post, then
        // units are demanded.
        hitPoints = GetInfo().hitPoints;
        if (GetUnitPositionIndex(UnitID.SOLDIER) < 0)
            ClaimTerritory();
        DemandUnits();
    }

    public void OnDestructionStart()
    {
        // Territory goes as soon as destruction starts; the later release in OnDestroy then does
        // nothing.
        ReleaseTerritory();
    }

    public void OnDestructionComplete()
    {
    }

    public void OnCaptured()
    {
    }

    public void OnCancelConstruction()
    {
    }

    public void CustomUpdate()
    {
        // Runs only for active buildings. nextRangeCheckTick is not saved. Example: a check at
        // tick 100 sets the next one to 130.
        if (building.state != Building.State.ACTIVE || Game.instance.gameTick < nextRangeCheckTick)
            return;
        nextRangeCheckTick = Game.instance.gameTick + RANGE_CHECK_TICKS;
        RefreshTargets();
    }

    #endregion

    public override int Serialise(byte[] buffer, int offset)
    {
        List<int> playerIds = new List<int>();
        foreach (Player player in attackTargetPlayers)
            playerIds.Add(player.gameId);
        // Sorted so the same set of players always writes the same bytes, whatever order the set
        // yields.
        playerIds.Sort();
        // Field order must match Deserialise exactly. The core tile, range list, territory flag
        // and next check tick are not written; they are rebuilt after loading or on the next
        // refresh.
        offset = DataEncoder.Encode(hitPoints, buffer, offset);
        offset = DataEncoder.Encode(hasSoldierOccupied, buffer, offset);
        offset = DataEncoder.Encode(isAttackEnabled, buffer, offset);
        offset = DataEncoder.Encode(playerIds.ToArray(), buffer, offset);
        offset = DataEncoder.Encode(priorityBuilding != null ? priorityBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(currentTarget != null ? currentTarget.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(loadedShots, buffer, offset);
        offset = DataEncoder.Encode(isLoading, buffer, offset);
        offset = DataEncoder.Encode(isRepairing, buffer, offset);
        offset = DataEncoder.Encode(lastHitTick, buffer, offset);
        offset = DataEncoder.EncodeList(interactionLog, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out hitPoints, buffer, offset);
        offset = DataEncoder.Decode(out hasSoldierOccupied, buffer, offset);
        offset = DataEncoder.Decode(out isAttackEnabled, buffer, offset);
        // Players and buildings are read as ids and uids; OnPostDeserialise turns them into
        // references.
        offset = DataEncoder.Decode(out ppAttackTargetPlayerIds, buffer, offset);
        offset = DataEncoder.Decode(out ppPriorityBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out ppCurrentTargetUId, buffer, offset);
        offset = DataEncoder.Decode(out loadedShots, buffer, offset);
        offset = DataEncoder.Decode(out isLoading, buffer, offset);
        offset = DataEncoder.Decode(out isRepairing, buffer, offset);
        offset = DataEncoder.Decode(out lastHitTick, buffer, offset);
        offset = DataEncoder.DecodeList(out interactionLog, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
