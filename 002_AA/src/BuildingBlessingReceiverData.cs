/*
 * Collects the blessings other entities place on a building, keyed by source UId, and turns them
 * into one boost: the largest active amount, not the sum. Every change recomputes the boost,
 * refreshes the targets of a proximity boost component on the same entity, and passes the value to
 * the building. Losing or destroying the component clears all blessings, so the boost falls to
 * zero.
 */
using System.Collections.Generic;

public class BuildingBlessingReceiverData : EntityDataComponent
{
	public float boost;

	public int startTick;

	public int endTick;

	public event System.Action<bool> onBlessingChanged;

	private Dictionary<int, float> activeBlessingDict = new Dictionary<int, float>();

	public BuildingBlessingReceiverData()
	{
		typeId = TypeID.Building_Blessing_Receiver;
	}

	public override void OnDestroy()
	{
		OnLose();
		base.OnDestroy();
	}

	public override void OnLose()
	{
		base.OnLose();
		activeBlessingDict.Clear();
		OnBlessingUpdated();
	}

	public void AddActiveBlessing(float amount, int sourceUId)
	{
		// Dictionary.Add throws if this source UId is already present, so a source must remove its
		// blessing before adding another.
		activeBlessingDict.Add(sourceUId, amount);
		OnBlessingUpdated();
	}

	public void RemoveActiveBlessing(int sourceUId)
	{
		activeBlessingDict.Remove(sourceUId);
		OnBlessingUpdated();
	}

	public float GetBoost()
	{
		return boost;
	}

	public void OnBlessingExpire()
	{
		// OnBlessingUpdated then recomputes from the dictionary, so boost stays zero only when no
		// blessing remains.
		boost = 0f;
		OnBlessingUpdated();
	}

	private void OnBlessingUpdated()
	{
		// Example: blessings of 0.2 and 0.5 give 0.5; an empty dictionary gives 0.
		float num = 0f;
		foreach (KeyValuePair<int, float> item in activeBlessingDict)
		{
			if (item.Value > num)
			{
				num = item.Value;
			}
		}
		boost = num;
		BuildingProximityBoostData dataComponent = entity.GetDataComponent<BuildingProximityBoostData>(TypeID.Building_Proximity_Boost);
		if (dataComponent != null)
		{
			dataComponent.RefreshTargetEntities();
		}
		(entity as Building).SetBlessingBoost(boost);
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(boost, buffer, offset);
		offset = DataEncoder.Encode(startTick, buffer, offset);
		offset = DataEncoder.Encode(endTick, buffer, offset);
		offset = DataEncoder.Encode(activeBlessingDict, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out boost, buffer, offset);
		if (Game.instance.currentBundleVersion >= 1357)
		{
			offset = DataEncoder.Decode(out startTick, buffer, offset);
		}
		offset = DataEncoder.Decode(out endTick, buffer, offset);
		if (Game.instance.currentBundleVersion >= 1400)
		{
			offset = DataEncoder.Decode(out activeBlessingDict, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}
