/*
 * Tracks a cluster of natural resources of one type along with a running total of their amounts,
 * and reports total, owned and visible quantities for a player. Members join through Add, which
 * stamps the group id on the resource and adds its amount. After that the total is kept current by
 * AdjustAmount calls from harvesting rather than being recomputed from the list. On save, members
 * are written as entity references; on load they are read as uids into ppNaturalResourceUIds.
 * OnPostDeserialise must then run after the entities exist, so those uids can be turned back into
 * the member list.
 */
using System.Collections.Generic;
using UnityEngine;

public class NaturalResourceGroup : ISerialisable
{
    #region PROPS

    public int id;
    public NaturalResourceID naturalResourceTypeId;
    public List<NaturalResource> naturalResources = new List<NaturalResource>();
    public FloorIntVector2 centreCoord;
    /// <summary>
    /// Member uids read on load, held only until OnPostDeserialise resolves them into
    /// naturalResources.
    /// </summary>
    int[] ppNaturalResourceUIds;
    /// <summary>
    /// Running total changed only by Add and AdjustAmount, never recomputed from the members.
    /// </summary>
    int naturalResourceAmount;

    #endregion

    #region INVENTORY CREATION

    public void OnCreation(int id, NaturalResourceID naturalResourceTypeId)
    {
        this.id = id;
        this.naturalResourceTypeId = naturalResourceTypeId;
    }

    public void OnPostDeserialise()
    {
        for (int i = 0, count = ppNaturalResourceUIds.Length; i < count; ++i)
        {
            NaturalResource natRes = Game.instance.GetEntityByUId<NaturalResource>(ppNaturalResourceUIds[i]);
            // Uids that no longer resolve to a resource are skipped, so the list can end up
            // shorter than what was saved.
            if (natRes != null) naturalResources.Add(natRes);
        }
    }

    #endregion

    #region LIST CHANGE

    public void Add(NaturalResource naturalResource)
    {
        naturalResource.SetGroup(id);
        naturalResources.Add(naturalResource);
        naturalResourceAmount += naturalResource.amount;
    }

    public void Remove(NaturalResource naturalResource)
    {
        naturalResources.Remove(naturalResource);
    }

    /// <summary>
    /// Adjusts the amount based on changes by other means, ie. NaturalResource.Harvest().
    /// </summary>
    /// <param name="change">Change.</param>
    public void AdjustAmount(int change)
    {
        naturalResourceAmount += change;
    }

    #endregion

    #region CALC

    /// <summary>
    /// Gets the centre point of the node group.
    /// </summary>
    /// <returns>The centre coord.</returns>
    public FloorIntVector2 GetCentreCoord()
    {
        int minX = 1000;
        int maxX = 0;
        int minY = 1000;
        int maxY = 0;
        int i = naturalResources.Count;
        while (i-- > 0)
        {
            FloorIntVector2 sctrLoc = naturalResources[i].occupierData.mainBaseLayer.coord;
            if (sctrLoc.x < minX) minX = sctrLoc.x;
            if (sctrLoc.x > maxX) maxX = sctrLoc.x;
            if (sctrLoc.y < minY) minY = sctrLoc.y;
            if (sctrLoc.y > maxY) maxY = sctrLoc.y;
        }
        // Returns the middle of the members' bounding box, rounded down: x from 3 to 8 gives 3 +
        // 2.5 = 5.5, which floors to 5.
        return new FloorIntVector2(Mathf.FloorToInt(minX + (maxX - minX) / 2f), Mathf.FloorToInt(minY + (maxY - minY) / 2f));
    }

    public int GetTotalAmount()
    {
        return naturalResourceAmount;
    }

    public int GetAvailableAmount(Player player)
    {
        int availbaleAmount = 0;
        // Sums the amounts of only those members whose tile is owned by the given player.
        int i = naturalResources.Count;
        while (i-- > 0)
            if (naturalResources[i].occupierData.mainBaseLayer.parentTile.owner == player)
                availbaleAmount += naturalResources[i].amount;
        return availbaleAmount;
    }

    public int GetVisibleAmount(Player player)
    {
        int visibleAmount = 0;
        // Sums the amounts of members whose tile is currently visible to the player through fog of
        // war.
        int i = naturalResources.Count;
        while (i-- > 0)
            if (naturalResources[i].occupierData.mainBaseLayer.parentTile.GetFogOfWar(player) == FloorTile.FogOfWar.VISIBLE)
                visibleAmount += naturalResources[i].amount;
        return visibleAmount;
    }

    public override string ToString()
    {
        return "NaturalResourceGroup[" + naturalResourceTypeId + "][" + id + "] res:" + naturalResources.Count + ", amount:" + naturalResourceAmount + ", coord:" + GetCentreCoord();
    }

    #endregion

    #region SERIALISE

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(id, buffer, offset);
        offset = DataEncoder.Encode(centreCoord, buffer, offset);
        offset = DataEncoder.EncodeEntities(naturalResources, buffer, offset);
        offset = DataEncoder.Encode(naturalResourceAmount, buffer, offset);
        offset = DataEncoder.Encode(naturalResourceTypeId, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        // Saves before bundle version 236 carry no id, and saves before 357 carry no type id; in
        // those cases the fields keep their current values.
        if (Game.instance.currentBundleVersion >= 236)
            offset = DataEncoder.Decode(out id, buffer, offset);
        offset = DataEncoder.Decode(out centreCoord, buffer, offset);
        offset = DataEncoder.DecodeEntities(out ppNaturalResourceUIds, buffer, offset);
        offset = DataEncoder.Decode(out naturalResourceAmount, buffer, offset);
        if (Game.instance.currentBundleVersion >= 357)
            offset = DataEncoder.Decode(out naturalResourceTypeId, buffer, offset);
        return offset;
    }

    #endregion
}
