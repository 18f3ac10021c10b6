/*
 * One requirement row in a tech tooltip: a Tech_Researched requirement shows the required tech's
 * icon and name, with a met or unmet marker from Requirement.CheckRequirement for the local
 * player.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
        
public class TechResearchOverview2TechTooltipRequirementRowUI : AssetPoolItem
{
    public Image iconImg;
    public GameObject metGrp;
    public GameObject unmetGrp;
    public TextMeshProUGUI nameLbl;

    public void Init(Requirement requirement)
    {
        // Other requirement types leave the row's icon, label and markers as they were.
        if (requirement.type == Requirement.Type.Tech_Researched)
        {
            var otherTechTypeId = (TechID)requirement.targetId;
            iconImg.sprite = IconManager.instance.GetSpriteIcon(otherTechTypeId);
            nameLbl.text = otherTechTypeId.ToName();
            var reqMet = Requirement.CheckRequirement(Player.me, null, requirement);
            metGrp.SetActive(reqMet);
            unmetGrp.SetActive(!reqMet);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
