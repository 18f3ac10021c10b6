/*
 * Mountain mine production data: a radius, an amount to remove, per-resource process time
 * multipliers, mineable resource types and per-resource infos, times into and out of a cycle, an
 * entrance tile offset and external track offsets. Two lookups over mineableNaturalResourceInfos
 * are built lazily in private dictionaries, one grouped by groupId and one keyed by resource type.
 * Serialise writes all of these fields before the production fields, and Deserialise skips those
 * that older bundles lacked.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BuildingProductionMountainMineDataInfo : BuildingProductionDataInfo
{

	public BuildingProductionMountainMineDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Production_Mountain_Mine;
	}

	/// <summary>
	/// Builds the list for a groupId on the first request and afterwards returns that same cached
	/// list. Later changes to mineableNaturalResourceInfos are not reflected, and a group with no
	/// entries caches an empty list.
	/// </summary>
	public List<BuildingProductionMountainMineDataMineableNaturalResourceInfo> GetMineableNaturalResourceInfosByGroupId(int groupId)
	{
		if (!this.mineableNaturalResourceInfosGroupIdDict.ContainsKey(groupId))
		{
			this.mineableNaturalResourceInfosGroupIdDict[groupId] = new List<BuildingProductionMountainMineDataMineableNaturalResourceInfo>();
			foreach (BuildingProductionMountainMineDataMineableNaturalResourceInfo buildingProductionMountainMineDataMineableNaturalResourceInfo in mineableNaturalResourceInfos)
			{
				if (buildingProductionMountainMineDataMineableNaturalResourceInfo.groupId == groupId)
                {
					this.mineableNaturalResourceInfosGroupIdDict[groupId].Add(buildingProductionMountainMineDataMineableNaturalResourceInfo);
				}
			}
		}
		return this.mineableNaturalResourceInfosGroupIdDict[groupId];
	}

	/// <summary>
	/// Fills the resource-keyed dictionary on first use; when two infos share a resource type, the
	/// later one overwrites the earlier.
	/// </summary>
	public bool CanMineMineableNaturalResource(NaturalResourceID naturalResourceTypeId)
	{
		// The fill runs whenever the dictionary is empty, so an empty info list is rescanned on
		// every call. Infos added after the first successful fill are never picked up.
		if (this.mineableNaturalResourceInfoDict.Count == 0)
		{
			foreach (BuildingProductionMountainMineDataMineableNaturalResourceInfo buildingProductionMountainMineDataMineableNaturalResourceInfo in this.mineableNaturalResourceInfos)
			{
				this.mineableNaturalResourceInfoDict[buildingProductionMountainMineDataMineableNaturalResourceInfo.naturalResourceTypeId] = buildingProductionMountainMineDataMineableNaturalResourceInfo;
			}
		}
		return this.mineableNaturalResourceInfoDict.ContainsKey(naturalResourceTypeId);
	}

	/// <summary>
	/// Indexes the dictionary directly, so a resource type missing from the infos throws
	/// KeyNotFoundException; check with CanMineMineableNaturalResource first.
	/// </summary>
	public BuildingProductionMountainMineDataMineableNaturalResourceInfo GetMineableNaturalResourceInfo(NaturalResourceID naturalResourceTypeId)
	{
		if (this.mineableNaturalResourceInfoDict.Count == 0)
		{
			foreach (BuildingProductionMountainMineDataMineableNaturalResourceInfo buildingProductionMountainMineDataMineableNaturalResourceInfo in this.mineableNaturalResourceInfos)
			{
				this.mineableNaturalResourceInfoDict[buildingProductionMountainMineDataMineableNaturalResourceInfo.naturalResourceTypeId] = buildingProductionMountainMineDataMineableNaturalResourceInfo;
			}
		}
		return this.mineableNaturalResourceInfoDict[naturalResourceTypeId];
	}

	/// <summary>
	/// Writes all nine mine fields in the order Deserialise reads them, then the shared production
	/// fields.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.radius, buffer, offset);
		offset = DataEncoder.Encode(this.removeAmount, buffer, offset);
		offset = DataEncoder.Encode(this.naturalResourceTypeProcessTimeMultiplier, buffer, offset);
		offset = DataEncoder.Encode(this.mineableNaturalResourceTypesHash, buffer, offset);
		offset = DataEncoder.EncodeList(this.mineableNaturalResourceInfos, buffer, offset);
		offset = DataEncoder.Encode(intoProcessTime, buffer, offset);
		offset = DataEncoder.Encode(outOfProcessTime, buffer, offset);
		offset = DataEncoder.Encode(this.entranceTileOffset, buffer, offset);
		offset = DataEncoder.EncodeList(this.externalTrackOffsets, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.radius, buffer, offset);
		offset = DataEncoder.Decode(out this.removeAmount, buffer, offset);
		// Version thresholds: the multipliers from 227, the type set and info list from 248, the
		// in and out times from 280, and the entrance and track offsets from 1053. Skipped fields
		// keep their initializers on a new instance, which are empty collections or zero.
		if (Game.instance.currentBundleVersion >= 227)
		{
			offset = DataEncoder.Decode(out this.naturalResourceTypeProcessTimeMultiplier, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 248)
		{
			offset = DataEncoder.Decode(out this.mineableNaturalResourceTypesHash, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 248)
		{
			offset = DataEncoder.DecodeList(out this.mineableNaturalResourceInfos, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 280)
		{
			offset = DataEncoder.Decode(out intoProcessTime, buffer, offset);
			offset = DataEncoder.Decode(out outOfProcessTime, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 1053)
		{
			offset = DataEncoder.Decode(out entranceTileOffset, buffer, offset);
			offset = DataEncoder.DecodeList(out externalTrackOffsets, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}

	public float intoProcessTime;
	public float outOfProcessTime;
	public int radius;
	public int removeAmount;
	/// <summary>
	/// Collections keyed by NaturalResourceID use NaturalResourceIDComparer.instance for hashing
	/// and equality.
	/// </summary>
	public Dictionary<NaturalResourceID, float> naturalResourceTypeProcessTimeMultiplier = new Dictionary<NaturalResourceID, float>(NaturalResourceIDComparer.instance);
	public HashSet<NaturalResourceID> mineableNaturalResourceTypesHash = new HashSet<NaturalResourceID>(NaturalResourceIDComparer.instance);
	public List<BuildingProductionMountainMineDataMineableNaturalResourceInfo> mineableNaturalResourceInfos = new List<BuildingProductionMountainMineDataMineableNaturalResourceInfo>();
	public FloorIntVector2 entranceTileOffset;
	public List<FloorIntVector2> externalTrackOffsets = new List<FloorIntVector2>();
	/// <summary>
	/// Private lookup caches derived from mineableNaturalResourceInfos; they are not serialised and
	/// start empty on every new instance.
	/// </summary>
	private Dictionary<NaturalResourceID, BuildingProductionMountainMineDataMineableNaturalResourceInfo> mineableNaturalResourceInfoDict = new Dictionary<NaturalResourceID, BuildingProductionMountainMineDataMineableNaturalResourceInfo>(NaturalResourceIDComparer.instance);
	private Dictionary<int, List<BuildingProductionMountainMineDataMineableNaturalResourceInfo>> mineableNaturalResourceInfosGroupIdDict = new Dictionary<int, List<BuildingProductionMountainMineDataMineableNaturalResourceInfo>>();
}
