using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers on the game's id enums: the registered definition of an id (ToInfo), display names and
/// type tests. Definitions come from the running game's codex, or, before a game has one, from a
/// codex built once from the registries. Type tests that the id alone can't answer read the
/// building's definition: a building is a storage building when one of its levels has temporary
/// storage, a trade building when it has a trade terminal, and so on.
/// </summary>
public static class CustomEnumExt
{
    static readonly string[] ageNumerals = { "", "I", "II", "III", "IV", "V" };

    static Codex registryCodex;

    static Codex codex
    {
        get
        {
            if (Game.instance != null && Game.instance.codex != null)
            {
                return Game.instance.codex;
            }
            if (registryCodex == null)
            {
                registryCodex = new Codex();
                registryCodex.Init();
            }
            return registryCodex;
        }
    }

    #region Definitions

    public static BuildingInfo ToInfo(this BuildingID id) { return codex.GetBuildingInfo(id); }

    public static StructureInfo ToInfo(this StructureID id) { return codex.GetStructureInfo(id); }

    public static TechInfo ToInfo(this TechID id) { return codex.GetTechInfo(id); }

    public static FloraInfo ToInfo(this FloraID id) { return codex.GetFloraInfo(id); }

    public static AA.BoatInfo ToInfo(this BoatID id) { return codex.GetBoatInfo(id); }

    public static WaterContentInfo ToInfo(this WaterContentID id) { return codex.GetWaterContentInfo(id); }

    /// <summary>
    /// Track pieces are fixed data kept by TrackInfo, not in the codex.
    /// </summary>
    public static TrackInfo ToInfo(this TrackID id) { return TrackInfo.Get(id); }

    static LandRouteInfo ToInfo(this LandRouteID id)
    {
        return (LandRouteInfo)codex.GetEntityInfo(EntityInfo.Type.LAND_ROUTE, (byte)id);
    }

    #endregion

    #region Names

    /// <summary>
    /// "Level 1" to "Level 5"; empty for _NONE.
    /// </summary>
    public static string ToName(this Age age)
    {
        return age == Age._NONE ? "" : ReusableData.FormatString("Level {0}", (int)age);
    }

    /// <summary>
    /// The level as a Roman numeral, "I" to "V"; empty for _NONE.
    /// </summary>
    public static string ToShort(this Age age)
    {
        int level = (int)age;
        return level >= 0 && level < ageNumerals.Length ? ageNumerals[level] : level.ToString();
    }

    public static string ToName(this BuildingID id) { return ToDisplayName(id); }

    public static string ToName(this UnitID id) { return ToDisplayName(id); }

    public static string ToName(this ItemID id) { return ToDisplayName(id); }

    public static string ToName(this TechID id) { return ToDisplayName(id); }

    public static string ToName(this FloraID id) { return ToDisplayName(id); }

    public static string ToName(this BoatID id) { return ToDisplayName(id); }

    public static string ToName(this StructureID id) { return ToDisplayName(id); }

    public static string ToName(this WaterContentID id) { return ToDisplayName(id); }

    public static string ToName(this NaturalResourceID id) { return ToDisplayName(id); }

    public static string ToName(this UtilityID id) { return ToDisplayName(id); }

    public static string ToName(this LandRouteID id) { return ToDisplayName(id); }

    public static string ToName(this TraderReputation reputation) { return ToDisplayName(reputation); }

    /// <summary>
    /// A key's name as words: LeftShift gives "Left Shift".
    /// </summary>
    public static string ToName(this UnityEngine.KeyCode key) { return ToDisplayName(key); }

    public static string GetName(this ScenarioID id) { return ToDisplayName(id); }

    public static string GetName(this ScenarioDifficulty difficulty) { return ToDisplayName(difficulty); }

    public static string GetName(this StartHeightID id) { return ToDisplayName(id); }

    public static string GetName(this Steamworks.EUGCQuery sortType) { return ToDisplayName(sortType); }

