using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Routes the player's pointer, clicks and keys to the current input mode's state. A mode's state
/// is the class named after it ("Input" + the mode in Pascal case + "State": GOD_PAINT_WATER is
/// InputGodPaintWaterState), made on first use. areKeysAvailable is off while a window is open and
/// during the intro sequence nothing is handled. Escape or right click cancels; a state with
/// nothing to cancel goes back to SELECT (GOD_SELECT in the map editor).
/// </summary>
public class InputManager : MonoBehaviour
{
    public enum InputMode
    {
        _NONE,
        SELECT,
        SELECT_ENTITY,
        SCULPT,
        SCULPT_WHOLE,
        ROAD,
        PATH,
        TRACK,
        STRUCTURE,
        PRIORITY_LAYERS,
        SCENARIO_PLAYER_START_POSITION,
        GOD_SELECT,
        GOD_SCULPT,
        GOD_BLOCK_SCULPT,
        GOD_PAINT,
        GOD_PAINT_TERRAIN,
        GOD_PAINT_DETAIL,
        GOD_PAINT_FLORA,
        GOD_PAINT_NATURAL_RESOURCES,
        GOD_PAINT_WATER,
        GOD_PAINT_WATER_CONTENT,
        GOD_PAINT_CRASH_COLONY_SHIPS,
        GOD_PAINT_RUNESTONES,
        GOD_CLEAR_ENTITIES,
        BUILDING
    }

    /// <summary>
    /// Which layers the pointer's ray can hit.
    /// </summary>
    public enum TerrainHitMode
    {
        LAND,
        WATER,
        BOTH,
        // Both, the layers laid last first: where water laid on a tile meets its ground, the water is hit.
        BOTH_TOP_FIRST
    }

    private const float RAY_STEP = 0.1f;
    private const float RAY_LENGTH = 1000f;

    public static InputManager instance;

    /// <summary>
    /// Raised after a mode switch with the new and the previous mode.
    /// </summary>
    public static event Action<InputMode, InputMode> onInputModeUpdated;

    public bool areKeysAvailable = true;
    public InputBaseState currentInputState { get; private set; }

    private readonly Dictionary<InputMode, InputBaseState> states = new Dictionary<InputMode, InputBaseState>();
    private bool isIntroSequence;
    private bool isEscapeForGameMenu;

    void Awake()
    {
        instance = this;
    }

    public T GetInputState<T>(InputMode inputMode) where T : InputBaseState
    {
        return (T)GetInputState(inputMode);
    }

    private InputBaseState GetInputState(InputMode inputMode)
    {
        if (!states.TryGetValue(inputMode, out InputBaseState state))
        {
            Type type = typeof(InputBaseState).Assembly.GetType("Input" + ToPascalCase(inputMode.ToString()) + "State");
            if (type == null)
            {
                Debug.LogError("InputManager: no input state for " + inputMode);
                return null;
            }
            state = (InputBaseState)Activator.CreateInstance(type, inputMode, false);
            states[inputMode] = state;
        }
        return state;
    }

    private static string ToPascalCase(string name)
    {
        StringBuilder sb = new StringBuilder();
        foreach (string word in name.Split('_'))
        {
            if (word.Length == 0) continue;
            sb.Append(word[0]).Append(word.Substring(1).ToLowerInvariant());
        }
        return sb.ToString();
    }

    public void SwitchInputMode(InputMode inputMode)
    {
        InputBaseState state = GetInputState(inputMode);
        if (state == null) return;

        InputMode prevMode = currentInputState != null ? currentInputState.inputMode : InputMode._NONE;
        currentInputState?.Exit();
        currentInputState = state;
        currentInputState.Enter();
        onInputModeUpdated?.Invoke(inputMode, prevMode);
    }

    public void StartIntroSequence()
    {
        isIntroSequence = true;
    }

    public void ClearIntroSequence()
    {
        isIntroSequence = false;
    }

