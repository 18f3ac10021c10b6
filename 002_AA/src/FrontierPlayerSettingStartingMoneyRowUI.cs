using TMPro;
using UnityEngine;

/// <summary>
/// Extra-info row of a frontier header: the starting money every player gets, tinted white while
/// the frontier is active and with the disabled colour once it has ended.
/// </summary>
public class FrontierPlayerSettingStartingMoneyRowUI : MonoBehaviour
{
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI valueLbl;

    public void Init(float startingMoney, Color col)
    {
        gameObject.SetActive(true);
        valueLbl.text = startingMoney.ToCashMoneyDisplay();
        titleLbl.color = valueLbl.color = col;
    }
}
