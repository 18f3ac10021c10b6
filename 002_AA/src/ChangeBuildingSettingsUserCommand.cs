using System.Collections.Generic;

/// <summary>
/// Replaces a building's export, import and construction-import building lists using sets of
/// building uids. Process turns each non-null uid set into a set of live buildings, dropping any
/// uid that no longer resolves. It then hands that set to whichever storage of the building
/// applies. A null set leaves its part untouched. Serialise writes the uid and the three sets in a
/// fixed order. Deserialise reads the third set only from newer bundle versions, so the order and
/// the version check must stay aligned.
/// </summary>
public class ChangeBuildingSettingsUserCommand : UserCommand {
	public override byte byteTypeId { get { return 116; } set { } }

	/// <summary>
	/// Keeps -1 on a command built with the parameterless constructor until Deserialise fills it
	/// in.
	/// </summary>
	int buildingUId = -1;

	HashSet<int> exportBuildingUIds;
	// This doesn't apply to outgoing storage
	HashSet<int> importBuildingUIds;
	HashSet<int> constructionImportBuildingUIds;
	
	public ChangeBuildingSettingsUserCommand () { }

    /// <summary>
    /// Each set is copied into a new HashSet, so later changes the caller makes to its own sets do
    /// not reach the command. Passing a null set throws, because the HashSet copy constructor
    /// rejects null.
    /// </summary>
    public ChangeBuildingSettingsUserCommand (int buildingUId, HashSet<int> exportBuildingUIds, HashSet<int> importBuildingUIds, HashSet<int> constructionImportBuildingUIds) {
		this.buildingUId = buildingUId;
		this.exportBuildingUIds = new HashSet<int>(exportBuildingUIds);
		this.importBuildingUIds = new HashSet<int>(importBuildingUIds);
		this.constructionImportBuildingUIds = new HashSet<int>(constructionImportBuildingUIds);
    }

    public override bool Process () {
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);
		if (building == null) { return false; }

		// Do nothing if we don't have any data to update - for compatibility with older replays
		if (this.exportBuildingUIds != null) {
			// Example: with export uids {5, 9} where 9 no longer resolves, only building 5 goes
			// into this set. If no uid resolves, an empty set is still applied.
			HashSet<Building> exportBuildings = new HashSet<Building>();
			foreach (int exportBuildingUId in this.exportBuildingUIds) {
				Building exportBuilding = Game.instance.GetEntityByUId<Building>(exportBuildingUId);
				if (exportBuilding == null) { continue; }

				exportBuildings.Add(exportBuilding);
			}

			// Temporary storage takes precedence. Outgoing storage is used only when the building
			// has no temporary storage, and a building with neither is left unchanged.
			if (building.temporaryStorageData != null) {
				building.temporaryStorageData.SetExportBuildingRules(exportBuildings);
			} else if (building.outgoingStorageData != null) {
				building.outgoingStorageData.SetExportBuildingRules(exportBuildings);
			}
		}

		// Do nothing if we don't have any data to update - for compatibility with older replays
		if (this.importBuildingUIds != null) {
			HashSet<Building> importBuildings = new HashSet<Building>();
			foreach (int importBuildingUId in this.importBuildingUIds) {
				Building importBuilding = Game.instance.GetEntityByUId<Building>(importBuildingUId);
				if (importBuilding == null) { continue; }

				importBuildings.Add(importBuilding);
			}

			// The same precedence applies here, with temporary storage first and incoming storage
			// as the fallback.
			if (building.temporaryStorageData != null) {
				building.temporaryStorageData.SetImportBuildingRules(importBuildings, EntityStorageData.StorageType.Temporary);
			} else if (building.incomingStorageData != null) {
				building.incomingStorageData.SetImportBuildingRules(importBuildings, EntityStorageData.StorageType.Incoming);
			}
		}

		// Do nothing if we don't have any data to update - for compatibility with older replays
		if (this.constructionImportBuildingUIds != null) {
			HashSet<Building> importBuildings = new HashSet<Building>();
			foreach (int importBuildingUId in this.constructionImportBuildingUIds) {
				Building importBuilding = Game.instance.GetEntityByUId<Building>(importBuildingUId);
				if (importBuilding == null) { continue; }

				importBuildings.Add(importBuilding);
			}

			// Construction imports go only to construction incoming storage. A building without
			// that storage ignores this set.
			if (building.constructionIncomingStorageData != null) {
				building.constructionIncomingStorageData.SetImportBuildingRules(importBuildings, EntityStorageData.StorageType.Construction_Incoming);
			}
		}

		return true;
	}

	public override FloorTileLayer GetFocusLayer () {
		return Game.instance.GetEntityByUId<Building>(this.buildingUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString () {
		return ReusableData.FormatString(
			"{0} - buildingUId: {1}, importBuildingUIds: {2}, exportBuildingUIds: {3}",
			base.ToString(), this.buildingUId, this.importBuildingUIds != null ? this.importBuildingUIds.PrintInlineList() : "-", this.exportBuildingUIds != null ? this.exportBuildingUIds.PrintInlineList() : "-"
		);
	}

	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
		offset = DataEncoder.Encode(this.exportBuildingUIds, buffer, offset);
		offset = DataEncoder.Encode(this.importBuildingUIds, buffer, offset);
		offset = DataEncoder.Encode(this.constructionImportBuildingUIds, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
		offset = DataEncoder.Decode(out this.exportBuildingUIds, buffer, offset);
		offset = DataEncoder.Decode(out this.importBuildingUIds, buffer, offset);

		// Bundles older than version 990 do not contain this set. The field is then not read and
		// keeps its prior value, which is null on a fresh command, so Process skips the
		// construction step.
		if (CoreManager.instance.currentDeserialiseBundleVersion >= 990) {
			offset = DataEncoder.Decode(out this.constructionImportBuildingUIds, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
	}
}
