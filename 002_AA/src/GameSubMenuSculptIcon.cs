/*
 * Toggle for one sculpt mode. Init stores the mode and labels it with the enum member name. Unlike
 * the paint icons, Init leaves the object's active state as it is.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;
using Sirenix.OdinInspector;

using I2.Loc;


public class GameSubMenuSculptIcon : BaseMonoBehaviour
{

    #region Serialized

    [BoxGroup("Serialized", false)]
    public Toggle mainTgl;

    [BoxGroup("Serialized", false)]
    public Text mainLbl;

    #endregion

    #region Main

    public InputSculptState.SculptMode sculptMode { get; private set; }
    public void Init(InputSculptState.SculptMode sculptMode)
    {
        this.sculptMode = sculptMode;

        mainLbl.text = sculptMode.ToString();
    }

    #endregion

    #region Events

    #endregion

}
