using UnityEngine;

/// <summary>
/// The grid of the build menu: what it shows (buildings, land routes, road bridges or tracks) and
/// the entry picked there.
/// </summary>
public class ConstructionBuildingGridUI : MonoBehaviour
{
    public enum Tab
    {
        _NONE,
        BUILDINGS,
        LAND_ROUTES,
        ROAD_BRIDGES,
        TRACKS
    }

    public Tab tab { get; private set; }
    public BuildingID selectedBuildingTypeId { get; private set; }
    public Age selectedAge { get; private set; }
    public LandRouteID selectedLandRouteTypeId { get; private set; }
    public RoadBridgeID selectedRoadBridgeTypeId { get; private set; }

    public void Clear()
    {
        tab = Tab._NONE;
        selectedBuildingTypeId = default(BuildingID);
        selectedAge = Age._NONE;
        selectedLandRouteTypeId = LandRouteID._None;
    }

    public void SelectBuilding(BuildingID typeId, Age age)
    {
        tab = Tab.BUILDINGS;
        selectedBuildingTypeId = typeId;
        selectedAge = age;
    }

    public void SelectLandRoute(LandRouteID typeId)
    {
        tab = Tab.LAND_ROUTES;
        selectedLandRouteTypeId = typeId;
    }

    public void SelectRoadBridge(RoadBridgeID typeId)
    {
        tab = Tab.ROAD_BRIDGES;
        selectedRoadBridgeTypeId = typeId;
    }

    public void ForceToTracks()
    {
        tab = Tab.TRACKS;
    }
}
