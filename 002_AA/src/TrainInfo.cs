/*
 * Describes whole train types as an engine ID, a hopper ID and a hopper count that point into the
 * engine and hopper tables, plus a docked-length limit and requirements. Trains.Get yields one
 * standard train made of the coal engine and three wooden hoppers. TrainsOverrideInfo bundles
 * replacement train entries with a list of disabled IDs.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The shared static instance lets callers reuse one comparer. Equality is by value, and the hash
/// is the integer value.
/// </summary>
public class TrainIDComparer : IEqualityComparer<TrainID> {
	public static TrainIDComparer instance = new TrainIDComparer();
	public bool Equals(TrainID x, TrainID y) => x == y;
	public int GetHashCode(TrainID x) => (int)x;
}
public class TrainInfo : EntityInfo
{
	/// <summary>
	/// JsonIgnore keeps the byte form out of JSON, so the public typeId field is the ID written
	/// there.
	/// </summary>
	[JsonIgnore]public override byte byteTypeId { get => (byte)typeId; set => typeId = (TrainID)value; }
	public TrainEngineID engineId;
	public TrainHopperID hopperId;
	public int amountOfHoppers;
	public List< Requirement> requirements =  new List< Requirement>();
	public float defaultMaximumDockedLength;
	public TrainID typeId;

	public override int Serialise(byte[] buffer, int offset) 
	{
		offset = DataEncoder.Encode(engineId, buffer, offset);
		offset = DataEncoder.Encode(hopperId, buffer, offset);
		offset = DataEncoder.Encode(amountOfHoppers, buffer, offset);
		offset = DataEncoder.Encode(defaultMaximumDockedLength, buffer, offset);
		offset = DataEncoder.EncodeList< Requirement>(requirements, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out engineId, buffer, offset);
		offset = DataEncoder.Decode(out hopperId, buffer, offset);
		offset = DataEncoder.Decode(out amountOfHoppers, buffer, offset);
		offset = DataEncoder.Decode(out defaultMaximumDockedLength, buffer, offset);
		// Bundles before version 1060 hold no requirements, so the list keeps its current
		// contents, which are empty on a fresh instance.
		if (Game.instance.currentBundleVersion >= 1060)
		{
			offset = DataEncoder.DecodeList< Requirement>(out requirements, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
	}
}

public class Trains
{
	public static List<TrainInfo> Get(  )
	{
		List<TrainInfo> trainInfos = new List<TrainInfo>();

		trainInfos.Add(new TrainInfo
		{
			typeId = TrainID.STANDARD,
			engineId = TrainEngineID.COAL,
			hopperId = TrainHopperID.BASIC_WOODEN,
			amountOfHoppers = 3,
			defaultMaximumDockedLength = 20f,
		});

		return trainInfos;
	}
}

public class TrainsOverrideInfo
{
	public List<TrainInfo> trains = new List<TrainInfo>();
	public List<int> disabledTrainIds = new List<int>();
}
