using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tooltip for a game-speed button: pointing at it shows what the button does; leaving hides it.
/// Disabled (networked play, where speed goes by request) it shows nothing.
/// </summary>
public class UITooltip2UITriggerChangeGameSpeed : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>True on the speed-up button, false on the slow-down one.</summary>
    public bool isIncrease;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        GameUI.instance.uiTooltip2UI.Activate(this, UITooltip2UI.Mode.MESSAGE, LocalizationManager.GetTranslation(isIncrease ? "GameSpeed_Increase" : "GameSpeed_Decrease"));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GameUI.instance.uiTooltip2UI.Deactivate(this);
    }

    void OnDisable()
    {
        if (GameUI.instance != null)
        {
            GameUI.instance.uiTooltip2UI.Deactivate(this);
        }
    }
}
