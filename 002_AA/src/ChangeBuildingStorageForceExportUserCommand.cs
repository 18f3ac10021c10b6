/// <summary>
/// Switches force-export on or off for one storage of a building, chosen by storage type. Only
/// outgoing and temporary storage are handled. Any other type, or a building lacking the chosen
/// storage, makes Process return false. The uid, storage type and flag are serialised in that order
/// before the base command's fields.
/// </summary>
public class ChangeBuildingStorageForceExportUserCommand : UserCommand {
	public override byte byteTypeId { get { return 105; } set { } }

	int buildingUId;
	EntityStorageData.StorageType storageType;
	bool isOn;

	public ChangeBuildingStorageForceExportUserCommand () { }

    public ChangeBuildingStorageForceExportUserCommand (int buildingUId, EntityStorageData.StorageType storageType, bool isOn) {
		this.buildingUId = buildingUId;
		this.storageType = storageType;
		this.isOn = isOn;
    }

    public override bool Process () {
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		if (building == null) { return false; }

		// Stays null for any storage type other than Outgoing or Temporary, so an Incoming type,
		// for example, ends with Process returning false.
		BuildingStorageData storageData = null;

		if (storageType == EntityStorageData.StorageType.Outgoing) {
			storageData = building.outgoingStorageData;
		} else if (storageType == EntityStorageData.StorageType.Temporary) {
			storageData = building.temporaryStorageData;
		}

		// The same check covers a recognised type whose storage the building does not have.
		if (storageData == null) { return false; }

		storageData.SetForceExport(isOn);

		return true;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - buildingUId: {1}, storageType: {2}, isOn: {3}", base.ToString(), this.buildingUId, this.storageType, this.isOn);
	}

	/// <summary>
	/// The storage type is encoded between the uid and the flag. Deserialise must decode it in that
	/// same position.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.storageType, buffer, offset);
		offset = DataEncoder.Encode(this.isOn, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.storageType, buffer, offset);
		offset = DataEncoder.Decode(out this.isOn, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
