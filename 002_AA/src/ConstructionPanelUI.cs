using UnityEngine;

/// <summary>
/// The build menu. Control-click on one of the player's things jumps here with the same type
/// picked (JumpTo*); picking a road or path also enters its input mode with that route type, and
/// the track hotkey enters track mode with the track tab shown. Reload, after a (re)loaded codex,
/// closes the menu and forgets the pick.
/// </summary>
public class ConstructionPanelUI : MonoBehaviour
{
    public enum Mode
    {
        _NONE,
        Build
    }

    public GameObject mainGrp;
    public ConstructionBuildingGridUI buildingGridUI;

    public Mode mode { get; private set; }

    public void Reload()
    {
        buildingGridUI.Clear();
        ForceToMode(Mode._NONE);
    }

    public void ForceToMode(Mode mode)
    {
        this.mode = mode;
        mainGrp.SetActive(mode != Mode._NONE);
        if (mode != Mode._NONE && buildingGridUI.icons.Count == 0)
        {
            buildingGridUI.Draw();
        }
    }

    public void JumpToBuild(BuildingID buildingTypeId, Age age)
    {
        ForceToMode(Mode.Build);
        buildingGridUI.SelectBuilding(buildingTypeId, age);
    }

    public void JumpToLandRoute(LandRouteID landRouteTypeId)
    {
        ForceToMode(Mode.Build);
        buildingGridUI.SelectLandRoute(landRouteTypeId);
        // InputRoadState derives from InputPathState, so both take the route type the same way.
        InputManager.InputMode inputMode = landRouteTypeId.IsRoad() ? InputManager.InputMode.ROAD : InputManager.InputMode.PATH;
        InputManager.instance.GetInputState<InputPathState>(inputMode).SetRouteType(landRouteTypeId);
        InputManager.instance.SwitchInputMode(inputMode);
    }

    public void JumpToRoadBridge(RoadBridgeID roadBridgeTypeId)
    {
        ForceToMode(Mode.Build);
        buildingGridUI.SelectRoadBridge(roadBridgeTypeId);
    }

    public void ReceiveHotkey(HotKeyID hotKeyId)
    {
        if (hotKeyId == HotKeyID.SelectionTrack)
        {
            InputManager.instance.SwitchInputMode(InputManager.InputMode.TRACK);
            ForceToMode(Mode.Build);
            buildingGridUI.ForceToTracks();
        }
    }
}
