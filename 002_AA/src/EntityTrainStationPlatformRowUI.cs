/// <summary>
/// One pooled row describing a train as seen from a given station: its name, whether it is docked
/// or travelling, how far along it is, and a tooltip saying where it is headed. Init only stores
/// the station and train, so Refresh must be called to fill the row.
/// </summary>
public class EntityTrainStationPlatformRowUI : AssetPoolItem
{
	public UnityEngine.UI.Button mainBtn;
	public TMPro.TextMeshProUGUI nameLabel;
	public UnityEngine.UI.Image progressImg;
	public UnityEngine.UI.Image dockedImg;
	public UnityEngine.UI.Image sailingImg;

	Building trainStation;
	Train train;

	public void Init( Building trainStation, Train train )
	{
		this.trainStation = trainStation;
		this.train = train;
	}
	public override void Deactivate()
	{
		trainStation = null;
		train = null;
		// Hides any tooltip this row opened, so it does not stay visible after the row returns to
		// the pool.
		GameUI.instance.uiTooltip2UI.Deactivate(this);
		base.Deactivate();
	}
	public void Refresh()
	{
		nameLabel.text = train.GetName();
		// Both icons are hidden first so exactly one ends up shown.
		dockedImg.gameObject.SetActive(false);
		sailingImg.gameObject.SetActive(false);
		if(train.IsDocked())
		{
			dockedImg.gameObject.SetActive(true);
			// The highlight colour is used only when the train is docked at this row's station,
			// and white otherwise; the progress image shares the colour.
			dockedImg.color = progressImg.color = train.dockedStation == trainStation ? ResourceSingleton<GameColours>.Instance.UI_PORT_BOAT_CURRENT : UnityEngine.Color.white;
		}
		else
		{
			sailingImg.gameObject.SetActive(true);
			// The travelling icon colours by comparing the target station with this one.
			sailingImg.color = progressImg.color = train.targetStation == trainStation ? ResourceSingleton<GameColours>.Instance.UI_PORT_BOAT_CURRENT : UnityEngine.Color.white;
		}
		// Fill fraction comes straight from the train's progress.
		progressImg.fillAmount = train.GetProgress();
	}

	public void Click()
	{
		CameraManager.instance.CentreOnFloorPosition(train, 0.35f);
	}

	public void OnMouseEnterIcon()
	{
		// Docked trains read as loading; moving trains say whether they are heading to this
		// station or name their target.
		string str = "";
		if(train.IsDocked())
		{
			str = "Loading & Unloading";
		}
		else if(train.targetStation == trainStation)
		{
			str = "Heading here";
		}
		else
		{
			str = ReusableData.FormatString("Heading to {0}", train.targetStation.GetName());
		}
		// The row passes itself as owner so OnMouseExitIcon and Deactivate can close the same
		// tooltip.
		GameUI.instance.uiTooltip2UI.Activate(this, UITooltip2UI.Mode.MESSAGE, str);
	}
	public void OnMouseExitIcon()
	{
		GameUI.instance.uiTooltip2UI.Deactivate(this);
	}
}
