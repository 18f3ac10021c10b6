/*
 * Tracks which train entities occupy a block and keeps a first-in-first-out queue of trains
 * waiting for it. IsBlocked is true when any occupant belongs to a train other than the one
 * asking. Every occupant removal releases one waiting train through OnTrackOpened, whether or not
 * other occupants remain. Occupants and queued trains are saved as uids, which Deserialise stores
 * and OnPostDeserialise resolves once the entities exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainSignalBlock : ISerialisable
{
    public int uid;

    HashSet<TrainEntity> occupyingTrainEntities = new HashSet<TrainEntity>();
    Queue<Train> blockedTrainQueue = new Queue<Train>();

    private HashSet<int> ppOccupyingTrainEntityUIds; // for processing after desiralisation
    private Queue<int> ppBlockedTrainQueueUIds;      // for processing after desiralisation


	public void OnCreation(int uid)
	{
		this.uid = uid;
	}


	public void OnPostDeserialise()
	{
		// Uids whose entity is not found are dropped.
		if (ppOccupyingTrainEntityUIds != null)
		{
			foreach (int uid in ppOccupyingTrainEntityUIds)
			{
				TrainEntity entity = Game.instance.GetEntityByUId<TrainEntity>(uid);
				if (entity != null)
				{
					occupyingTrainEntities.Add(entity);
				}
			}
		}

		if (ppBlockedTrainQueueUIds != null)
		{
			foreach (int uid in ppBlockedTrainQueueUIds)
			{
				Train train = Game.instance.GetEntityByUId<Train>(uid);
				if (train != null)
				{
					blockedTrainQueue.Enqueue(train);
				}
			}
		}
	}


	/// <summary>
	/// Adds the given sets to the existing contents instead of replacing them, so trains already
	/// queued can appear twice.
	/// </summary>
	public void PostDeserialiseProcessTrainSignalBlock(HashSet<TrainEntity> presetOccupyingTrainEntities, Queue<Train> presetBlockedTrainQueue)
	{
		foreach (TrainEntity train in presetOccupyingTrainEntities)
		{
			occupyingTrainEntities.Add(train);
		}

		foreach (Train train in presetBlockedTrainQueue)
		{
			blockedTrainQueue.Enqueue(train);
		}
	}


	public void AddOccupyingTrainEntity(TrainEntity trainEntity)
	{
		occupyingTrainEntities.Add(trainEntity);
	}


    public void RemoveOccupyingTrainEntity(TrainEntity trainEntity)
    {
        occupyingTrainEntities.Remove(trainEntity);

		if (blockedTrainQueue != null && blockedTrainQueue.Count > 0)
		{
			// Destroyed trains are dequeued and skipped, so this removal's release goes to the
			// first live waiting train.
			Train dequeuedTrain = blockedTrainQueue.Dequeue();
			while (dequeuedTrain.isDestroyed && blockedTrainQueue.Count > 0)
			{
				dequeuedTrain = blockedTrainQueue.Dequeue();
			}
			
			if (!dequeuedTrain.isDestroyed)
			{
				dequeuedTrain.OnTrackOpened();
			}
		}
    }


	public void QueueBlockedTrain(Train train)
	{
		if (blockedTrainQueue == null)
		{
			blockedTrainQueue = new Queue<Train>();
		}

		blockedTrainQueue.Enqueue(train);
	}


    /// <summary>
    /// A train is never blocked by its own carriages.
    /// </summary>
    public bool IsBlocked(Train checkTrain)
    {
		foreach (TrainEntity train in occupyingTrainEntities)
		{
			if (train.parentTrain != checkTrain)
			{
				return true;
			}
		}

		return false;
    }


	public override string ToString()
	{
		return string.Format("TrainSignal - occupyingTrainEntities:{0}", occupyingTrainEntities.PrintList());
	}


	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(uid, buffer, offset);
		offset = DataEncoder.EncodeEntities<TrainEntity>(occupyingTrainEntities, buffer, offset);
		offset = DataEncoder.EncodeEntities<Train>(blockedTrainQueue, buffer, offset);
		return offset;
	}


	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out uid, buffer, offset);
		offset = DataEncoder.DecodeEntities(out ppOccupyingTrainEntityUIds, buffer, offset);
		offset = DataEncoder.DecodeEntities(out ppBlockedTrainQueueUIds, buffer, offset);
		return offset;
	}
}
