/*
 * Represents one harvestable resource that occupies a single floor tile layer. Creation gives it
 * an amount of 1 and a random quarter-turn rotation. Harvest and AdjustAmount keep the amount
 * clamped and destroy the resource when it reaches zero. A group id links it to a
 * NaturalResourceGroup in Game.instance.naturalResourceGroupDict: harvesting passes the change on
 * to that group's running total, and destruction removes the resource from the group. Saving
 * writes amount, rotation and group id ahead of the base entity data, and loading reads them back
 * in the same order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class NaturalResource : Entity
{
    #region VARIABLES

    public int amount;
    public FloorIntVector2 rotation;
    public NaturalResourceID typeId;

    #endregion

    #region PROPERTIES

    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (NaturalResourceID)value; } }

    #endregion

    #region CREATION

    public virtual void OnCreation(FloorTileLayer mainBaseLayer)
    {
        amount = 1;
        // Random.Range with int arguments excludes the upper bound, so the rotation index is 0, 1,
        // 2 or 3.
        rotation = FloorIntVector2.CreateFromRotationInt(UnityEngine.Random.Range(0, 4));
        SetOccupier(FloorTileLayer.OccupierType.HARD, mainBaseLayer, mainBaseLayer.coord, FloorIntVector2.DEFAULT_ROTATION, null, null);
        base.OnCreation();
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        // Height occupation is not saved; it is rebuilt on load from the type's info, with a
        // fractional height rounded up, so 1.2 becomes 2.
        occupierData.mainBaseLayer.SetHeightOccupation(Mathf.CeilToInt(GetInfo<NaturalResourceInfo>().heightOccupation));
    }

    protected override void OnDestroy()
    {
        NaturalResourceGroup group;
        if (Game.instance.naturalResourceGroupDict.TryGetValue(groupId, out group))
        {
            group.Remove(this);
            // Marks the resource as belonging to no group once it has left this one.
            groupId = -1;
        }
        if (Game.instance.mode == Game.Mode.MAIN && occupierData.mainBaseLayer.parentTile.owner != null && occupierData.mainBaseLayer.parentTile.owner.gameId != 254)
            occupierData.mainBaseLayer.parentTile.owner.OnNaturalResourceDestroyed(this);
        occupierData.mainBaseLayer.ClearHeightOccupation();
        base.OnDestroy();
    }

    #endregion

    #region GROUPS

    public int groupId = -1;
    public void SetGroup(int groupId)
    {
        this.groupId = groupId;
    }

    #endregion

    #region HARVEST

    public void Rotate()
    {
        rotation.Rotate(1);
        AddEvent(EntityEvent.Type.PositionUpdated);
    }

    /// <summary>
    /// Harvests the natural resource
    /// </summary>
    /// <param name="removeAmount">The amount that will be harvested.</param>
    /// <returns>Actual amount Harvested.</returns>
    public int Harvest(int removeAmount)
    {
        int initialAmount = amount;
        AdjustAmount(-removeAmount);
        int finalAmount = amount;
        NaturalResourceGroup group;
        if (Game.instance.naturalResourceGroupDict.TryGetValue(groupId, out group))
            group.AdjustAmount(-removeAmount);
        // Returns the amount actually removed after clamping: with amount 3 and removeAmount 5,
        // the amount ends at 0 and 3 is returned.
        return initialAmount - finalAmount;
    }

    public void AdjustAmount(int change)
    {
        amount += change;
        // The amount is capped at the type's maxAmount, so any part of a positive change above the
        // cap is dropped.
        if (amount > GetInfo<NaturalResourceInfo>().maxAmount)
            amount = GetInfo<NaturalResourceInfo>().maxAmount;
        if (amount <= 0)
        {
            amount = 0;
            // Reaching zero destroys the resource instead of raising an amount-change event.
            Game.instance.DestroyNaturalResource(this);
        }
        else
            AddEvent(EntityEvent.Type.NaturalResourceAmountChange);
    }

    #endregion

    #region SERIALISE

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(amount, buffer, offset);
        offset = DataEncoder.EncodeRotation(rotation, buffer, offset);
        offset = DataEncoder.Encode(groupId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out amount, buffer, offset);
        offset = DataEncoder.DecodeRotation(out rotation, buffer, offset);
        // Saves older than bundle version 236 carry no group id, so groupId keeps the value it
        // already had.
        if (Game.instance.currentBundleVersion >= 236)
            offset = DataEncoder.Decode(out groupId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }

    #endregion

}
