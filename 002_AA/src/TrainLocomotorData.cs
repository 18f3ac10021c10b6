/*
 * Moves one train carriage or engine along a queue of track sub-locations, advancing its progress
 * each update and carrying any overshoot onto the next piece. SetTrackSequence turns a list of
 * tracks into pooled TrackSubLocation entries, and CustomUpdate consumes them through
 * GoToNextTrack. GoToNextTrack stops and notifies the parent train when the next piece is blocked,
 * and calls ReachDestination when the queue is empty. SetCurrentTrack is the one place that moves
 * occupancy between tracks, raises onNewTrack and switches rendering on fog of war. The speed
 * fields build up through GetSpeed and are saved with the route.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainLocomotorData : EntityDataComponent
{
	public event System.Action<Track> onNewTrack;

	public bool isMovingForwards = true;

	/// <summary>
	/// Starts at -1 so OnPostDeserialise can tell that no saved value was read.
	/// </summary>
	private float maxSpeed = -1f;
	private float speedFactor = 1f;
	private float minSpeedFactor = 0.4f;

	public TrackSubLocation currentTrackSubLoc;
	public float currentTrackProgress;
	public float currentTrackLength = 1f;

	private Track previousTrack;

	public List<TrackSubLocation> trackRouteSequence = new List<TrackSubLocation>();

	private float currentSpeed;
	private float acceleration;

	public float currentRouteLength;

	private int curCoordX;
	private int curCoordY;

	public TrainEntity trainEntity;

	private FloorTile.FogOfWar prevFogOfWar;

	private int lastGameTick;
	private int debugCount;

	public TrainLocomotorData()
	{
		typeId = TypeID.Train_Locomotor;
	}


	public override void OnCreation(Entity entity)
	{
		trainEntity = entity as TrainEntity;
		base.OnCreation(entity);
	}


	public void OnCustomCreation(Track track, FloorIntVector2 trackEntryDirection)
	{
		SetInstantlyToTrack(track, trackEntryDirection);
		RefreshSpeed();
	}


	public override void OnPostDeserialise(Entity entity)
	{
		trainEntity = entity as TrainEntity;
		base.OnPostDeserialise(entity);

		if (maxSpeed < 0f)
		{
			maxSpeed = GetInfo<TrainLocomotorDataInfo>().maxSpeed;
			acceleration = maxSpeed * GetInfo<TrainLocomotorDataInfo>().accelerationFactor;
		}


		currentTrackSubLoc.OnPostDeserialise();
		SetCurrentTrack(currentTrackSubLoc);

		int trackRouteSequenceCount = trackRouteSequence.Count;
		for (int i = 0; i < trackRouteSequenceCount; i++)
		{
			trackRouteSequence[i].OnPostDeserialise();
		}
	}


	public override void OnDestroy()
	{
		// Releases the occupied track so that trains waiting on it are not held by a carriage that
		// no longer exists.
		currentTrackSubLoc.track.RemoveOccupyingTrainEntity(entity as TrainEntity);

		base.OnDestroy();
	}


	public void RefreshSpeed()
	{
		float speedMultiplier = trainEntity.ownerData.owner.GetVehicleSpeedMultiplier();
		float loadReduction = trainEntity.parentTrain.GetAmountFull() * GetInfo<TrainLocomotorDataInfo>().fullLoadSpeedReduction;

		maxSpeed = GetInfo<TrainLocomotorDataInfo>().maxSpeed * speedMultiplier;
		acceleration = maxSpeed * GetInfo<TrainLocomotorDataInfo>().accelerationFactor * (speedMultiplier - loadReduction);
	}


	private void OnTrackChanged()
	{
		RefreshHighlights();
	}


	public void SetInstantlyToTrack(Track track, FloorIntVector2 trackEntryDirection)
	{
		// Progress runs from 0 to trackLength in the south-entry direction. On a track of length
		// 2, a carriage starts at 0.5 from the south or at 1.5 otherwise, and an engine starts at
		// 0 or at 2.
		if (trackEntryDirection == FloorIntVector2.SOUTH)
		{
			currentTrackProgress = 0.5f + (trainEntity.type == EntityInfo.Type.TRAIN_ENGINE ? -0.5f : 0f);
		}
		else
		{
			currentTrackProgress = track.GetInfo().trackLength - 0.5f + (trainEntity.type == EntityInfo.Type.TRAIN_ENGINE ? 0.5f : 0f);
		}

		SetCurrentTrack(new TrackSubLocation()
		{
			track = track,
			entryDirection = trackEntryDirection,
			targetProgress = (trackEntryDirection == FloorIntVector2.SOUTH ? track.GetInfo().trackLength : 0f)
		});
	}


	/// <summary>
	/// The route must hold at least two tracks, because the final entry reads trackRoute[Count -
	/// 2]. Its first element may be the current track, in which case that element is skipped.
	/// </summary>
	public void SetTrackSequence(List<Track> trackRoute, bool isForward)
	{
		isMovingForwards = isForward;
		// Returns the old pooled entries before new ones are built.
		ClearTrackSubSequence();

		int routeIndex = 0;
		if (trackRoute[0] == currentTrackSubLoc.track)
		{
			routeIndex = 1;
		}

		// The current piece's entry direction is turned to point away from the next route track,
		// so the train heads toward it. Its target then becomes the far end of the track.
		FloorIntVector2 entryDirection = FloorIntVector2.Reverse(currentTrackSubLoc.track.GetLocalDirectionOfNeighbour(trackRoute[routeIndex]));
		currentTrackSubLoc.entryDirection = entryDirection;
		
		if (entryDirection == FloorIntVector2.SOUTH)
		{
			currentTrackSubLoc.targetProgress = currentTrackSubLoc.track.GetInfo().trackLength;
		}
		else
		{
			currentTrackSubLoc.targetProgress = 0f;
		}

		int trackRouteCount = trackRoute.Count;
		float checkRouteLength = 0f;

		// Builds every route track except the last. Each entry direction points back to the track
		// before it, and each target is the end opposite that entry.
		for (int i = routeIndex; i < trackRouteCount - 1; i++)
		{
			if (i == routeIndex)
			{
				entryDirection = trackRoute[i].GetLocalDirectionOfNeighbour(currentTrackSubLoc.track);
			}
			else
			{
				entryDirection = trackRoute[i].GetLocalDirectionOfNeighbour(trackRoute[i - 1]);
			}


			TrackSubLocation trackSubSeq = ReusableData.GetTrackSubLocation();
			trackSubSeq.track = trackRoute[i];
			trackSubSeq.entryDirection = entryDirection;
			trackSubSeq.targetProgress = entryDirection == FloorIntVector2.SOUTH ? trackRoute[i].GetInfo().trackLength : 0f;
			
			trackRouteSequence.Add(trackSubSeq);
			checkRouteLength += trackRoute[i].GetInfo().trackLength;
		}


		// The last track gets its own target: an engine stops at an end, and a carriage stops at
		// the middle of the track.
		entryDirection = trackRoute[trackRoute.Count - 1].GetLocalDirectionOfNeighbour(trackRoute[trackRoute.Count - 2]);

		if (trainEntity.type == EntityInfo.Type.TRAIN_ENGINE)
		{
			TrackSubLocation trackSubSeqFinalA = ReusableData.GetTrackSubLocation();
			trackSubSeqFinalA.track = trackRoute[trackRoute.Count - 1];
			trackSubSeqFinalA.entryDirection = entryDirection;
			// The target is 0 when the train enters from the south moving forwards or from the
			// north moving backwards, and 1 in every other case.
			trackSubSeqFinalA.targetProgress = (entryDirection == FloorIntVector2.SOUTH && isMovingForwards || entryDirection == FloorIntVector2.NORTH && !isMovingForwards ? 0f : 1f);
			trackRouteSequence.Add(trackSubSeqFinalA);
		}
		else
		{
			TrackSubLocation trackSubSeqFinalB = ReusableData.GetTrackSubLocation();
			trackSubSeqFinalB.track = trackRoute[trackRoute.Count - 1];
			trackSubSeqFinalB.entryDirection = entryDirection;
			trackSubSeqFinalB.targetProgress = (entryDirection == FloorIntVector2.SOUTH ? trackRoute[trackRoute.Count - 1].GetInfo().trackLength * 0.5f : trackRoute[trackRoute.Count - 1].GetInfo().trackLength - trackRoute[trackRoute.Count - 1].GetInfo().trackLength * 0.5f);
			trackRouteSequence.Add(trackSubSeqFinalB);
		}

		// Stores the number of tracks in the route, so GetWholeProgress can compare the remaining
		// queue length against it.
		currentRouteLength = trackRoute.Count;
	}


	/// <summary>
	/// Returns the fraction of the route still queued. For example, 3 entries left of a 10-track
	/// route gives 0.3. It returns 0 before any route is set.
	/// </summary>
	public float GetWholeProgress()
	{
		if (currentRouteLength > 0f)
		{
			return trackRouteSequence.Count / currentRouteLength;
		}
		return 0f;
	}


	public float GetProgress()
	{
		// Deserialise replaces a zero currentTrackLength with 1, so this division has a non-zero
		// divisor after loading.
		return currentTrackProgress / currentTrackLength;
	}


	protected void GoToNextTrack(float overspill = 0f)
	{
		if (isDebug)
		{
			SetLayerDebugSpheres();
		}

		if (trackRouteSequence.Count > 0)
		{
			TrackSubLocation nextTrackSubLoc = trackRouteSequence[0];

			// When the next piece is blocked, the train returns without dequeuing it and the
			// progress stays past the target, so the next CustomUpdate tries again.
			if (nextTrackSubLoc.track.IsBlocked(trainEntity.parentTrain))
			{
				trainEntity.parentTrain.OnBlocked(nextTrackSubLoc.track);
				return;
			}

			SetCurrentTrack(nextTrackSubLoc);
			currentTrackLength = currentTrackSubLoc.track.GetInfo().trackLength;

			// Overspill is carried into the new track. With a target of 2 and progress reaching
			// 2.2, the train enters the next track at 0.2 from the south, or at length - 0.2 from
			// the other end.
			if (currentTrackSubLoc.entryDirection == FloorIntVector2.SOUTH)
			{
				currentTrackProgress = overspill;
			}
			else
			{
				currentTrackProgress = currentTrackLength - overspill;
			}

			trackRouteSequence.RemoveAt(0);
			return;
		}

		ReachDestination();
	}


	/// <summary>
	/// previousTrack is updated only when there is a current sub-location. Occupancy and onNewTrack
	/// change only when the track is actually different.
	/// </summary>
	private void SetCurrentTrack(TrackSubLocation trackSubLoc)
	{
		if (currentTrackSubLoc != null)
		{
			previousTrack = currentTrackSubLoc.track;
		}

		currentTrackSubLoc = trackSubLoc;

		if (previousTrack != currentTrackSubLoc.track)
		{
			if (previousTrack != null)
			{
				previousTrack.RemoveOccupyingTrainEntity(trainEntity);
			}

			currentTrackSubLoc.track.AddOccupyingTrainEntity(trainEntity);

			if (onNewTrack != null)
			{
				onNewTrack(currentTrackSubLoc.track);
			}
		}

		// Rendering is switched only when the fog state changes: the render is destroyed on
		// EXPLORED and created for every other state.
		FloorTile.FogOfWar fowState = FloorTile.FogOfWar.VISIBLE;
		if (currentTrackSubLoc.track != null)
		{
			fowState = currentTrackSubLoc.track.occupierData.mainBaseLayer.parentTile.GetFogOfWar(Player.me);
		}

		if (fowState != prevFogOfWar)
		{
			if (fowState == FloorTile.FogOfWar.EXPLORED)
			{
				entity.DestroyRender();
			}
			else
			{
				entity.CreateRender();
			}

			prevFogOfWar = fowState;
		}

		OnTrackChanged();
	}


	public void ForceReachDestination()
	{
		ReachDestination();
	}

	/// <summary>
	/// Within one game tick, the fifth and later calls return early: the count is reset on the
	/// first call of a tick and the fifth call pushes it above 3. The count starts again on the
	/// next tick.
	/// </summary>
	private void ReachDestination()
	{
		if (lastGameTick == Game.instance.gameTick)
		{
			debugCount++;
			if (debugCount > 3)
			{
				return;
			}
		}
		else
		{
			debugCount = 0;
		}

		lastGameTick = Game.instance.gameTick;
		currentSpeed = 0f;

		entity.ReachDestination();
	}


	/// <summary>
	/// Each call adds one step of acceleration, capped at maxSpeed, so calling GetSpeed changes the
	/// speed. With maxSpeed 1 and acceleration 0.25, successive calls give 0.25, 0.5, 0.75, 1, 1.
	/// </summary>
	private float CalculateFinalSpeedFactor()
	{
		currentSpeed += acceleration;

		if (currentSpeed > maxSpeed)
		{
			currentSpeed = maxSpeed;
		}

		return (currentSpeed * speedFactor);
	}


	private void ClearTrackSubSequence()
	{
		int trackRouteSequenceCount = trackRouteSequence.Count;

		// Each entry goes back to the ReusableData pool before the list is cleared.
		while (trackRouteSequenceCount-- > 0)
		{
			trackRouteSequence[trackRouteSequenceCount].Release();
		}

		trackRouteSequence.Clear();
	}


	public void Stop()
	{
		ClearTrackSubSequence();
		currentSpeed = 0f;
	}


	public void Pause()
	{
		currentSpeed = 0f;
	}


	/// <summary>
	/// Retries the queued piece from its start with no overspill, or reaches the destination if the
	/// queue is empty.
	/// </summary>
	public void Resume()
	{
		GoToNextTrack(0f);
	}


	public float GetSpeed()
	{
		return CalculateFinalSpeedFactor();
	}


	public void CustomUpdate(float speed)
	{
		// Speed adds to progress when the train enters from the south and subtracts otherwise. The
		// arrival check below matches that direction.
		currentTrackProgress += speed * (currentTrackSubLoc.entryDirection == FloorIntVector2.SOUTH ? 1f : -1f);

		if (currentTrackSubLoc.entryDirection == FloorIntVector2.SOUTH)
		{
			if (currentTrackProgress >= currentTrackSubLoc.targetProgress)
			{
				GoToNextTrack(currentTrackProgress - currentTrackSubLoc.targetProgress);
			}
		}
		else
		{
			if (currentTrackProgress <= currentTrackSubLoc.targetProgress)
			{
				GoToNextTrack(currentTrackSubLoc.targetProgress - currentTrackProgress);
			}
		}
	}


	private Track debugCurrent;
	private Track debugTarget;
	private Track debugUltimateTarget;
	private bool isDebug;


	public void ToggleDebug(bool isOn)
	{
		isDebug = isOn;

		if (isDebug)
		{
			SetLayerDebugSpheres();
		}
	}


	private void ClearHighlights()
	{
		if (debugCurrent != null)
		{
			GameRender.instance.floorRender.GetFloorTileLayerRender(debugCurrent.occupierData.mainBaseLayer).ClearOverlay();
		}

		debugCurrent = null;
	}


	private void SetLayerDebugSpheres()
	{
		// Clears every pooled DebugSphere, then places a small sphere on the ground over each
		// track still in the route.
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<DebugSphere>();
		int trackRouteSequenceCount = trackRouteSequence.Count;

		while (trackRouteSequenceCount-- > 0)
		{
			FloorVector3 debugWorldCoord = trackRouteSequence[trackRouteSequenceCount].track.occupierData.mainBaseLayer.coord.ToWorldFloorVector3FromLocoPos();
			DebugSphere debugSpot = ResourceSingleton<AssetPoolManager>.Instance.Get<DebugSphere>();
			debugSpot.Activate();
			debugSpot.transform.localScale = Vector3.one * 0.2f;
			GameRender.instance.floorRender.SetGroundLocationRaycast(new Vector3(debugWorldCoord.x, 0f, debugWorldCoord.y), debugSpot.transform, 5000f, false);
		}
	}


	/// <summary>
	/// Marks only the current track with an overlay, and only while debugging is on.
	/// </summary>
	private void RefreshHighlights()
	{
		if (!isDebug)
		{
			return;
		}

		ClearHighlights();

		if (currentTrackSubLoc != null)
		{
			debugCurrent = currentTrackSubLoc.track;
			GameRender.instance.floorRender.GetFloorTileLayerRender(debugCurrent.occupierData.mainBaseLayer).SetOverlay(TerrainOverlayTypeId.DEBUG_UNIT_CURRENT);
		}
	}


	public override string ToString()
	{
		return base.ToString() + "__EntityLocomotorData";
	}


	/// <summary>
	/// Field order must match Deserialise exactly, because the offset is threaded through each
	/// call.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj<TrackSubLocation>(currentTrackSubLoc, buffer, offset);
		offset = DataEncoder.EncodeList<TrackSubLocation>(trackRouteSequence, buffer, offset);
		offset = DataEncoder.Encode(currentTrackProgress, buffer, offset);
		offset = DataEncoder.Encode(currentTrackLength, buffer, offset);
		offset = DataEncoder.Encode(currentRouteLength, buffer, offset);
		offset = DataEncoder.Encode(currentSpeed, buffer, offset);

		offset = DataEncoder.Encode(maxSpeed, buffer, offset);
		offset = DataEncoder.Encode(acceleration, buffer, offset);
		offset = DataEncoder.Encode(isMovingForwards, buffer, offset);

		return base.Serialise(buffer, offset);
	}


	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj<TrackSubLocation>(out currentTrackSubLoc, buffer, offset);
		offset = DataEncoder.DecodeList<TrackSubLocation>(out trackRouteSequence, buffer, offset);

		offset = DataEncoder.Decode(out currentTrackProgress, buffer, offset);
		offset = DataEncoder.Decode(out currentTrackLength, buffer, offset);

		// Keeps GetProgress from dividing by zero when no length was stored.
		if (Mathf.Approximately(currentTrackLength, 0f))
		{
			currentTrackLength = 1f;
		}

		offset = DataEncoder.Decode(out currentRouteLength, buffer, offset);

		// If the loaded bundle version is below each threshold, that field is not read and keeps
		// its initial value. maxSpeed then stays at -1 so that OnPostDeserialise fills it in.
		if (Game.instance.currentBundleVersion >= 285)
		{
			offset = DataEncoder.Decode(out currentSpeed, buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 533)
		{
			offset = DataEncoder.Decode(out maxSpeed, buffer, offset);
			offset = DataEncoder.Decode(out acceleration, buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 665)
		{
			offset = DataEncoder.Decode(out isMovingForwards, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
	}
}
