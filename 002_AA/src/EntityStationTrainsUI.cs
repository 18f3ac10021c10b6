/*
 * Lists the distinct trains on a station's track connections, draws a route overlay for each
 * connection and offers a button to add a train. Init must run first: it stores the station,
 * builds the rows and overlays, then calls Open, whose listener hooks read that station. Dock and
 * depart events rebuild the rows, connection events redraw the overlays, and Refresh only updates
 * rows that already exist. Close returns the rows to the pool before dropping the station.
 */
using System;
using System.Collections.Generic;
using TMPro;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class EntityStationTrainsUI : EntitySubInfoUI
{
	#region Properties

	[Header( "Docked Trains" )]

	public Transform dockedRowHolder;
	public GameObject dockedEmptyGrp;

	public TextMeshProUGUI addTrainLbl;
	public Button addTrainBtn;

	List<EntityStationTrainsRowUI> rows = new List<EntityStationTrainsRowUI>();

	Building trainStation;

	/// <summary>
	/// Reused by Draw to skip trains that already have a row.
	/// </summary>
	HashSet<Train> processedTrains = new HashSet<Train>();
	List<Track>    tracks          = new List<Track>();

	/// <summary>
	/// Ids returned by the overlay manager, kept so ClearOverlays can remove exactly the overlays
	/// this panel drew.
	/// </summary>
	List<int> routeOverlayIds = new List<int>();
	#endregion


	#region General

	public void Init( Building building )
	{
		this.trainStation = building;

		RefreshCreateButton();

		Draw();
		RefreshRouteOverlay();

		Open();
	}


	protected override void AddListeners()
	{
		trainStation.trainStationData.onTrainDocked          += TrainStation_onTrainDocked;
		trainStation.trainStationData.onTrainDeparted        += TrainStation_onTrainDeparted;
		trainStation.trainStationData.onTrackConnectionAdded   += TrainStation_onSeaConnectionAdded;
		trainStation.trainStationData.onTrackConnectionRemoved += TrainStation_onSeaConnectionRemoved;
	}

	protected override void RemoveListeners()
	{
		// Open calls this before AddListeners, so it can run before any station is set.
		if ( trainStation != null )
		{
			trainStation.trainStationData.onTrainDocked          -= TrainStation_onTrainDocked;
			trainStation.trainStationData.onTrainDeparted        -= TrainStation_onTrainDeparted;
			trainStation.trainStationData.onTrackConnectionAdded   -= TrainStation_onSeaConnectionAdded;
			trainStation.trainStationData.onTrackConnectionRemoved -= TrainStation_onSeaConnectionRemoved;
		}
	}

	private void TrainStation_onTrainDocked(Train obj)
	{
		Draw();
	}


	private void TrainStation_onTrainDeparted(Train obj)
	{
		Draw();
	}


	private void TrainStation_onSeaConnectionRemoved( TrackConnection obj )
	{
		RefreshRouteOverlay();
	}


	private void TrainStation_onSeaConnectionAdded( TrackConnection obj )
	{
		RefreshRouteOverlay();
	}


	private void RefreshCreateButton()
	{
		bool interactable = true;
		string message = "";

		// When creation is refused, the validity result's description becomes the label text and
		// the button is disabled; the label is shown only in that case.
		if ( !Game.instance.CanCreateTrain( trainStation, ref ReusableData.tempValidityResult ) )
		{
			interactable = false;
			message      = ReusableData.tempValidityResult.GetDescription();
		}

		addTrainLbl.gameObject.SetActive( !interactable );
		addTrainLbl.text = message;

		addTrainBtn.interactable = interactable;
	}


	void DoAddTrain()
	{
		// The command is recorded under the station's owner rather than the local player.
		CreateTrainUserCommand c = new CreateTrainUserCommand( trainStation, 0, TrainID.STANDARD );
		Game.instance.RecordUserCommand( c, trainStation.ownerData.owner );

		if ( c.createdTrain != null )
		{
			GameUI.instance.SelectEntity( c.createdTrain, EntityInfo2PanelUI.Section._AUTO );
		}

		// Remove reference to created train from command, otherwise when user restores next time this panel shows again.
		c.createdTrain = null;
	}


	private void Clear()
	{
		// ResetItems returns the pooled row items of this type, and the list is then emptied so
		// Refresh never touches rows that were returned.
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<EntityStationTrainsRowUI>();
		rows.Clear();
	}


	void Draw()
	{
		Clear();

		List<TrackConnection> trackConnections = trainStation.trainStationData.GetTrackConnections();

		// The empty placeholder depends on the number of connections, not on how many rows end up
		// drawn.
		dockedEmptyGrp.SetActive( trackConnections.Count == 0 );

		processedTrains.Clear();

		foreach ( TrackConnection t in trackConnections )
		{
			// HashSet.Add returns false for a train already seen, so a train on two connections
			// gets one row.
			if ( processedTrains.Add( t.train ) )
			{
				EntityStationTrainsRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<EntityStationTrainsRowUI>();
				row.Init( trainStation, t.train );
				row.Activate( dockedRowHolder );

				rows.Add( row );
			}
		}
	}


	void ClearOverlays()
	{
		int c = routeOverlayIds.Count;

		// Walks the ids from last to first, then empties the list so the next refresh starts with
		// none.
		while ( c-- > 0 )
		{
			GameRender.instance.floorRender.routeOverlayRenderManager.ClearById( routeOverlayIds[c] );
		}

		routeOverlayIds.Clear();
	}


	void RefreshRouteOverlay()
	{
		ClearOverlays();

		List<FloorTileLayer>               tilePath = ReusableData.GetLayerList();
		List<FloorTileLayerDirectionsItem> overlay  = ReusableData.GetFloorTileLayerDirectionsItemList();

		foreach ( TrackConnection t in trainStation.trainStationData.GetTrackConnections() )
		{
			FloorTileLayer sourceLayer = null;
			FloorTileLayer targetLayer = null;

			RouteOverlayRender.Type routeOverlayType = RouteOverlayRender.Type.HARBOUR_ROUTES_IN;

			// The station's role on the connection sets the direction. As start station the route
			// is drawn outward from its first platform, and as end station it is drawn inward. A
			// connection that names neither leaves both layers null and is skipped.
			if ( t.startStation == trainStation )
			{
				sourceLayer = t.startStation.trainStationData.GetPlatform( 0 ).platformStructures[0].occupierData.mainBaseLayer;
				targetLayer = t.endStation.trainStationData.GetPlatform( 0 ).platformStructures[0].occupierData.mainBaseLayer;

				routeOverlayType = RouteOverlayRender.Type.HARBOUR_ROUTES_OUT;
			}
			else
			if ( t.endStation == trainStation )
			{
				sourceLayer = t.endStation.trainStationData.GetPlatform( 0 ).platformStructures[0].occupierData.mainBaseLayer;
				targetLayer = t.startStation.trainStationData.GetPlatform( 0 ).platformStructures[0].occupierData.mainBaseLayer;

				routeOverlayType = RouteOverlayRender.Type.HARBOUR_ROUTES_IN;
			}

			if ( sourceLayer != null && targetLayer != null )
			{
				tilePath.Clear();
				overlay.Clear();

				// The path runs over the tracks from this station's docking track to the other
				// station's platform.
				TrackPathfinder.CalculateFloorTileLayerTrackRoute( tracks, trainStation.trainStationData.GetPlatformDockingLayerTrack(), ( t.startStation == trainStation ? t.endStation : t.startStation ).trainStationData, 3 );
				Track lastTrack = null;
				foreach ( Track track in tracks )
				{
					track.GetTrackDirectionLayers( lastTrack, tilePath );
					lastTrack = track;
				}

				FloorTileLayer.ConvertListToDirections( tilePath, overlay );

				// The returned id is kept so ClearOverlays can remove this overlay later.
				routeOverlayIds.Add( GameRender.instance.floorRender.routeOverlayRenderManager.DrawOverlay( routeOverlayType, overlay, 1.0f ) );
			}
		}

		// The temporary lists came from ReusableData and go back once every connection has been
		// processed.
		ReusableData.Release( overlay );
		ReusableData.Release( tilePath );
	}


	public override void Refresh()
	{
		int c = rows.Count;
		while ( c-- > 0 )
		{
			rows[c].Refresh();
		}
	}


	public override void Close()
	{
		Clear();
		ClearOverlays();

		// Base Close removes the listeners, which reads trainStation, so the field is cleared only
		// afterwards.
		base.Close();

		trainStation = null;
	}

	#endregion


	#region Events

	public void ClickAddTrain()
	{
		DoAddTrain();
	}

	#endregion
}
