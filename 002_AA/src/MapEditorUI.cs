using System.Collections.Generic;
using MiroRix;
using MiroRix.UI;
using TMPro;
using UnityEngine;

/// <summary>
/// The map editor's UI root. While a map is edited it shows the tool bar: each tool button switches
/// the input mode to its GOD_* state and opens the tool's panel or row of choices; the menu button
/// and Escape open the scenario menu. It keeps one in-world label per fixed overlay coord of the
/// edited scenario (the grid outline itself is drawn by ScenarioData), and carries the editor
/// options the sculpt tools read.
/// </summary>
public class MapEditorUI : MonoBehaviour
{
    public static MapEditorUI instance;

    /// <summary>
    /// While on, sculpting also repaints the terrain type to suit the new heights.
    /// </summary>
    public bool isAutoTerrain = true;

    [Header("Tool bar")]
    public GameObject mainGrp;
    public TMP_InputField titleIpt;

    [Header("Tool panels")]
    public ScenarioBlockSculptPanel blockSculptPanel;
    public ScenarioClearEntitiesPanel clearEntitiesPanel;
    public ScenarioFishPanel fishPanel;
    public ScenarioCliffsPanel cliffsPanel;
    public ScenarioDetailPanel detailPanel;
    public MapEditorMapOverviewPanelUI mapOverviewPanelUI;

    [Header("Tool rows")]
    public Transform sculptIconHolderTfm;
    public GameSubMenuSculptIcon sculptIconTemplate;
    public Transform terrainIconHolderTfm;
    public GameSubMenuGodPaintTerrainIcon terrainIconTemplate;
    public Transform floraIconHolderTfm;
    public GameSubMenuGodPaintFloraIcon floraIconTemplate;
    public Transform naturalResourcesIconHolderTfm;
    public GameSubMenuGodPaintNaturalResourcesIcon naturalResourcesIconTemplate;

    private readonly Dictionary<FloorIntVector2, InWorldFixedCoordOverlayUI> coordOverlays = new Dictionary<FloorIntVector2, InWorldFixedCoordOverlayUI>();
    private bool isEditing;
    private int inputModeFrame = -1;
    private bool isEscapeForMenu;

    void Awake()
    {
        instance = this;
        // The tool bar, panels and rows start closed, as in the scene.
        mainGrp.SetActive(false);
        CloseToolPanels();
        sculptIconTemplate.gameObject.SetActive(false);
        terrainIconTemplate.gameObject.SetActive(false);
        floraIconTemplate.gameObject.SetActive(false);
        naturalResourcesIconTemplate.gameObject.SetActive(false);
        DrawIcons();
        InputManager.onInputModeUpdated += InputManager_onInputModeUpdated;
    }

    void OnDestroy()
    {
        InputManager.onInputModeUpdated -= InputManager_onInputModeUpdated;
    }

    /// <summary>
    /// Back in select mode (Escape or right click), the tool's panel closes: it acts on its tool's state.
    /// </summary>
    private void InputManager_onInputModeUpdated(InputManager.InputMode inputMode, InputManager.InputMode prevMode)
    {
        inputModeFrame = Time.frameCount;
        if (isEditing && inputMode == InputManager.InputMode.GOD_SELECT)
        {
            CloseToolPanels();
        }
    }

