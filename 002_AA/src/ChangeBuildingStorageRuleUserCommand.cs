/// <summary>
/// Sets the maximum amount of one item type in a building's temporary storage. Prepare adds this
/// command to that storage's list of prepared rule changes and Unprepare removes it again. Process
/// applies the rule and returns the storage's own result. The command keeps a direct Building
/// reference as well as the uid. The reference is set by the constructor or found by Process, so
/// GetFocusLayer depends on one of those having run.
/// </summary>
public class ChangeBuildingStorageRuleUserCommand : UserCommand {
	public override byte byteTypeId { get { return 14; } set { } }

	/// <summary>
	/// Not serialised, so a command rebuilt by Deserialise starts with this null and only the uid.
	/// </summary>
	public Building building;
	public int buildingUId;
	/// <summary>
	/// The constructor never sets this, so it stays 0 unless Deserialise fills it in. It still
	/// occupies a slot between buildingUId and itemTypeId in the encoded data.
	/// </summary>
	public int zzz_ruleUId;
	public ItemID itemTypeId;
	public int maxAmount;

	public ChangeBuildingStorageRuleUserCommand () { }

	public ChangeBuildingStorageRuleUserCommand (Building building, ItemID itemTypeId, int maxAmount) {
		this.building = building;
		this.buildingUId = building.uid;
		this.itemTypeId = itemTypeId;
		this.maxAmount = maxAmount;
	}

	public override void Prepare () {
		base.Prepare();

		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		// Buildings without temporary storage are skipped, because only that storage tracks
		// prepared rule changes.
		if (building?.temporaryStorageData == null) { return; }

		building.temporaryStorageData.AddChangePreparedStorageRule(this);
	}

	public override void Unprepare () {
		base.Unprepare();

		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		if (building?.temporaryStorageData == null) { return; }

		building.temporaryStorageData.RemoveChangePreparedStorageRule(this);
	}

	public override bool Process () {
		// Resolves and caches the building the first time, which covers commands that arrived
		// through Deserialise.
		if (this.building == null) {
			this.building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		}

		if (this.building?.temporaryStorageData == null) { return false; }

		return this.building.temporaryStorageData.UpdateRule(this.itemTypeId, this.maxAmount);
	}

	public override FloorTileLayer GetFocusLayer () {
		// Uses only the cached reference, so this gives null on a deserialised command until
		// Process has run.
		return this.building?.occupierData.mainBaseLayer;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - buildingUId: {1}, ruleUId: {2}, itemTypeId: {3}, maxAmount: {4}", base.ToString(), this.buildingUId, this.zzz_ruleUId, this.itemTypeId, this.maxAmount);
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.zzz_ruleUId, buffer, offset);
		offset = DataEncoder.Encode(this.itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.maxAmount, buffer, offset);
		
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.zzz_ruleUId, buffer, offset);
		offset = DataEncoder.Decode(out this.itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out this.maxAmount, buffer, offset);
		
		return base.Deserialise(buffer, offset);
	}
}
