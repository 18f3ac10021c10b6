/*
 * A pooled row offering a resource item type. Init shows its icon and name, Click raises onSelect
 * with the item ID, and Deactivate clears the listeners before reuse.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectResourceTypeRowUI : AssetPoolItem
{
	public Image iconImg;
	public TextMeshProUGUI nameLbl;

	public event Action<ItemID> onSelect;

	private ItemID itemTypeId;

	public void Init(ItemID itemTypeId)
	{
		this.itemTypeId = itemTypeId;
		iconImg.sprite = IconManager.instance.GetSpriteIcon(itemTypeId);
		nameLbl.text = itemTypeId.ToName();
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
			onSelect(itemTypeId);
		}
	}

	public void Click()
	{
		DoSelect();
	}
}