    /// <summary>
    /// One toggle per sculpt mode, terrain, flora and natural resource; each picks its choice in its
    /// tool's input state.
    /// </summary>
    private void DrawIcons()
    {
        foreach (InputSculptState.SculptMode sculptMode in EnumUtil.GetValueList<InputSculptState.SculptMode>())
        {
            GameSubMenuSculptIcon icon = Instantiate(sculptIconTemplate, sculptIconHolderTfm);
            icon.Init(sculptMode);
            icon.gameObject.SetActive(true);
            icon.mainTgl.onValueChanged.AddListener(isOn => { if (isOn) InputManager.instance.GetInputState<InputSculptState>(InputManager.InputMode.SCULPT).ChangeMode(icon.sculptMode); });
        }
        foreach (TerrainId terrainId in EnumUtil.GetValueList<TerrainId>())
        {
            GameSubMenuGodPaintTerrainIcon icon = Instantiate(terrainIconTemplate, terrainIconHolderTfm);
            icon.Init(terrainId);
            icon.mainTgl.onValueChanged.AddListener(isOn => { if (isOn) InputManager.instance.GetInputState<InputGodPaintTerrainState>(InputManager.InputMode.GOD_PAINT_TERRAIN).ChangeTerrain(icon.TerrainId); });
        }
        foreach (FloraID floraId in EnumUtil.GetValueList<FloraID>())
        {
            GameSubMenuGodPaintFloraIcon icon = Instantiate(floraIconTemplate, floraIconHolderTfm);
            icon.Init(floraId);
            icon.mainTgl.onValueChanged.AddListener(isOn => { if (isOn) InputManager.instance.GetInputState<InputGodPaintFloraState>(InputManager.InputMode.GOD_PAINT_FLORA).ChangeFlora(icon.floraType); });
        }
        foreach (NaturalResourceID naturalResourceId in EnumUtil.GetValueList<NaturalResourceID>())
        {
            GameSubMenuGodPaintNaturalResourcesIcon icon = Instantiate(naturalResourcesIconTemplate, naturalResourcesIconHolderTfm);
            icon.Init(naturalResourceId);
            icon.mainTgl.onValueChanged.AddListener(isOn => { if (isOn) InputManager.instance.GetInputState<InputGodPaintNaturalResourcesState>(InputManager.InputMode.GOD_PAINT_NATURAL_RESOURCES).ChangeNaturalResource(icon.naturalResourceType); });
        }
        sculptIconHolderTfm.gameObject.SetActive(false);
        terrainIconHolderTfm.gameObject.SetActive(false);
        floraIconHolderTfm.gameObject.SetActive(false);
        naturalResourcesIconHolderTfm.gameObject.SetActive(false);
    }

    /// <summary>
    /// The editor has loaded a map: the tool bar opens in select mode, and the intro the first time.
    /// </summary>
    public void InitGame()
    {
        isEditing = true;
        mainGrp.SetActive(true);
        titleIpt.SetTextWithoutNotify(Game.instance.editorCurrentScenarioGame.title);
        mapOverviewPanelUI.InitGame();
        SelectTool(InputManager.InputMode.GOD_SELECT);
        if (PlayerPrefs.GetInt("PP_SEEN_MAP_EDITOR_INTRO", 0) == 0)
        {
            WindowManager.instance.OpenWindowOverlay<MapEditorIntroWindow>();
        }
    }

    private void UnInitGame()
    {
        isEditing = false;
        CloseToolPanels();
        mainGrp.SetActive(false);
    }

    private void CloseToolPanels()
    {
        blockSculptPanel.gameObject.SetActive(false);
        clearEntitiesPanel.gameObject.SetActive(false);
        fishPanel.gameObject.SetActive(false);
        cliffsPanel.gameObject.SetActive(false);
        detailPanel.gameObject.SetActive(false);
        if (mapOverviewPanelUI.gameObject.activeSelf)
        {
            mapOverviewPanelUI.Close();
        }
        sculptIconHolderTfm.gameObject.SetActive(false);
        terrainIconHolderTfm.gameObject.SetActive(false);
        floraIconHolderTfm.gameObject.SetActive(false);
        naturalResourcesIconHolderTfm.gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches to the tool's input state, then opens what that tool shows (the panels read the
    /// state they open with).
    /// </summary>
    private void SelectTool(InputManager.InputMode inputMode)
    {
        CloseToolPanels();
        InputManager.instance.SwitchInputMode(inputMode);
        switch (inputMode)
        {
            case InputManager.InputMode.SCULPT:
                sculptIconHolderTfm.gameObject.SetActive(true);
                break;
            case InputManager.InputMode.GOD_BLOCK_SCULPT:
                blockSculptPanel.Activate();
                break;
            case InputManager.InputMode.GOD_PAINT_TERRAIN:
                terrainIconHolderTfm.gameObject.SetActive(true);
                break;
            case InputManager.InputMode.GOD_PAINT_DETAIL:
                detailPanel.Activate();
                break;
            case InputManager.InputMode.GOD_PAINT_FLORA:
                floraIconHolderTfm.gameObject.SetActive(true);
                break;
            case InputManager.InputMode.GOD_PAINT_NATURAL_RESOURCES:
                naturalResourcesIconHolderTfm.gameObject.SetActive(true);
                break;
            case InputManager.InputMode.GOD_PAINT_WATER_CONTENT:
                fishPanel.Activate();
                break;
            case InputManager.InputMode.GOD_CLEAR_ENTITIES:
                clearEntitiesPanel.Activate();
                break;
        }
    }

    void Update()
    {
        if (!isEditing)
        {
            return;
        }
        if (!CoreManager.instance.IsInScenarioEditor())
        {
            UnInitGame();
            return;
        }
        // Escape in a tool only goes back to select mode; in select mode it opens the menu once
        // released (a window closes on the release).
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            isEscapeForMenu = WindowManager.instance.GetCurrentWindow() == null
                && InputManager.instance.currentInputState.inputMode == InputManager.InputMode.GOD_SELECT && inputModeFrame != Time.frameCount;
        }
        if (isEscapeForMenu && Input.GetKeyUp(KeyCode.Escape))
        {
            isEscapeForMenu = false;
            OpenMenu();
        }
    }

