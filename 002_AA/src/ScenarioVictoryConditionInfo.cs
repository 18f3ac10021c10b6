/*
 * Defines scenario win conditions and score measurements. Each condition subclass overrides HasMet
 * for a player, and some for a team. It also overrides GetFinalEntity to pick an entity tied to
 * the win, and GetDescription, which fills placeholders in a Lexicon text. Serialise writes the
 * subclass's own fields first and then calls the base, which appends the time limit and energy
 * multiplier; Deserialise must read back in that same order. The comparer classes compare enum ids
 * by value and hash them by casting to int.
 */
using System.Collections.Generic;

/// <summary>
/// Equal ids always give equal hashes, because the hash is just the enum value cast to int.
/// </summary>
public class ScenarioVictoryIDComparer : IEqualityComparer<ScenarioVictoryID>
{
    /// <summary>
    /// One shared instance can be handed to every collection that needs this comparer.
    /// </summary>
    public static ScenarioVictoryIDComparer instance = new ScenarioVictoryIDComparer();

    public bool Equals(ScenarioVictoryID x, ScenarioVictoryID y)
    {
        return x == y;
    }

    public int GetHashCode(ScenarioVictoryID x)
    {
        return (int)x;
    }
}

public class ScenarioVictoryConditionInfo : IExtSerialisable
{
    public ScenarioVictoryID typeId;
    /// <summary>
    /// Static, so a single value applies to every instance being decoded;
    /// ScenarioVictoryConstructBuildingsInfo.Deserialise reads it to decide whether the age field
    /// is present.
    /// </summary>
    public static int currentDeserialiseBundleVersion;
    /// <summary>
    /// -1 means no time limit; GetTimeLimitDescription adds text only when the value is above -1.
    /// </summary>
    public int timeLimitTicks = -1;
    public float energyGenerationMultipler = -1f;

    /// <summary>
    /// The cast keeps only the low 8 bits, so only ids 0 to 255 survive a round trip through this
    /// property.
    /// </summary>
    public byte byteTypeId
    {
        get => (byte)typeId;
        set => typeId = (ScenarioVictoryID)value;
    }

    /// <summary>
    /// The base returns null, so only subclasses that override Clone produce a copy.
    /// </summary>
    public virtual ScenarioVictoryConditionInfo Clone()
    {
        return null;
    }

    /// <summary>
    /// Both HasMet defaults return false, so a condition without an override is never met by a
    /// player or a team.
    /// </summary>
    public virtual bool HasMet(Player player)
    {
        return false;
    }

    public virtual bool HasMet(Team team)
    {
        return false;
    }

    /// <summary>
    /// Null is the default when no entity is tied to the win.
    /// </summary>
    public virtual Entity GetFinalEntity(Player player)
    {
        return null;
    }

    protected string GetTimeLimitDescription()
    {
        // With a limit set, the result is " within " plus the formatted time, and the leading
        // space lets it be appended straight onto a description; with -1 it is the empty string.
        return timeLimitTicks > -1 ? " within " + timeLimitTicks.FormatGameTimeRoundedWordy() : "";
    }

    public virtual string GetShortDescription()
    {
        return "";
    }

    public virtual string GetDescription(bool useEnglishOverride = false)
    {
        return "";
    }

    public override string ToString()
    {
        // Routes ToString through GetDescription, so logs show the filled-in description text.
        return GetDescription();
    }

    public virtual int Serialise(byte[] buffer, int offset)
    {
        // These base fields come after the subclass fields, because every override encodes its own
        // values before calling this method.
        offset = DataEncoder.Encode(timeLimitTicks, buffer, offset);
        offset = DataEncoder.Encode(energyGenerationMultipler, buffer, offset);
        return offset;
    }

    public virtual int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out timeLimitTicks, buffer, offset);
        // The multiplier is read only for bundles at version 20 or later; for older data the field
        // keeps the value it already had, which is -1 on a new instance.
        if (SaveGame.currentDeserialiseBundleVersion >= 20)
            offset = DataEncoder.Decode(out energyGenerationMultipler, buffer, offset);
        return offset;
    }
}

