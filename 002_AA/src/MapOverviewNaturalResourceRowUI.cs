/*
 * Shows one row of the natural resources list: icon, name, a count of mountain mines, a deposit
 * amount and a toggle for that resource's map indicators. Refresh has two sources. In the scenario
 * editor it counts directly from the game's full mine and group lists; otherwise it reads the
 * player's visibility tables. The toggle forwards to the parent sub-panel, which decides what is
 * drawn on the map.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapOverviewNaturalResourceRowUI : AssetPoolItem
{
    public Image iconImg;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI infiniteAmountLbl;
    public TextMeshProUGUI depositAmountLbl;
    public Toggle indicatorTgl;
    private MapOverviewPanelNaturalResourcesSubPanelUI parentPanelUI;
    private NaturalResourceID naturalResourceTypeId;

    /// <summary>
    /// The toggle is set before the object is activated. If the object is still inactive at that
    /// point, OnClickIndicatorToggled ignores the resulting change, so this initial value does not
    /// reach the parent.
    /// </summary>
    public void Init(MapOverviewPanelNaturalResourcesSubPanelUI parentPanelUI, NaturalResourceID naturalResourceTypeId, bool isIndicatorsOn)
    {
        this.parentPanelUI = parentPanelUI;
        this.naturalResourceTypeId = naturalResourceTypeId;

        titleLbl.text = naturalResourceTypeId.ToName();
        iconImg.sprite = IconManager.instance.GetSpriteIcon(naturalResourceTypeId);
        indicatorTgl.isOn = isIndicatorsOn;
        gameObject.SetActive(true);

        Refresh();
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        parentPanelUI = null;
        base.Deactivate();
    }

    public void Refresh()
    {
        if (CoreManager.instance.mode == CoreManager.Mode.SCENARIO_EDITOR)
        {
            // Runs before the counts below, so they are read after that processing.
            Game.instance.ForceProcessNaturalGroups();

            infiniteAmountLbl.text = Game.instance.mountainNaturalResourceMines.Count(mine => mine.naturalResourceTypeId == naturalResourceTypeId).ToString();

            
            int sum = 0;
            // The deposit amount is the sum of every resource amount across all groups of this
            // type, e.g. groups holding 30+20 and 50 show 100. Discovery plays no part in this
            // branch.
            List<NaturalResourceGroup> discoveredNatGrps = Game.instance.naturalResourceGroups.FindAll(natResGrp => natResGrp.naturalResourceTypeId == naturalResourceTypeId);
            foreach (NaturalResourceGroup natGrp in discoveredNatGrps)
            {
                foreach (NaturalResource nr in natGrp.naturalResources)
                {
                    sum += nr.amount;
                }
            }
            depositAmountLbl.text = sum.ToString();
        }
        else 
        {


            if (naturalResourceTypeId != NaturalResourceID._HIDDEN)
            {
                // Both dictionaries are indexed directly, so every non-hidden type needs an entry
                // in each, or a KeyNotFoundException is thrown.
                infiniteAmountLbl.text = Player.me.visibleMountainNaturalResourceMineUIdDict[naturalResourceTypeId].Count.ToString();
                depositAmountLbl.text = Player.me.visibleNaturalResourceCount[naturalResourceTypeId].ToString();
            }
            else
            {
                // For the hidden row the label counts what is not yet visible: all mines minus
                // visible mine ids, plus all deposit groups minus visible group ids. E.g. 10 mines
                // with 6 visible and 8 groups with 5 visible gives 4 + 3 = 7.
                int knownMountainCount = 0;
                foreach(KeyValuePair<NaturalResourceID, System.Collections.Generic.HashSet<int>> kvp in Player.me.visibleMountainNaturalResourceMineUIdDict)
                {
                    knownMountainCount += kvp.Value.Count;
                }
                int unknownMountainCount = Game.instance.mountainNaturalResourceMines.Count - knownMountainCount;

                int knownDepositCount = 0;
                foreach (KeyValuePair<NaturalResourceID, System.Collections.Generic.HashSet<int>> kvp in Player.me.visibleNaturalResourceGroupIdDict)
                {
                    knownDepositCount += kvp.Value.Count;
                }
                unknownMountainCount += Game.instance.naturalResourceGroupDict.Count - knownDepositCount;

                infiniteAmountLbl.text = unknownMountainCount.ToString();
            }
        }            
    }

    public void OnClickIndicatorToggled(bool isOn)
    {
        // Ignores toggle events fired while the row is inactive, such as the one Init can cause by
        // setting isOn.
        if (gameObject.activeSelf)
        {
            parentPanelUI.OnIndicatorToggled(naturalResourceTypeId, isOn);
        }
        
    }
}
