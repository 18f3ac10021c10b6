/*
 * A pooled row offering a scenario victory condition. Init shows the condition's icon, name and
 * description, plus either the select group or the disabled group. Click raises onSelect with the
 * condition's ID.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectVictoryConditionTypeRowUI : AssetPoolItem
{
	public Image iconImg;
	public TextMeshProUGUI nameLbl;
	public TextMeshProUGUI infoLbl;

	public GameObject selectGrp;
	public GameObject disabledGrp;

	public event Action<ScenarioVictoryID> onSelect;

	private ScenarioVictoryID scenarioVictoryID;

	public void Init(ScenarioVictoryID scenarioVictoryID, bool isEnabled)
	{
		this.scenarioVictoryID = scenarioVictoryID;
		iconImg.sprite = IconManager.instance.GetSpriteIcon(scenarioVictoryID);
		nameLbl.text = Lexicon.GetName(scenarioVictoryID);
		infoLbl.text = Lexicon.GetCreateDescription(scenarioVictoryID, false);
		// An enabled condition shows the select group and a disabled one shows the disabled group.
		// DoSelect itself does not check isEnabled.
		selectGrp.SetActive(isEnabled);
		disabledGrp.SetActive(!isEnabled);
	}

    public override void Deactivate()
    {
        onSelect = null;

        base.Deactivate();
    }

    private void DoSelect()
	{
		if(onSelect != null)
		{
			onSelect(scenarioVictoryID);
		}
	}

	public void Click()
	{
		DoSelect();
	}
}