public class ScenarioVictoryMeasurementIdComparer : IEqualityComparer<ScenarioVictoryID>
{
    /// <summary>
    /// Compares ScenarioVictoryID values in the same way as ScenarioVictoryIDComparer.
    /// </summary>
    public static ScenarioVictoryMeasurementIdComparer instance = new ScenarioVictoryMeasurementIdComparer();

    public bool Equals(ScenarioVictoryID x, ScenarioVictoryID y)
    {
        return x == y;
    }

    public int GetHashCode(ScenarioVictoryID x)
    {
        return (int)x;
    }
}

public class ScenarioVictoryMeasurementInfo : IExtSerialisable
{
    public ScenarioVictoryMeasurementId typeId;

    public byte byteTypeId
    {
        get => (byte)typeId;
        set => typeId = (ScenarioVictoryMeasurementId)value;
    }

    public int GetScore(Player player)
    {
        // The score is the player's cash amount rounded down: 12.7 gives 12, and -0.5 gives -1.
        return UnityEngine.Mathf.FloorToInt(player.cashMoneyData.GetAmount());
    }

    public virtual string GetShortDescription()
    {
        return "";
    }

    public virtual string GetDescription()
    {
        return "";
    }

    public override string ToString()
    {
        return GetDescription();
    }

    public virtual int Serialise(byte[] buffer, int offset)
    {
        // The class has no fields of its own, so the buffer is left untouched and the offset is
        // returned unchanged.
        return offset;
    }

    public virtual int Deserialise(byte[] buffer, int offset)
    {
        return offset;
    }
}

