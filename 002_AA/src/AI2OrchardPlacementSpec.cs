/*
 * Chooses a building placement plus main and full sets of field tiles, which are found by a search
 * seeded at the entrance tile. TryAllocateBuilding scans a 3x3 area around baseCoord in every
 * orientation, with a validity check, a path search and a field search for each candidate. A
 * candidate that beats the stored tile count is committed, even a short one, and the scan stops
 * once a committed result reaches the required number of fields. Reserve marks every tile in
 * fieldAllLayers. Serialisation stores layers as refs, and OnPostDeserialise resolves them once
 * the logic data exists.
 */
using System.Collections.Generic;

public class AI2OrchardPlacementSpec : AI2BuildingPlacementSpec
{
	public FloorIntVector2 baseCoord;

	/// <summary>
	/// fieldMainLayers holds the search's main result and sets fieldsCount; fieldAllLayers holds
	/// the wider result that Reserve marks.
	/// </summary>
	public List<FloorTileLayer> fieldMainLayers = new List<FloorTileLayer>();

	/// <summary>
	/// Decoded refs waiting for OnPostDeserialise; refs that fail to resolve add nothing to the
	/// layer lists.
	/// </summary>
	private List<FloorTileLayerRef> ppFieldMainLayerRefs = new List<FloorTileLayerRef>();

	public List<FloorTileLayer> fieldAllLayers = new List<FloorTileLayer>();

	private List<FloorTileLayerRef> ppFieldAllLayerRefs = new List<FloorTileLayerRef>();

	public int fieldsCount;

	public FloorTileLayer buildingEntranceLayer;

	private FloorTileLayerRef ppBuildingEntranceLayerRef;

