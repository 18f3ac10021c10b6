/*
 * Declares three data holders. The first is a byte-serialisable list of per-tech overrides, each
 * entry pairing a TechID with Default, Researched or Inactive. The second is that entry type, and
 * the third is a plain class that wraps a TechInfo list with two int id lists and is what
 * Techs.Export turns into JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TechOverrideInfo : ISerialisable
{
    public List<TechOverrideTechInfo> overrideTechs = new List<TechOverrideTechInfo>();

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(overrideTechs, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        // Replaces overrideTechs with the decoded list, discarding the default empty one.
        offset = DataEncoder.DecodeList(out overrideTechs, buffer, offset);
        return offset;
    }
}

[Serializable]
public class TechOverrideTechInfo : ISerialisable
{
    public enum TechPresetType
    {
        Default,
        Researched,
        Inactive
    }

    public TechID techTypeId;

    public TechPresetType presetType;

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(techTypeId, buffer, offset);
        offset = DataEncoder.Encode(presetType, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out techTypeId, buffer, offset);
        offset = DataEncoder.Decode(out presetType, buffer, offset);
        return offset;
    }
}


/// <summary>
/// Has no serialise methods. Techs.Export fills only techs, so both id lists stay empty.
/// </summary>
public class TechsOverrideInfo
{
	public List<TechInfo> techs = new List<TechInfo>();

	public List<int> preresearchedTechIds = new List<int>();

	public List<int> disabledTechIds = new List<int>();
}
