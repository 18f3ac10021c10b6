using UnityEngine;

/// <summary>
/// Drives the game camera during the headquarters landing intro: it keeps the camera looking at a
/// target, orbits it while landing once rotation is started, and at the end glides back out to
/// the normal game view over the target, then hands control back. Mode _NONE: not running.
/// </summary>
public class IntroSequencer : MonoBehaviour
{
    public enum Mode
    {
        _NONE,
        LANDING,
        CLOSE_UP,
        ZOOM_OUT
    }

    private const float ROTATION_SPEED = 10f; // degrees per second around the target
    private const float ZOOM_OUT_TIME = 2f;   // real seconds

    public Mode mode { get; private set; }

    private Transform target;
    private bool isRotating;

    private Vector3 zoomFromPos;
    private Quaternion zoomFromRot;
    private Vector3 zoomToPos;
    private Quaternion zoomToRot;
    private float zoomTime;

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    public void ChangeMode(Mode mode)
    {
        this.mode = mode;
        isRotating = false;
    }

    /// <summary>
    /// Starts orbiting the target (until the mode changes).
    /// </summary>
    public void InitiateRotation()
    {
        isRotating = true;
    }

    /// <summary>
    /// Glides from the current camera pose to the default game view centred on target.
    /// </summary>
    public void StartZoomOut(Transform target)
    {
        Transform camTfm = CameraManager.instance.cam.transform;
        zoomFromPos = camTfm.position;
        zoomFromRot = camTfm.rotation;

        // The camera manager works out the end pose; the camera is put back until the glide ends.
        CameraManager.instance.InitCam();
        CameraManager.instance.CentreOnFloorPosition(target.position);
        zoomToPos = camTfm.position;
        zoomToRot = camTfm.rotation;
        camTfm.position = zoomFromPos;
        camTfm.rotation = zoomFromRot;

        this.target = null;
        zoomTime = 0f;
        ChangeMode(Mode.ZOOM_OUT);
    }

    /// <summary>
    /// Stops the intro where it is.
    /// </summary>
    public void Stop()
    {
        ChangeMode(Mode._NONE);
        target = null;
    }

    void LateUpdate()
    {
        if (mode == Mode._NONE) return;

        Transform camTfm = CameraManager.instance.cam.transform;
        if (mode == Mode.ZOOM_OUT)
        {
            zoomTime += Time.unscaledDeltaTime;
            float t = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01(zoomTime / ZOOM_OUT_TIME));
            camTfm.position = Vector3.Lerp(zoomFromPos, zoomToPos, t);
            camTfm.rotation = Quaternion.Slerp(zoomFromRot, zoomToRot, t);
            if (zoomTime >= ZOOM_OUT_TIME)
            {
                InputManager.instance.ClearIntroSequence();
                CameraManager.instance.ClearIntroSequence(false);
            }
            return;
        }

        if (target == null) return;
        if (isRotating)
        {
            camTfm.RotateAround(target.position, Vector3.up, ROTATION_SPEED * Time.unscaledDeltaTime);
        }
        camTfm.LookAt(target);
    }
}