    /// <summary>
    /// An id's name as words: "IRON_ORE" gives "Iron Ore", "Sheep_Farm" "Sheep Farm", "DeepSea"
    /// "Deep Sea", and a Steam name such as "k_EUGCQuery_RankedByVote" "Ranked By Vote".
    /// </summary>
    static string ToDisplayName(Enum id)
    {
        string name = id.ToString();
        if (name.StartsWith("k_E", StringComparison.Ordinal))
        {
            name = name.Substring(name.LastIndexOf('_') + 1);
        }
        StringBuilder sb = new StringBuilder(name.Length + 4);
        foreach (string word in name.Split('_'))
        {
            if (word.Length == 0)
            {
                continue;
            }
            if (sb.Length > 0)
            {
                sb.Append(' ');
            }
            int letters = 0;
            bool isUpper = true;
            foreach (char c in word)
            {
                if (char.IsLetter(c))
                {
                    letters++;
                    isUpper &= char.IsUpper(c);
                }
            }
            if (isUpper && letters > 1)
            {
                sb.Append(word[0]).Append(word.Substring(1).ToLowerInvariant());
                continue;
            }
            for (int i = 0; i < word.Length; i++)
            {
                if (i > 0 && char.IsUpper(word[i]) && char.IsLower(word[i - 1]))
                {
                    sb.Append(' ');
                }
                sb.Append(word[i]);
            }
        }
        return sb.ToString();
    }

    #endregion

    #region Type tests

    /// <summary>The AI difficulty a sandbox setting plays at; with the AI off, opponents are casual.</summary>
    public static ScenarioDifficulty ToDifficulty(this GameSettingAI setting)
    {
        switch (setting)
        {
            case GameSettingAI.HARD:
                return ScenarioDifficulty.HARD;
            case GameSettingAI.NORMAL:
                return ScenarioDifficulty.NORMAL;
            default:
                return ScenarioDifficulty.CASUAL;
        }
    }

    public static Age ToNextAge(this Age age)
    {
        return age >= Age.LEVEL_5 ? Age._NONE : age + 1;
    }

    public static bool IsMonument(this BuildingID buildingTypeId)
    {
        return buildingTypeId == BuildingID.Monument || buildingTypeId == BuildingID.Monument_Small
            || buildingTypeId == BuildingID.Monument_Medium || buildingTypeId == BuildingID.Monument_Large;
    }

    public static bool IsSheepFarm(this BuildingID id) { return id == BuildingID.Sheep_Farm; }

    public static bool IsCowFarm(this BuildingID id) { return id == BuildingID.Cow_Farm; }

    public static bool IsWheatFarm(this BuildingID id) { return id == BuildingID.Wheat_Farm; }

    public static bool IsHarbour(this BuildingID id)
    {
        return id == BuildingID.Harbour || id == BuildingID.Harbour_Large || id == BuildingID.Harbour_Beach_Landing;
    }

    /// <summary>
    /// A building with temporary storage, whose storage rules the player sets.
    /// </summary>
    public static bool IsStorageBuilding(this BuildingID id) { return HasComponent<BuildingStorageTemporaryDataInfo>(id); }

    public static bool IsTradeBuilding(this BuildingID id) { return HasComponent<BuildingTradeTerminalDataInfo>(id); }

    public static bool IsAlliedTradeBuilding(this BuildingID id) { return HasComponent<BuildingAlliedTradeTerminalDataInfo>(id); }

    public static bool IsTreePlanter(this BuildingID id) { return HasComponent<BuildingProductionForestryDataInfo>(id); }

    public static bool IsTreeChopper(this BuildingID id) { return HasComponent<BuildingProductionLumberjackDataInfo>(id); }

    /// <summary>
    /// A mine over a mountain deposit, which runs out of natural resources.
    /// </summary>
    public static bool IsMine(this BuildingID id) { return HasComponent<BuildingProductionMountainMineDataInfo>(id); }

