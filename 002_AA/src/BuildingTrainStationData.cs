/*
 * Runs a train station building: it lays out platform tracks and platform structures when the
 * building is created, keeps the list of docked trains and the station's track connections, and
 * decides which job an idle worker unit should take. Trains call DockTrain and UndockTrain, and
 * the events tell listeners about docking and about track connections being added or removed. An
 * idle worker first clears the transport buffer, then falls back to the building's own checks,
 * then takes the highest-ranked load or unload job offered by a docked train. Saves hold docked
 * train uids and platforms, which OnPostDeserialise turns back into live objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x02000B2F RID: 2863
public class BuildingTrainStationData : EntityDataComponent
{
	// Token: 0x14000023 RID: 35
	// (add) Token: 0x06004FC1 RID: 20417 RVA: 0x00360534 File Offset: 0x0035E734
	// (remove) Token: 0x06004FC2 RID: 20418 RVA: 0x0036056C File Offset: 0x0035E76C
	public event Action<Train> onTrainDocked;

	// Token: 0x14000024 RID: 36
	// (add) Token: 0x06004FC3 RID: 20419 RVA: 0x003605A4 File Offset: 0x0035E7A4
	// (remove) Token: 0x06004FC4 RID: 20420 RVA: 0x003605DC File Offset: 0x0035E7DC
	public event Action<Train> onTrainDeparted;

	// Token: 0x14000025 RID: 37
	// (add) Token: 0x06004FC5 RID: 20421 RVA: 0x00360614 File Offset: 0x0035E814
	// (remove) Token: 0x06004FC6 RID: 20422 RVA: 0x0036064C File Offset: 0x0035E84C
	public event Action<TrackConnection> onTrackConnectionAdded;

	// Token: 0x14000026 RID: 38
	// (add) Token: 0x06004FC7 RID: 20423 RVA: 0x00360684 File Offset: 0x0035E884
	// (remove) Token: 0x06004FC8 RID: 20424 RVA: 0x003606BC File Offset: 0x0035E8BC
	public event Action<TrackConnection> onTrackConnectionRemoved;

	// Token: 0x06004FC9 RID: 20425 RVA: 0x002C7131 File Offset: 0x002C5331
	public BuildingTrainStationData()
	{
		this.typeId = EntityDataComponent.TypeID.Building_Train_Station;
	}

	// Token: 0x06004FCA RID: 20426 RVA: 0x00353172 File Offset: 0x00351372
	public BuildingTrainStationDataInfo GetInfo()
	{
		// Reads the station's static settings, such as platform layout and connection limit, from
		// the building type's info.
		return this.building.GetInfo().GetCompInfo<BuildingTrainStationDataInfo>(EntityDataComponent.TypeID.Building_Train_Station);
	}

	// Token: 0x06004FCB RID: 20427 RVA: 0x003606F4 File Offset: 0x0035E8F4
	public override void OnCreation(Entity entity)
	{
		base.OnCreation(entity);
		// building is the cached owner that every other method reads, so OnCreation or
		// OnPostDeserialise must run before any of them.
		this.building = (entity as Building);
	}

	// Token: 0x06004FCC RID: 20428 RVA: 0x0035FF51 File Offset: 0x0035E151
	public void PopulateFromOld(int[] dockedTrainUIds)
	{
		UnityEngine.Debug.LogFormat("{0}.PopulateFromOld()", new object[]
		{
			this.building
		});
		// Rebuilds state for a station saved without platform data. Docked trains come from the
		// given uids, every Train_Platform structure goes into a single platform, and outgoing
		// track connections are collected.
		this.isOldTrainStation = true;
		if (dockedTrainUIds != null)
		{
			foreach (int trainUId in dockedTrainUIds)
			{
				Train dockedTrain = Game.instance.GetEntityByUId<Train>(trainUId);
				if (dockedTrain != null)
				{
					this.dockedTrains.Add(dockedTrain);
				}
			}
		}
		if (this.building.structuresData != null)
		{
			BuildingTrainStationPlatform buildingTrainStationPlatform = new BuildingTrainStationPlatform();
			this.platforms.Add(buildingTrainStationPlatform);
			foreach (Structure structure in this.building.structuresData.structures)
			{
				if (structure.typeId == StructureID.Train_Platform)
				{
					buildingTrainStationPlatform.platformStructures.Add(structure as TrainPlatformLayer);
				}
			}
		}
		foreach (TransportConnection transportConnection in this.building.outgoingTransportConnections)
		{
			if (transportConnection.type == TransportConnection.Type.TRACK)
			{
				this.trackConnections.Add(transportConnection as TrackConnection);
			}
		}
		// A transport buffer storage component is created when missing, because OnIdleUtilityUnit
		// reads transportBufferStorageData directly.
		if (this.building.transportBufferStorageData == null)
		{
			this.building.CreateDataComponent(new BuildingStorageTransportBufferData
			{
				typeId = EntityDataComponent.TypeID.Building_Storage_Transport_Buffer
			});
		}
	}

	// Token: 0x06004FCD RID: 20429 RVA: 0x002F5EC8 File Offset: 0x002F40C8
	public override void OnPostCreation()
	{
		base.OnPostCreation();
		// Platforms are laid out only on fresh creation; loaded stations get them from the save
		// instead.
		this.CreateDefaultPlatforms();
	}

	// Token: 0x06004FCE RID: 20430 RVA: 0x003606ED File Offset: 0x0035E8ED
	public override void OnPostDeserialise(Entity entity)
	{
		base.OnPostDeserialise(entity);
		this.building = (entity as Building);
		foreach (BuildingTrainStationPlatform buildingTrainStationPlatform in this.platforms)
		{
			buildingTrainStationPlatform.OnPostDeserialise();
		}
		// The list is cleared first so it holds only the saved trains, and uids that no longer
		// resolve are skipped.
		this.dockedTrains.Clear();
		for (int i = 0; i < this.ppDockedTrainUIds.Length; i++)
		{
			Train entityByUId = Game.instance.GetEntityByUId<Train>(this.ppDockedTrainUIds[i]);
			if (entityByUId != null)
			{
				this.dockedTrains.Add(entityByUId);
			}
		}
		// Same guarantee as in PopulateFromOld: a station loaded without a transport buffer gets
		// one.
		if (this.building.transportBufferStorageData != null)
		{
			return;
		}
		this.building.CreateDataComponent(new BuildingStorageTransportBufferData
		{
			typeId = EntityDataComponent.TypeID.Building_Storage_Transport_Buffer
		});
	}

	// Token: 0x06004FCF RID: 20431 RVA: 0x003607E4 File Offset: 0x0035E9E4
	public void PopulateTrackConnections()
	{
		// Appends every outgoing TRACK connection without clearing first, so a second call adds
		// each one again.
		foreach (TransportConnection transportConnection in this.building.outgoingTransportConnections)
		{
			if (transportConnection.type == TransportConnection.Type.TRACK)
			{
				this.trackConnections.Add(transportConnection as TrackConnection);
			}
		}
	}

	// Token: 0x06004FD0 RID: 20432 RVA: 0x0036084C File Offset: 0x0035EA4C
	public override void OnDestroy()
	{
		// Decides whether the station's tracks are tied into the wider network. If any track next
		// to a platform has a neighbour that borders no platform, the tracks are kept; otherwise
		// all platform-adjacent tracks are destroyed with the station.
		bool hasOuterNeighbour = false;
		List<Track> trackList = ReusableData.GetTrackList();
		List<Track> neighbourList = ReusableData.GetTrackList();
		foreach (Structure structure in this.building.structuresData.structures)
		{
			trackList.Clear();
			(structure as TrainPlatformLayer).GetAdjacentTracks(trackList, false);
			foreach (Track track in trackList)
			{
				neighbourList.Clear();
				track.GetTrackNeighbours(neighbourList);
				foreach (Track neighbour in neighbourList)
				{
					if (neighbour.platformNeighbourData == null || neighbour.platformNeighbourData.platforms.Count == 0)
					{
						hasOuterNeighbour = true;
						// This break leaves only the innermost loop, so the checks below are
						// needed to stop the outer loops too.
						break;
					}
				}
				if (hasOuterNeighbour)
				{
					break;
				}
			}
			if (hasOuterNeighbour)
			{
				break;
			}
		}
		if (!hasOuterNeighbour)
		{
			foreach (BuildingTrainStationPlatform buildingTrainStationPlatform in this.platforms)
			{
				foreach (TrainPlatformLayer platformLayer in buildingTrainStationPlatform.platformStructures)
				{
					trackList.Clear();
					platformLayer.GetAdjacentTracks(trackList, false);
					int i = trackList.Count;
					while (i-- > 0)
					{
						Game.instance.DestroyTrack(trackList[i]);
					}
				}
			}
		}
		// Pooled lists go back to ReusableData before base teardown, and trackConnections is
		// cleared last.
		ReusableData.Release(trackList);
		ReusableData.Release(neighbourList);
		base.OnDestroy();
		this.trackConnections.Clear();
	}

	// Token: 0x06004FD1 RID: 20433 RVA: 0x00360A14 File Offset: 0x0035EC14
	public bool IsAtMaximumConnections()
	{
		// Counts distinct trains across all track connections, using a reused set that is emptied
		// afterwards. For example, three connections over two trains give 2, which reaches a
		// maxTrackConnections of 2.
		foreach (TrackConnection trackConnection in this.trackConnections)
		{
			this.trainCheckHash.Add(trackConnection.train);
		}
		int count = this.trainCheckHash.Count;
		this.trainCheckHash.Clear();
		return count >= this.GetInfo().maxTrackConnections;
	}

	// Token: 0x06004FD2 RID: 20434 RVA: 0x002F02F5 File Offset: 0x002EE4F5
	public List<TrackConnection> GetTrackConnections()
	{
		return this.trackConnections;
	}

	// Token: 0x06004FD3 RID: 20435 RVA: 0x00360A98 File Offset: 0x0035EC98
	public void AddOutgoingTransportConnection(TransportConnection transportConnection)
	{
		if (transportConnection.type == TransportConnection.Type.TRACK)
		{
			this.trackConnections.Add(transportConnection as TrackConnection);
			// Only TRACK connections are recorded. Stored items have their routes rechecked for
			// track transport before listeners hear of the new connection.
			this.building.RecheckStoredItemRoutes(transportConnection.type);
			Action<TrackConnection> action = this.onTrackConnectionAdded;
			if (action != null)
			{
				action(transportConnection as TrackConnection);
			}
		}
	}

	// Token: 0x06004FD4 RID: 20436 RVA: 0x00360AE0 File Offset: 0x0035ECE0
	public void RemoveOutgoingTransportConnection(TransportConnection doomedTransportConnection)
	{
		if (doomedTransportConnection.type == TransportConnection.Type.TRACK)
		{
			// Other connection types are ignored, and no route recheck happens on removal.
			this.trackConnections.Remove(doomedTransportConnection as TrackConnection);
			Action<TrackConnection> action = this.onTrackConnectionRemoved;
			if (action == null)
			{
				return;
			}
			action(doomedTransportConnection as TrackConnection);
		}
	}

	// Token: 0x06004FD5 RID: 20437 RVA: 0x00360B24 File Offset: 0x0035ED24
	private void CreateDefaultPlatforms()
	{
		// Each platform group spec becomes one platform whose tracks share a new signal block
		// owned by the building's owner.
		List<TrainStationPlatformGroupSpec> platformGroupSpecs = this.GetInfo().platformGroupSpecs;
		for (int i = 0; i < platformGroupSpecs.Count; i++)
		{
			TrainStationPlatformGroupSpec trainStationPlatformGroupSpec = platformGroupSpecs[i];
			List<Track> platformTracks = new List<Track>();
			TrainSignalBlock trainSignalBlock = this.building.ownerData.owner.CreateTrainSignalBlock();
			BuildingTrainStationPlatform buildingTrainStationPlatform = new BuildingTrainStationPlatform();
			this.platforms.Add(buildingTrainStationPlatform);
			int j = 0;
			int count = trainStationPlatformGroupSpec.offsets.Count;
			while (j < count)
			{
				FloorIntVector2 offset = trainStationPlatformGroupSpec.offsets[j];
				// Offsets are flipped first and then rotated, so a flipped building mirrors its
				// layout before it is turned.
				if (this.building.isFlipped)
				{
					offset.Flip();
				}
				FloorIntVector2 rotatedOffset = FloorIntVector2.Rotate(offset, this.building.occupierData.rotation);
				FloorIntVector2 rotatedPlatformDir = FloorIntVector2.Rotate(trainStationPlatformGroupSpec.platformDir, this.building.occupierData.rotation);
				// The track tile sits one platformDir step beyond the platform tile. For example,
				// base (10,10), rotated offset (2,0) and rotated direction (0,1) give a track at
				// (12,11) and a platform at (12,10).
				FloorIntVector2 trackCoord = this.building.occupierData.mainBaseLayer.coord + rotatedOffset + rotatedPlatformDir;
				FloorTileLayer landLayer = Game.instance.floorData.GetFloorTile(trackCoord).GetLandLayer();
				Track track;
				// An existing track on the tile is reused; only a tile without a track gets a new
				// standard track.
				if (!landLayer.HasOccupier<Track>(out track))
				{
					track = Game.instance.CreateTrack(TrackID.STANDARD, this.building.ownerData.owner, landLayer, FloorIntVector2.Rotate(this.building.occupierData.rotation, 1), landLayer.topHeight, TrackLandMode.LAND, null, null);
				}
				track.SetTrainSignalBlock(trainSignalBlock);
				platformTracks.Add(track);
				List<FloorIntVector2> sideOffsets = new List<FloorIntVector2>
				{
					new FloorIntVector2(-1, 0),
					new FloorIntVector2(1, 0)
				};
				// Links the new track to any track already lying on either side along the rotated
				// x axis.
				for (int k = 0; k < sideOffsets.Count; k++)
				{
					FloorIntVector2 rotatedSideOffset = FloorIntVector2.Rotate(sideOffsets[k], this.building.occupierData.rotation);
					FloorTileLayer sideLayer = Game.instance.floorData.GetLandLayer(trackCoord + rotatedSideOffset);
					Track sideTrack;
					if (sideLayer != null && sideLayer.HasOccupier<Track>(out sideTrack))
					{
						track.AddTrackNeighbour(sideTrack, true);
					}
				}
				// The platform structure goes on the tile at the rotated offset itself, parented
				// to the building.
				FloorTileLayer platformLayer = Game.instance.floorData.GetFloorTile(this.building.occupierData.mainBaseLayer.coord + rotatedOffset).GetLandLayer();
				Debug.LogFormat("coord: {0}, platformLayer: {1}", new object[]
				{
					this.building.occupierData.mainBaseLayer.coord + rotatedOffset,
					platformLayer
				});
				TrainPlatformLayer platformStructure = Game.instance.CreateStructure(StructureID.Train_Platform, platformLayer, this.building.occupierData.rotation, this.building.ownerData.owner, this.building) as TrainPlatformLayer;
				buildingTrainStationPlatform.platformStructures.Add(platformStructure);
				j++;
			}
			// Runs only after every track of the group has been placed, so each check sees all of
			// the group's tracks.
			for (int l = 0; l < platformTracks.Count; l++)
			{
				platformTracks[l].CheckForOtherTrackNeighbour();
			}
		}
	}

	// Token: 0x06004FD6 RID: 20438 RVA: 0x00360E10 File Offset: 0x0035F010
	public BuildingTrainStationPlatform GetPlatform(int index)
	{
		if (index >= this.platforms.Count)
		{
			return null;
		}
		return this.platforms[index];
	}

	// Token: 0x06004FD7 RID: 20439 RVA: 0x00360E30 File Offset: 0x0035F030
	public void GetPlatforms(List<TrainPlatformLayer> platforms)
	{
		int i = 0;
		// Appends every structure of the building, cast to TrainPlatformLayer, in structure order
		// to the caller's list without clearing it.
		int count = this.building.structuresData.structures.Count;
		while (i < count)
		{
			platforms.Add(this.building.structuresData.structures[i] as TrainPlatformLayer);
			i++;
		}
	}

	// Token: 0x06004FD8 RID: 20440 RVA: 0x00360E84 File Offset: 0x0035F084
	public void GetTracks(List<Track> trackList)
	{
		// Gives one track per platform structure, the first adjacent one reported, and skips
		// structures with no adjacent track; the result is appended to the caller's list.
		int structureCount = this.building.structuresData.structures.Count;
		List<Track> adjacentTracks = ReusableData.GetTrackList();
		for (int i = 0; i < structureCount; i++)
		{
			adjacentTracks.Clear();
			((TrainPlatformLayer)this.building.structuresData.structures[i]).GetAdjacentTracks(adjacentTracks, true);
			if (adjacentTracks.Count > 0)
			{
				trackList.Add(adjacentTracks[0]);
			}
		}
		ReusableData.Release(adjacentTracks);
	}

	// Token: 0x06004FD9 RID: 20441 RVA: 0x00360EFC File Offset: 0x0035F0FC
	public TrainPlatformLayer GetAdjacentPlatform(TrainHopper hopper)
	{
		// Looks only at the track under the hopper's current position and returns the first
		// bordering platform that belongs to this station, or null.
		if (hopper.trainLocomotorData.currentTrackSubLoc.track.platformNeighbourData != null)
		{
			foreach (TrainPlatformLayer trainPlatformLayer in hopper.trainLocomotorData.currentTrackSubLoc.track.platformNeighbourData.platforms)
			{
				if (trainPlatformLayer.parentBuilding == this.building)
				{
					return trainPlatformLayer;
				}
			}
		}
		return null;
	}

	// Token: 0x06004FDA RID: 20442 RVA: 0x00360F84 File Offset: 0x0035F184
	public Track GetPlatformDockingLayerTrack()
	{
		List<Track> trackList = ReusableData.GetTrackList();
		this.GetTracks(trackList);
		// Takes the third track collected by GetTracks, in structure order.
		Track result = trackList[2];
		ReusableData.Release(trackList);
		return result;
	}

	// Token: 0x06004FDB RID: 20443 RVA: 0x00360EF0 File Offset: 0x0035F0F0
	public FloorTileLayer GetVisualPlatformLoadingLayer(int platformIndex)
	{
		// Uses the structure at index 2 of the chosen platform and returns its main base layer.
		int index = 2;
		return this.GetPlatform(platformIndex).platformStructures[index].occupierData.mainBaseLayer;
	}

	// Token: 0x06004FDC RID: 20444 RVA: 0x00360FB0 File Offset: 0x0035F1B0
	public void DockTrain(Train train)
	{
		// A train is added even if it is already present. After listeners are told, the building
		// is made to rerun its idle utility check.
		this.dockedTrains.Add(train);
		Action<Train> action = this.onTrainDocked;
		if (action != null)
		{
			action(train);
		}
		this.building.ForceUtilityIdleCheck();
	}

	// Token: 0x06004FDD RID: 20445 RVA: 0x00360FD8 File Offset: 0x0035F1D8
	public void UndockTrain(Train train)
	{
		// Walks backwards so RemoveAt does not skip entries, and removes every copy of the train.
		// Listeners are told even if the train was not docked.
		int i = this.dockedTrains.Count;
		while (i-- > 0)
		{
			if (this.dockedTrains[i] == train)
			{
				this.dockedTrains.RemoveAt(i);
			}
		}
		Action<Train> action = this.onTrainDeparted;
		if (action == null)
		{
			return;
		}
		action(train);
	}

	// Token: 0x06004FDE RID: 20446 RVA: 0x00361024 File Offset: 0x0035F224
	public void OnDockedTrainDestroyed(Train train)
	{
		// Unlike UndockTrain, this removes only the first copy of the train, then reports it as
		// departed.
		this.dockedTrains.Remove(train);
		Action<Train> action = this.onTrainDeparted;
		if (action == null)
		{
			return;
		}
		action(train);
	}

	// Token: 0x06004FDF RID: 20447 RVA: 0x00361040 File Offset: 0x0035F240
	public bool OnIdleUtilityUnit(Unit unit)
	{
		// An idle worker is served in this order: move a buffered item on, then the building's own
		// checks, then a docked train's job. Returns true once the unit has been given something
		// to fetch.
		bool hasBufferedItems = false;
		if (this.building.transportBufferStorageData.GetStoredItemCount() > 0 || this.building.transportBufferStorageData.GetDestinedItemCount() > 0)
		{
			hasBufferedItems = true;
			List<Item> itemList = ReusableData.GetItemList();
			this.building.transportBufferStorageData.GetUnassignedItems(itemList);
			if (itemList.Count > 0)
			{
				// Only the first unassigned buffered item is considered; if neither outgoing nor
				// incoming storage has room, the code moves on.
				Item item = itemList[0];
				// An item whose next hop is a track goes to outgoing storage. Any other item, or
				// one whose outgoing storage is full, goes to incoming storage.
				if (item.nextAfterTransportConnection != null && item.nextAfterTransportConnection.type == TransportConnection.Type.TRACK && this.building.transportOutgoingStorageData.HasRoom())
				{
					this.building.transportOutgoingStorageData.AllocateItem(item, false, null, false);
					unit.FetchItem(item, null);
					ReusableData.Release(itemList);
					return true;
				}
				if (this.building.transportIncomingStorageData.HasRoom())
				{
					this.building.transportIncomingStorageData.AllocateItem(item, false, null, false);
					unit.FetchItem(item, null);
					ReusableData.Release(itemList);
					return true;
				}
			}
			ReusableData.Release(itemList);
		}
		bool handledByBaseChecks = false;
		bool didBaseChecks = false;
		// Base checks run when the buffer held items or incoming storage is full, and their result
		// decides whether train jobs are looked at.
		if (hasBufferedItems || !this.building.transportIncomingStorageData.HasRoom())
		{
			handledByBaseChecks = this.building.DoBaseUtilityUnitChecks(unit);
			didBaseChecks = true;
		}
		if (!handledByBaseChecks && this.dockedTrains.Count != 0)
		{
			this.tempPossibleWorkerActions.Clear();
			int i = this.dockedTrains.Count;
			while (i-- > 0)
			{
				// Each docked train may offer one action for this unit; trains are asked from last
				// docked to first.
				TrainStationWorkerAction possibleAction = this.dockedTrains[i].OnIdleStationUnit(unit);
				if (possibleAction != null)
				{
					this.tempPossibleWorkerActions.Add(possibleAction);
				}
			}
			if (this.tempPossibleWorkerActions.Count != 0)
			{
				// Ranks jobs whose item heads to a prioritised building first, then by the owner's
				// transport priority for the item type with the lower value first, then by item
				// uid. For example, priorities 2 and 5 put the 2 first.
				this.tempPossibleWorkerActions.Sort((TrainStationWorkerAction order1, TrainStationWorkerAction order2) => {
					bool isFirstPrioritised = order1.item.destinationBuilding != null && order1.item.destinationBuilding.isPrioritised;
					bool isSecondPrioritised = order2.item.destinationBuilding != null && order2.item.destinationBuilding.isPrioritised;
					if (isFirstPrioritised != isSecondPrioritised)
					{
						if (isFirstPrioritised)
						{
							return -1;
						}
						if (isSecondPrioritised)
						{
							return 1;
						}
					}
					int firstPriority = this.building.ownerData.owner.itemTransportPriorities[order1.item.typeId];
					int secondPriority = this.building.ownerData.owner.itemTransportPriorities[order2.item.typeId];
					if (firstPriority < secondPriority)
					{
						return -1;
					}
					if (firstPriority > secondPriority)
					{
						return 1;
					}
					return order1.item.uid.CompareTo(order2.item.uid);
				});
				i = 0;
				int count = this.tempPossibleWorkerActions.Count;
				while (i < count)
				{
					TrainStationWorkerAction workerAction = this.tempPossibleWorkerActions[i];
					// Every handled case returns, so only the top-ranked action is ever carried
					// out.
					switch (workerAction.type)
					{
					case TrainStationWorkerAction.Type.LOAD:
						// Loading reserves room in the action's storage block before the unit
						// fetches the item.
						workerAction.storageBlock.entityStorage.AllocateItem(workerAction.item, false, null, false);
						unit.FetchItem(workerAction.item, null);
						return true;
					case TrainStationWorkerAction.Type.UNLOAD:
						ProjectRomeUser.me.RegisterAchievement(AchievementID.FIRST_TRAIN_ROUTE, -1);
						// An item whose destination storage is in this station is delivered here.
						// Otherwise it goes to outgoing storage if its next hop is a track, else
						// to incoming storage, else to temporary storage.
						if (workerAction.item.destinationStorageLocation != null && workerAction.item.destinationStorageLocation.storageBlock.entityStorage.entity == this.building)
						{
							workerAction.item.FinaliseDestinationDelivery();
						}
						else if (workerAction.item.nextAfterTransportConnection != null && workerAction.item.nextAfterTransportConnection.type == TransportConnection.Type.TRACK)
						{
							this.building.transportOutgoingStorageData.AllocateItem(workerAction.item, false, null, false);
						}
						else if (this.building.transportIncomingStorageData != null)
						{
							this.building.transportIncomingStorageData.AllocateItem(workerAction.item, false, null, false);
						}
						else if (this.building.temporaryStorageData != null)
						{
							this.building.temporaryStorageData.AllocateItem(workerAction.item, false, null, false);
						}
						unit.FetchItem(workerAction.item, null);
						return true;
					case TrainStationWorkerAction.Type.UNLOAD_BUFFER:
						// Buffered unloads reserve a place in the transport buffer, which the
						// first step of this method later empties.
						this.building.transportBufferStorageData.AllocateItem(workerAction.item, false, null, false);
						unit.FetchItem(workerAction.item, null);
						return true;
					}
					i++;
				}
			}
		}
		// Returns true only when base checks ran and handled the unit; reaching this line means no
		// train job was taken.
		return didBaseChecks && handledByBaseChecks;
	}

	// Token: 0x06004FE0 RID: 20448 RVA: 0x00361428 File Offset: 0x0035F628
	public override int Serialise(byte[] buffer, int offset)
	{
		// Docked trains are saved as uids, then platforms, then base data, and Deserialise reads
		// them in the same order.
		int[] array = new int[this.dockedTrains.Count];
		for (int i = this.dockedTrains.Count - 1; i >= 0; i--)
		{
			array[i] = this.dockedTrains[i].uid;
		}
		offset = DataEncoder.Encode(array, buffer, offset);
		offset = DataEncoder.EncodeList<BuildingTrainStationPlatform>(this.platforms, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	// Token: 0x06004FE1 RID: 20449 RVA: 0x003614A4 File Offset: 0x0035F6A4
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.ppDockedTrainUIds, buffer, offset);
		offset = DataEncoder.DecodeList<BuildingTrainStationPlatform>(out this.platforms, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	// Token: 0x04004726 RID: 18214
	public List<Train> dockedTrains = new List<Train>();

	// Token: 0x0400472C RID: 18220
	private List<TrackConnection> trackConnections = new List<TrackConnection>();

	// Token: 0x04004730 RID: 18224
	private HashSet<Train> trainCheckHash = new HashSet<Train>();

	// Token: 0x04004731 RID: 18225
	public List<BuildingTrainStationPlatform> platforms = new List<BuildingTrainStationPlatform>();

	// Token: 0x04004733 RID: 18227
	private int[] ppDockedTrainUIds;

	// Token: 0x04004734 RID: 18228
	private Building building;

	// Token: 0x04004735 RID: 18229
	private List<TrainStationWorkerAction> tempPossibleWorkerActions = new List<TrainStationWorkerAction>();

	// Token: 0x04004736 RID: 18230
	private bool isOldTrainStation;
}
