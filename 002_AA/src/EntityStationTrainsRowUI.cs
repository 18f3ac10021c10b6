/*
 * Shows one train in a station's train list. Init binds the station and the train, and Refresh
 * redraws the name, the docked or travelling icon and the progress fill. Pointer events show a
 * tooltip or move the camera. Deactivate drops both references and this row's tooltip before the
 * row goes back to its pool.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class EntityStationTrainsRowUI : AssetPoolItem
{
	#region Properties

	public Button mainBtn;

	public TextMeshProUGUI nameLabel;
	public Image progressImg;
	public Image dockedImg;
	public Image sailingImg;

	Building     trainStation;
	Train        train;

	#endregion


	#region General

    public void Init( Building trainStation, Train train )
    {
		this.trainStation = trainStation;
		this.train        = train;
	}

	public override void Deactivate()
	{
		trainStation = null;
		train        = null;

		GameUI.instance.uiTooltip2UI.Deactivate( this );

		base.Deactivate();
	}


    public void Refresh()
    {
		nameLabel.text = train.GetName();

		// Both icons are hidden first, so only the icon that matches the train's current state
		// stays visible after each refresh.
		dockedImg.gameObject.SetActive( false );
		sailingImg.gameObject.SetActive( false );

		if ( train.IsDocked() )
		{
			dockedImg.gameObject.SetActive( true );

			// The icon and the progress bar take the highlight colour only when the train's docked
			// station is this station; otherwise both are white.
			dockedImg.color = progressImg.color = (train.dockedStation == trainStation) ? ResourceSingleton<GameColours>.Instance.UI_PORT_BOAT_CURRENT : Color.white;
		}
		else
		{
			sailingImg.gameObject.SetActive( true );

			sailingImg.color = progressImg.color = (train.targetStation == trainStation) ? ResourceSingleton<GameColours>.Instance.UI_PORT_BOAT_CURRENT : Color.white;
		}

		progressImg.fillAmount = train.GetProgress();
	}

	#endregion


	#region Events

	public void Click()
	{
		CameraManager.instance.CentreOnFloorPosition( train, 0.35f );
	}


	public void OnMouseEnterIcon()
	{
		string message = "";

		// Being docked takes priority. Otherwise the target station decides between the "here"
		// message and the other station's name.
		if ( train.IsDocked() )
		{
			message = "Loading & Unloading";
		}
		else
		if ( train.targetStation == trainStation )
		{
			message = "Heading here";
		}
		else
		{
			message = ReusableData.FormatString<string>( "Heading to {0}", train.targetStation.GetName() );
		}

		GameUI.instance.uiTooltip2UI.Activate( this, UITooltip2UI.Mode.MESSAGE, message );
	}


	public void OnMouseExitIcon()
	{
		GameUI.instance.uiTooltip2UI.Deactivate( this );
	}

	#endregion
}
