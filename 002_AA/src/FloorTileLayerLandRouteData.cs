/*
 * Carries a floor tile layer's land route state through save and load. Serialise reads straight
 * from the live layer, while Deserialise fills only this component's own fields, including the
 * road ids. OnPostDeserialise then copies those fields onto the layer and turns the ids into
 * LandRoute entities, so it resolves only the roads the game already knows by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorTileLayerLandRouteData : FloorTileLayerDataComponent {

	public LandRouteID landRouteTypeId = LandRouteID._None;
	public FloorTileLayer.RoadPathNeighbourStatus landRouteNeighbourStatus;
	public FloorDirection landRouteNeighbourRotation;
	/// <summary>
	/// Road unique ids from Deserialise, kept until OnPostDeserialise resolves them; the array
	/// starts empty, so nothing is resolved if no data was read.
	/// </summary>
	private int[] ppRoadUIds = new int[0];
	public HashSet<FloorIntVector2> pathDirections;
	public float speedMultiplier;

	public FloorTileLayerLandRouteData () : base () {
		typeId = TypeID.LAND_ROUTE;
	}
	
	public override void OnPostDeserialise(FloorTileLayer layer) {
		base.OnPostDeserialise(layer);

		layer.landRouteTypeId = landRouteTypeId;
		layer.landRouteNeighbourStatus = landRouteNeighbourStatus;
		layer.landRouteNeighbourRotation = landRouteNeighbourRotation;
		// Null means there are no path directions; otherwise the layer gets its own copy of the
		// set.
		if (pathDirections != null) {
			layer.pathDirectionHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
			foreach (var dir in pathDirections) {
				layer.pathDirectionHash.Add(dir);
			}
		}
		var c = ppRoadUIds.Length;
		for (int n = 0; n < c; n++) {
			var road = Game.instance.GetEntityByUId<LandRoute>(ppRoadUIds[n]);
			// Ids with no matching entity are logged and skipped.
			if (road != null) {
				layer.roads.Add(road);
			}
			if (road == null) {
				Debug.LogFormat("FTL no road: [{0}] {1}", ppRoadUIds[n], layer);
			}
		}
		layer.speedMultiplier = speedMultiplier;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(layer.landRouteTypeId, buffer, offset);
		offset = DataEncoder.Encode(layer.landRouteNeighbourStatus, buffer, offset);
		offset = DataEncoder.Encode(layer.landRouteNeighbourRotation, buffer, offset);
		offset = DataEncoder.EncodeNullable<FloorIntVector2>(layer.pathDirectionHash, buffer, offset);
		offset = DataEncoder.EncodeEntities(layer.roads, buffer, offset);
		offset = DataEncoder.Encode(layer.speedMultiplier, buffer, offset);
		return offset;
	}
	
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out landRouteTypeId, buffer, offset);
		offset = DataEncoder.Decode(out landRouteNeighbourStatus, buffer, offset);
		offset = DataEncoder.Decode(out landRouteNeighbourRotation, buffer, offset);
		// Bundles from version 523 on store a nullable set. Older bundles store a plain set, and
		// an empty one becomes null, so both formats load "no directions" as null.
		if (SaveGameManager.currentDeserialiseBundleVersion >= 523) {
			offset = DataEncoder.DecodeNullable<FloorIntVector2>(out pathDirections, buffer, offset);
		} else {
			pathDirections = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
			offset = DataEncoder.Decode<FloorIntVector2>(out pathDirections, buffer, offset);
			if (pathDirections.Count == 0) {
				pathDirections = null;
			}
		}
		offset = DataEncoder.DecodeEntities(out ppRoadUIds, buffer, offset);
		offset = DataEncoder.Decode(out speedMultiplier, buffer, offset);
		return offset;
	}
}
