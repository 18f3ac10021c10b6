/*
 * Defines train engine types: build cost, build time, requirements and driver unit type on top of
 * the shared train entity data. The binary format writes these fields before the base class's
 * fields. TrainEngines.Get supplies the built-in list, which holds one coal engine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Compares engine IDs by value and hashes each one by its integer value.
/// </summary>
public class TrainEngineIDComparer : IEqualityComparer<TrainEngineID> {
	public bool Equals(TrainEngineID x, TrainEngineID y) => x == y;
	public int GetHashCode(TrainEngineID x) => (int)x;
}

public class TrainEngineInfo : TrainEntityInfo
{
	/// <summary>
	/// JsonIgnore keeps these three fields out of Json.NET output, but Serialise still writes them
	/// to the binary buffer.
	/// </summary>
	[JsonIgnore]public List<Cost> buildCosts = new List<Cost>();
	[JsonIgnore]public float buildTime = 10f;
	[JsonIgnore]public List< Requirement> requirements =  new List< Requirement>();
	public UnitID driverUnitTypeId;
	public TrainEngineID typeId;
	public override byte byteTypeId { get => (byte)typeId; set => typeId = (TrainEngineID)value; }

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.EncodeList<Cost>(buildCosts, buffer, offset);
		offset = DataEncoder.Encode(buildTime, buffer, offset);
		offset = DataEncoder.EncodeList< Requirement>(requirements, buffer, offset);
		offset = DataEncoder.Encode(driverUnitTypeId, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList<Cost>(out buildCosts, buffer, offset);
		offset = DataEncoder.Decode(out buildTime, buffer, offset);
		offset = DataEncoder.DecodeList< Requirement>(out requirements, buffer, offset);
		// Bundles older than version 1039 carry no driver unit ID, so the read is skipped and the
		// field keeps whatever value it already had.
		if (Game.instance.currentBundleVersion >= 1039)
		{
			offset = DataEncoder.Decode(out driverUnitTypeId, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
	}
}

public class TrainEngines
{
	public static List<TrainEngineInfo> Get(  )
	{
		List<TrainEngineInfo> trainInfos = new List<TrainEngineInfo>();

		// This entry is built as the coal subclass, so its fuel rate is serialised ahead of these
		// fields.
		trainInfos.Add(new CoalTrainEngineInfo
		{
			typeId = TrainEngineID.COAL,
			buildCosts = new List<Cost>()
			{
				new Cost()
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.IRON,
					quantity = 4
				}
			},
			buildTime = 30f,
			length = 2,

			componentInfos = new List<EntityDataComponentInfo>()
			{
				new TrainLocomotorDataInfo()
				{
					maxSpeed = 0.05f,
					accelerationFactor = 0.001f,
					fullLoadSpeedReduction = 0.5f
				},
				new EntityStorageDataInfo()
				{
					storageOffsets = new List<StorageOffset>(){ new StorageOffset(){coord = new FloorIntVector2(0, 0), height = 1} }
				}
			},
			driverUnitTypeId = UnitID.TRAIN_DRIVER
		});

		return trainInfos;
	}
}
