using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A toggle whose graphics match its state: dimmed while it can't be used.
/// </summary>
public class UIMatchToggle : MonoBehaviour
{
    public Toggle toggle;
    public Graphic[] matchGraphics;
    public float disabledAlpha = 0.4f;

    public void SetInteractable(bool isInteractable)
    {
        toggle.interactable = isInteractable;
        foreach (Graphic graphic in matchGraphics)
        {
            Color colour = graphic.color;
            colour.a = isInteractable ? 1f : disabledAlpha;
            graphic.color = colour;
        }
    }
}