    void Update()
    {
        if (currentInputState == null || isIntroSequence || !areKeysAvailable) return;

        UpdatePointer(currentInputState);

        if (Input.GetMouseButtonDown(0)) currentInputState.OnLeftMouseDown();
        if (Input.GetMouseButtonUp(0)) currentInputState.OnLeftMouseUp();

        // Shift + wheel goes to the mode (brush size and the like); the wheel alone is the camera's.
        float scroll = Input.mouseScrollDelta.y;
        if (scroll != 0 && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
        {
            if (scroll < 0) currentInputState.OnScrollLeft();
            else currentInputState.OnScrollRight();
        }

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(1))
        {
            // The map editor's own select mode is GOD_SELECT.
            InputMode selectMode = Game.instance != null && Game.instance.mode == Game.Mode.MAP_EDITOR ? InputMode.GOD_SELECT : InputMode.SELECT;
            if (currentInputState.Cancel() && currentInputState.inputMode != selectMode)
            {
                SwitchInputMode(selectMode);
            }
            // Nothing left to cancel: Escape opens the game menu once released (a window closes on the release).
            else
            {
                isEscapeForGameMenu = Input.GetKeyDown(KeyCode.Escape) && currentInputState.inputMode == InputMode.SELECT && CoreManager.instance.IsInGame() && !GameUI.instance.isScreenshotMode;
            }
        }
        if (isEscapeForGameMenu && Input.GetKeyUp(KeyCode.Escape))
        {
            isEscapeForGameMenu = false;
            MiroRix.UI.WindowManager.instance.OpenWindow<GameMenuWindow>(new GameMenuWindowParams { isFromGame = true });
        }
        // Dev tools: Ctrl+F finds an entity by the uid the dev texts show.
        if (ResourceSingleton<DevTools>.Instance.isOn && Input.GetKeyDown(KeyCode.F) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && CoreManager.instance.IsInGame())
        {
            MiroRix.UI.WindowManager.instance.OpenWindow<LocateEntityWindow>();
        }

        currentInputState.Update();
    }

    void FixedUpdate()
    {
        currentInputState?.FixedUpdate();
    }

    private void UpdatePointer(InputBaseState state)
    {
        Vector3 pointer = Input.mousePosition;
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            state.SetPointer(pointer, MapLayerID.UI, null, Vector3.zero);
            return;
        }

        FloorTileLayer layer = null;
        Vector3 point = Vector3.zero;
        if (Game.instance != null && Game.instance.floorData != null && CameraManager.instance != null)
        {
            RaycastTerrain(CameraManager.instance.cam.ScreenPointToRay(pointer), state.GetTerrainHitMode(), out layer, out point);
        }
        state.SetPointer(pointer, MapLayerID.TERRAIN, layer, point);
    }

    /// <summary>
    /// Walks the ray in small steps until it is at or below a layer's surface (its average height).
    /// </summary>
    private static bool RaycastTerrain(Ray ray, TerrainHitMode hitMode, out FloorTileLayer hit, out Vector3 point)
    {
        FloorData floorData = Game.instance.floorData;
        for (float distance = 0; distance < RAY_LENGTH; distance += RAY_STEP)
        {
            point = ray.GetPoint(distance);
            FloorIntVector2 coord = new FloorIntVector2(Mathf.FloorToInt(point.x), Mathf.FloorToInt(point.z));
            if (!floorData.IsInBounds(coord)) continue;

            List<FloorTileLayer> layers = floorData.GetFloorTile(coord).layers;
            for (int i = 0; i < layers.Count; i++)
            {
                FloorTileLayer layer = layers[hitMode == TerrainHitMode.BOTH_TOP_FIRST ? layers.Count - 1 - i : i];
                bool isWater = layer.IsWater();
                if ((hitMode == TerrainHitMode.LAND && isWater) || (hitMode == TerrainHitMode.WATER && !isWater)) continue;
                if (point.y <= layer.avgLayerHeight * 0.1f)
                {
                    hit = layer;
                    return true;
                }
            }
        }
        hit = null;
        point = Vector3.zero;
        return false;
    }
}
