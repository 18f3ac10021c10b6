/*
 * Water content entity that holds an amount, a group id and optional fish provider data. On
 * creation it occupies its layer and any extra base layers as environment, then builds one data
 * component for each component info listed in its type's WaterContentInfo. After that it flags the
 * layer for an owner refresh in the floor render, and only then runs the base creation. Saving
 * writes the amount and group id before the base data. Loading reads the group id only from bundle
 * version 1451 on.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterContent : Entity
{
    public WaterContentID typeId;
    public float amount;
    /// <summary>
    /// -1 is the starting group, and saves older than 1451 keep it until SetGroup is called.
    /// </summary>
    public int groupId = -1;
    public WaterContentFishProviderData fishProviderData;

    public override byte byteTypeId
    {
        get
        {
            return (byte)typeId;
        }
        set
        {
            typeId = (WaterContentID)value;
        }
    }

    public void OnCreation(FloorTileLayer layer, List<FloorTileLayer> additionalBaseLayers, FloorIntVector2 rotation)
    {
        // The occupier is set first, so the entity holds its tiles before its components exist.
        SetOccupier(FloorTileLayer.OccupierType.ENVIRONMENT, layer, layer.coord, rotation, additionalBaseLayers, null);
        List<EntityDataComponent> list = new List<EntityDataComponent>();
        List<EntityDataComponentInfo> componentInfos = GetInfo<WaterContentInfo>().componentInfos;

        for (int i = 0; i < componentInfos.Count; i++)
        {
            // Each component is made by its byte type id, in the same order as componentInfos, and
            // all of them are handed over together.
            EntityDataComponent item = SerialiseFactory.Create<EntityDataComponent>((byte)componentInfos[i].typeId);
            list.Add(item);
        }

        CreateDataComponents(list);
        GameRender.instance.floorRender.SetFloorTileLayerChanged(layer, FloorTileLayerRender.RefreshTypes.OWNER);
        base.OnCreation();
    }

    public void SetGroup(int groupId)
    {
        this.groupId = groupId;
    }

    protected override void AssignDataComponent(EntityDataComponent dataComp)
    {
        base.AssignDataComponent(dataComp);

        // Keeps a typed reference to the fish provider component, which stays null if no such
        // component is ever assigned.
        if (dataComp.typeId == EntityDataComponent.TypeID.WaterContent_Fish_Provider)
        {
            fishProviderData = (WaterContentFishProviderData)dataComp;
        }
    }

    public override string ToString()
    {
        return ReusableData.FormatString<int, FloorIntVector2, WaterContentID, float>("[WaterContent({0}){1}: {2}, amount:{3}]", uid, occupierData.mainBaseLayer.coord, typeId, amount);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(amount, buffer, offset);
        offset = DataEncoder.Encode(groupId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out amount, buffer, offset);

        // Older saves have no group id here, so reading it would shift every later field.
        if (Game.instance.currentBundleVersion >= 1451)
        {
            offset = DataEncoder.Decode(out groupId, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
