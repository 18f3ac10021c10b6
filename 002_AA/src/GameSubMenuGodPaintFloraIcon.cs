/*
 * Toggle for one flora type in a paint menu. Init stores the type, shows its ToName text as the
 * label, and then activates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

using Sirenix.OdinInspector;

using I2.Loc;

using v3 = UnityEngine.Vector3;

public class GameSubMenuGodPaintFloraIcon : BaseMonoBehaviour
{

    #region Serialized

    [BoxGroup("Main", false)]
    public Toggle mainTgl;

    [BoxGroup("Main", false)]
    public TextMeshProUGUI mainLbl;

    #endregion

    #region Main

    public FloraID floraType { get; private set; }
    public void Init(FloraID floraType)
    {
        this.floraType = floraType;

        mainLbl.text = floraType.ToName();

        // Activation comes last, so the icon never shows with a stale label.
        gameObject.SetActive(true);
    }

    #endregion

    #region Events


    #endregion
}
