/*
 * Base for the overview sub-panels, which are shown and hidden by toggling their GameObject.
 */
using UnityEngine;

public class MapOverviewPanelSubPanelUI : BaseMonoBehaviour
{
    public virtual void InitGame()
	{
		base.gameObject.SetActive(true);
	}

	public virtual void Open()
	{
		base.gameObject.SetActive(true);
	}

	public virtual void Close()
	{
		base.gameObject.SetActive(false);
	}

	public virtual void Refresh()
	{
	}
}