public class ScenarioVictoryMeasurementCashMoneyInfo : ScenarioVictoryMeasurementInfo
{
    public override string GetDescription()
    {
        return Lexicon.GetDescription(typeId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}

/// <summary>
/// Met when the player owns at least amount boats of boatTypeId.
/// </summary>
public class ScenarioVictoryConstructBoatsInfo : ScenarioVictoryConditionInfo
{
    public BoatID boatTypeId;
    public int amount = 1;

    public override bool HasMet(Player player)
    {
        int num = 0;
        foreach (Boat boat in player.boats)
        {
            if (boat.typeId == boatTypeId)
                num++;

            // The check sits inside the loop, so an empty boat list returns false whatever amount
            // is. For example, with amount 2 and boats A, B, A where A is the target type, the
            // count reaches 2 at the third boat and the method returns true.
            if (num >= amount)
                return true;
        }

        return false;
    }

    public override Entity GetFinalEntity(Player player)
    {
        // Runs only once the condition holds, then walks the list from the end, so the last-listed
        // boat of the type is returned.
        if (HasMet(player))
        {
            int i = player.boats.Count;
            while (i-- > 0)
            {
                if (player.boats[i].typeId == boatTypeId)
                    return player.boats[i];
            }
        }

        return null;
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        // A single boat uses the singular name and any other amount uses the plural; both branches
        // fill the <amount> and <building> placeholders.
        if (amount == 1)
            return Lexicon.GetDescription(typeId, useEnglishOverride).Replace("<amount>", amount.ToString()).Replace("<building>", boatTypeId.ToName());
        else
            return Lexicon.GetDescription(typeId, useEnglishOverride).Replace("<amount>", amount.ToString()).Replace("<building>", Lexicon.GetPluralName(boatTypeId));
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Writes boat type, then amount, then the base fields; Deserialise reads them back in this
        // same order.
        offset = DataEncoder.Encode(boatTypeId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out boatTypeId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);
        // Amounts below 1 are raised to 1, so a decoded condition always needs at least one boat.
        if (amount < 1)
            amount = 1;
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryConstructBuildingsInfo : ScenarioVictoryConditionInfo
{
    public BuildingID buildingTypeId = BuildingID.Monument_Large;
    public Age buildingAge = Age._NONE;
    public int amount = 1;

    /// <summary>
    /// Sets typeId so that a new instance reports itself as a construct-building condition.
    /// </summary>
    public ScenarioVictoryConstructBuildingsInfo()
    {
        typeId = ScenarioVictoryID.Construct_Building;
    }

    public override ScenarioVictoryConditionInfo Clone()
    {
        return new ScenarioVictoryConstructBuildingsInfo { buildingTypeId = buildingTypeId, buildingAge = buildingAge, amount = amount, timeLimitTicks = timeLimitTicks, energyGenerationMultipler = energyGenerationMultipler };
    }

    public override bool HasMet(Player player)
    {
        // A missing key means the player has no list for this type, so the method returns false
        // without indexing the dictionary.
        if (!player.buildingsDict.ContainsKey(buildingTypeId))
            return false;

        int num = 0;
        foreach (Building building in player.buildingsDict[buildingTypeId])
        {
            // Only finished buildings count; ones under construction, under deconstruction or
            // destroyed are skipped. For example, with amount 2 and three entries, one of them
            // still under construction, the count is 2 and the condition is met.
            if (!building.IsUnderConstruction() && !building.IsUnderDeconstruction() && !building.isDestroyed)
                num++;
        }

        return num >= amount;
    }

    /// <summary>
    /// Adds up the counted buildings of every team player. For example, 1 plus 1 meets an amount of
    /// 2.
    /// </summary>
    public override bool HasMet(Team team)
    {
        int num = 0;
        foreach (Player player in team.players)
        {
            if (!player.buildingsDict.ContainsKey(buildingTypeId))
                continue;
            foreach (Building building in player.buildingsDict[buildingTypeId])
            {
                if (!building.IsUnderConstruction() && !building.IsUnderDeconstruction() && !building.isDestroyed)
                    num++;
            }
        }

        return num >= amount;
    }

    public override Entity GetFinalEntity(Player player)
    {
        if (HasMet(player))
        {
            // Once the condition holds, returns the last entry in the list, without checking that
            // entry's construction state.
            var buildings = player.buildingsDict[buildingTypeId];
            if (buildings.Count > 0)
                return buildings[buildings.Count - 1];
        }

        return null;
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        // When buildingAge is set, its short name is padded with spaces and placed before the
        // building name; Age._NONE adds nothing. An amount of 1 uses the singular name and any
        // other amount the plural.
        if (amount == 1)
            return Lexicon.GetDescription(typeId, useEnglishOverride).Replace("<amount>", "{0}".FormatString(amount)).Replace("<building>", (buildingAge != Age._NONE ? " {0} ".FormatString(CustomEnumExt.ToShort(buildingAge)) : "") + Lexicon.GetName(buildingTypeId));
        else
            return Lexicon.GetDescription(typeId, useEnglishOverride).Replace("<amount>", "{0}".FormatString(amount)).Replace("<building>", (buildingAge != Age._NONE ? " {0} ".FormatString(CustomEnumExt.ToShort(buildingAge)) : "") + Lexicon.GetPluralName(buildingTypeId));
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Writes type, age, amount, then the base fields; Deserialise must keep this order.
        offset = DataEncoder.Encode(buildingTypeId, buffer, offset);
        offset = DataEncoder.Encode(buildingAge, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingTypeId, buffer, offset);
        // The age is read only for bundle version 1370 or later; for older data the field keeps
        // its value, which is Age._NONE on a new instance.
        if (ScenarioVictoryConditionInfo.currentDeserialiseBundleVersion >= 1370)
            offset = DataEncoder.Decode(out buildingAge, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);
        if (amount < 1)
            amount = 1;
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryDominationInfo : ScenarioVictoryConditionInfo
{
    public int numPlayersToDefeat = -1;

    public ScenarioVictoryDominationInfo()
    {
        typeId = ScenarioVictoryID.Domination;
    }

    public override ScenarioVictoryConditionInfo Clone()
    {
        return new ScenarioVictoryDominationInfo { numPlayersToDefeat = numPlayersToDefeat, timeLimitTicks = timeLimitTicks, energyGenerationMultipler = energyGenerationMultipler };
    }

    /// <summary>
    /// Returns false if any other player is still Active. With no other players the loop is skipped
    /// and the method returns true.
    /// </summary>
    public override bool HasMet(Player player)
    {
        var otherPlayers = Game.instance.playerManager.GetOtherPlayers(player);
        int i = otherPlayers.Count;
        while (i-- > 0)
        {
            if (otherPlayers[i].gameplayState == Player.GameplayState.Active)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the headquarters of the other player who was defeated last.
    /// </summary>
    public override Entity GetFinalEntity(Player player)
    {
        var otherPlayers = Game.instance.playerManager.GetOtherPlayers(player);
        int i = otherPlayers.Count;
        Player lastDefeatedPlayer = null;
        int highestGameTick = 0;
        while (i-- > 0)
        {
            var otherPlayer = otherPlayers[i];
            UnityEngine.Debug.LogFormat("-----otherPlayer.gameplayState: {0}, didConcede: {1}", otherPlayer.gameplayState, otherPlayer.didConcede);
            // Players who conceded are ignored. The strict comparison against a start of 0 means a
            // tick of 0 is never chosen, and on equal ticks the first one found wins. For example,
            // ticks 500 and 800 select the player at 800.
            if (otherPlayer.gameplayState == Player.GameplayState.Defeated && !otherPlayer.didConcede && otherPlayer.gameCompleteData.gameCompleteTick > highestGameTick)
            {
                highestGameTick = otherPlayer.gameCompleteData.gameCompleteTick;
                lastDefeatedPlayer = otherPlayer;
            }
        }

        if (lastDefeatedPlayer != null)
            return lastDefeatedPlayer.headquarters;

        // When no defeated player qualifies, the base null is returned.
        return base.GetFinalEntity(player);
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        return Lexicon.GetDescription(typeId, useEnglishOverride);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(numPlayersToDefeat, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out numPlayersToDefeat, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryFulfilMarketContractsInfo : ScenarioVictoryConditionInfo
{
    public override bool HasMet(Player player)
    {
        bool metAllContracts = false;
        foreach (var marketContract in Game.instance.marketData.activeContracts)
        {

        }

        return !metAllContracts;
    }

    public override Entity GetFinalEntity(Player player)
    {
        // Returns the first crashed colony ship whose recoveringPlayer is this player, or null
        // when there is none or the lookup finds no ships.
        if (Game.instance.TryGetFlorasById(FloraID.Crashed_Colony_Ship, out var crashedColonyShips))
        {
            foreach (var crashedColonyShip in crashedColonyShips)
            {
                if (((CrashedColonyShip)crashedColonyShip).recoveringPlayer == player)
                    return crashedColonyShip;
            }
        }

        return null;
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        return Lexicon.GetDescription(typeId, useEnglishOverride);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryHoldEntityInTerritoryInfo : ScenarioVictoryConditionInfo
{
    public EntityInfo.Type entityType;
    public int entityTypeId;
    public int amount = 1;

    public override bool HasMet(Player player)
    {
        int num = 0;

        // Only the FLORA entity type is handled, with entityTypeId read as a FloraID; any other
        // type gives false.
        if (entityType == EntityInfo.Type.FLORA && Game.instance.TryGetFlorasById((FloraID)entityTypeId, out var floras))
        {
            foreach (var flora in floras)
            {
                foreach (var tileLayer in flora.occupierData.additionalBaseLayers)
                {
                    if (tileLayer.parentTile.owner == player)
                    {
                        num++;
                        // The break counts each flora once, even if it covers several owned tiles.
                        // For example, with amount 2, flora A with three owned layers and flora B
                        // with one owned layer make a count of 2, which returns true.
                        break;
                    }
                }

                if (num >= amount)
                    return true;
            }
        }

        return false;
    }

    public override Entity GetFinalEntity(Player player)
    {
        // Returns the first flora with any layer on a tile the player owns, without checking
        // amount.
        if (entityType == EntityInfo.Type.FLORA && Game.instance.TryGetFlorasById((FloraID)entityTypeId, out var floras))
        {
            foreach (var flora in floras)
            {
                foreach (var tileLayer in flora.occupierData.additionalBaseLayers)
                {
                    if (tileLayer.parentTile.owner == player)
                        return flora;
                }
            }
        }

        return null;
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        return Lexicon.GetDescription(typeId, useEnglishOverride).Replace("<amount>", amount.ToString());
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Writes entity type, id, amount, then the base fields, in the order Deserialise reads
        // them.
        offset = DataEncoder.Encode(entityType, buffer, offset);
        offset = DataEncoder.Encode(entityTypeId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out entityType, buffer, offset);
        offset = DataEncoder.Decode(out entityTypeId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryItemHorderInfo : ScenarioVictoryConditionInfo
{
    public List<ItemStack> itemTypeIds;

    public override int Serialise(byte[] buffer, int offset)
    {
        // The item list is encoded ahead of the base fields, and DecodeList reads it back first.
        offset = DataEncoder.EncodeList(itemTypeIds, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList(out itemTypeIds, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryMostCashMoneyInfo : ScenarioVictoryConditionInfo
{
    /// <summary>
    /// Sets typeId; HasMet is not overridden, so for a player or a team it returns the base false.
    /// </summary>
    public ScenarioVictoryMostCashMoneyInfo()
    {
        typeId = ScenarioVictoryID.Most_Cash_Money;
    }

    public override ScenarioVictoryConditionInfo Clone()
    {
        return new ScenarioVictoryMostCashMoneyInfo { timeLimitTicks = timeLimitTicks, energyGenerationMultipler = energyGenerationMultipler };
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        return Lexicon.GetDescription(typeId, useEnglishOverride);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryMostVictoryPointsInfo : ScenarioVictoryConditionInfo
{
    /// <summary>
    /// Sets typeId; like the cash condition, it keeps the base HasMet, which returns false.
    /// </summary>
    public ScenarioVictoryMostVictoryPointsInfo()
    {
        typeId = ScenarioVictoryID.Most_Victory_Points;
    }

    public override ScenarioVictoryConditionInfo Clone()
    {
        return new ScenarioVictoryMostVictoryPointsInfo { timeLimitTicks = timeLimitTicks, energyGenerationMultipler = energyGenerationMultipler };
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        return Lexicon.GetDescription(typeId, useEnglishOverride);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryRecoverCrashedColonyShipInfo : ScenarioVictoryConditionInfo
{
    public override bool HasMet(Player player)
    {
        // The flag is set when any crashed ship is unrecovered or recovered by someone else, and
        // the result is its negation. So the method returns true only when every ship is recovered
        // by this player, or when the lookup finds no ships. For example, one ship recovered by
        // this player and one unrecovered gives false.
        bool metAllRecoveries = false;
        if (Game.instance.TryGetFlorasById(FloraID.Crashed_Colony_Ship, out var crashedColonyShips))
        {
            foreach (var crashedColonyShip in crashedColonyShips)
            {
                var boat = (CrashedColonyShip)crashedColonyShip;
                if (boat.recoveringPlayer == null || boat.recoveringPlayer != player)
                    metAllRecoveries = true;
            }
        }

        return !metAllRecoveries;
    }

    public override Entity GetFinalEntity(Player player)
    {
        // Returns the first crashed ship recovered by this player, or null.
        if (Game.instance.TryGetFlorasById(FloraID.Crashed_Colony_Ship, out var crashedColonyShips))
        {
            foreach (var crashedColonyShip in crashedColonyShips)
            {
                if (((CrashedColonyShip)crashedColonyShip).recoveringPlayer == player)
                    return crashedColonyShip;
            }
        }

        return null;
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        return Lexicon.GetDescription(typeId, useEnglishOverride);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryResearchedTechInfo : ScenarioVictoryConditionInfo
{
    public TechID techId;

    public override bool HasMet(Player player)
    {
        // Delegates to the player's research record; the final entity for this condition is always
        // the headquarters.
        return player.HasResearchedTech(techId);
    }

    public override Entity GetFinalEntity(Player player)
    {
        return player.headquarters;
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        // Replaces <tech> with the tech's display name.
        return Lexicon.GetDescription(typeId, useEnglishOverride).Replace("<tech>", CustomEnumExt.ToName(techId));
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(techId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out techId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryResourceStorageInfo : ScenarioVictoryConditionInfo
{
    public ItemID itemTypeId;
    public int amount = 1;

    public override bool HasMet(Player player)
    {
        int storedAmount = 0;
        // Keeps a running total across all of the player's storages and returns as soon as it
        // reaches amount. For example, with amount 60, storages holding 40 and 30 return true at
        // the second one.
        foreach (BuildingStorageData storageData in player.buildingStorageDatas)
        {
            storedAmount += storageData.GetStoredAmountOfItem(itemTypeId);
            if (storedAmount >= amount)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Repeats the running total and returns the building whose storage first brings the total to
    /// amount. For example, with amount 60 and storages holding 40, 30 and 50, it returns the
    /// second storage's building, even though the third holds more.
    /// </summary>
    public override Entity GetFinalEntity(Player player)
    {
        if (HasMet(player))
        {
            int storedAmount = 0;
            foreach (BuildingStorageData storageData in player.buildingStorageDatas)
            {
                storedAmount += storageData.GetStoredAmountOfItem(itemTypeId);
                if (storedAmount >= amount)
                    return storageData.building;
            }
        }

        return null;
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        return Lexicon.GetDescription(typeId, useEnglishOverride).Replace("<amount>", amount.ToString()).Replace("<resource>", CustomEnumExt.ToName(itemTypeId));
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryTraderReputationInfo : ScenarioVictoryConditionInfo
{
    public TraderReputation traderReputation;

    public override bool HasMet(Player player)
    {
        // The enum comparison with >= means any reputation at or above the target, in enum order,
        // meets the condition.
        return player.traderData.traderReputation >= traderReputation;
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        // The text is fixed here, not taken from the Lexicon, so useEnglishOverride has no effect.
        return "Trader reputation: " + CustomEnumExt.ToName(traderReputation);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(traderReputation, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out traderReputation, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}

public class ScenarioVictoryTutorialCompleteInfo : ScenarioVictoryConditionInfo
{
    public override bool HasMet(Player player)
    {
        return player.hasCompletedTutorial;
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        return "Complete tutorial";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}

/// <summary>
/// Victory points are measured as the player's cash amount.
/// </summary>
public class ScenarioVictoryVictoryPointsInfo : ScenarioVictoryConditionInfo
{
    public float targetAmount = 1000f;

    public ScenarioVictoryVictoryPointsInfo()
    {
        typeId = ScenarioVictoryID.Victory_Points;
    }

    public override ScenarioVictoryConditionInfo Clone()
    {
        return new ScenarioVictoryVictoryPointsInfo { targetAmount = targetAmount, timeLimitTicks = timeLimitTicks, energyGenerationMultipler = energyGenerationMultipler };
    }

    public override bool HasMet(Player player)
    {
        return player.cashMoneyData.GetAmount() >= targetAmount;
    }

    /// <summary>
    /// Sums cash over the team. For example, 400 plus 700 is 1100, which meets the default target
    /// of 1000; an empty team sums to 0.
    /// </summary>
    public override bool HasMet(Team team)
    {
        var totalCash = 0f;
        foreach (var player in team.players)
        {
            totalCash += player.cashMoneyData.GetAmount();
        }

        return totalCash >= targetAmount;
    }

    public override string GetDescription(bool useEnglishOverride = false)
    {
        // The target is written into <amount> using the cash display formatting.
        return Lexicon.GetDescription(typeId, useEnglishOverride).Replace("<amount>", targetAmount.ToCashMoneyDisplay());
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The target is written before the base fields and read back in the same order.
        offset = DataEncoder.Encode(targetAmount, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out targetAmount, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
