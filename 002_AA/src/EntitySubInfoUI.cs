/*
 * Base for the info panel's sections: Open re-hooks listeners and shows the section, while Close
 * unhooks them, closes the parent's side panels and hides it; subclasses supply Refresh and the
 * hooks.
 */
using UnityEngine;
using I2.Loc;

public abstract class EntitySubInfoUI : BaseMonoBehaviour
{
	protected EntityInfo2PanelUI parentPanel;

	public abstract void Refresh();

	public void BaseInit( EntityInfo2PanelUI parentPanel )
	{
		this.parentPanel = parentPanel;
	}


	protected virtual void Open()
	{
		// Removing before adding keeps a second Open from subscribing twice.
		RemoveListeners();
		AddListeners();
		gameObject.SetActive( true );
	}


	public virtual void Close()
	{
		RemoveListeners();

		// When leaving, close any side panels in the parent panel or else they remain open, covering stuff they shouldn't on other panels.
		GameUI.instance.entityInfoPanel2UI.CloseSidePanels();

		gameObject.SetActive( false );
	}


	public virtual void UnInitGame()
	{

	}


	protected virtual void AddListeners()
	{

	}


	protected virtual void RemoveListeners()
	{

	}


}
