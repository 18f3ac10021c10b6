/*
 * Pooled row for a trader-reputation victory. Refresh shows the reputation level's name. It shows
 * unresearchedGrp when the local player's trader data has not reached that level, and
 * researchedGrp when it has. Refresh runs on Init and on each "meGameCompleteRegistered" event
 * until Deactivate unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioPanelTraderReputationRowUI : AssetPoolItem
{
    public TextMeshProUGUI traderReputationLbl;

    public GameObject unresearchedGrp;
    public GameObject researchedGrp;

    private TraderReputation traderReputation;

    public void Init(TraderReputation traderReputation)
    {
        this.traderReputation = traderReputation;

        Refresh();
    }

    public override void Activate()
    {
        base.Activate();

        GameEventAggregator.Listen(this, "meGameCompleteRegistered", () => { Refresh(); });
    }

    public override void Deactivate()
    {
        GameEventAggregator.StopListening(this, "meGameCompleteRegistered");

        base.Deactivate();
    }

    public void Refresh()
    {
        traderReputationLbl.text = traderReputation.ToName();
        unresearchedGrp.SetActive(!Player.me.traderData.HasReachedReputation(traderReputation));
        researchedGrp.SetActive(Player.me.traderData.HasReachedReputation(traderReputation));
    }
}