    /// <summary>
    /// A building that blesses the target buildings the player picks.
    /// </summary>
    public static bool IsChurch(this BuildingID id) { return HasComponent<BuildingProductionBlessingBestowerDataInfo>(id); }

    /// <summary>
    /// True when the building's definition, for all levels or some level, has a component of type T.
    /// </summary>
    static bool HasComponent<T>(BuildingID id) where T : EntityDataComponentInfo
    {
        BuildingInfo info = id.ToInfo();
        if (info == null)
        {
            return false;
        }
        if (info.componentInfos != null && info.componentInfos.Exists(_info => _info is T))
        {
            return true;
        }
        foreach (List<EntityDataComponentInfo> componentInfos in info.ageComponentsDict.Values)
        {
            if (componentInfos != null && componentInfos.Exists(_info => _info is T))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An item that mines and collectors take from a natural resource deposit.
    /// </summary>
    public static bool IsNaturalResource(this ItemID id)
    {
        return codex.GetNaturalResourceByItemTypeId(id) != NaturalResourceID._NONE;
    }

    public static bool IsPath(this LandRouteID id)
    {
        LandRouteInfo info = id.ToInfo();
        return info != null && info.routeType == LandRoute.RouteType.Path;
    }

    public static bool IsRoad(this LandRouteID id)
    {
        LandRouteInfo info = id.ToInfo();
        return info != null && info.routeType == LandRoute.RouteType.Road;
    }

    /// <summary>
    /// Scenarios that ship with the game, named by their scenario id.
    /// </summary>
    public static bool IsCore(this ScenarioGame.Type type)
    {
        return type == ScenarioGame.Type.Core || type == ScenarioGame.Type.Core_DLC1
            || type == ScenarioGame.Type.Core_Multiplayer || type == ScenarioGame.Type.Core_Multiplayer_Coop1;
    }

    /// <summary>
    /// The kind of a shipped scenario: the DLC1 ids (SCENARIO_DLC1_A to SCENARIO_DLC1_EDITOR_A),
    /// the co-op campaign, the multiplayer map, the random map; every other id is a core scenario.
    /// </summary>
    public static ScenarioGame.Type GetScenarioGameType(this ScenarioID id)
    {
        if (id >= ScenarioID.SCENARIO_DLC1_A && id <= ScenarioID.SCENARIO_DLC1_EDITOR_A)
        {
            return ScenarioGame.Type.Core_DLC1;
        }
        switch (id)
        {
            case ScenarioID.SCENARIO_MPCOOP1_A:
                return ScenarioGame.Type.Core_Multiplayer_Coop1;
            case ScenarioID.SCENARIO_MP_A:
                return ScenarioGame.Type.Core_Multiplayer;
            case ScenarioID._RANDOM:
                return ScenarioGame.Type.Random;
            default:
                return ScenarioGame.Type.Core;
        }
    }

    /// <summary>
    /// The bridge a track piece is laid on: the bridge type named like the piece, else none.
    /// </summary>
    public static BridgeID ToBridgeTypeId(this TrackID id)
    {
        return Enum.TryParse(id.ToString(), out BridgeID bridgeTypeId) ? bridgeTypeId : BridgeID._NONE;
    }

    #endregion

    #region Colours

    /// <summary>
    /// The player colour's primary colour, as GlobalAssetManager registers it (white until then).
    /// </summary>
    public static Color ToColour1(this PlayerColourId id)
    {
        return ResourceSingleton<GlobalAssetManager>.Instance.playerColourPrimaryColDict.TryGetValue(id, out Color colour) ? colour : Color.white;
    }

    public static Color ToColour2(this PlayerColourId id)
    {
        return ResourceSingleton<GlobalAssetManager>.Instance.playerColourSecondaryColDict.TryGetValue(id, out Color colour) ? colour : Color.white;
    }

    /// <summary>
    /// The colour that stands for the player: its primary colour.
    /// </summary>
    public static Color ToColour(this PlayerColourId id) { return id.ToColour1(); }

    #endregion
}
