/*
 * Requests a tunnel of a given type along a list of coordinates, between a base height and a
 * ceiling height. Process needs at least two coordinates. It validates the tunnel from the land
 * layer at the first coordinate, using the stored rotation index, and only then creates it through
 * Game.CreateTunnel. The list and the numbers are serialised in a fixed order that Deserialise
 * mirrors.
 */
using System.Collections.Generic;

/// <summary>
/// Users wants to create a new tunnel.
/// </summary>
public class CreateTunnelUserCommand : UserCommand {

	TunnelID tunnelTypeId;
	int rotationIndex;
	List<FloorIntVector2> coords;
	int baseHeight;
	int ceilingHeight;


	public override byte byteTypeId { get => (byte)UserCommandTypeId.CREATE_TUNNEL; set { } }


	public CreateTunnelUserCommand() : base() {
	}

	public CreateTunnelUserCommand(TunnelID tunnelTypeId, int rotationIndex, List<FloorIntVector2> coords, int baseHeight, int ceilingHeight) {
		this.tunnelTypeId = tunnelTypeId;
		this.rotationIndex = rotationIndex;
		this.coords = coords;
		this.baseHeight = baseHeight;
		this.ceilingHeight = ceilingHeight;
	}

	/// <summary>
	/// Overridden empty, so base preparation does not run for this command.
	/// </summary>
	public override void Prepare() {
	}

	public override bool Process() {
		Player player = Game.instance.playerManager.GetPlayerByGameId(this.playerId);
		
		// A list of one coordinate returns false before any lookup.
		if(coords.Count < 2) {// Must have atleast two points
			return false;
		}

		var startLayer = Game.instance.floorData.GetLandLayer(coords[0]);
		if(startLayer == null) {
			return false;
		}

		
		// Pooled list from ReusableData. It is released on both the failing and the passing path,
		// so it always returns to the pool.
		List<FloorIntVector2> additionalBaseOffsets = ReusableData.GetFloorIntVector2List();
		int localToWorldRotation;
		int localDirectionForward;
		// Only the pass or fail result is used here. The offsets, rotation and forward direction
		// it outputs are dropped.
		if(!Game.instance.IsValidTunnel(player, tunnelTypeId, startLayer, rotationIndex, ref additionalBaseOffsets, out localToWorldRotation, out localDirectionForward)) {
			ReusableData.Release(additionalBaseOffsets);
			return false;
		}

		ReusableData.Release(additionalBaseOffsets);

		// Its result is not checked, so Process reports true once validation passes.
		Game.instance.CreateTunnel(player, tunnelTypeId, coords, baseHeight, ceilingHeight);

		return true;
	}

	public override FloorTileLayer GetFocusLayer() {
		// Guards an empty list; coords itself must be non-null.
		if(coords.Count == 0) {
			return null;
		}
		return Game.instance.floorData.GetLandLayer(coords[0]);
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - tunnelTypeId: {1}, coords: {2}, baseHeight: {3}, ceilingHeight: {4}", base.ToString(), tunnelTypeId, coords.PrintInlineList(), baseHeight, ceilingHeight);
	}
	
	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(tunnelTypeId, buffer, offset);
		offset = DataEncoder.Encode(rotationIndex, buffer, offset);
		// The whole coordinate list is encoded between rotationIndex and the heights.
		offset = DataEncoder.EncodeList(coords, buffer, offset);
		offset = DataEncoder.Encode(baseHeight, buffer, offset);
		offset = DataEncoder.Encode(ceilingHeight, buffer, offset);
		return base.Serialise(buffer, offset);
	}
	
	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out tunnelTypeId, buffer, offset);
		offset = DataEncoder.Decode(out rotationIndex, buffer, offset);

		offset = DataEncoder.DecodeList(out coords, buffer, offset);

		offset = DataEncoder.Decode(out baseHeight, buffer, offset);

		offset = DataEncoder.Decode(out ceilingHeight, buffer, offset);


		return base.Deserialise(buffer, offset);
	}
}
