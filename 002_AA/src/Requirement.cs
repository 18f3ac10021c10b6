using System;
using System.Collections.Generic;

/// <summary>
/// One condition on a building, structure, tech or tile: what kind it is (type), the id it refers to
/// (targetId: a tech, building, terrain, ...), how many are needed (amount) and, for the category
/// checks, the set of ids that satisfy it (matchIdHash).
/// </summary>
[Serializable]
public class Requirement : ISerialisable
{
    public Type type;
    public int targetId;
    public int amount;
    public HashSet<int> matchIdHash;

    /// <summary>
    /// True when the player meets every requirement; a null list has none.
    /// </summary>
    public static bool CheckRequirements(Player player, List<Requirement> requirements, FloorTileLayer layer = null)
    {
        if (requirements != null)
        {
            foreach (Requirement requirement in requirements)
            {
                if (!CheckRequirement(player, layer, requirement))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Judges what a player must have (a tech, a trader reputation, buildings, roads, sheep fields,
    /// forestry tiles: at least amount, or one when amount is 0) and, given a layer, its terrain
    /// (Terrain_Type, IsTerrainCategory), whether another player owns it (OtherOwner) and whether
    /// it holds fish. A _NONE requirement is always met, and so is Special_Tile, which only marks the
    /// footprint tile a tower stands on. The other kinds describe a footprint tile
    /// relative to the building placed on it (slopes, mine occupiers): the placement
    /// check judges those, so here, like a terrain kind without a layer, they count as unmet.
    /// </summary>
    public static bool CheckRequirement(Player player, FloorTileLayer layer, Requirement requirement)
    {
        int needed = Math.Max(requirement.amount, 1);
        switch (requirement.type)
        {
            case Type._NONE:
            case Type.Special_Tile:
                return true;
            case Type.Tech_Researched:
                return player.HasResearchedTech((TechID)requirement.targetId);
            case Type.Trade_Reputation:
                return player.traderData.HasReachedReputation((TraderReputation)requirement.targetId);
            case Type.Has_Buildings:
                player.buildingCountDict.TryGetValue((BuildingID)requirement.targetId, out int count);
                return count >= needed;
            case Type.Has_Constructed_Buildings:
                player.buildingsDict.TryGetValue((BuildingID)requirement.targetId, out List<Building> constructed);
                return constructed != null && constructed.Count >= needed;
            case Type.Road_Count:
                return player.landRoutes.FindAll(_route => _route.routeType == LandRoute.RouteType.Road).Count >= needed;
            case Type.Has_Sheep_Fields:
            case Type.Has_Forestry_Tiles:
                return CountFieldTiles(player, requirement.type) >= needed;
            case Type.Terrain_Type:
                return layer != null && layer.terrainType1 == (TerrainId)requirement.targetId;
            case Type.IsTerrainCategory:
                return layer != null && requirement.matchIdHash != null && requirement.matchIdHash.Contains((int)layer.terrainCategory1);
            case Type.OtherOwner:
                return layer != null && layer.parentTile.owner != null && layer.parentTile.owner != player && layer.parentTile.owner != Player.noone;
            case Type.Fish:
                return layer != null && layer.environmentOccupiers.Exists(_entity => _entity is WaterContent);
            default:
                return false;
        }
    }

    /// <summary>
    /// The player's sheep fields, or the tiles its tree planters are given to work.
    /// </summary>
    static int CountFieldTiles(Player player, Type type)
    {
        int count = 0;
        foreach (Building building in player.buildings)
        {
            if (type == Type.Has_Sheep_Fields && building.structuresData != null)
            {
                count += building.structuresData.structures.FindAll(_structure => _structure.typeId == StructureID.Sheep_Field).Count;
            }
            else if (type == Type.Has_Forestry_Tiles && building.priorityLayersData != null && building.typeId.IsTreePlanter())
            {
                count += building.priorityLayersData.GetLayers().Count;
            }
        }
        return count;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("Requirement[{0}, targetId:{1}, amount:{2}]", type, targetId, amount);
    }

    /// <summary>
    /// Writes type, targetId, amount, then matchIdHash (null kept as null).
    /// </summary>
    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(type, buffer, offset);
        offset = DataEncoder.Encode(targetId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        offset = DataEncoder.EncodeNullable(matchIdHash, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out type, buffer, offset);
        offset = DataEncoder.Decode(out targetId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);
        offset = DataEncoder.DecodeNullable(out matchIdHash, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Saved as numbers: add new kinds at the end.
    /// </summary>
    public enum Type
    {
        _NONE,
        Tech_Researched,
        Terrain_Type,
        IsTerrainCategory,
        Special_Tile,
        Fish,
        OtherOwner,
        Mountain_Mine_Occupier,
        Trade_Reputation,
        Wheat_Field_Slope,
        Sheep_Field_Slope,
        Cow_Field_Slope,
        Orchard_Field_Slope,
        Has_Buildings,
        Has_Constructed_Buildings,
        Has_Sheep_Fields,
        Has_Forestry_Tiles,
        Road_Count,
    }
}
