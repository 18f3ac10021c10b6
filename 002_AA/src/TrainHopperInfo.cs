/*
 * Defines hopper car types with build cost, build time and requirements layered over the shared
 * train entity data. TrainHoppers.Get builds the built-in list, which holds one wooden hopper.
 * Unlike engines, no field here is JsonIgnore'd or version-gated, so every hopper field is read
 * unconditionally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
/// <summary>
/// Compares hopper IDs by value and hashes each one by its integer value.
/// </summary>
public class TrainHopperIDComparer : IEqualityComparer<TrainHopperID> {
	public bool Equals(TrainHopperID x, TrainHopperID y) => x == y;
	public int GetHashCode(TrainHopperID x) => (int)x;
}

public class TrainHopperInfo : TrainEntityInfo
{
	public List<Cost> buildCosts = new List<Cost>();
	public float buildTime = 10f;
	public List< Requirement> requirements =  new List< Requirement>();
	public TrainHopperID typeId;
	public override byte byteTypeId { get => (byte)typeId; set => typeId = (TrainHopperID)value; }

	/// <summary>
	/// Writes the hopper fields first, then the base length and entity data. Deserialise must
	/// consume them in this exact order.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.EncodeList<Cost>(buildCosts, buffer, offset);
		offset = DataEncoder.Encode(buildTime, buffer, offset);
		offset = DataEncoder.EncodeList< Requirement>(requirements, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList<Cost>(out buildCosts, buffer, offset);
		offset = DataEncoder.Decode(out buildTime, buffer, offset);
		offset = DataEncoder.DecodeList< Requirement>(out requirements, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}

public class TrainHoppers
{
	public static List<TrainHopperInfo> Get()
	{
		List<TrainHopperInfo> trainInfos = new List<TrainHopperInfo>();

		trainInfos.Add(new TrainHopperInfo
		{
			typeId = TrainHopperID.BASIC_WOODEN,
			buildCosts = new List<Cost>()
			{
				new Cost()
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.PLANKS,
					quantity = 2
				},
				new Cost()
				{
					type = Cost.Type.ITEM,
					itemTypeId = ItemID.IRON,
					quantity = 2
				}
			},
			buildTime = 20f,

			componentInfos = new List<EntityDataComponentInfo>()
			{
				new TrainLocomotorDataInfo()
				{
					// fullLoadSpeedReduction is not set, so this locomotor keeps its default of 1.
					// This hopper also leaves length unset, so it stays 0.
					maxSpeed = 0.02f,
					accelerationFactor = 0.05f,
				},
				new EntityStorageDataInfo()
				{
					storageOffsets = new List<StorageOffset>(){ new StorageOffset(){coord = new FloorIntVector2(0, 0), height = 2} }
				}
			}
		});

		return trainInfos;
    }
}
