/*
 * Holds a boatyard's dock entries and the boat types it supports, and writes them to a byte buffer
 * or reads them back, in the same order, before the base component data.
 */
using System.Collections.Generic;
using UnityEngine;


public class BuildingBoatyardDocksDataInfo : EntityDataComponentInfo
{
    public List<BoatYardDockDataInfo> dockInfos;
    public List<BoatID> supportedBoatTypes;


    public BuildingBoatyardDocksDataInfo()
    {
        typeId = EntityDataComponent.TypeID.Building_Boatyard_Docks;
    }


    public override int Serialise(byte[] buffer, int offset)
    {
        // The dock list goes first and the boat type list second, and Deserialise must keep this
        // order.
        offset = DataEncoder.EncodeList(dockInfos, buffer, offset);
        offset = DataEncoder.Encode(supportedBoatTypes, buffer, offset);

        return base.Serialise(buffer, offset);
    }


    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList(out dockInfos, buffer, offset);
        offset = DataEncoder.Decode(out supportedBoatTypes, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