    private void OpenMenu()
    {
        WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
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
                SelectTool(InputManager.InputMode.GOD_PAINT_FLORA);
                break;
            case HotKeyID.MapEditorSelectPaintNaturalResources:
                SelectTool(InputManager.InputMode.GOD_PAINT_NATURAL_RESOURCES);
                break;
        }
    }

    public void ClickMenu()
    {
        OpenMenu();
    }

    public void ClickSelect()
    {
        SelectTool(InputManager.InputMode.GOD_SELECT);
    }

    public void ClickSculpt()
    {
        SelectTool(InputManager.InputMode.GOD_SCULPT);
    }

    public void ClickSculptModes()
    {
        SelectTool(InputManager.InputMode.SCULPT);
    }

    public void ClickBlockSculpt()
    {
        SelectTool(InputManager.InputMode.GOD_BLOCK_SCULPT);
    }

    public void ClickPaint()
    {
        SelectTool(InputManager.InputMode.GOD_PAINT);
    }

    public void ClickPaintTerrain()
    {
        SelectTool(InputManager.InputMode.GOD_PAINT_TERRAIN);
    }

    public void ClickPaintDetail()
    {
        SelectTool(InputManager.InputMode.GOD_PAINT_DETAIL);
    }

    public void ClickPaintFlora()
    {
        SelectTool(InputManager.InputMode.GOD_PAINT_FLORA);
    }

    public void ClickPaintNaturalResources()
    {
        SelectTool(InputManager.InputMode.GOD_PAINT_NATURAL_RESOURCES);
    }

    /// <summary>
    /// Water and marsh painting; the cliffs panel goes with it.
    /// </summary>
    public void ClickPaintWater()
    {
        SelectTool(InputManager.InputMode.GOD_PAINT_WATER);
        cliffsPanel.Activate();
    }

    public void ClickPaintFish()
    {
        SelectTool(InputManager.InputMode.GOD_PAINT_WATER_CONTENT);
    }

    public void ClickPaintCrashedColonyShips()
    {
        SelectTool(InputManager.InputMode.GOD_PAINT_CRASH_COLONY_SHIPS);
    }

    public void ClickPaintRunestones()
    {
        SelectTool(InputManager.InputMode.GOD_PAINT_RUNESTONES);
    }

    public void ClickClearEntities()
    {
        SelectTool(InputManager.InputMode.GOD_CLEAR_ENTITIES);
    }

    public void ClickMapOverview()
    {
        SelectTool(InputManager.InputMode.GOD_SELECT);
        mapOverviewPanelUI.Activate();
    }

    /// <summary>
    /// A new scenario player, whose start is placed by the next click on the map.
    /// </summary>
    public void ClickAddPlayer()
    {
        ScenarioData scenarioData = Game.instance.editorCurrentScenarioGame.scenarioData;
        scenarioData.AddPlayer();
        SelectTool(InputManager.InputMode.SCENARIO_PLAYER_START_POSITION);
        InputManager.instance.GetInputState<InputScenarioPlayerStartPositionState>(InputManager.InputMode.SCENARIO_PLAYER_START_POSITION).SetPlayer(scenarioData.players[scenarioData.players.Count - 1]);
    }

    public void ClickVictoryConditions()
    {
        WindowManager.instance.OpenWindow<ManageVictoryConditionsWindow>(new ManageVictoryConditionsWindowParams());
    }

    public void OnEndEditTitle(string title)
    {
        Game.instance.editorCurrentScenarioGame.title = title;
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
