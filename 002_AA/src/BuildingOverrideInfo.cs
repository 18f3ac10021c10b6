/*
 * Keeps per-building preset overrides. Each entry pairs a building type with a Default or Disabled
 * state, and a container holds a list of these entries. Both types write to and read from a shared
 * byte buffer by passing an offset through DataEncoder calls. Every call returns the position just
 * past its own bytes, so several objects can be chained into one buffer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using I2.Loc;
using Newtonsoft.Json;



[Serializable]
public class BuildingOverrideBuildingInfo : ISerialisable
{

    public BuildingID buildingTypeId;
    public BuildingPresetState presetState;

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingTypeId, buffer, offset);
        offset = DataEncoder.Encode(presetState, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Reads the fields in the same order Serialise wrote them, type then state. Changing the order
    /// in either method alone breaks round-tripping.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingTypeId, buffer, offset);
        offset = DataEncoder.Decode(out presetState, buffer, offset);
        return offset;
    }

    public enum BuildingPresetState
    {
        Default,
        Disabled
    }

}

[Serializable]
public class BuildingOverrideInfo : ISerialisable
{

    public List<BuildingOverrideBuildingInfo> overrideBuildings = new List<BuildingOverrideBuildingInfo>();

    public override string ToString()
    {
        return $"BuildingOverrideInfo - overrideBuildings: {overrideBuildings.PrintList()}";
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(overrideBuildings, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        // The decoded list is assigned through the out parameter, so it replaces the field rather
        // than being merged into it.
        offset = DataEncoder.DecodeList(out overrideBuildings, buffer, offset);
        return offset;
    }

}
