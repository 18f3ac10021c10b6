/*
 * Top-left button tied to one panel type; SetSelected shows or hides its highlight group.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;
using Sirenix.OdinInspector;

using I2.Loc;

public class GameTopLeftButton : BaseMonoBehaviour
{
    #region Serialized

    [BoxGroup("Main", false)]
    public GameUI.TopLeftPanelType panelType;

    [BoxGroup("Selected", false)]
    public GameObject selectedGrp;

    #endregion

    public void SetSelected(bool isOn)
    {
        selectedGrp.SetActive(isOn);
    }
}
