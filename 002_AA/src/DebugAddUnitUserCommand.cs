/// <summary>
/// Debug command that spawns a carrier unit on a building's main base layer, owned by the
/// building's owner, and assigns the unit to that building. Only the building uid is serialised.
/// </summary>
public class DebugAddUnitUserCommand : UserCommand {
	int buildingUId;

	public override byte byteTypeId { get => (byte)UserCommandTypeId.DEBUG_ADD_UNIT; set { } }

	public DebugAddUnitUserCommand() : base() {
	}

	public DebugAddUnitUserCommand(Building building) {
		this.buildingUId = building.uid;
	}

	public override bool Process() {
		Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
		if(building == null) {
			return false;
		}

		// Process returns true whenever the building exists, since nothing after this line can
		// fail.
		Unit unit = Game.instance.CreateUnit(UnitID.CARRIER, building.occupierData.mainBaseLayer, building.ownerData.owner, building, -1);
		// Places the unit on the layer at once instead of moving it there.
		unit.locomotorData.SetInstantlyToLayer(building.occupierData.mainBaseLayer);
		building.AssignUnit(unit);
		return true;
	}

	public override FloorTileLayer GetFocusLayer() {
		return Game.instance.GetEntityByUId<Building>(this.buildingUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - buildingUId: {1}", base.ToString(), buildingUId);
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(buildingUId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out buildingUId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
