/*
 * Describes a production building: how long one cycle takes, which item groups it yields and which
 * inputs it needs. The display helpers turn those times into per-day rate text or numbers and keep
 * the results in private caches, one per item or per category. Serialise writes this class's
 * fields before the base component's fields. Deserialise reads them in the same order but skips
 * fields that older bundles did not store, so both methods must change together.
 */
using System;
using System.Collections.Generic;
using I2.Loc;

[Serializable]
public class BuildingProductionDataInfo : EntityDataComponentInfo
{

	public BuildingProductionDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Production;
	}

	/// <summary>
	/// Flattens every stack of every produced group into one list, keeping group order and then
	/// stack order; an item found in several stacks appears once per stack.
	/// </summary>
	public List<ItemID> GetItemTypesProduced()
	{
		List<ItemID> list = new List<ItemID>();
		for (int i = 0; i < this.itemStackGroupsProduced.Count; i++)
		{
			ItemStackGroup itemStackGroup = this.itemStackGroupsProduced[i];
			for (int j = 0; j < itemStackGroup.stacks.Count; j++)
			{
				list.Add(itemStackGroup.stacks[j].itemTypeId);
			}
		}
		return list;
	}

	public ItemStack GetItemStack(ItemID itemTypeId)
	{
		// Walks groups and stacks from the end, so when an item appears more than once the last
		// stack wins; returns null when no stack matches.
		for (int i = this.itemStackGroupsProduced.Count - 1; i >= 0; i--)
		{
			for (int j = this.itemStackGroupsProduced[i].stacks.Count - 1; j >= 0; j--)
			{
				if (this.itemStackGroupsProduced[i].stacks[j].itemTypeId == itemTypeId)
				{
					return this.itemStackGroupsProduced[i].stacks[j];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns text like "x.x" or "x.x-y.y" followed by the localized PerDayShort suffix, or "-"
	/// when processTime is not positive.
	/// </summary>
	public string GetOutputDisplayRate(ItemID itemTypeId)
	{
		string text;
		// Only results with a positive time are cached, so "-" is recomputed on each call. Nothing
		// in this class clears the cache, so later changes to the times or stacks do not show for
		// items already looked up.
		if (!this.cachedRateDict.TryGetValue(itemTypeId, out text))
		{
			ItemStack itemStack = this.GetItemStack(itemTypeId);
			if (itemStack != null && this.processTime > 0f)
			{
				float num = this.processTime;
				// displayProcessTime defaults to -1, so processTime is used unless a positive
				// display time is set.
				if (this.displayProcessTime > 0f)
				{
					num = this.displayProcessTime;
				}
				// Seconds per item is the cycle time plus additionalTime, divided by the stack
				// quantity. With time 60, additionalTime 0 and quantity 2, the value 30 is passed
				// to ToGameDayRateFromSeconds; a positive minProcessTime of 40 adds a second
				// value, from 20, after a dash.
				text = NumberExtensions.ToGameDayRateFromSeconds((num + this.additionalTime) / itemStack.quantity).ToString("0.0") + ((this.minProcessTime > 0f) ? ("-" + NumberExtensions.ToGameDayRateFromSeconds((this.minProcessTime + this.additionalTime) / itemStack.quantity).ToString("0.0")) : "") + LocalizationManager.GetTranslation("PerDayShort", true, 0, true, false, null, null);
				this.cachedRateDict[itemTypeId] = text;
			}
			else
			{
				text = "-";
			}
		}
		return text;
	}

    public string GetUncachedOutputDisplayRate(ItemID itemTypeId, float factor)
    {
        string text;
		ItemStack itemStack = this.GetItemStack(itemTypeId);
		// With processTime 60 and factor 2 the cycle time becomes 30; a result that is not
		// positive gives "-". Unlike GetOutputDisplayRate, nothing here is cached.
		float processTimeNormalised = this.processTime / factor;
		if (itemStack != null && processTimeNormalised > 0f)
		{
			float num = processTimeNormalised;
			// A positive displayProcessTime replaces the scaled time completely, so factor then
			// has no effect on the first value; minProcessTime is never scaled.
			if (this.displayProcessTime > 0f)
			{
				num = this.displayProcessTime;
			}
			text = NumberExtensions.ToGameDayRateFromSeconds((num + this.additionalTime) / itemStack.quantity).ToString("0.0") + ((this.minProcessTime > 0f) ? ("-" + NumberExtensions.ToGameDayRateFromSeconds((this.minProcessTime + this.additionalTime) / itemStack.quantity).ToString("0.0")) : "") + LocalizationManager.GetTranslation("PerDayShort", true, 0, true, false, null, null);
		}
		else
		{
			text = "-";
		}
		return text;
    }

	/// <summary>
	/// Returns the amount of the first requirement for this item, or 1 when none matches, so a
	/// caller dividing by it gets the full cycle time.
	/// </summary>
	public int GetInputItemAmount(ItemID itemTypeId)
	{
		using (List<BuildingProductionRequirement>.Enumerator enumerator = this.itemRequirements.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BuildingProductionRequirement buildingProductionRequirement = enumerator.Current;
				if (buildingProductionRequirement.itemTypeId == itemTypeId)
				{
					return buildingProductionRequirement.amount;
				}
			}
		}
		return 1;
	}

	public int GetInputItemAmount(Item.Category itemCategory)
	{
		using (List<BuildingProductionRequirement>.Enumerator enumerator = this.itemRequirements.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BuildingProductionRequirement buildingProductionRequirement = enumerator.Current;
				if (buildingProductionRequirement.itemCategory == itemCategory)
				{
					return buildingProductionRequirement.amount;
				}
			}
		}
		return 1;
	}

	/// <summary>
	/// Caches one float per item. The cycle time (the display time when positive) plus
	/// additionalTime is divided by the required amount and converted by ToGameDayRateFromSeconds;
	/// with time 30, additionalTime 10 and amount 4, the value 10 is converted.
	/// </summary>
	public float GetInputDisplayRate(ItemID itemTypeId)
	{
		float num2;
		// Unlike the output text, every result is cached here, including one computed from a zero
		// processTime.
		if (!this.cachedInputItemRateDict.TryGetValue(itemTypeId, out num2))
		{
			int inputItemAmount = this.GetInputItemAmount(itemTypeId);
			float num = this.processTime;
			if (this.displayProcessTime > 0f)
			{
				num = this.displayProcessTime;
			}
			num2 = NumberExtensions.ToGameDayRateFromSeconds((num + this.additionalTime) / inputItemAmount);
			this.cachedInputItemRateDict[itemTypeId] = num2;
		}
		return num2;
	}

	public float GetInputDisplayRate(Item.Category itemCategory)
	{
		float num2;
		if (!this.cachedInputCategoryRateDict.TryGetValue(itemCategory, out num2))
		{
			int inputItemAmount = this.GetInputItemAmount(itemCategory);
			float num = this.processTime;
			if (this.displayProcessTime > 0f)
			{
				num = this.displayProcessTime;
			}
			num2 = NumberExtensions.ToGameDayRateFromSeconds((num + this.additionalTime) / inputItemAmount);
			this.cachedInputCategoryRateDict[itemCategory] = num2;
		}
		return num2;
	}

	/// <summary>
	/// Writes every field unconditionally, in the order Deserialise reads them, then the base
	/// component's fields. A new field goes at the end here and behind a new version check in
	/// Deserialise.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(processTime, buffer, offset);
		offset = DataEncoder.Encode(minProcessTime, buffer, offset);
		offset = DataEncoder.Encode(additionalTime, buffer, offset);
		offset = DataEncoder.Encode(zzz_workerUnitCount, buffer, offset);
		offset = DataEncoder.EncodeList(itemStackGroupsProduced, buffer, offset);
		offset = DataEncoder.Encode(miscCatProduced, buffer, offset);
		offset = DataEncoder.EncodeList(itemRequirements, buffer, offset);
		offset = DataEncoder.Encode(defaultProductionBalance, buffer, offset);
		offset = DataEncoder.Encode(zzz_isStaggered, buffer, offset);
		offset = DataEncoder.Encode(zzz_doesAnimate, buffer, offset);
		offset = DataEncoder.Encode(isClearanceModeAvailable, buffer, offset);
		offset = DataEncoder.Encode(displayProcessTime, buffer, offset);
		offset = DataEncoder.Encode(workerProductionSpeedBoostFactor, buffer, offset);
		offset = DataEncoder.Encode(activeDirtyType, buffer, offset);
		offset = DataEncoder.Encode(isRatioControlAvailable, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out processTime, buffer, offset);
		offset = DataEncoder.Decode(out minProcessTime, buffer, offset);
		offset = DataEncoder.Decode(out additionalTime, buffer, offset);
		// Each gated field is absent from bundles older than its threshold. Skipping the read
		// leaves the field at its initializer on a new instance, such as displayProcessTime at -1
		// or isRatioControlAvailable at true.
		if (Game.instance.currentBundleVersion >= 161)
		{
			offset = DataEncoder.Decode(out zzz_workerUnitCount, buffer, offset);
		}
		offset = DataEncoder.DecodeList(out itemStackGroupsProduced, buffer, offset);
		if (Game.instance.currentBundleVersion >= 92)
		{
			offset = DataEncoder.Decode(out miscCatProduced, buffer, offset);
		}
		offset = DataEncoder.DecodeList(out itemRequirements, buffer, offset);
		offset = DataEncoder.Decode(out defaultProductionBalance, buffer, offset);
		offset = DataEncoder.Decode(out zzz_isStaggered, buffer, offset);
		offset = DataEncoder.Decode(out zzz_doesAnimate, buffer, offset);
		if (Game.instance.currentBundleVersion >= 932)
		{
			offset = DataEncoder.Decode(out isClearanceModeAvailable, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 939)
		{
			offset = DataEncoder.Decode(out displayProcessTime, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 941)
		{
			offset = DataEncoder.Decode(out workerProductionSpeedBoostFactor, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 1079)
		{
			offset = DataEncoder.Decode(out activeDirtyType, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 1316)
		{
			offset = DataEncoder.Decode(out isRatioControlAvailable, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}

	/// <summary>
	/// A negative value means there is no fastest time, so the rate text shows a single value
	/// instead of a range.
	/// </summary>
	public float minProcessTime = -1f;
	public float processTime;
	public float additionalTime;
	/// <summary>
	/// Kept out of JSON but still written and read in the binary form.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public int zzz_workerUnitCount;
	public List<ItemStackGroup> itemStackGroupsProduced = new List<ItemStackGroup>();
	public Game.MiscellaneousCategory miscCatProduced = Game.MiscellaneousCategory._NONE;
	public List<BuildingProductionRequirement> itemRequirements = new List<BuildingProductionRequirement>();
	public int defaultProductionBalance = 50;
	[Newtonsoft.Json.JsonIgnore]
	public bool zzz_isStaggered;
	[Newtonsoft.Json.JsonIgnore]
	public bool zzz_doesAnimate;
	public bool isClearanceModeAvailable;
	public float displayProcessTime = -1f;
	public float workerProductionSpeedBoostFactor = 1f;
	public EntityDirtyType activeDirtyType;
	public List<BuildingProductionDataInfoStorageHeightChange> storageHeightChanges;
	public bool isRatioControlAvailable = true;
	private Dictionary<ItemID, string> cachedRateDict = new Dictionary<ItemID, string>(new ItemIDComparer());
	private Dictionary<ItemID, float> cachedInputItemRateDict = new Dictionary<ItemID, float>(new ItemIDComparer());
	private Dictionary<Item.Category, float> cachedInputCategoryRateDict = new Dictionary<Item.Category, float>(new ItemCategoryComparer());
}
