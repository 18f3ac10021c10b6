/*
 * Groups fishing-water contents of one type in the same way as natural resources, except that each
 * member counts as one unit. Add raises the total by one, and the owned and visible queries count
 * members instead of summing amounts. Members are saved as entity references and restored as uids,
 * which OnPostDeserialise resolves once the entities are loaded. Unlike the resource group,
 * loading reads every field unconditionally.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterContentGroup : ISerialisable
{
	public int id;

	public WaterContentID waterContentTypeId;

	public List<WaterContent> waterContents = new List<WaterContent>();

	public FloorIntVector2 centreCoord;

	/// <summary>
	/// Uids read on load, resolved into waterContents by OnPostDeserialise.
	/// </summary>
	private int[] ppWaterContentUIds;

	private int amount;

	public void OnCreation(int id, WaterContentID waterContentTypeId)
	{
		this.id = id;
		this.waterContentTypeId = waterContentTypeId;
	}

	public void OnPostDeserialise()
	{
		int i = 0;
		for (int count = ppWaterContentUIds.Length; i < count; i++)
		{
			WaterContent entityByUId = Game.instance.GetEntityByUId<WaterContent>(ppWaterContentUIds[i]);
			if (entityByUId != null)
			{
				waterContents.Add(entityByUId);
			}
		}
	}

	public void Add(WaterContent waterContent)
	{
		waterContent.SetGroup(id);
		waterContents.Add(waterContent);
		// Each added member adds exactly one to the total; Remove leaves the total unchanged.
		amount++;
	}

	public void Remove(WaterContent waterContent)
	{
		waterContents.Remove(waterContent);
	}

	public FloorIntVector2 GetCentreCoord()
	{
		int minX = 1000;
		int maxX = 0;
		int minY = 1000;
		int maxY = 0;
		int i = waterContents.Count;
		while (i-- > 0)
		{
			FloorIntVector2 coord = waterContents[i].occupierData.mainBaseLayer.coord;
			if (coord.x < minX)
			{
				minX = coord.x;
			}
			if (coord.x > maxX)
			{
				maxX = coord.x;
			}
			if (coord.y < minY)
			{
				minY = coord.y;
			}
			if (coord.y > maxY)
			{
				maxY = coord.y;
			}
		}
		// The centre is the floored midpoint of the members' bounding box: y from 2 to 5 gives 2 +
		// 1.5, which floors to 3.
		return new FloorIntVector2(Mathf.FloorToInt(minX + (maxX - minX) / 2f), Mathf.FloorToInt(minY + (maxY - minY) / 2f));
	}

	public int GetTotalAmount()
	{
		return amount;
	}

	public int GetAvailableAmount(Player player)
	{
		int availableAmount = 0;
		int i = waterContents.Count;
		// Counts members on tiles the player owns, one each, whatever their content.
		while (i-- > 0)
		{
			if (waterContents[i].occupierData.mainBaseLayer.parentTile.owner == player)
			{
				availableAmount++;
			}
		}
		return availableAmount;
	}

	public int GetVisibleAmount(Player player)
	{
		int visibleAmount = 0;
		int i = waterContents.Count;
		while (i-- > 0)
		{
			// Counts one for each member whose tile is currently visible to the player through fog
			// of war.
			if (waterContents[i].occupierData.mainBaseLayer.parentTile.GetFogOfWar(player) == FloorTile.FogOfWar.VISIBLE)
			{
				visibleAmount++;
			}
		}
		return visibleAmount;
	}

	public override string ToString()
	{
		return "FishingGroup[" + waterContentTypeId.ToString() + "][" + id + "] res:" + waterContents.Count + ", amount:" + amount + ", coord:" + GetCentreCoord();
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(id, buffer, offset);
		offset = DataEncoder.Encode(centreCoord, buffer, offset);
		offset = DataEncoder.EncodeEntities(waterContents, buffer, offset);
		offset = DataEncoder.Encode(amount, buffer, offset);
		return DataEncoder.Encode(waterContentTypeId, buffer, offset);
	}

	/// <summary>
	/// Fields are read in exactly the order Serialise writes them.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out id, buffer, offset);
		offset = DataEncoder.Decode(out centreCoord, buffer, offset);
		offset = DataEncoder.DecodeEntities(out ppWaterContentUIds, buffer, offset);
		offset = DataEncoder.Decode(out amount, buffer, offset);
		return DataEncoder.Decode(out waterContentTypeId, buffer, offset);
	}
}
