
/// <summary>
/// Destroys the items held in a building's temporary storage data, calling DestroyStoredItems with
/// true and null. The command fails when the building or its temporary storage data is missing. The
/// uid is serialised before the base data.
/// </summary>
public class ClearStorageYardsResourcesUserCommand : UserCommand {
	private int buildingUId;

	public override byte byteTypeId {
		get { return 124; }
		set { }
	}

	public ClearStorageYardsResourcesUserCommand() { }

	/// <summary>
	/// Takes a raw uid rather than a Building, so the caller decides which building is meant.
	/// </summary>
	public ClearStorageYardsResourcesUserCommand( int buildingUId) {
		this.buildingUId = buildingUId;
	}

	public override bool Process() {
		Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
		// The storage data is checked only after the building is known to exist, so this never
		// dereferences a missing building.
		if (building == null || building.temporaryStorageData == null) {
			return false;
		}
		building.temporaryStorageData.DestroyStoredItems(true, null);
		return true;
	}

	public override string ToString() {
		return string.Format("{0} - buildingUId: {1}", base.ToString(), buildingUId);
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
