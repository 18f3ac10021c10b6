/// <summary>
/// Sets which tree type a building's production plants, for production data that is forestry data.
/// Process finds the building by uid and returns false when there is no building or no production
/// data. The uid and flora type id are serialised before the base command's fields.
/// </summary>
public class ChangeForestryTreeTypeUserCommand : UserCommand {
	public override byte byteTypeId { get { return 107; } set { } }

	int buildingUId;
	FloraID floraTypeId;

	public ChangeForestryTreeTypeUserCommand () { }

    public ChangeForestryTreeTypeUserCommand (Building building, FloraID floraTypeId) {
		this.buildingUId = building.uid;
		this.floraTypeId = floraTypeId;
    }

    public override bool Process () {
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		// The null-conditional check covers both a missing building and a building with no
		// production data.
		if (building?.productionData == null) { return false; }

		// The cast uses as, so the result is null unless the production data is
		// BuildingProductionForestryData.
		BuildingProductionForestryData forestryData = building.productionData as BuildingProductionForestryData;
		forestryData.SetTreeTypeId(this.floraTypeId);

		return true;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - buildingUId: {1}, floraTypeId: {2}", base.ToString(), this.buildingUId, this.floraTypeId);
	}

	/// <summary>
	/// The uid is written before the flora type id. Deserialise reads them in that same order.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.floraTypeId, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.floraTypeId, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
