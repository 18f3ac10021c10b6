using TMPro;
using UnityEngine;

/// <summary>
/// Extra-info row of a frontier header naming the mod the frontier is played with. A null entry
/// (the mod is not installed here) shows a placeholder title.
/// </summary>
public class FrontierModRowUI : MonoBehaviour
{
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI modLbl;

    public void Init(Color col, ModEntry modEntry)
    {
        gameObject.SetActive(true);
        modLbl.text = modEntry?.metaData?.title ?? "[unknown mod]";
        titleLbl.color = modLbl.color = col;
    }
}
