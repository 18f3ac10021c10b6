/*
 * A pooled row offering a building type at an age. Init shows the icon, name and age. Click raises
 * onSelect with the stored BuildingAge. Deactivate clears the listeners before reuse.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectBuildingTypeRowUI : AssetPoolItem
{
	public Image iconImg;
	public TextMeshProUGUI nameLbl;
	public TextMeshProUGUI ageLbl;

	public event Action<BuildingAge> onSelect;

	private BuildingAge buildingAge;

	public void Init(BuildingAge buildingAge)
	{
		this.buildingAge = buildingAge;
		// A building with no age uses the EARLY icon.
		iconImg.sprite = IconManager.instance.GetSpriteIcon(buildingAge.buildingTypeId,buildingAge.age == Age._NONE ? Age.EARLY : buildingAge.age);

		nameLbl.text = buildingAge.buildingTypeId.ToName();

		// The age label is hidden for _NONE, though its text is still written.
		ageLbl.gameObject.SetActive(buildingAge.age != Age._NONE);
		ageLbl.text = "({0})".Format(buildingAge.age.ToName());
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
			onSelect(buildingAge);
		}
	}

	public void Click()
	{
		DoSelect();
	}
}
