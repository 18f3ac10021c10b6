using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled row for one requirement and whether the local player meets it. A tech or building
/// requirement shows that tech's or building's icon and name (with the count needed when more than
/// one); other kinds show their type.
/// </summary>
public class ConstructionInfoPanelRequirementsRowUI : AssetPoolItem
{
    public Image iconImg;
    public TextMeshProUGUI nameLbl;
    public GameObject metGrp;
    public GameObject unmetGrp;

    public void Init(Requirement requirement)
    {
        iconImg.gameObject.SetActive(true);
        switch (requirement.type)
        {
            case Requirement.Type.Tech_Researched:
                iconImg.sprite = IconManager.instance.GetSpriteIcon((TechID)requirement.targetId);
                nameLbl.text = ((TechID)requirement.targetId).ToName();
                break;
            case Requirement.Type.Has_Buildings:
            case Requirement.Type.Has_Constructed_Buildings:
                iconImg.sprite = IconManager.instance.GetSpriteIcon((BuildingID)requirement.targetId);
                nameLbl.text = requirement.amount > 1 ? ReusableData.FormatString("{0} x{1}", ((BuildingID)requirement.targetId).ToName(), requirement.amount) : ((BuildingID)requirement.targetId).ToName();
                break;
            default:
                iconImg.gameObject.SetActive(false);
                nameLbl.text = requirement.type.ToString();
                break;
        }
        var isMet = Requirement.CheckRequirement(Player.me, null, requirement);
        metGrp.SetActive(isMet);
        unmetGrp.SetActive(!isMet);
    }
}
