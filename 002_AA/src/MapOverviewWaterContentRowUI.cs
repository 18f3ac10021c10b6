/*
 * Row in the water contents sub-panel for one content type, or for the unrevealed-spots entry.
 * Init binds it to the panel and type and sets its title, icon and toggle state; Refresh then
 * writes a count to its labels. Toggling reports back to the panel only while the row is active.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapOverviewWaterContentRowUI : AssetPoolItem
{
    public Image iconImg;
	public TextMeshProUGUI titleLbl;
	public TextMeshProUGUI infiniteAmountLbl;
	public TextMeshProUGUI depositAmountLbl;
	public Toggle indicatorTgl;
	private MapOverviewPanelWaterContentsSubPanelUI parentPanelUI;
	private WaterContentID waterContentId;

    public void Init(MapOverviewPanelWaterContentsSubPanelUI parentPanelUI, WaterContentID waterContentId, bool isIndicatorsOn)
	{
		// The parent is assigned before the toggle is set, so a change callback during Init
		// already has a panel to report to.
		this.parentPanelUI = parentPanelUI;
		this.waterContentId = waterContentId;
		titleLbl.text = waterContentId.ToName();
		iconImg.sprite = IconManager.instance.GetSpriteIcon(waterContentId);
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
			int amount = 0;
			depositAmountLbl.text = amount.ToString();
		}

		else
		{
			if (waterContentId != WaterContentID._HIDDEN)
			{
				// These two types are counted by visible group ids; every other type is counted by
				// visible content uids.
				if (waterContentId == WaterContentID.ROCK_FISH || waterContentId == WaterContentID.LOBSTER)
				{
					infiniteAmountLbl.text = Player.me.visibleWaterContentGroupIdDict[waterContentId].Count.ToString();
				}

				else
				{
					infiniteAmountLbl.text = Player.me.visibleWaterContentUIdDict[waterContentId].Count.ToString();
				}
			}

			else
			{
				// Remaining unrevealed spots are the ungrouped-type contents not yet seen plus the
				// groups not yet seen. For example, 10 other contents with 4 seen and 3 groups
				// with 1 seen gives 6 + 2 = 8.
				int discoveredAmount = 0;
				foreach (var item in Player.me.visibleWaterContentUIdDict)
				{
					if (item.Key != WaterContentID.ROCK_FISH && item.Key != WaterContentID.LOBSTER)
					{
						discoveredAmount += item.Value.Count;
					}
				}

				var allWaterContents = Game.instance.GetAllWaterContents();
				int totalAmount = 0;
				foreach (var item in allWaterContents)
				{
					if (item.typeId != WaterContentID.ROCK_FISH && item.typeId != WaterContentID.LOBSTER)
					{
						totalAmount++;
					}
				}

				int remainingAmount = totalAmount - discoveredAmount;

				discoveredAmount = 0;
				foreach (var item in Player.me.visibleWaterContentGroupIdDict)
				{
					discoveredAmount += item.Value.Count;
				}

				remainingAmount += Game.instance.waterContentGroupDict.Count - discoveredAmount;

				infiniteAmountLbl.text = remainingAmount.ToString();
			}
		}
	}

	public void OnClickIndicatorToggled(bool isOn)
	{
		// Ignores callbacks from an inactive row, such as the unrevealed row hidden outside
		// PRIVATE mode when the panel flips every toggle.
		if (gameObject.activeSelf)
		{
			parentPanelUI.OnIndicatorToggled(waterContentId, isOn);
		}
	}
}
