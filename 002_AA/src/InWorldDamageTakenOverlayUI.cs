using TMPro;

/// <summary>
/// Rising number showing the damage a building took, at the hit point.
/// </summary>
public class InWorldDamageTakenOverlayUI : InWorldRisingOverlayBaseUI
{
    public TextMeshProUGUI amountLbl;

    public void Init(int amount, UnityEngine.Vector3 position)
    {
        amountLbl.text = "-" + amount;
        SetPosition(position);
    }
}
