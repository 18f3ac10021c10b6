/*
 * Chooses and keeps a placement for a building plus a set of field tiles around it. OnCreation
 * sets the player and the centre tile. TryAllocateBuilding scans the tiles around that centre in
 * every orientation. It keeps the first candidate whose footprint is valid, which has a path out,
 * and whose field search reaches the required count. ReprocessFields reruns only the field search,
 * using the stored footprint and path tiles. Serialise writes layers as refs, and
 * OnPostDeserialise resolves them once the logic data is loaded.
 */
using System.Collections.Generic;

public class AI2CowFarmPlacementSpec : AI2BuildingPlacementSpec
{
	/// <summary>
	/// Centre of the 3x3 scan in TryAllocateBuilding; OnCreation also copies it into entranceCoord.
	/// </summary>
	public FloorIntVector2 baseCoord;

	public List<FloorTileLayer> fieldLayers = new List<FloorTileLayer>();

	/// <summary>
	/// Only holds the decoded refs between Deserialise and OnPostDeserialise, which resolves them
	/// into fieldLayers and then empties this list.
	/// </summary>
	private List<FloorTileLayerRef> fieldLayerRefs = new List<FloorTileLayerRef>();

	public int fieldCount;

	public FloorTileLayer buildingEntranceLayer;

	private FloorTileLayerRef ppBuildingEntranceLayerRef;

	public FloorTileLayer buildingInitialFieldLayer;

	private FloorTileLayerRef ppBuildingInitialFieldLayerRef;

