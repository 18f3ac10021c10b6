/*
 * Toggle for one natural resource type in a paint menu. Init stores the type and sets the label
 * from its ToName text before activating the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

using Sirenix.OdinInspector;

using I2.Loc;

using v3 = UnityEngine.Vector3;

public class GameSubMenuGodPaintNaturalResourcesIcon : BaseMonoBehaviour
{

    #region Serialized

    [BoxGroup("Main", false)]
    public Toggle mainTgl;

    [BoxGroup("Main", false)]
    public TextMeshProUGUI mainLbl;

    #endregion

    #region Main

    /// <summary>
    /// Set only through Init, so it holds the last type passed in, and callers can read back which
    /// resource the toggle stands for.
    /// </summary>
    public NaturalResourceID naturalResourceType { get; private set; }
    public void Init(NaturalResourceID naturalResourceType)
    {
        this.naturalResourceType = naturalResourceType;

        mainLbl.text = naturalResourceType.ToName();

        gameObject.SetActive(true);
    }

    #endregion
}
