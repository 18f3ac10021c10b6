using TMPro;
using UnityEngine;

/// <summary>
/// Extra-info row of a frontier header: the monument boost multiplier, shown as "x1.5".
/// </summary>
public class FrontierMonumentBoostMultiplierRowUI : MonoBehaviour
{
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI valueLbl;

    public void Init(Color col, float monumentBoostMultiplier)
    {
        gameObject.SetActive(true);
        valueLbl.text = "x{0:0.##}".FormatString(monumentBoostMultiplier);
        titleLbl.color = valueLbl.color = col;
    }
}