	/// <summary>
	/// Footprint tiles of the accepted placement; ReprocessFields passes them, with pathCoordHash,
	/// as tiles the field search must exclude.
	/// </summary>
	public HashSet<FloorIntVector2> buildingCoordHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);

	public HashSet<FloorIntVector2> pathCoordHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);

	public int lastProcessTick;

	/// <summary>
	/// Keeps the first reason reported by a short search in TryAllocateBuilding, and is overwritten
	/// by every ReprocessFields call.
	/// </summary>
	private AI2BuildingPlacementSpec.LimitedReason limitedReason = AI2BuildingPlacementSpec.LimitedReason._Unset;

	override public byte byteTypeId { get { return 5; } set {} }

	private Player player;
	/// <summary>
	/// Scratch collections shared by every candidate in a scan; each is cleared before it is
	/// refilled, so their contents only mean something inside one candidate's pass.
	/// </summary>
	private HashSet<FloorTileLayer> tempFieldLayerHash = new HashSet<FloorTileLayer>();

	private HashSet<FloorIntVector2> tempBuildingCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
	private HashSet<FloorIntVector2> tempPathCheckCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
	private HashSet<FloorIntVector2> tempPathCoordsHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);

	private List<FloorTileLayer> tempResultLayers = new List<FloorTileLayer>();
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

		// Refs that no longer resolve are dropped, so fieldLayers can end up shorter than the
		// saved fieldCount.
		foreach(var ppRef in fieldLayerRefs)
		{
			var layer = ppRef.GetLayer();

			if(layer != null)
				fieldLayers.Add(layer);
		}
		// Emptying the refs stops a second OnPostDeserialise call from appending the same layers
		// again.
		this.fieldLayerRefs.Clear();

		this.buildingEntranceLayer = this.ppBuildingEntranceLayerRef.GetLayer();
		this.buildingInitialFieldLayer = this.ppBuildingInitialFieldLayerRef.GetLayer();
	}

	public override void Reserve(AI2LogicData logicData, Entity entity = null)
	{
		base.Reserve(logicData, entity);

		// The loop starts at index 1, so fieldLayers[0] gets no Cow_Farm reservation here; each
		// other field tile is marked as blocking road paths.
		for(int i = 1; i < this.fieldLayers.Count; i++)
		{
			var layer = this.fieldLayers[i];
			var coordEntry = logicData.GetCoordReservationEntry();
			coordEntry.type = AI2CoordReservationEntry.Type.Cow_Farm;
			coordEntry.entity = entity;
			coordEntry.isRoadPathBlocked = true;

			logicData.ReserveCoord(layer.coord, coordEntry);
			
			this.AddEntry(coordEntry, layer.coord);
		}
	}

	public bool TryAllocateBuilding()
	{
		var buildingInfo = BuildingID.Cow_Farm.ToInfo();
		var structureInfo = StructureID.Cow_Field.ToInfo();
		// The allowance is multiplied by the tiles in one field, so this counts tiles and not
		// fields, e.g. an allowance of 4 and 4 base offsets give 16.
		int requiredFieldCount = buildingInfo.GetAgeCompInfo<BuildingStructuresDataInfo>(Age.LEVEL_1).structureAllowances[0].amount * structureInfo.baseOffsets.Count;

		int scanRadius = 1;

		// For example, baseCoord (10,5) gives candidate entrances x 9..11 and y 4..6, and each of
		// these is tried in every direction.
		for(int yOffset = -scanRadius; yOffset <= scanRadius; yOffset++)
		{
			for(int xOffset = -scanRadius; xOffset <= scanRadius; xOffset++)
			{
				foreach(var orient in FloorIntVector2.directions)
				{
					var coord = new FloorIntVector2(this.baseCoord.x + xOffset, this.baseCoord.y + yOffset);
					var layer = Game.instance.floorData.GetLandLayer(coord);
					if(layer == null)
						continue;

					if(Game.instance.IsValidBuildingPosition(this.player, layer, BuildingID.Cow_Farm, Age.LEVEL_1, orient, false, 0, TerritoryOwnershipRequirementType.PlayerOwned, true, ref ReusableData.tempValidityResult) == false)
						continue;

					this.tempBuildingCoordsHash.Clear();

					// Each base offset is shifted by (0,1) before it is rotated, so the footprint
					// sits one row off the entrance tile; for example, offset (0,0) becomes (0,1)
					// in the unrotated case.
					foreach(var buildingBaseOffset in buildingInfo.baseOffsets)
					{
						var offset = FloorIntVector2.Rotate(buildingBaseOffset.coord + new FloorIntVector2(0, 1), orient);
						this.tempBuildingCoordsHash.Add(coord + offset);
					}

					// A candidate with no path is skipped; the path's tiles later become
					// exclusions for the field search.
					var foundLayers = FloorTileLayerPathfinder.CalculateNearestAvailablePath(this.player, this.player.ai2, layer, 8, this.tempBuildingCoordsHash);
					if(foundLayers.Count <= 0)
						continue;

					// Remove entrance layer, since the format puts it there but it will intersect with fieldable layers
					foundLayers.RemoveAt(foundLayers.Count - 1);


					this.tempPathCoordsHash.Clear();

					foreach(var foundLayer in foundLayers)
						this.tempPathCoordsHash.Add(foundLayer.coord);


					// The field search starts four tiles from the entrance along the rotated (0,4)
					// offset, and this seed also goes into the result set first.
					var tempOffset = new FloorIntVector2(0, 4);
					tempOffset = FloorIntVector2.Rotate(tempOffset, orient);

					this.buildingInitialFieldLayer = Game.instance.floorData.GetLandLayer(layer.coord + tempOffset);

					this.tempFieldLayerHash.Clear();
					this.tempFieldLayerHash.Add(this.buildingInitialFieldLayer);

					this.tempResultLayers.Clear();


					LimitedReason limitedReason;



					limitedReason = LimitedReason._Unset;

					// After this call, the code reads the count of tempFieldLayerHash as the
					// number of field tiles found.
					FloorTileLayerPathfinder.CalculatePotentialCowFieldLayers(this.player, player.ai2, structureInfo, this.buildingInitialFieldLayer, requiredFieldCount, 28, this.tempBuildingCoordsHash, this.tempPathCoordsHash, this.tempFieldLayerHash, 
					this.tempResultMainLayers, this.tempResultMainLayerHash, this.tempResultAllLayers, -1, ref limitedReason);

					// The tick is stamped for every searched candidate, whether or not that
					// candidate is accepted.
					this.lastProcessTick = Game.instance.gameTick;

					// A candidate is skipped unless its main-layer result is larger than the
					// fields already stored.
					if(this.tempResultMainLayers.Count <= this.fieldLayers.Count)
						continue;
					

					var checkPass = true;

					if(this.tempFieldLayerHash.Count < requiredFieldCount)
					{
						// Only the first short search's reason is kept, so later short candidates
						// do not replace it.
						if(this.limitedReason == LimitedReason._Unset && limitedReason != LimitedReason._Unset)
							this.limitedReason = limitedReason;

						checkPass = false;
					}
					

					// Acceptance copies the scratch sets into the public state. With checkPass
					// true the found count is already at least requiredFieldCount, so the return
					// just below is always reached.
					if(checkPass)
					{	
						// Passed all checks
						this.buildingEntranceLayer = layer;
						this.limitedReason = limitedReason;

						this.buildingCoordHash.Clear();

						foreach(var coordAdd in this.tempBuildingCoordsHash)
							this.buildingCoordHash.Add(coordAdd);

						this.pathCoordHash.Clear();
						
						foreach(var coordAdd in this.tempPathCoordsHash)
							this.pathCoordHash.Add(coordAdd);

						this.fieldLayers.Clear();
						
						foreach(var layerAdd in this.tempFieldLayerHash)
							this.fieldLayers.Add(layerAdd);

						this.fieldCount = this.fieldLayers.Count;

						this.entranceCoord = coord;
						this.rotation = orient;
						this.isFlipped = false;

						if(this.fieldCount >= requiredFieldCount)
							return true;
					}
				}
			}
		}

		// Only reached when no candidate passed in this call, so a fieldCount left from an earlier
		// call or load still yields true.
		if(this.fieldCount > 0)
			return true;


		return false;
	}

	/// <summary>
	/// Reruns the field search from the saved seed tile, with the saved footprint and path tiles as
	/// exclusions. Layers are replaced only when more are found, and then it returns true.
	/// </summary>
	public bool ReprocessFields()
	{
		// The stamp is set before the search, so it changes even when no layers are replaced.
		this.lastProcessTick = Game.instance.gameTick;

		var buildingInfo = BuildingID.Cow_Farm.ToInfo();
		var structureInfo = StructureID.Cow_Field.ToInfo();
		// As in TryAllocateBuilding, this count is multiplied by tiles per field.
		int requiredFieldCount = buildingInfo.GetAgeCompInfo<BuildingStructuresDataInfo>(Age.LEVEL_1).structureAllowances[0].amount * structureInfo.baseOffsets.Count;

		this.tempFieldLayerHash.Clear();

		this.tempResultLayers.Clear();

		this.limitedReason = LimitedReason._Unset;

		// limitedReason is passed by ref after being reset, so it ends up holding only this run's
		// reason. Radius 30 is used here, against 28 in TryAllocateBuilding.
		FloorTileLayerPathfinder.CalculatePotentialCowFieldLayers(this.player, this.player.ai2, structureInfo, this.buildingInitialFieldLayer, requiredFieldCount, 30, this.buildingCoordHash, this.pathCoordHash, this.tempFieldLayerHash, 
		this.tempResultMainLayers, this.tempResultMainLayerHash, this.tempResultAllLayers, -1, ref this.limitedReason);

		if(this.tempFieldLayerHash.Count > this.fieldLayers.Count)
		{
			this.fieldLayers.Clear();

			foreach(var layerAdd in this.tempFieldLayerHash)
				this.fieldLayers.Add(layerAdd);

			this.fieldCount = this.fieldLayers.Count;
			this.VerifyAsKeeping();
			return true;
		}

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
		return string.Format("AIPotentialSheepFarmLocation, P:{0}, baseCoord:{1}, layersHash:{2}",
			this.player.gameId, this.baseCoord.ToString(), this.fieldLayers.PrintCoordList());
	}

	/// <summary>
	/// The field order here must match Deserialise exactly, and the base data comes after this
	/// class's fields in both methods.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.baseCoord,					buffer, offset);
		offset = DataEncoder.Encode(this.fieldLayers,				buffer, offset);
		offset = DataEncoder.Encode(this.fieldCount,				buffer, offset);
		offset = DataEncoder.Encode(this.buildingCoordHash,			buffer, offset);
		offset = DataEncoder.Encode(this.pathCoordHash,				buffer, offset);
		offset = DataEncoder.EncodeObj(this.buildingEntranceLayer.GetRef(),	buffer, offset);
		offset = DataEncoder.EncodeObj(this.buildingInitialFieldLayer.GetRef(), buffer, offset);
		offset = DataEncoder.Encode(this.lastProcessTick,			buffer, offset);
		offset = DataEncoder.Encode(this.limitedReason,				buffer, offset);
	

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.baseCoord,						buffer, offset);
		// Layers come back as refs, because the tiles can only be resolved later in
		// OnPostDeserialise.
		offset = DataEncoder.Decode(out this.fieldLayerRefs,				buffer, offset);
		offset = DataEncoder.Decode(out this.fieldCount,					buffer, offset);
		offset = DataEncoder.Decode(out this.buildingCoordHash,				buffer, offset);
		offset = DataEncoder.Decode(out this.pathCoordHash,					buffer, offset);
		offset = DataEncoder.DecodeObj(out this.ppBuildingEntranceLayerRef,	buffer, offset);
		offset = DataEncoder.DecodeObj(out this.ppBuildingInitialFieldLayerRef, buffer, offset);
		offset = DataEncoder.Decode(out this.lastProcessTick,				buffer, offset);
		offset = DataEncoder.Decode(out this.limitedReason,					buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