	public HashSet<FloorIntVector2> buildingCoordHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);

	public HashSet<FloorIntVector2> pathCoordHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);

	public int lastProcessTick;

	/// <summary>
	/// Set from the committed candidate's search, so a short result can carry the reason that
	/// allowed it.
	/// </summary>
	public AI2BuildingPlacementSpec.LimitedReason limitedReason = AI2BuildingPlacementSpec.LimitedReason._Unset;

	override public byte byteTypeId { get { return 3; } set {} }

	private Player player;
	/// <summary>
	/// Scratch sets shared across candidates in one scan; each candidate's pass clears the ones it
	/// refills.
	/// </summary>
	private HashSet<FloorTileLayer> tempFieldLayerHash = new HashSet<FloorTileLayer>();

	private HashSet<FloorIntVector2> tempBuildingCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
	private HashSet<FloorIntVector2> tempPathCheckCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
	private HashSet<FloorIntVector2> tempPathCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);

	private List<FloorTileLayer> tempResultMainLayers = new List<FloorTileLayer>();
	private HashSet<FloorTileLayer> tempResultMainLayerHash = new HashSet<FloorTileLayer>();
	private List<FloorTileLayer> tempResultAllLayers = new List<FloorTileLayer>();

	public void OnCreation(Player player, FloorIntVector2 coord)
	{
		this.player = player;
		this.baseCoord = this.entranceCoord = coord;
	}

	public override void OnPostDeserialise(AI2LogicData logicData)
	{
		base.OnPostDeserialise(logicData);

		this.player = logicData.player;

		// Each list is resolved on its own, so a missing tile drops only from the list whose ref
		// failed.
		foreach(var ppRef in ppFieldMainLayerRefs)
		{
			var layer = ppRef.GetLayer();

			if(layer != null)
				fieldMainLayers.Add(layer);
		}

		foreach(var ppRef in ppFieldAllLayerRefs)
		{
			var layer = ppRef.GetLayer();

			if(layer != null)
				fieldAllLayers.Add(layer);
		}

		this.buildingEntranceLayer = this.ppBuildingEntranceLayerRef.GetLayer();
	}

	public override void Reserve(AI2LogicData logicData, Entity entity = null)
	{
		base.Reserve(logicData, entity);

		// Unlike the main list, every entry from index 0 is reserved, and each tile is marked as
		// blocking road paths.
		for(int i = 0; i < this.fieldAllLayers.Count; i++)
		{
			var layer = this.fieldAllLayers[i];
			var coordEntry = logicData.GetCoordReservationEntry();
			coordEntry.type = AI2CoordReservationEntry.Type.Orchard;
			coordEntry.entity = entity;
			coordEntry.isRoadPathBlocked = true;

			logicData.ReserveCoord(layer.coord, coordEntry);
			
			this.AddEntry(coordEntry, layer.coord);
		}
	}

	public bool TryAllocateBuilding()
	{
		var buildingId = BuildingID.Orchard;
		var buildingLevel = Age.LEVEL_1;

		var buildingInfo = buildingId.ToInfo();
		var structureInfo = StructureID.Orchard_Field.ToInfo();
		// Here the required count is the raw allowance, with no multiplication by the tiles per
		// field.
		int requiredFieldCount = buildingInfo.GetAgeCompInfo<BuildingStructuresDataInfo>(buildingLevel).structureAllowances[0].amount;

		int scanRadius = 1;

		for(int yOffset = -scanRadius; yOffset <= scanRadius; yOffset++)
		{
			for(int xOffset = -scanRadius; xOffset <= scanRadius; xOffset++)
			{
				foreach(var orient in FloorIntVector2.directions)
				{
					// For example, baseCoord (4,7) tries entrances x 3..5 and y 6..8, and each one
					// is tried in every direction.
					var coord = new FloorIntVector2(this.baseCoord.x + xOffset, this.baseCoord.y + yOffset);
					var layer = Game.instance.floorData.GetLandLayer(coord);
					if(layer == null)
						continue;

					if(Game.instance.IsValidBuildingPosition(this.player, layer, buildingId, buildingLevel, orient, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref ReusableData.tempValidityResult) == false)
						continue;

					this.tempBuildingCoordsHash.Clear();

					foreach(var buildingBaseOffset in buildingInfo.baseOffsets)
					{
						// Footprint tiles are the base offsets shifted by (0,1), rotated by orient
						// and added to the entrance coordinate.
						var offset = FloorIntVector2.Rotate(buildingBaseOffset.coord + new FloorIntVector2(0, 1), orient);
						this.tempBuildingCoordsHash.Add(coord + offset);
					}

					var foundLayers = FloorTileLayerPathfinder.CalculateNearestAvailablePath(this.player, this.player.ai2, layer, 8, this.tempBuildingCoordsHash);
					if(foundLayers.Count <= 0)
						continue;

					// Remove entrance layer, since the format puts it there but it will intersect with fieldable layers
					foundLayers.RemoveAt(foundLayers.Count - 1);

					this.tempPathCoordsHash.Clear();

					foreach(var foundLayer in foundLayers)
						this.tempPathCoordsHash.Add(foundLayer.coord);

					LimitedReason limitedReason;

					// The result lists are cleared here because the search writes into them and
					// the commit step copies them.
					this.tempResultMainLayers.Clear();
					this.tempResultMainLayerHash.Clear();
					this.tempResultAllLayers.Clear();

					limitedReason = LimitedReason._Unset;

			
					// Unlike the field search used in the other placement spec, this one is seeded
					// at the entrance layer itself, with radius 18.
					FloorTileLayerPathfinder.CalculatePotentialOrchardFieldLayers(this.player, this.player.ai2, 
					structureInfo, layer, requiredFieldCount, 18, 
					this.tempBuildingCoordsHash, this.tempPathCoordsHash, this.tempFieldLayerHash, 
					tempResultMainLayers, tempResultMainLayerHash, 
					this.tempResultAllLayers, -1, ref limitedReason);

					this.lastProcessTick = Game.instance.gameTick;

					// A candidate has to find more tiles than the fieldAllLayers already
					// committed, so each later commit improves on the last.
					if(this.tempFieldLayerHash.Count <= this.fieldAllLayers.Count)
						continue;
					

					// Allow at least 8 fields to proceed
					if(this.tempFieldLayerHash.Count < 8)
						continue;

					// A shortfall passes only when the search gave a reason. For example, with 10
					// required, 9 found and reason _Unset the candidate is skipped, but with a
					// reason set it is committed.
					if(this.tempFieldLayerHash.Count < requiredFieldCount && limitedReason == LimitedReason._Unset)
						continue;

					// Passed all checks
					this.buildingEntranceLayer = layer;
					this.limitedReason = limitedReason;

					this.buildingCoordHash.Clear();

					foreach(var coordAdd in this.tempBuildingCoordsHash)
						this.buildingCoordHash.Add(coordAdd);

					this.pathCoordHash.Clear();
					
					foreach(var coordAdd in this.tempPathCoordsHash)
						this.pathCoordHash.Add(coordAdd);

					// The main and full results are copied separately, so fieldsCount counts only
					// the main layers.
					this.fieldMainLayers.Clear();
					
					foreach(var layerAdd in this.tempResultMainLayers)
						this.fieldMainLayers.Add(layerAdd);

					this.fieldsCount = this.fieldMainLayers.Count;

					this.fieldAllLayers.Clear();
					
					foreach(var layerAdd in this.tempResultAllLayers)
						this.fieldAllLayers.Add(layerAdd);

					this.entranceCoord = coord;
					this.rotation = orient;
					this.isFlipped = false;

					// A short commit does not return here; the scan goes on and may replace it
					// with a larger result.
					if(this.fieldsCount >= requiredFieldCount)
						return true;
				}
			}
		}

		// Covers the case where the last committed candidate, or state from before this call,
		// already meets the requirement.
		if(this.fieldsCount >= requiredFieldCount)
			return true;


		return false;
	}

	public void VerifyAsKeeping()
	{

	}

	public void Deactivate()
	{

	}

	public override string ToString()
	{
		return string.Format("AIPotentialOrchardLocation, P:{0}, entranceCoord:{1}, layersHash:{2}",
			this.player.gameId, this.entranceCoord.ToString(), this.fieldMainLayers.PrintCoordList());
	}

	/// <summary>
	/// The field order must match Deserialise exactly, and the base data follows this class's
	/// fields.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.baseCoord,					buffer, offset);
		offset = DataEncoder.Encode(this.fieldMainLayers,			buffer, offset);
		offset = DataEncoder.Encode(this.fieldAllLayers,			buffer, offset);
		offset = DataEncoder.Encode(this.buildingCoordHash,			buffer, offset);
		offset = DataEncoder.Encode(this.pathCoordHash,				buffer, offset);
		offset = DataEncoder.EncodeObj(this.buildingEntranceLayer.GetRef(),	buffer, offset);
		offset = DataEncoder.Encode(this.lastProcessTick,			buffer, offset);
		offset = DataEncoder.Encode(this.limitedReason,				buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.baseCoord,						buffer, offset);
		// The two layer lists come back as refs and stay empty until OnPostDeserialise resolves
		// them.
		offset = DataEncoder.Decode(out this.ppFieldMainLayerRefs,			buffer, offset);
		offset = DataEncoder.Decode(out this.ppFieldAllLayerRefs,			buffer, offset);
		offset = DataEncoder.Decode(out this.buildingCoordHash,				buffer, offset);
		offset = DataEncoder.Decode(out this.pathCoordHash,					buffer, offset);
		offset = DataEncoder.DecodeObj(out this.ppBuildingEntranceLayerRef,	buffer, offset);
		offset = DataEncoder.Decode(out this.lastProcessTick,				buffer, offset);
		offset = DataEncoder.Decode(out this.limitedReason,					buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
