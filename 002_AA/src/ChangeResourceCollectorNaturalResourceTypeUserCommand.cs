/*
 * Sets which natural resource type a building's production data targets. Process returns false
 * when the building is gone or has no production data. Otherwise it returns whatever
 * SetTargetNaturalResourceType reports, so a type rejected there also fails the command. The uid
 * and resource type are encoded before the base data and decoded in the same order.
 */
using UnityEngine;

public class ChangeResourceCollectorNaturalResourceTypeUserCommand : UserCommand {

	private int buildingUId;
	private NaturalResourceID naturalResourceTypeId;

	public override byte byteTypeId {
		get { return 86; }
		set { }
	}

	public ChangeResourceCollectorNaturalResourceTypeUserCommand() {}

	public ChangeResourceCollectorNaturalResourceTypeUserCommand(Building building, NaturalResourceID naturalResourceTypeId) {
		buildingUId = building.uid;
		this.naturalResourceTypeId = naturalResourceTypeId;
	}

	public override bool Process() {
		Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        // The null-conditional test covers both a missing building and a building without
        // production data.
        if (building?.productionData == null) {
            return false;
        }

		return building.productionData.SetTargetNaturalResourceType(naturalResourceTypeId);
	}

	public override string ToString() {
		return string.Format("{0} - buildingUId: {1}, naturalResourceTypeId: {2}", base.ToString(), buildingUId, naturalResourceTypeId);
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(buildingUId, buffer, offset);
		offset = DataEncoder.Encode(naturalResourceTypeId, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out naturalResourceTypeId, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
