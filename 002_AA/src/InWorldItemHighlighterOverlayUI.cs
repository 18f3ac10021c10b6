/*
 * Icon marker that follows an item's render 0.3 units above it and shows a selection circle when
 * isSelected is set. It is registered with GameUI while active. Activate runs this CustomUpdate at
 * once through the base class, so Init must supply a render first.
 */
using UnityEngine;
using UnityEngine.UI;

public class InWorldItemHighlighterOverlayUI: InWorldOverlayUI {
	private Item item;
	private ItemRender itemRender;
	private bool isSelected;
	
	public Image iconImg;
	public GameObject circleSelectedGrp;


	public void Init(Item item, ItemRender itemRender, bool isSelected) {
		this.item = item;
		this.itemRender = itemRender;
		this.isSelected = isSelected;
		
		this.iconImg.sprite = IconManager.instance.GetSpriteIcon(item.typeId);
		this.circleSelectedGrp.SetActive(isSelected);
	}

	public override void Activate() {
		GameUI.instance.AddActiveInWorldOverlay(this);
		
		base.Activate();
	}

	public override void Deactivate() {
		this.item = null;
		this.itemRender = null;
		
		GameUI.instance.RemoveActiveInWorldOverlay(this);
		
		base.Deactivate();
	}

	public override void CustomUpdate() {
		base.CustomUpdate();
		
		this.SetPosition(itemRender.transform.position+new Vector3(0f, 0.3f, 0f));
	}
}
