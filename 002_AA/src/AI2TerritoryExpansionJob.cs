using System.Collections.Generic;

/// <summary>
/// Grows the AI player's territory. Each pass weighs owned land tiles (every SAMPLE_STEP-th coord)
/// by the unclaimed land a watchtower there would take, keeps those that take any as
/// expansionTargets, and places a watchtower at the best-weighted one it can build near, reserving
/// that coord for territory. Nothing is placed while a watchtower is still under construction or before the
/// player makes every item it costs.
/// </summary>
public class AI2TerritoryExpansionJob : AI2Job
{
    private const int SAMPLE_STEP = 3;
    private const int BUILD_MAX_DISTANCE = 3;

    /// <summary>
    /// The targets of the last pass, best first.
    /// </summary>
    public List<AI2MilitaryExpansionTarget> expansionTargets = new List<AI2MilitaryExpansionTarget>();
    /// <summary>
    /// Where the last watchtower was placed, with its weighting as priority.
    /// </summary>
    private List<AITargetFloorTileLayer> placedTargets = new List<AITargetFloorTileLayer>();

    public override byte byteTypeId
    {
        get
        {
            return (byte)Type.TerritoryExpansion;
        }
        set
        {
        }
    }

    public override void OnPostDeserialise(AI2LogicData logicData)
    {
        base.OnPostDeserialise(logicData);
        foreach (AITargetFloorTileLayer target in placedTargets)
        {
            target.OnPostDeserialise();
        }
    }

    public override bool Process(ref AI2JobProcessLog processLog)
    {
        List<Building> underConstruction;
        if (player.buildingsConstructionDict.TryGetValue(BuildingID.Watchtower, out underConstruction) && underConstruction.Count > 0)
        {
            return true;
        }
        if (!logicData.MakesBuildingCosts(BuildingID.Watchtower))
        {
            return true;
        }
        ProcessTargets();
        HashSet<FloorIntVector2> reservedCoords = logicData.GetReservedCoords(BuildingID.Watchtower);
        foreach (AI2MilitaryExpansionTarget target in expansionTargets)
        {
            if (reservedCoords.Contains(target.coord))
            {
                continue;
            }
            if (logicData.TryBuildBuildingClosestToLayer(BuildingID.Watchtower, target.coord, BUILD_MAX_DISTANCE))
            {
                Building building = logicData.lastCreatedBuilding;
                AI2CoordReservationEntry entry = logicData.GetCoordReservationEntry();
                entry.type = AI2CoordReservationEntry.Type.Territory;
                entry.entity = building;
                logicData.ReserveCoord(target.coord, entry);
                AITargetFloorTileLayer placedTarget = new AITargetFloorTileLayer();
                placedTarget.layer = Game.instance.floorData.GetLandLayer(target.coord);
                placedTarget.priority = target.weighting;
                placedTargets.Add(placedTarget);
                Log("TERRITORY", target + " " + building);
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// Weighs the player's land and keeps the coords that would take land, best first.
    /// </summary>
    private void ProcessTargets()
    {
        expansionTargets.Clear();
        FloorData floorData = Game.instance.floorData;
        int range = GetOwnershipRange();
        for (int y = 0; y < floorData.height; y += SAMPLE_STEP)
        {
            for (int x = 0; x < floorData.width; x += SAMPLE_STEP)
            {
                FloorIntVector2 coord = new FloorIntVector2(x, y);
                FloorTile tile = floorData.GetFloorTile(coord);
                if (tile == null || tile.owner != player || floorData.GetLandLayer(coord) == null)
                {
                    continue;
                }
                AI2MilitaryExpansionTarget target = new AI2MilitaryExpansionTarget();
                target.coord = coord;
                target.weighting = CountUnclaimedLand(floorData, coord, range);
                if (target.weighting <= 0)
                {
                    continue;
                }
                int index = expansionTargets.FindIndex(_t => _t.weighting < target.weighting);
                expansionTargets.Insert(index < 0 ? expansionTargets.Count : index, target);
            }
        }
    }

    private int GetOwnershipRange()
    {
        BuildingMilitaryDataInfo militaryInfo = BuildingID.Watchtower.ToInfo().GetAgeCompInfo<BuildingMilitaryDataInfo>(Age.LEVEL_1);
        return militaryInfo != null ? militaryInfo.ownershipRange : 0;
    }

    /// <summary>
    /// Land tiles within range of coord that nobody owns.
    /// </summary>
    private int CountUnclaimedLand(FloorData floorData, FloorIntVector2 coord, int range)
    {
        int count = 0;
        for (int y = -range; y <= range; y++)
        {
            for (int x = -range; x <= range; x++)
            {
                FloorIntVector2 checkCoord = coord + new FloorIntVector2(x, y);
                if (x * x + y * y > range * range || !floorData.IsInBounds(checkCoord))
                {
                    continue;
                }
                if (floorData.GetFloorTile(checkCoord).owner == null && floorData.GetLandLayer(checkCoord) != null)
                {
                    count++;
                }
            }
        }
        return count;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(placedTargets, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList(out placedTargets, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
