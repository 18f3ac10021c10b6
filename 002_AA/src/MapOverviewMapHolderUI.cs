/*
 * Turns pointer input over the map image into map camera commands. While the pointer is over the
 * image, its position, normalised to 0..1 across the rect by GetRelativePoint, is sent each frame
 * as the map focus point. Drags pass successive normalised points to MoveMapCam. A double click
 * centres the game camera on the focus point and closes the overview.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapOverviewMapHolderUI : BaseMonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField] private RectTransform rectTransform;

    /// <summary>
    /// Set by InitCam and used in the screen-to-local conversion, so InitCam must run before
    /// pointer events arrive.
    /// </summary>
    private Camera uiCamera;

    public void InitCam()
    {
        uiCamera = UIManager.instance.mainCamera;
    }
    
    #region Pointer

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        isFocused = true;
        CameraManager.instance.SetMapFocusPoint(GetRelativePoint(Input.mousePosition));
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        isFocused = false;
    }

    private void OnDisable()
    {
        isFocused = false;
    }

    private float lastClickTime;
    /// <summary>
    /// In seconds; two clicks closer together than this count as a double click.
    /// </summary>
    private float doubleClickDelay = 0.4f;

    /// <summary>
    /// A lastClickTime of 0 means no click is pending. A click with nothing pending only records
    /// its time, and a click within 0.4 s of the pending one calls FocusGameCamera.
    /// </summary>
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        if (lastClickTime != 0)
        {
            float timeSince = Time.time - lastClickTime;
            if (timeSince < doubleClickDelay)
            {
                FocusGameCamera();
                lastClickTime = 0f;
            }
        }
        lastClickTime = Time.time;
    }

    #endregion

    
    private void Update()
    {
        // Expires a pending click once the delay has passed, so two slow clicks never combine.
        if (lastClickTime != 0 && Time.time - lastClickTime > doubleClickDelay)
        {
            lastClickTime = 0f;
        }

        if (isFocused)
        {
            CameraManager.instance.SetMapFocusPoint(GetRelativePoint(Input.mousePosition));
        }
    }

    /// <summary>
    /// Re-enables the game camera and leaves map mode directly, the same steps the panel's Close
    /// takes, then asks GameUI to close the overview.
    /// </summary>
    private void FocusGameCamera()
    {
        CameraManager.instance.CentreOnMapFocusPosition();
        CameraManager.instance.SetEnabled(true);
        ResourceSingleton<GlobalAssetManager>.Instance.ChangeMapMode(false);
        GameUI.instance.CloseMapOverviewPanel(true);
    }

    #region Dragable

    private Vector3 lastDragPos;
    private bool isDragging;
    public void OnBeginDrag(PointerEventData eventData)
    {
        lastDragPos = GetRelativePoint(Input.mousePosition);
        isDragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDragging)
        {
            Vector2 newPos = GetRelativePoint(Input.mousePosition);
            // Passes the new and previous normalised points, then advances lastDragPos so each
            // call covers only the movement since the previous drag event.
            CameraManager.instance.MoveMapCam(newPos, lastDragPos);
            lastDragPos = newPos;
        }
    }

    /// <summary>
    /// Converts a screen point to the rect's local space, then shifts by half the size and divides
    /// by the size. With a centred pivot, bottom-left becomes (0,0) and top-right (1,1); e.g. in a
    /// 400x200 rect, local (100,-50) becomes (300,50) and then (0.75,0.25). Points outside the rect
    /// give values outside 0..1.
    /// </summary>
    public Vector2 GetRelativePoint(Vector2 point)
    {
        Vector2 relativePoint = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, point, uiCamera, out relativePoint);

        relativePoint.x += rectTransform.rect.size.x * 0.5f;
        relativePoint.y += rectTransform.rect.size.y * 0.5f;

        relativePoint.x /= rectTransform.rect.size.x;
        relativePoint.y /= rectTransform.rect.size.y;

        return relativePoint;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
    }

    private bool isFocused;
    #endregion
}
