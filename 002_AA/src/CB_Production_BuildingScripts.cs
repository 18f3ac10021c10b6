using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using I2.Loc;
using UnityEngine.Serialization;
using TypeID = EntityDataComponent.TypeID;

/// <summary>
/// A subclass of BuildingProductionDataInfo for resource collector buildings.
/// Contains data specific to resource collectors: radius, remove amount, and mineable natural resource info.
/// </summary>
public class BuildingProductionResourceCollectorDataInfo : BuildingProductionDataInfo
{
	/// <summary>
	/// The radius of the resource collector.
	/// </summary>
	public int radius;
	/// <summary>
	/// The amount to remove per process.
	/// </summary>
	public int removeAmount;
	/// <summary>
	/// List of mineable natural resource info for this resource collector.
	/// </summary>
	public List<BuildingProductionResourceCollectorDataMineableNaturalResourceInfo> mineableNaturalResourceInfos = new List<BuildingProductionResourceCollectorDataMineableNaturalResourceInfo>();

	//Non-Serialised
	Dictionary<NaturalResourceID, BuildingProductionResourceCollectorDataMineableNaturalResourceInfo> mineableNaturalResourceInfoDict = new Dictionary<NaturalResourceID, BuildingProductionResourceCollectorDataMineableNaturalResourceInfo>(NaturalResourceIDComparer.instance);
	Dictionary<int, List<BuildingProductionResourceCollectorDataMineableNaturalResourceInfo>> mineableNaturalResourceInfosGroupIdDict = new Dictionary<int, List<BuildingProductionResourceCollectorDataMineableNaturalResourceInfo>>();
	List<Age> checkAges = new List<Age>() { Age.LEVEL_1, Age.LEVEL_2, Age.LEVEL_3, Age.LEVEL_4, Age.LEVEL_5 };

	/// <summary>
	/// Sets typeId so this instance is identified as a resource collector component.
	/// </summary>
	public BuildingProductionResourceCollectorDataInfo()
	{
		typeId = TypeID.Building_Production_Resource_Collector;
	}

	/// <summary>
	/// Gets the set of mineable natural resource IDs.
	/// </summary>
	/// <param name="resultHash">Output hash set of NaturalResourceID.</param>
	public void GetMineableNaturalResourceHash(ref HashSet<NaturalResourceID> resultHash)
	{
		// The caller's set is cleared first, so it holds only this building's resources. A
		// resource listed under several groups appears once.
		resultHash.Clear();
		foreach (var m in mineableNaturalResourceInfos)
		{
			resultHash.Add(m.naturalResourceTypeId);
		}
	}

	/// <summary>
	/// Gets mineable natural resource info list by mountain size group ID.
	/// </summary>
	/// <param name="groupId">The group/mountain size id.</param>
	/// <returns>List of BuildingProductionResourceCollectorDataMineableNaturalResourceInfo.</returns>
	public List<BuildingProductionResourceCollectorDataMineableNaturalResourceInfo> GetMineableNaturalResourceInfosByGroupId(int groupId)
	{
		// Each group is built on first request and cached, including an empty list for a group
		// with no entries. The cached list instance is returned, so a caller that modifies it
		// changes later results. Entries added to mineableNaturalResourceInfos after the first
		// call for a group are not picked up.
		if (!mineableNaturalResourceInfosGroupIdDict.ContainsKey(groupId))
		{
			mineableNaturalResourceInfosGroupIdDict[groupId] = new List<BuildingProductionResourceCollectorDataMineableNaturalResourceInfo>();
			foreach(var h in mineableNaturalResourceInfos)
			{
				if(h.groupId == groupId)
				{
					mineableNaturalResourceInfosGroupIdDict[groupId].Add(h);
				}
			}
		}

		return mineableNaturalResourceInfosGroupIdDict[groupId];
	}

	/// <summary>
	/// Gets mineable natural resource info for a natural resource type.
	/// </summary>
	/// <param name="naturalResourceTypeId">The NaturalResourceID.</param>
	/// <returns>BuildingProductionResourceCollectorDataMineableNaturalResourceInfo or null.</returns>
	public BuildingProductionResourceCollectorDataMineableNaturalResourceInfo GetMineableNaturalResourceInfo(NaturalResourceID naturalResourceTypeId)
	{
		// The lookup is filled once from the list on first use. It stays empty, and is retried on
		// every call, only while the list itself is empty. If two entries share a natural resource
		// id, the later one wins.
		if (mineableNaturalResourceInfoDict.Count == 0)
		{
			foreach (var m in mineableNaturalResourceInfos)
			{
				mineableNaturalResourceInfoDict[m.naturalResourceTypeId] = m;
			}
		}

		// An unknown id returns null rather than throwing, and CanMineNaturalResourceTypeId relies
		// on that.
		if (!mineableNaturalResourceInfoDict.TryGetValue(naturalResourceTypeId, out BuildingProductionResourceCollectorDataMineableNaturalResourceInfo result))
		{
			return null;
		}

		return result;
	}

	/// <summary>
	/// Gets the building age required for a natural resource type id.
	/// </summary>
	/// <param name="naturalResourceTypeId">NaturalResourceID</param>
	/// <returns>Age</returns>
	public Age GetBuildingAgeForNaturalResourceTypeId(NaturalResourceID naturalResourceTypeId)
	{
		foreach (var age in checkAges)
		{
			if (mineableNaturalResourceInfos.Exists((_item) => { return _item.naturalResourceTypeId == naturalResourceTypeId; }))
			{
				return age;
			}
		}

		return Age._NONE;
	}

