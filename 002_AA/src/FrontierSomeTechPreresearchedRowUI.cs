using TMPro;
using UnityEngine;

/// <summary>
/// Extra-info row of a frontier header saying that some techs start researched.
/// The text is the prefab's; Init shows the row in the given colour.
/// </summary>
public class FrontierSomeTechPreresearchedRowUI : MonoBehaviour
{
    public TextMeshProUGUI titleLbl;

    public void Init(Color col)
    {
        gameObject.SetActive(true);
        titleLbl.color = col;
    }
}
