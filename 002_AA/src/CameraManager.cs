using UnityEngine;

/// <summary>
/// The game camera: it looks down at a focus point on the ground from a distance set by the zoom
/// factor (0 nearest, 1 farthest). Centring moves the focus there, at once or over a time in real
/// seconds. While control is enabled the keys pan (and Q/E turn) and the wheel zooms, following the
/// user's zoom preferences; SetEnabled turns that off (windows, map overview).
/// </summary>
public class CameraManager : MonoBehaviour
{
    private const float MIN_DISTANCE = 8f;
    private const float MAX_DISTANCE = 120f;
    private const float PITCH = 50f;
    private const float PAN_SPEED = 1f;
    private const float TURN_SPEED = 90f;
    private const float ZOOM_STEP = 0.05f;

    public static CameraManager instance;

    public Camera cam;
    public Camera mapCam;
    public Projector mapEditorProjector;
    public Projector militaryProjector;
    public IntroSequencer introSequencer;

    // Half the height of the ground the map camera shows, from nearest to farthest zoom.
    private const float MIN_MAP_SIZE = 16f;
    private const float MAX_MAP_SIZE = 160f;
    private const float MAP_CAM_HEIGHT = 200f;

    private bool isControlEnabled = true;
    private Vector3 mapFocusPosition;
    private Vector3 focusPosition;
    private float yaw;
    private float zoomFactor = 0.5f;

    private Vector3 moveFrom;
    private Vector3 moveTo;
    private float moveStart;
    private float moveTime;
    private bool isMoving;

    void Awake()
    {
        instance = this;
    }

    public void SetEnabled(bool isOn)
    {
        isControlEnabled = isOn;
    }

    /// <summary>
    /// Puts the camera back at its default view of the current focus.
    /// </summary>
    public void InitCam()
    {
        yaw = 0f;
        zoomFactor = 0.5f;
        isMoving = false;
        ApplyTransform();
    }

    /// <summary>
    /// Ends the landing intro and gives the camera back to the user; isResetCam puts it at the
    /// default view of its focus (otherwise it stays where the intro left it).
    /// </summary>
    public void ClearIntroSequence(bool isResetCam = true)
    {
        if (introSequencer != null)
        {
            introSequencer.Stop();
        }
        if (isResetCam)
        {
            InitCam();
        }
    }

    public float GetZoomFactor()
    {
        return zoomFactor;
    }

    public void SetZoomFactor(float factor)
    {
        zoomFactor = Mathf.Clamp01(factor);
        ApplyTransform();
    }

    public void CentreOnWorldPosition(Vector3 position)
    {
        CentreOnFloorPosition(position, 0f);
    }

    public void CentreOnFloorPosition(Vector3 position, float time = 0f)
    {
        if (time <= 0f)
        {
            isMoving = false;
            focusPosition = position;
            ApplyTransform();
            return;
        }

        moveFrom = focusPosition;
        moveTo = position;
        moveStart = Time.realtimeSinceStartup;
        moveTime = time;
        isMoving = true;
    }

    public void CentreOnFloorPosition(FloorIntVector2 coord, float time = 0f)
    {
        CentreOnFloorPosition(coord.ToWorldFloorVector3FromCoord().ToWorldVector3(), time);
    }

    /// <summary>
    /// Jumps to the local player's headquarters; to the middle of the map when there is none.
    /// </summary>
    public void GoToSafeHeadquartersPos()
    {
        Building headquarters = Player.me != null ? Player.me.headquarters : null;
        if (headquarters != null && !headquarters.isDestroyed)
        {
            CentreOnFloorPosition(headquarters);
            return;
        }
        FloorData floorData = Game.instance.floorData;
        CentreOnFloorPosition(new FloorIntVector2(floorData.width / 2, floorData.height / 2));
    }

    /// <summary>
    /// Centres on the entity's render, or on its ground layer when it has none.
    /// </summary>
    public void CentreOnFloorPosition(Entity entity, float time = 0f)
    {
        if (entity.TryGetRender(out EntityRender render))
        {
            CentreOnFloorPosition(render.transform.position, time);
        }
        else if (entity.occupierData != null && entity.occupierData.mainBaseLayer != null)
        {
            CentreOnFloorPosition(GameRender.instance.floorRender.GetGroundLocation(entity.occupierData.mainBaseLayer), time);
        }
    }

    /// <summary>
    /// Places the camera itself; the focus becomes the ground point it looks at.
    /// </summary>
    public void SetCamPosition(Vector3 position, Quaternion rotation)
    {
        isMoving = false;
        cam.transform.position = position;
        cam.transform.rotation = rotation;
        Vector3 forward = rotation * Vector3.forward;
        yaw = rotation.eulerAngles.y;
        if (forward.y < -0.01f)
        {
            float distance = position.y / -forward.y;
            focusPosition = position + forward * distance;
            zoomFactor = Mathf.Clamp01(Mathf.InverseLerp(MIN_DISTANCE, MAX_DISTANCE, distance));
        }
    }

