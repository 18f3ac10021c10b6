/*
 * Places one or more structures of a given type inside a parent building, which is referenced by
 * uid, on either one floor tile layer or a list of them. Prepare builds temporary Structure
 * entities on those layers, marks the layers as their prepared occupiers and records the entities
 * in Game's dictionary keyed by preparedCommandUId. Unprepare looks that entry up to undo the
 * marks, hide the renders and drop the entry, so the two calls pair on the same command. Process
 * creates the real structures through Game.CreateStructure, and Serialise and Deserialise share
 * one field order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// User puts down some thing for build.
/// </summary>
public class CreateStructureUserCommand : UserCommand {

	public StructureID structureTypeId;
	public int rotation;
	/// <summary>
	/// Single-layer target. When set, it takes precedence over floorTileLayerRefs in Prepare and
	/// Process.
	/// </summary>
	public FloorTileLayerRef floorTileLayerRef;
	/// <summary>
	/// Multi-layer target, used only when floorTileLayerRef is null. One structure is made per
	/// entry.
	/// </summary>
	public List<FloorTileLayerRef> floorTileLayerRefs;

	/// <summary>
	/// Resolved through Game.GetEntityByUId in every phase. If the building is gone, Prepare and
	/// Unprepare return early and Process returns false.
	/// </summary>
	public int parentBuildingUId;


	public override byte byteTypeId { get => (byte)UserCommandTypeId.CREATE_STRUCTURE; set { } }


	/// <summary>
	/// Leaves both layer targets null until Deserialise fills them.
	/// </summary>
	public CreateStructureUserCommand() : base() {
	}

	public CreateStructureUserCommand(Building parentBuilding, StructureID structureTypeId, int rotation, FloorTileLayer layer) : base() {
		this.parentBuildingUId = parentBuilding.uid;
		this.structureTypeId = structureTypeId;
		this.rotation = rotation;
		// Only the single ref is set, so floorTileLayerRefs stays null and the single-layer path
		// is taken.
		this.floorTileLayerRef = layer.GetRef();
	}

	public CreateStructureUserCommand(Building parentBuilding, StructureID structureTypeId, int rotation, List<FloorTileLayer> layers) : base() {
		this.parentBuildingUId = parentBuilding.uid;
		this.structureTypeId = structureTypeId;
		this.rotation = rotation;

		// An empty layers list still yields an empty non-null list, so nothing is prepared and
		// Process returns false.
		floorTileLayerRefs = new List<FloorTileLayerRef>();
		foreach(FloorTileLayer layer in layers) {
			floorTileLayerRefs.Add(layer.GetRef());
		}
	}
	
	public CreateStructureUserCommand(Building parentBuilding, StructureID structureTypeId, int rotation, List<FloorTileLayerRef> layersRef) : base() {
		this.parentBuildingUId = parentBuilding.uid;
		this.structureTypeId = structureTypeId;
		this.rotation = rotation;

		// The caller's list is assigned, not copied, so later changes to that list show up here.
		floorTileLayerRefs = layersRef;
	}


	public override void Prepare() {
		base.Prepare();

		Building parentBuilding = Game.instance.GetEntityByUId<Building>(parentBuildingUId);
		if(parentBuilding == null) {
			return;
		}

		// Registered before any temporary structure is built; Unprepare removes this same
		// registration.
		parentBuilding.structuresData.AddAdditionStructurePreparedCommands(this);

		// The single ref wins when both are set. With neither set, only the registration above
		// happens.
		if(this.floorTileLayerRef != null) {
			PrepareLayer(parentBuilding, floorTileLayerRef.GetLayer());
		} else if(this.floorTileLayerRefs != null) {
			foreach(FloorTileLayerRef layerRef in floorTileLayerRefs) {
				PrepareLayer(parentBuilding, layerRef.GetLayer());
			}
		}
	}

	private void PrepareLayer(Building parentBuilding, FloorTileLayer layer) {
		Structure structure = Entity.GenerateObject<Structure>((byte)structureTypeId);
		structure.SetParentBuilding(parentBuilding);
		// The post-increment gives each prepared entity its own temporary uid: with offset 1000
		// and counter 0, the first gets 1000 and the counter becomes 1.
		structure.OnTempCreation(preparedEntityUIdOffset + preparedEntityUIdCounter++);

		var additionalBaseLayers = new List<FloorTileLayer>();

		StructureInfo structureInfo = structure.GetInfo<StructureInfo>();
		{
			List<BuildingBaseOffset> baseOffsets = structureInfo.baseOffsets;
			int baseOffsetsCount = baseOffsets.Count;
			for(int b = 0; b < baseOffsetsCount; b++) {
				BuildingBaseOffset baseOffset = baseOffsets[b];

				// The base offset is rotated by the command's rotation and then added to the
				// target layer's coord; for example, a rotated offset of (1,0) on a layer at
				// (10,4) selects the land layer at (11,4).
				FloorIntVector2 coord = FloorIntVector2.Rotate(baseOffset.coord, rotation);
				FloorTileLayer baseLayer = Game.instance.floorData.GetLandLayer(layer.coord + coord);
				// Only offsets flagged isOccupy become additional base layers.
				if(baseOffset.isOccupy) {
					additionalBaseLayers.Add(baseLayer);
				}
			}
		}

		// Unprepare reads these stored layers back to clear exactly what was set here.
		structure.tempOccupierData.mainBaseLayer = layer;
		structure.tempOccupierData.additionalBaseLayers = additionalBaseLayers;
		// Only the main layer is marked as prepared occupier here.
		layer.SetPreparedOccupier(structure);
		layer.SetTerrainOffsets(new FloorIntVector2(0, 0), 0, false, true, structure);
		structure.RefreshNeighbours(false, true);

		// All entities prepared under this command share one list, created on first use. This lets
		// a multi-layer command collect every structure in one entry.
		if(!Game.instance.preparedCommandUIdPreparedEntityDict.TryGetValue(preparedCommandUId, out List<Entity> preparedEntityList)) {
			preparedEntityList = Game.instance.preparedCommandUIdPreparedEntityDict[preparedCommandUId] = new List<Entity>();
		}
		preparedEntityList.Add(structure);



		// The render is created last, after the structure is placed on its layer and recorded.
		structure.CreateRender();
	}

	public override void Unprepare() {
		base.Unprepare();

		Building parentBuilding = Game.instance.GetEntityByUId<Building>(parentBuildingUId);
		if(parentBuilding == null) {
			return;
		}

		parentBuilding.structuresData.RemoveAdditionStructurePreparedCommands(this);

		// With no entry, PrepareLayer never ran, and only the registration is undone.
		if(Game.instance.preparedCommandUIdPreparedEntityDict.TryGetValue(preparedCommandUId, out List<Entity> preparedEntityList)) {
			Debug.LogFormat("preparedEntities: {0}", preparedEntityList.PrintList());
			foreach(Entity entity in preparedEntityList) {
				// Each entry is cast to Structure, since this command records only Structures
				// under its uid.
				Structure structure = entity as Structure;
				// Main and additional layers are both cleared, matching the layers stored in
				// PrepareLayer.
				structure.tempOccupierData.mainBaseLayer.UnsetPreparedOccupier();
				structure.tempOccupierData.mainBaseLayer.ClearTerrainOffsets(false);
				foreach(FloorTileLayer layer in structure.tempOccupierData.additionalBaseLayers) {
					layer.UnsetPreparedOccupier();
					layer.ClearTerrainOffsets(false);
				}
				GameRender.instance.QueueEntityRenderHide(structure);
			}
			// Removing the entry means a repeated Unprepare skips the layer cleanup.
			Game.instance.preparedCommandUIdPreparedEntityDict.Remove(preparedCommandUId);
		}
	}


	public override bool Process() {
		Building parentBuilding = Game.instance.GetEntityByUId<Building>(parentBuildingUId);
		if(parentBuilding == null) {
			return false;
		}
		// Placement and the limit are checked once, before any creation, even when several layers
		// are listed.
		if(!parentBuilding.structuresData.CanPlaceStructure()) {
			return false;
		}
		if(parentBuilding.structuresData.IsAtStructureLimit()) {
			return false;
		}

		Player player = Game.instance.playerManager.GetPlayerByGameId(this.playerId);

		Structure structure = null;

		if(this.floorTileLayerRef != null) {
			structure = Game.instance.CreateStructure(structureTypeId, Game.instance.floorData.GetFloorTileLayerByRef(floorTileLayerRef), FloorIntVector2.CreateFromRotationInt(rotation), player, parentBuilding);
		} else if(this.floorTileLayerRefs != null) {
			// Only the last created structure is kept, so the result reflects the last layer. An
			// empty list returns false.
			foreach(FloorTileLayerRef layerRef in floorTileLayerRefs) {
				structure = Game.instance.CreateStructure(structureTypeId, Game.instance.floorData.GetFloorTileLayerByRef(layerRef), FloorIntVector2.CreateFromRotationInt(rotation), player, parentBuilding);
			}
		}

		return structure != null;
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - structureTypeId: {1}, floorTileLayerRef: {2}, rotation: {3}, parentBuildingUId: {4}", base.ToString(), structureTypeId, floorTileLayerRef, rotation, parentBuildingUId);
	}


	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(structureTypeId, buffer, offset);
		// Rotation is written as one byte, and Deserialise reads it back as one byte.
		offset = DataEncoder.Encode((byte)rotation, buffer, offset);
		offset = DataEncoder.EncodeObj(floorTileLayerRef, buffer, offset);
		offset = DataEncoder.Encode(parentBuildingUId, buffer, offset);
		offset = DataEncoder.EncodeNullableList(floorTileLayerRefs, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out structureTypeId, buffer, offset);

		byte enumParam;
		offset = DataEncoder.Decode(out enumParam, buffer, offset);
		rotation = enumParam;
		
		// From bundle version 1345, the ref uses DataEncoder's object encoding. Below that, the
		// ref reads itself in place.
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 1345) {
			offset = DataEncoder.DecodeObj(out floorTileLayerRef, buffer, offset);
		} else { // Backward compactable.
			floorTileLayerRef = new FloorTileLayerRef();
			offset = floorTileLayerRef.Deserialise(buffer, offset);
		}
		offset = DataEncoder.Decode(out parentBuildingUId, buffer, offset);

		// Below version 1345 no list is stored, so floorTileLayerRefs keeps its current value.
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 1345) {
			offset = DataEncoder.DecodeNullableList(out floorTileLayerRefs, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}
