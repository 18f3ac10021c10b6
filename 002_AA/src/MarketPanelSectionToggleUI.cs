using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One section tab of the market panel; its toggle's change event picks the section.
/// </summary>
public class MarketPanelSectionToggleUI : MonoBehaviour
{
    public Toggle mainTgl;
}
