/*
 * Pooled row for a research-a-technology victory. Refresh writes the localized label with the tech
 * name. It shows the unresearched group or the researched group depending on whether the local
 * player has the tech. Refresh runs on Init and again on each "meGameCompleteRegistered" event
 * while the row is active.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioPanelTechResearchRowUI : AssetPoolItem
{
    public TextMeshProUGUI techNameLbl;

    public GameObject unresearchedGrp;
    public GameObject researchedGrp;

    private TechID techId;

    public void Init(TechID techId)
    {
        this.techId = techId;

        Refresh();
    }

    public override void Activate()
    {
        base.Activate();

        GameEventAggregator.Listen(this, "meGameCompleteRegistered", ()=> { Refresh(); });
    }

    public override void Deactivate()
    {
        GameEventAggregator.StopListening(this, "meGameCompleteRegistered");

        base.Deactivate();
    }

    public void Refresh()
    {
        techNameLbl.text = ReusableData.FormatString(I2.Loc.LocalizationManager.GetTranslation("VictoryCondition_Research"), techId.ToName());
        unresearchedGrp.SetActive(!Player.me.HasResearchedTech(techId));
        researchedGrp.SetActive(Player.me.HasResearchedTech(techId));
    }
}