    #region MAP OVERVIEW

    /// <summary>
    /// Puts the map camera straight above the focus, north up, showing more ground the farther
    /// the zoom; the overview panels call it each frame.
    /// </summary>
    public void CustomMapCameraUpdate()
    {
        mapCam.orthographic = true;
        mapCam.orthographicSize = Mathf.Lerp(MIN_MAP_SIZE, MAX_MAP_SIZE, zoomFactor);
        mapCam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        mapCam.transform.position = new Vector3(focusPosition.x, focusPosition.y + MAP_CAM_HEIGHT, focusPosition.z);
    }

    /// <summary>
    /// Where a coord shows on the map, as fractions of the map view (0..1 inside it).
    /// </summary>
    public Vector3 GetPosForWorldObj(FloorIntVector2 coord)
    {
        return mapCam.WorldToViewportPoint(coord.ToWorldFloorVector3FromCoord().ToWorldVector3());
    }

    /// <summary>
    /// Remembers the ground point under a point of the map view (fractions of the view).
    /// </summary>
    public void SetMapFocusPoint(Vector2 relativePoint)
    {
        Vector3 point = mapCam.ViewportToWorldPoint(new Vector3(relativePoint.x, relativePoint.y, MAP_CAM_HEIGHT));
        mapFocusPosition = new Vector3(point.x, focusPosition.y, point.z);
    }

    public void CentreOnMapFocusPosition()
    {
        CentreOnFloorPosition(mapFocusPosition);
    }

    /// <summary>
    /// A drag on the map from one view point to another (fractions of the view) moves the ground
    /// with the pointer.
    /// </summary>
    public void MoveMapCam(Vector2 newRelativePoint, Vector2 lastRelativePoint)
    {
        Vector2 delta = newRelativePoint - lastRelativePoint;
        float height = 2f * mapCam.orthographicSize;
        isMoving = false;
        focusPosition -= new Vector3(delta.x * height * mapCam.aspect, 0f, delta.y * height);
        ApplyTransform();
        CustomMapCameraUpdate();
    }

    #endregion

    void LateUpdate()
    {
        if (introSequencer != null && introSequencer.mode != IntroSequencer.Mode._NONE) return;

        if (isMoving)
        {
            float t = Mathf.Clamp01((Time.realtimeSinceStartup - moveStart) / moveTime);
            focusPosition = Vector3.Lerp(moveFrom, moveTo, Mathf.SmoothStep(0f, 1f, t));
            isMoving = t < 1f;
            ApplyTransform();
        }

        if (!isControlEnabled || (InputManager.instance != null && !InputManager.instance.areKeysAvailable)) return;

        UpdateControl();
    }

    private void UpdateControl()
    {
        Vector3 pan = Vector3.zero;
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) pan.z += 1f;
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) pan.z -= 1f;
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) pan.x += 1f;
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) pan.x -= 1f;

        float turn = 0f;
        if (Input.GetKey(KeyCode.Q)) turn -= 1f;
        if (Input.GetKey(KeyCode.E)) turn += 1f;

        float scroll = Input.mouseScrollDelta.y;
        bool isShift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        if (isShift) scroll = 0f; // Shift + wheel belongs to the input mode

        if (pan == Vector3.zero && turn == 0f && scroll == 0f) return;

        isMoving = false;
        float distance = Mathf.Lerp(MIN_DISTANCE, MAX_DISTANCE, zoomFactor);
        focusPosition += Quaternion.Euler(0f, yaw, 0f) * pan * (PAN_SPEED * distance * Time.unscaledDeltaTime);
        yaw += turn * TURN_SPEED * Time.unscaledDeltaTime;
        if (scroll != 0f)
        {
            float direction = ProjectRomeUser.me.isZoomInverted ? 1f : -1f;
            zoomFactor = Mathf.Clamp01(zoomFactor + direction * Mathf.Sign(scroll) * ZOOM_STEP * ProjectRomeUser.me.zoomSensitivityFactor);
        }
        ApplyTransform();
    }

    private void ApplyTransform()
    {
        Quaternion rotation = Quaternion.Euler(PITCH, yaw, 0f);
        float distance = Mathf.Lerp(MIN_DISTANCE, MAX_DISTANCE, zoomFactor);
        cam.transform.rotation = rotation;
        cam.transform.position = focusPosition - rotation * Vector3.forward * distance;
    }
}
