/*
 * Finds the AI player's coast and puts its first boat buildings there. Each call scans
 * ROWS_PER_PROCESS rows of the map for land tiles the player owns that border the sea; when the
 * scan reaches the last row, coastCoords is replaced with what it found and the scan starts over.
 * With coast known, a player with no fishing hut gets one beside the coast, and once
 * BOAT_BUILDING_1 is researched a player with no boat yard gets one. One coast coord is tried per
 * call, taking them in turn.
 */
using System.Collections.Generic;

public class AI2CheckBoatBuildingsJob : AI2Job
{
    private const int ROWS_PER_PROCESS = 16;
    private const int BUILD_MAX_DISTANCE = 3;

    /// <summary>
    /// The player's coast tiles found by the last complete scan; AITechResearchWeighting values
    /// boat building only while there are some.
    /// </summary>
    public List<FloorIntVector2> coastCoords = new List<FloorIntVector2>();
    /// <summary>
    /// Coast found so far by the scan in progress.
    /// </summary>
    private List<FloorIntVector2> scanCoastCoords = new List<FloorIntVector2>();
    private int scanRow;
    private int buildTryIndex;

    public override byte byteTypeId
    {
        get
        {
            return (byte)Type.CheckBoatBuildings;
        }
        set
        {
        }
    }

    public override bool Process(ref AI2JobProcessLog processLog)
    {
        ScanRows();

        if (coastCoords.Count == 0)
        {
            return true;
        }
        buildTryIndex = (buildTryIndex + 1) % coastCoords.Count;
        FloorIntVector2 coastCoord = coastCoords[buildTryIndex];

        if (!HasBuilding(BuildingID.Fishing_Hut))
        {
            if (logicData.TryBuildBuildingClosestToLayer(BuildingID.Fishing_Hut, coastCoord, BUILD_MAX_DISTANCE) && processLog.shouldLog)
            {
                processLog.AddMessage("fishing hut near " + coastCoord);
            }
        }
        else if (player.HasResearchedTech(TechID.BOAT_BUILDING_1) && !HasBuilding(BuildingID.Boat_Yard))
        {
            if (logicData.TryBuildBuildingClosestToLayer(BuildingID.Boat_Yard, coastCoord, BUILD_MAX_DISTANCE) && processLog.shouldLog)
            {
                processLog.AddMessage("boat yard near " + coastCoord);
            }
        }
        return true;
    }

    private bool HasBuilding(BuildingID buildingTypeId)
    {
        List<Building> buildings;
        return player.buildingsDict.TryGetValue(buildingTypeId, out buildings) && buildings.Count > 0;
    }

    private void ScanRows()
    {
        FloorData floorData = Game.instance.floorData;
        int endRow = System.Math.Min(scanRow + ROWS_PER_PROCESS, floorData.height);
        for (; scanRow < endRow; scanRow++)
        {
            for (int x = 0; x < floorData.width; x++)
            {
                FloorIntVector2 coord = new FloorIntVector2(x, scanRow);
                if (IsCoast(floorData, coord))
                {
                    scanCoastCoords.Add(coord);
                }
            }
        }
        if (scanRow >= floorData.height)
        {
            List<FloorIntVector2> found = scanCoastCoords;
            scanCoastCoords = coastCoords;
            scanCoastCoords.Clear();
            coastCoords = found;
            scanRow = 0;
        }
    }

    private bool IsCoast(FloorData floorData, FloorIntVector2 coord)
    {
        FloorTile tile = floorData.GetFloorTile(coord);
        if (tile == null || tile.owner != player || tile.GetLandLayer() == null || tile.GetTopWaterLayer() != null)
        {
            return false;
        }
        foreach (FloorIntVector2 direction in FloorIntVector2.directions)
        {
            FloorTileLayer waterLayer = floorData.GetTopWaterLayer(coord + direction);
            if (waterLayer != null && waterLayer.isSea)
            {
                return true;
            }
        }
        return false;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(coastCoords, buffer, offset);
        offset = DataEncoder.EncodeList(scanCoastCoords, buffer, offset);
        offset = DataEncoder.Encode(scanRow, buffer, offset);
        offset = DataEncoder.Encode(buildTryIndex, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList(out coastCoords, buffer, offset);
        offset = DataEncoder.DecodeList(out scanCoastCoords, buffer, offset);
        offset = DataEncoder.Decode(out scanRow, buffer, offset);
        offset = DataEncoder.Decode(out buildTryIndex, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
