/*
 * A pooled row offering a flora or utility entity type. Init shows the name, and an icon for
 * flora. Click raises onSelect with both the entity type and the raw type ID.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectEntityTypeRowUI : AssetPoolItem
{
	public Image iconImg;
	public TextMeshProUGUI nameLbl;
	public TextMeshProUGUI ageLbl;

	public event Action<EntityInfo.Type, int> onSelect;

	private EntityInfo.Type entityType;
	private int entityTypeId;

	public void Init(EntityInfo.Type entityType, int entityTypeId) 
    {
		this.entityType = entityType;
		this.entityTypeId = entityTypeId;

		// Only FLORA and UTILITY get labels; utility rows set a name but no icon.
		switch (entityType)
		{
			case EntityInfo.Type.FLORA:
				var floraID = (FloraID)entityTypeId;
				iconImg.sprite = IconManager.instance.GetSpriteIcon(floraID);
				nameLbl.text = floraID.ToName();

				break;
			case EntityInfo.Type.UTILITY:

				var utilityID = (UtilityID)entityTypeId;
				nameLbl.text = utilityID.ToName();
				break;
		}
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
			// Both values are passed so the listener can cast the ID to the matching enum.
			onSelect(entityType,entityTypeId);
		}
	}

	public void Click()
	{
		DoSelect();
	}

}
