/*
 * Places a unit type at home and work offsets and serialises both forms of them. Each offset is
 * stored either as one fixed value or as a per-Age dictionary. The getters prefer a dictionary
 * once it holds any entry and otherwise fall back to the single offset, so older data with no
 * dictionaries still resolves.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class UnitPositionInfo : ISerialisable
{
    public UnitID unitTypeId;
    public bool isInitial;
    public FloorIntVector2SubLocation homeLayerOffset;
    public FloorIntVector2SubLocation workLayerOffset;
    public Dictionary<Age, FloorIntVector2SubLocation> homeLayerOffsetDict = new Dictionary<Age, FloorIntVector2SubLocation>();
    public Dictionary<Age, FloorIntVector2SubLocation> workLayerOffsetDict = new Dictionary<Age, FloorIntVector2SubLocation>();
    public FloorIntVector2SubLocation GetHomeLayerOffset(Age age)
    {
        // Once the dictionary has entries, every Age asked for must be a key. The indexer throws
        // KeyNotFoundException for a missing key rather than falling back.
        if (homeLayerOffsetDict.Count > 0)
        {
            return homeLayerOffsetDict[age];
        }
        else
            return homeLayerOffset;
    }

    public FloorIntVector2SubLocation GetWorkLayerOffset(Age age)
    {
        if (workLayerOffsetDict.Count > 0)
        {
            return workLayerOffsetDict[age];
        }
        else
            return workLayerOffset;
    }

    /// <summary>
    /// Gives the copy its own dictionaries, so adding or removing entries on one leaves the other
    /// unchanged.
    /// </summary>
    public UnitPositionInfo Clone()
    {
        return new UnitPositionInfo()
        {
            unitTypeId = this.unitTypeId,
            isInitial = this.isInitial,
            homeLayerOffset = this.homeLayerOffset,
            workLayerOffset = this.workLayerOffset,
            homeLayerOffsetDict = new Dictionary<Age, FloorIntVector2SubLocation>(this.homeLayerOffsetDict),
            workLayerOffsetDict = new Dictionary<Age, FloorIntVector2SubLocation>(this.workLayerOffsetDict)
        };
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(unitTypeId, buffer, offset);
        offset = DataEncoder.Encode(isInitial, buffer, offset);
        offset = DataEncoder.EncodeObj(homeLayerOffset, buffer, offset);
        offset = DataEncoder.EncodeObj(workLayerOffset, buffer, offset);
        offset = DataEncoder.Encode(homeLayerOffsetDict, buffer, offset);
        offset = DataEncoder.Encode(workLayerOffsetDict, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out unitTypeId, buffer, offset);
        offset = DataEncoder.Decode(out isInitial, buffer, offset);
        offset = DataEncoder.DecodeObj(out homeLayerOffset, buffer, offset);
        offset = DataEncoder.DecodeObj(out workLayerOffset, buffer, offset);

        // Bundles before version 322 carry no dictionaries, so the dictionaries keep their
        // existing entries, which are empty on a fresh instance. The getters then use the single
        // offsets.
        if (Game.instance.currentBundleVersion >= 322)
        {
            offset = DataEncoder.Decode(out homeLayerOffsetDict, buffer, offset);
            offset = DataEncoder.Decode(out workLayerOffsetDict, buffer, offset);
        }
        return offset;
    }
}
