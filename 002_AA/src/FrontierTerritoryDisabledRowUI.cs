using TMPro;
using UnityEngine;

/// <summary>
/// Extra-info row of a frontier header saying that territory is turned off.
/// The text is the prefab's; Init shows the row in the given colour.
/// </summary>
public class FrontierTerritoryDisabledRowUI : MonoBehaviour
{
    public TextMeshProUGUI titleLbl;

    public void Init(Color col)
    {
        gameObject.SetActive(true);
        titleLbl.color = col;
    }
}
