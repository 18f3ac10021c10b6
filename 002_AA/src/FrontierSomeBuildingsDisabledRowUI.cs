using TMPro;
using UnityEngine;

/// <summary>
/// Extra-info row of a frontier header saying that some buildings cannot be built.
/// The text is the prefab's; Init shows the row in the given colour.
/// </summary>
public class FrontierSomeBuildingsDisabledRowUI : MonoBehaviour
{
    public TextMeshProUGUI titleLbl;

    public void Init(Color col)
    {
        gameObject.SetActive(true);
        titleLbl.color = col;
    }
}
