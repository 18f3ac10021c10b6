/*
 * Orders a track piece of a given type at a floor tile layer, extending from an existing source
 * track. Process resolves the layer and the source track, then takes one of two paths. When a
 * bridge type is given, it creates that bridge and takes the track's base layers from it.
 * Otherwise it checks the position through Game.IsValidTrackPosition. Only after that does it
 * create the track and keep it in createdTrack. Serialise and Deserialise share one field order,
 * and two fields are read only from newer bundle versions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// User orders a track to be built.
/// </summary>
public class CreateTrackUserCommand : UserCommand {
	TrackID trackTypeId;
	int rotation;
	int direction;
	int height;
	TrackLandMode trackLandMode;

	/// <summary>
	/// Resolved through floorData in Process and through GetLayer in GetFocusLayer.
	/// </summary>
	FloorTileLayerRef floorTileLayerRef;

	BridgeID bridgeTypeId;

	int sourceTrackUId;

	/// <summary>
	/// Set by Process when creation is reached. Left unchanged when Process returns before that.
	/// </summary>
	public Track createdTrack { get; protected set; }

	public override byte byteTypeId { get => (byte)UserCommandTypeId.CREATE_TRACK; set { } }

	public CreateTrackUserCommand() : base() {
	}

	public CreateTrackUserCommand(TrackID trackTypeId, FloorTileLayer floorTileLayer, int rotation, int direction, int height, TrackLandMode trackLandMode, Track sourceTrack, BridgeID bridgeTypeId) {
		this.trackTypeId = trackTypeId;
		this.floorTileLayerRef = floorTileLayer.GetRef();
		this.rotation = rotation;
		this.direction = direction;
		this.height = height;
		this.trackLandMode = trackLandMode;

		this.bridgeTypeId = bridgeTypeId;

		// sourceTrack must not be null, because its uid is read directly.
		this.sourceTrackUId = sourceTrack.uid;
	}

	public override void Prepare() {
		base.Prepare();
	}

	public override bool Process() {
		var pos = Game.instance.floorData.GetFloorTileLayerByRef(floorTileLayerRef);
		var sourceTrack = Game.instance.GetEntityByUId<Track>(sourceTrackUId);
		if(pos == null) {
			return false;
		}
		if(sourceTrack == null) {
			return false;
		}

		Player player = Game.instance.playerManager.GetPlayerByGameId(this.playerId);

		// Is track positioned OK?
		{
			// The shared validity result is reset before IsValidTrackPosition writes into it by
			// ref.
			ReusableData.tempValidityResult.Reset();

			FloorTileLayer baseLayer = pos;
			List<FloorTileLayer> additionalBaseLayers = null;

			// On the bridge path no separate position check is made. A failed bridge ends the
			// command before any track exists.
			if(bridgeTypeId != BridgeID._NONE) {
				// The support flag is true only when trackLandMode is BRIDGE_SUPPORT.
				Bridge bridge = Game.instance.CreateBridge(player, bridgeTypeId, pos, height, FloorIntVector2.CreateFromRotationInt(rotation), trackLandMode == TrackLandMode.BRIDGE_SUPPORT);
				if(bridge == null) {
					return false;
				}

				// The track takes the bridge's main base layer and a copy of its additional
				// layers, instead of the target layer.
				baseLayer = bridge.occupierData.mainBaseLayer;
				additionalBaseLayers = new List<FloorTileLayer>();
				foreach(var layer in bridge.occupierData.additionalBaseLayers) {
					additionalBaseLayers.Add(layer);
				}
			} else if(!Game.instance.IsValidTrackPosition(player, this.trackTypeId, FloorIntVector2.CreateFromRotationInt(rotation), sourceTrack, height, pos, false, ref ReusableData.tempValidityResult)) {
				return false;
			}

			// additionalBaseLayers stays null when no bridge was made.
			createdTrack = Game.instance.CreateTrack(trackTypeId, player, baseLayer, FloorIntVector2.CreateFromRotationInt(rotation), height, trackLandMode, sourceTrack, additionalBaseLayers);
		}

		return createdTrack != null;
	}

	public override FloorTileLayer GetFocusLayer() {
		return this.floorTileLayerRef.GetLayer();
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - sourceTrackUId: {1}, floorTileLayerRef: {2}, trackTypeId: {3}, bridgeTypeId: {4}, rotation: {5}, direction: {6}, height: {7}, trackLandMode: {8}", base.ToString(), sourceTrackUId, floorTileLayerRef, trackTypeId, bridgeTypeId, rotation, direction, height, trackLandMode);
	}

	
	/// <summary>
	/// Deserialise mirrors this order: sourceTrackUId comes before the layer ref, and bridgeTypeId
	/// is written last.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(trackTypeId, buffer, offset);
		offset = DataEncoder.Encode(rotation, buffer, offset);
		offset = DataEncoder.Encode(direction, buffer, offset);
		offset = DataEncoder.Encode(height, buffer, offset);
		offset = DataEncoder.Encode(trackLandMode, buffer, offset);

		offset = DataEncoder.Encode(sourceTrackUId, buffer, offset);

		offset = DataEncoder.EncodeObj(floorTileLayerRef, buffer, offset);

		offset = DataEncoder.Encode(bridgeTypeId, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	
	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out trackTypeId, buffer, offset);

		offset = DataEncoder.Decode(out rotation, buffer, offset);

		offset = DataEncoder.Decode(out direction, buffer, offset);

		offset = DataEncoder.Decode(out height, buffer, offset);


		// trackLandMode is present only from bundle version 512; otherwise the field keeps its
		// default.
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 512) {
			offset = DataEncoder.Decode(out trackLandMode, buffer, offset);
		}

		offset = DataEncoder.Decode(out sourceTrackUId, buffer, offset);

		offset = DataEncoder.DecodeObj(out floorTileLayerRef, buffer, offset);

		// bridgeTypeId is read only from version 518; older data leaves the enum at its default.
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 518) {
			offset = DataEncoder.Decode(out bridgeTypeId, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
	}
}
