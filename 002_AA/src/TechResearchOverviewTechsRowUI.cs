using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled row of the single-category tech overview: one tech's icon and name, whether the local
/// player has researched it, and the progress while one of their buildings researches it.
/// </summary>
public class TechResearchOverviewTechsRowUI : AssetPoolItem
{
    public Image iconImg;
    public TextMeshProUGUI nameLbl;
    public GameObject researchedGrp;
    public GameObject progressGrp;
    public Image progressBar;
    public TextMeshProUGUI progressLbl;

    private TechInfo techInfo;

    public void Init(TechInfo techInfo)
    {
        this.techInfo = techInfo;
        iconImg.sprite = IconManager.instance.GetSpriteIcon(techInfo.typeId);
        nameLbl.text = techInfo.GetName();
        CustomRefresh();
    }

    public override void Deactivate()
    {
        techInfo = null;
        base.Deactivate();
    }

    /// <summary>
    /// Example: progress 0.456 shows "45%".
    /// </summary>
    public void CustomRefresh()
    {
        researchedGrp.SetActive(Player.me.HasResearchedTech(techInfo.typeId));
        var building = Player.me.GetResearchingBuildingForTech(techInfo.typeId);
        progressGrp.SetActive(building != null);
        if (building != null)
        {
            var progress = building.techResearchData.GetActiveResearchProject().GetProgress();
            progressBar.fillAmount = progress;
            progressLbl.text = ReusableData.FormatString("{0}%", Mathf.FloorToInt(progress * 100f));
        }
    }
}
