using UnityEngine;

/// <summary>
/// The item info panel; its section toggles each show one tab.
/// </summary>
public class ItemInfoPanelUI : MonoBehaviour
{
    public enum Section
    {
        PRODUCTION,
        STORAGE,
        DEMAND,
        FLAG_RULES
    }
}
