/*
 * Toggle for one building category. Init stores the category, writes its Lexicon name into the
 * label, and only then activates the object, so the group shows only after it holds a category.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;
using Sirenix.OdinInspector;

using I2.Loc;

using v3 = UnityEngine.Vector3;

public class GameSubMenuBuildingGroup : BaseMonoBehaviour
{

    #region Serialized

    [BoxGroup("Main", false)]
    public Toggle mainTgl;

    [BoxGroup("Main", false)]
    public TextMeshProUGUI mainLbl;

    #endregion

    #region Main

    public Building.Category buildingCategory { get; private set; }
    public void Init(Building.Category buildingCategory)
    {
        this.buildingCategory = buildingCategory;

        mainLbl.text = Lexicon.GetName(buildingCategory);

        gameObject.SetActive(true);
    }

    #endregion

    #region Events


    #endregion

}
