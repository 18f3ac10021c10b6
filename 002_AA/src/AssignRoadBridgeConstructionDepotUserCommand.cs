/// <summary>
/// Links a road bridge to a building that serves as its construction depot, in both directions. The
/// command stores the two uids; Process resolves them, returns false if either lookup fails, then
/// points the bridge at the depot and the depot's production data at the bridge, and reports
/// success. Only the two uids pass through Serialise and Deserialise, written before the base
/// fields and read back in the same order.
/// </summary>
public class AssignRoadBridgeConstructionDepotUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Assign_Roadbridge_Construction_Depot; set { } }

	//FIELDS
	private int roadBridgeUId;
	private int constructionDepotUId;
	private FloorTileLayerRef startLayerRef;
	private FloorTileLayerRef endLayerRef;

	#region CONSTRUCT
	public AssignRoadBridgeConstructionDepotUserCommand() { }
	public AssignRoadBridgeConstructionDepotUserCommand(RoadBridge roadBridge, Building constructionDepot)
	{
		roadBridgeUId = roadBridge.uid;
		constructionDepotUId = constructionDepot.uid;
	}
	#endregion

	public override bool Process()
	{
		//Get
		RoadBridge roadBridge = Game.instance.GetEntityByUId<RoadBridge>(roadBridgeUId);
		Building constructionDepot = Game.instance.GetEntityByUId<Building>(constructionDepotUId);

		//Validate
		if (roadBridge == null || constructionDepot == null)
		{
			return false;
		}

		//Assign
		roadBridge.SetConstructionDepot(constructionDepot);
		(constructionDepot.productionData as BuildingProductionRoadBridgeConstructionDepotData).SetRoadBridge(roadBridge);

		return true;
	}

	public override string ToString()
	{
		return ReusableData.FormatString(
			"{0} - " +
			"roadBridgeUId: {1}, " +
			"constructionDepotUId: {2}",
			base.ToString(),
			roadBridgeUId,
			constructionDepotUId);
	}

	#region UserCommand Serialisation
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.roadBridgeUId, buffer, offset);
		offset = DataEncoder.Encode(this.constructionDepotUId, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.roadBridgeUId, buffer, offset);
		offset = DataEncoder.Decode(out this.constructionDepotUId, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
