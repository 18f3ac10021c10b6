/*
 * Clears entities from terrain with a round brush, limited by a set of filter toggles. Each frame
 * the brush projector follows the terrain point under the pointer. While the left button is held,
 * the chosen entity kinds are cleared from every tile within the brush radius, or from only the
 * hovered layer with Ctrl held. Brush size changes by scrolling or, with the scale hotkey held, by
 * the scroll wheel axis. The size is kept at 1 or more and pushed to the map editor projector and
 * to listeners.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputGodClearEntitiesState : InputBaseState
{
    /// <summary>
    /// Scales the raw scroll wheel axis while the scale hotkey is held; OnScrollLeft and
    /// OnScrollRight use a fixed 0.2 step instead.
    /// </summary>
    private const float SCALE_MULTIPLIER = 0.7f;

    public static event System.Action<float> onBrushSizeChanged;
    /// <summary>
    /// Brush radius in tiles; SetBrushSize keeps it at 1 or more.
    /// </summary>
    public float currentBrushSize = 2;

    public bool isFloraFloraFilterOn = true;
    public bool isFloraRocksFilterOn = true;
    public bool isNaturalResourcesFilterOn = true;
    public bool isFishFilterOn = true;

    private HashSet<EntityInfo.Type> typeHash = new HashSet<EntityInfo.Type>();
    private HashSet<Flora.Category> floraCategoryHash = new HashSet<Flora.Category>();

    public InputGodClearEntitiesState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public override void Enter()
    {
        base.Enter();

        GameRender.instance.godSculptPrj.gameObject.SetActive(true);
        // A zero change reapplies the clamp and pushes the current size to the projector and
        // listeners on entry.
        ChangeBrushSize(0);
    }

    public override void Exit()
    {
        GameRender.instance.godSculptPrj.gameObject.SetActive(false);
    }

    public override void OnScrollLeft()
    {
        ChangeBrushSize(-0.2f);
    }

    public override void OnScrollRight()
    {
        ChangeBrushSize(0.2f);
    }

    public override void Update()
    {
        UpdateProjector();

        if (Input.GetKey(HotKeys.hotkeyDict[HotKeyID.MapEditorChangeScale]))
        {
            ChangeBrushSize(Input.GetAxis("Mouse ScrollWheel") * SCALE_MULTIPLIER);
        }

        // Clearing runs on every frame the button is held, not once per click.
        if (Input.GetMouseButton(0))
        {
            if (IsControlPressed())
            {
                DoIndLayerClear();
            }
            else
            {
                DoPaintClearEntities();
            }
        }
    }

    public override InputManager.TerrainHitMode GetTerrainHitMode()
    {
        return InputManager.TerrainHitMode.BOTH;
    }

    private void UpdateProjector()
    {
        // The brush projector hides while Ctrl is held, matching the single-layer clear. It is
        // placed 20 units above the pointer's terrain point.
        GameRender.instance.godSculptPrj.gameObject.SetActive(!IsControlPressed());

        Vector3 pos = GameRender.instance.godSculptPrj.position;
        pos.x = currentTerrainInputPosition.x;
        pos.z = currentTerrainInputPosition.z;
        pos.y = currentTerrainInputPosition.y + 20;
        GameRender.instance.godSculptPrj.transform.position = pos;
    }

    private void ChangeBrushSize(float change)
    {
        SetBrushSize(currentBrushSize + change);
    }

    /// <summary>
    /// Sizes below 1 become 1; for example 1.1 minus 0.2 gives 0.9, which is raised to 1.
    /// </summary>
    public void SetBrushSize(float size)
    {
        currentBrushSize = size;

        if (currentBrushSize < 1)
        {
            currentBrushSize = 1;
        }

        onBrushSizeChanged?.Invoke(currentBrushSize);

        CameraManager.instance.mapEditorProjector.orthographicSize = currentBrushSize;
    }

    private void DoIndLayerClear()
    {
        if (currentFloorTileLayer == null)
        {
            return;
        }

        currentFloorTileLayer.ClearAllOccupiers(GetTypeHash(), GetFloraHash());
    }

    public void ChangeFloraFloraFilter(bool isOn)
    {
        isFloraFloraFilterOn = isOn;
    }

    public void ChangeFloraRocksFilter(bool isOn)
    {
        isFloraRocksFilterOn = isOn;
    }

    public void ChangeNaturalResourcesFilter(bool isOn)
    {
        isNaturalResourcesFilterOn = isOn;
    }

    public void ChangeFishFilter(bool isOn)
    {
        isFishFilterOn = isOn;
    }

    /// <summary>
    /// Rebuilds one reused set on each call, so every caller gets the same instance. FLORA is
    /// included when either the flora or the rocks toggle is on.
    /// </summary>
    private HashSet<EntityInfo.Type> GetTypeHash()
    {
        typeHash.Clear();

        if (isFloraFloraFilterOn || isFloraRocksFilterOn)
        {
            typeHash.Add(EntityInfo.Type.FLORA);
        }

        if (isNaturalResourcesFilterOn)
        {
            typeHash.Add(EntityInfo.Type.NATURAL_RESOURCE);
        }

        if (isFishFilterOn)
        {
            typeHash.Add(EntityInfo.Type.WATER_CONTENT);
        }

        return typeHash;
    }

    /// <summary>
    /// Reused the same way. Rocks add the Rock category, and the natural resources toggle also adds
    /// MountainMine.
    /// </summary>
    private HashSet<Flora.Category> GetFloraHash()
    {
        floraCategoryHash.Clear();

        if (isFloraFloraFilterOn)
        {
            floraCategoryHash.Add(Flora.Category.Tree);
        }

        if (isFloraFloraFilterOn)
        {
            floraCategoryHash.Add(Flora.Category.Decoration);
        }

        if (isFloraRocksFilterOn)
        {
            floraCategoryHash.Add(Flora.Category.Rock);
        }

        if (isNaturalResourcesFilterOn)
        {
            floraCategoryHash.Add(Flora.Category.MountainMine);
        }

        return floraCategoryHash;
    }

    /// <summary>
    /// Walks a square around the hovered tile and keeps only coordinates that pass
    /// CheapDistanceCheck against the brush size; with size 2 that covers x and y from -2 to 2.
    /// Both the land layer and the top water layer of each kept tile are cleared.
    /// </summary>
    private void DoPaintClearEntities()
    {
        if (currentFloorTileLayer == null)
        {
            return;
        }

        int xStart = -Mathf.CeilToInt(currentBrushSize);
        int yStart = -Mathf.CeilToInt(currentBrushSize);

        for (int x = xStart; x <= currentBrushSize; x++)
        {
            for (int y = yStart; y <= currentBrushSize; y++)
            {
                FloorIntVector2 targetCoord = new FloorIntVector2(currentFloorTileLayer.coord.x + x, currentFloorTileLayer.coord.y + y);

                if (FloorIntVector2.CheapDistanceCheck(targetCoord, currentFloorTileLayer.coord, currentBrushSize))
                {
                    FloorTile floorTile = Game.instance.floorData.GetFloorTile(targetCoord);

                    if (floorTile != null)
                    {
                        floorTile.GetLandLayer().ClearAllOccupiers(GetTypeHash(), GetFloraHash());
                        floorTile.GetTopWaterLayer().ClearAllOccupiers(GetTypeHash(), GetFloraHash());
                    }
                }
            }
        }
    }
}
