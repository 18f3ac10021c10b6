/*
 * Keeps the build menu's current tab and picked entry, and draws its category toggles and building
 * icons from the codex. Draw rebuilds every toggle and icon, wiring each toggle to ShowCategory
 * and each icon to SelectBuilding. SelectBuilding alone hands the choice to the input manager; the
 * land route, road bridge and track selections only record the tab and id. ClearDrawn destroys
 * what Draw made, and Clear also resets the selection.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The grid of the build menu: what it shows (buildings, land routes, road bridges or tracks) and
/// the entry picked there. Shown, it draws a category toggle per building category and an icon per
/// buildable definition; a category toggle shows that category's icons, an icon picks its building
/// and puts the input in its placement.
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

    /// <summary>
    /// Set only by the Select methods, ForceToTracks and Clear.
    /// </summary>
    public Tab tab { get; private set; }
    public BuildingID selectedBuildingTypeId { get; private set; }
    public Age selectedAge { get; private set; }
    public LandRouteID selectedLandRouteTypeId { get; private set; }
    public RoadBridgeID selectedRoadBridgeTypeId { get; private set; }

    public Transform groupHolderTfm;
    public GameSubMenuBuildingGroup groupPrefab;
    public Transform iconHolderTfm;
    public GameSubMenuBuildingIcon iconPrefab;

    public Building.Category currentCategory { get; private set; }
    public List<GameSubMenuBuildingGroup> groups { get; } = new List<GameSubMenuBuildingGroup>();
    public List<GameSubMenuBuildingIcon> icons { get; } = new List<GameSubMenuBuildingIcon>();

    public void Draw()
    {
        // Destroying the previous toggles and icons first means calling Draw again does not
        // duplicate them.
        ClearDrawn();
        foreach (Building.Category category in System.Enum.GetValues(typeof(Building.Category)))
        {
            // None gets no toggle, matching the icon loop, which skips buildings of that category.
            if (category == Building.Category.None)
            {
                continue;
            }
            GameSubMenuBuildingGroup group = Instantiate(groupPrefab, groupHolderTfm);
            group.Init(category);
            // The listeners act only when a toggle turns on; turning one off does nothing.
            group.mainTgl.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    ShowCategory(group.buildingCategory);
                }
            });
            groups.Add(group);
        }
        // Unavailable buildings, such as those a mod disabled, get no icon.
        foreach (BuildingInfo buildingInfo in Game.instance.codex.buildings)
        {
            if (!buildingInfo.isAvailable || buildingInfo.category == Building.Category.None)
            {
                continue;
            }
            GameSubMenuBuildingIcon icon = Instantiate(iconPrefab, iconHolderTfm);
            icon.Init(buildingInfo);
            icon.mainTgl.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    SelectBuilding(icon.buildingInfo.typeId, GetFirstAge(icon.buildingInfo));
                }
            });
            icons.Add(icon);
        }
        // Starts on the first toggle made, the first category in enum order after None, which
        // hides the icons of every other category.
        ShowCategory(groups[0].buildingCategory);
    }

    public void ShowCategory(Building.Category category)
    {
        currentCategory = category;
        foreach (GameSubMenuBuildingIcon icon in icons)
        {
            icon.gameObject.SetActive(icon.buildingInfo.category == category);
        }
    }

    private static Age GetFirstAge(BuildingInfo buildingInfo)
    {
        // Returns the lowest age the building has from LEVEL_1 to LEVEL_5. With ages LEVEL_2 and
        // LEVEL_3 it gives LEVEL_2; with none in range it falls back to LEVEL_1.
        for (Age age = Age.LEVEL_1; age <= Age.LEVEL_5; age++)
        {
            if (buildingInfo.HasAge(age))
            {
                return age;
            }
        }
        return Age.LEVEL_1;
    }

    private void ClearDrawn()
    {
        foreach (GameSubMenuBuildingGroup group in groups)
        {
            Destroy(group.gameObject);
        }
        foreach (GameSubMenuBuildingIcon icon in icons)
        {
            Destroy(icon.gameObject);
        }
        groups.Clear();
        icons.Clear();
    }

    public void Clear()
    {
        tab = Tab._NONE;
        selectedBuildingTypeId = default(BuildingID);
        selectedAge = Age._NONE;
        selectedLandRouteTypeId = LandRouteID._None;
        ClearDrawn();
    }

    public void SelectBuilding(BuildingID typeId, Age age)
    {
        tab = Tab.BUILDINGS;
        selectedBuildingTypeId = typeId;
        selectedAge = age;
        // The building input state gets the type and age before the switch into building mode.
        InputManager.instance.GetInputState<InputBuildingState>(InputManager.InputMode.BUILDING).ChangeBuilding(typeId, age);
        InputManager.instance.SwitchInputMode(InputManager.InputMode.BUILDING);
    }

    public void SelectLandRoute(LandRouteID typeId)
    {
        // Only records the choice; the input mode is not changed here.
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
