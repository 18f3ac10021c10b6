/*
 * Menu toggle for one building type. Its label and whether it can be clicked depend on whether the
 * local player meets that building's requirements.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;
using Sirenix.OdinInspector;

using I2.Loc;

public class GameSubMenuBuildingIcon : BaseMonoBehaviour
{
    #region Serialized

    [BoxGroup("Serialized", false)]
    public Color defautCol;

    [BoxGroup("Serialized", false)]
    public Color residenceCol;

    [BoxGroup("Serialized", false)]
    public Color productionCol;

    [BoxGroup("Serialized", false)]
    public RawImage backgroundImg;

    [BoxGroup("Serialized", false)]
    public Toggle mainTgl;

    [BoxGroup("Serialized", false)]
    public Text mainLbl;

    #endregion

    #region Main

    public BuildingInfo buildingInfo { get; private set; }
    public void Init(BuildingInfo buildingInfo)
    {
        this.buildingInfo = buildingInfo;

        mainLbl.text = buildingInfo.GetName();

        // Requirements are checked only here, against Player.me. The toggle and its grey label
        // keep that result until Init runs again.
        mainTgl.interactable = Requirement.CheckRequirements(Player.me, buildingInfo.requirements);
        mainLbl.color = mainTgl.interactable ? Color.white : Color.gray;
    }

    #endregion

    #region Events

    public void ClickHelp()
    {
    }

    #endregion
}
