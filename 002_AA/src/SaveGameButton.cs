/*
 * A button that shows a TextAsset's name and passes the asset to onClick. Init also activates the
 * object, which registers the click listener.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SaveGameButton : BaseMonoBehaviour
{
	public event Action<TextAsset> onClick;

	public TextAsset gameTextAsset { get; private set; }

	public void Init(TextAsset gameTextAsset)
	{
		this.gameTextAsset = gameTextAsset;
		this.titleLbl.text = gameTextAsset.name;
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Adding on enable and removing on disable keeps DoClick from being registered twice across
	/// enable cycles. Removing works with a new delegate because delegates to the same method and
	/// target compare equal.
	/// </summary>
	private void OnEnable()
	{
		this.mainBtn.onClick.AddListener(new UnityAction(this.DoClick));
	}

	private void OnDisable()
	{
		this.mainBtn.onClick.RemoveListener(new UnityAction(this.DoClick));
	}

	private void DoClick()
	{
		Action<TextAsset> action = this.onClick;
		if (action == null)
		{
			return;
		}
		action(this.gameTextAsset);
	}

	public Button mainBtn;

	public Text titleLbl;
}
