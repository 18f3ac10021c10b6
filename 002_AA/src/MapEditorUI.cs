using System.Collections.Generic;
using MiroRix.UI;
using UnityEngine;

/// <summary>
/// The map editor's UI root. It keeps one in-world label per fixed overlay coord of the edited
/// scenario (the grid outline itself is drawn by ScenarioData), and carries the editor options the
/// sculpt tools read.
/// </summary>
public class MapEditorUI : MonoBehaviour
{
    public static MapEditorUI instance;

    /// <summary>
    /// While on, sculpting also repaints the terrain type to suit the new heights.
    /// </summary>
    public bool isAutoTerrain = true;

    private readonly Dictionary<FloorIntVector2, InWorldFixedCoordOverlayUI> coordOverlays = new Dictionary<FloorIntVector2, InWorldFixedCoordOverlayUI>();

    void Awake()
    {
        instance = this;
    }

    public void AddCoordOverlay(PlayerFixedOverlayCoordEntry entry)
    {
        if (coordOverlays.TryGetValue(entry.coord, out InWorldFixedCoordOverlayUI overlay))
        {
            overlay.Init(entry);
            return;
        }
        overlay = ResourceSingleton<AssetPoolManager>.Instance.Get<InWorldFixedCoordOverlayUI>();
        overlay.Init(entry);
        overlay.Activate(GameUI.instance.inWorldOverlayHolder);
        coordOverlays.Add(entry.coord, overlay);
    }

    public void RemoveCoordOverlay(FloorIntVector2 coord)
    {
        if (coordOverlays.TryGetValue(coord, out InWorldFixedCoordOverlayUI overlay))
        {
            coordOverlays.Remove(coord);
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(overlay);
        }
    }

    /// <summary>
    /// The entry's display or colour type changed.
    /// </summary>
    public void UpdateFixedCoordOverlay(PlayerFixedOverlayCoordEntry entry)
    {
        if (coordOverlays.TryGetValue(entry.coord, out InWorldFixedCoordOverlayUI overlay))
        {
            overlay.Init(entry);
        }
    }

    /// <summary>
    /// The coord's ground height changed: the label follows it.
    /// </summary>
    public void RefreshCoordOverlay(FloorIntVector2 coord)
    {
        if (coordOverlays.TryGetValue(coord, out InWorldFixedCoordOverlayUI overlay))
        {
            overlay.RefreshPosition();
        }
    }

    /// <summary>
    /// Editor hot keys that pick a tool.
    /// </summary>
    public void ReceiveHotkey(HotKeyID hotKeyId)
    {
        switch (hotKeyId)
        {
            case HotKeyID.MapEditorSelectPaintFlora:
                InputManager.instance.SwitchInputMode(InputManager.InputMode.GOD_PAINT_FLORA);
                break;
            case HotKeyID.MapEditorSelectPaintNaturalResources:
                InputManager.instance.SwitchInputMode(InputManager.InputMode.GOD_PAINT_NATURAL_RESOURCES);
                break;
        }
    }

    /// <summary>
    /// Asks for the sandbox rules to test the edited map with; that window saves and plays it.
    /// </summary>
    public void TestScenario()
    {
        WindowManager.instance.OpenWindow<TestScenarioSandboxWindow>(new TestScenarioSandboxWindow.Param
        {
            mode = TestScenarioSandboxWindow.Mode.MapEditor
        });
    }
}
