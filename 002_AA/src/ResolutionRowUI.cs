/*
 * A pooled row that shows one screen resolution and hands it back through onClick when clicked.
 */
using System;
using TMPro;
using UnityEngine;

public class ResolutionRowUI : AssetPoolItem
{
	public event Action<Resolution> onClick;

	public Resolution resolution { get; private set; }

	public void Init(Resolution resolution)
	{
		this.resolution = resolution;
		this.Refresh();
	}

	public void Refresh()
	{
		// For example, 1920, 1080 and 60 give "1920x1080 @60Hz".
		this.mainLbl.text = ReusableData.FormatString<int, int, int>("{0}x{1} @{2}Hz", this.resolution.width, this.resolution.height, this.resolution.refreshRate);
	}

	public override void Deactivate()
	{
		this.onClick = null;
		base.Deactivate();
	}

	public void Click()
	{
		Action<Resolution> action = this.onClick;
		if (action == null)
		{
			return;
		}
		action(this.resolution);
	}

	public TMP_Text mainLbl;
}
