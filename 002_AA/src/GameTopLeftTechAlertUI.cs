/*
 * Alert that counts the local player's Workshop buildings with no active research project. It
 * hides itself when that count is zero; otherwise it shows the count. InitGame starts it hidden.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using Sirenix.OdinInspector;

using I2.Loc;

public class GameTopLeftTechAlertUI : BaseMonoBehaviour
{
    #region Serialized

    [BoxGroup("Main", false)]
    public TextMeshProUGUI mainLbl;

    #endregion

    #region Main

    public void InitGame()
    {
        gameObject.SetActive(false);
    }

    public void Refresh()
    {
        int numNotResearching = 0;
        // A Workshop counts when GetActiveResearchProject returns null; three Workshops with one
        // researching give a label of 2.
        foreach (Building b in Player.me.buildingsDict[BuildingID.Workshop])
        {
            if (b.techResearchData.GetActiveResearchProject() == null)
            {
                numNotResearching++;
            }
        }

        gameObject.SetActive(numNotResearching > 0);

        if (numNotResearching > 0)
        {
            mainLbl.text = numNotResearching.ToString();
        }
    }

    #endregion
}
