/// <summary>
/// Shows whether a train is still under construction or ready, and lets the player start creating a
/// route only when the owner has more than one train station.
/// </summary>
public class EntityTrainReadyUI : EntitySubInfoUI
{
	public UnityEngine.GameObject underConstructionGrp;
	public UnityEngine.GameObject readyGrp;
	public UnityEngine.GameObject notEnoughTrainStationsGrp;
	public UnityEngine.UI.Button createRouteBtn;

	Train train;

	public void Init( Train train )
	{
		this.train = train;
		Open();
	}
	void Boat_onChangeColonyShipState( bool obj )
	{
		if(obj)
		{
			GameUI.instance.entityInfoPanel2UI.GoToSection(EntityInfo2PanelUI.Section.TRANSPORT_BOAT_COLONY_SHIP);
		}
	}
	void Boat_onConstructionComplete()
	{
		Refresh();
	}

	public override void Refresh()
	{
		underConstructionGrp.SetActive(train.state == Train.State.UNDER_CONSTRUCTION);
		readyGrp.SetActive(train.state != Train.State.UNDER_CONSTRUCTION);
		// True when the owner has zero or one station; it disables the route button and shows the
		// not-enough-stations group.
		var enough = train.ownerData.owner.trainStations.Count <= 1;
		createRouteBtn.interactable = !enough;
		notEnoughTrainStationsGrp.SetActive(enough);
	}

	public override void Close()
	{
		base.Close();
		train = null;
	}

	public void ClickCreateRoute()
	{
		// Hands over to the train to start editing its stops.
		train.StartModifyingVehicleStops();
	}
}