	/// <summary>
	/// Checks if this building can mine a natural resource type.
	/// </summary>
	/// <param name="naturalResourceTypeId">The NaturalResourceID to check.</param>
	/// <returns>True if can mine.</returns>
	public bool CanMineNaturalResourceTypeId(NaturalResourceID naturalResourceTypeId)
	{
		return GetMineableNaturalResourceInfo(naturalResourceTypeId) != null;
	}

	/// <summary>
	/// Field order here must match Deserialise exactly, with this class's fields written before the
	/// base fields. New fields go at the end of this block and need a version check on the read
	/// side.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(radius, buffer, offset);
		offset = DataEncoder.Encode(removeAmount, buffer, offset);
		offset = DataEncoder.EncodeList(mineableNaturalResourceInfos, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out radius, buffer, offset);
		offset = DataEncoder.Decode(out removeAmount, buffer, offset);

		// Bundles older than version 248 carry no mineable list, so it stays as the empty list
		// from the field initialiser.
		if (Game.instance.currentBundleVersion >= 248)
		{
			offset = DataEncoder.DecodeList(out mineableNaturalResourceInfos, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}

/// <summary>
/// ISerialisable class for mineable natural resource info in resource collector data.
/// Contains natural resource type id, process time, group id, and harvest amount.
/// </summary>
public class BuildingProductionResourceCollectorDataMineableNaturalResourceInfo : ISerialisable
{
	/// <summary>
	/// The natural resource type id that this data is related to.
	/// </summary>
	public NaturalResourceID naturalResourceTypeId;
	/// <summary>
	/// Time taken to process this natural resource.
	/// </summary>
	public float processTime;
	/// <summary>
	/// Id of the natural resource mountain size segment - e.g. mountain small, mountain medium, and mountain large.
	/// </summary>
	public int groupId;
	/// <summary>
	/// The amount of resource this building can collect during process.
	/// </summary>
	[FormerlySerializedAs("additionalHarvestAmount")]
	public int harvestAmount;

	/// <summary>
	/// Always writes the current layout, including harvestAmount. Only reading depends on the
	/// bundle version.
	/// </summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(naturalResourceTypeId, buffer, offset);
		offset = DataEncoder.Encode(processTime, buffer, offset);
		offset = DataEncoder.Encode(groupId, buffer, offset);
		offset = DataEncoder.Encode(harvestAmount, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out naturalResourceTypeId, buffer, offset);
		offset = DataEncoder.Decode(out processTime, buffer, offset);
		offset = DataEncoder.Decode(out groupId, buffer, offset);
		// harvestAmount exists from bundle version 1391. Older bundles leave it at 0.
		if (Game.instance.currentBundleVersion >= 1391)
		{
			offset = DataEncoder.Decode(out harvestAmount, buffer, offset);
		}
		return offset;
	}
}

/// <summary>
/// A subclass of BuildingProductionDataInfo for road bridge construction depot buildings.
/// </summary>
public class BuildingProductionRoadBridgeConstructionDepotDataInfo : BuildingProductionDataInfo
{
	/// <summary>
	/// Adds no fields of its own, so the stream layout is exactly the base layout.
	/// </summary>
	public BuildingProductionRoadBridgeConstructionDepotDataInfo()
	{
		typeId = TypeID.Building_Production_Road_Bridge_Construction_Depot;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		return base.Deserialise(buffer, offset);
	}
}

/// <summary>
/// A subclass of BuildingProductionDataInfo for road improver buildings.
/// Contains data specific to road/path improvers: road and path route ids, work values.
/// </summary>
public class BuildingProductionRoadImproverDataInfo : BuildingProductionDataInfo
{
	/// <summary>
	/// The road route type to upgrade the path to.
	/// </summary>
	public LandRouteID roadTypeId;
	/// <summary>
	/// The path route type to upgrade other route type to.
	/// </summary>
	public LandRouteID pathTypeId;
	/// <summary>
	/// The improvement work value completion per items consumed.
	/// </summary>
	public int workValuePerItems;
	/// <summary>
	/// The total improvement work value to upgrade path to road.
	/// </summary>
	public int workValueForRoad;
	/// <summary>
	/// The total improvement work value to upgrade to path.
	/// </summary>
	public int workValueForPath;

	public BuildingProductionRoadImproverDataInfo()
	{
		typeId = TypeID.Building_Production_Road_Improver;
	}

	/// <summary>
	/// Route types are written before the work values, matching the read order in Deserialise.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(roadTypeId, buffer, offset);
		offset = DataEncoder.Encode(pathTypeId, buffer, offset);
		offset = DataEncoder.Encode(workValuePerItems, buffer, offset);
		offset = DataEncoder.Encode(workValueForRoad, buffer, offset);
		offset = DataEncoder.Encode(workValueForPath, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out roadTypeId, buffer, offset);
		offset = DataEncoder.Decode(out pathTypeId, buffer, offset);
		// The three work values were added together at version 1150, so they must stay in this
		// order. Older bundles leave all of them at 0.
		if (Game.instance.currentBundleVersion >= 1150)
		{
			offset = DataEncoder.Decode(out workValuePerItems, buffer, offset);
			offset = DataEncoder.Decode(out workValueForRoad, buffer, offset);
			offset = DataEncoder.Decode(out workValueForPath, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}

/// <summary>
/// A subclass of BuildingProductionDataInfo for tree farm buildings.
/// </summary>
public class BuildingProductionTreeFarmDataInfo : BuildingProductionDataInfo
{
	public BuildingProductionTreeFarmDataInfo()
	{
		typeId = TypeID.Building_Production_Tree_Farm;
	}
}
