using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A panel the player moves by dragging it with the pointer.
/// </summary>
public class DraggablePanel : MonoBehaviour, IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        transform.position += (Vector3)eventData.delta;
    }

    /// <summary>
    /// Hides the panel; panels that change modes while open undo them first.
    /// </summary>
    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
