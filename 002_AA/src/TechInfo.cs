/*
 * Base record for a researchable tech: category, research buildings, requirements, costs, time,
 * flags and a grid position with lines. Names and descriptions come from Lexicon by typeId, and
 * subclasses can fill in placeholders through PopulateDescription. Serialise writes everything
 * except typeId in a fixed order. Deserialise reads the fields back in that order and skips any
 * field that a bundle below a given version does not contain, so that field keeps its default.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class TechInfo : IExtSerialisable
{

    #region Properties
    /// <summary>
    /// Narrows typeId to a byte and back. It is left out of JSON, so only typeId is exported.
    /// </summary>
    [JsonIgnore]
    public byte byteTypeId
    {
        get { return (byte)typeId; }
        set { typeId = (TechID)value; }
    }
    #endregion

    public TechID typeId;

    public TechCategory category;

    [JsonIgnore]
    public List<BuildingID> zzz_researchBuildings = new List<BuildingID>();

    public List<BuildingAge> researchBuildingAges = new List<BuildingAge>();

    public List<Requirement> requirements = new List<Requirement> ();

    public List<Cost> costs = new List<Cost>();

    public float researchTime;

    [JsonIgnore]
    public float zzz_energyCost = -1f;

    public bool isAvailable;

    public bool isPreResearched;

    public int repeatAmount;

	public FloorIntVector2 gridPos;

	public List<TechGridLine> gridLines;

	public string GetName()
	{
		return Lexicon.GetName(typeId);
	}

	public string GetDescription()
	{
		// The raw Lexicon text passes through the virtual hook, so subclasses can replace
		// placeholders before it is returned.
		return PopulateDescription(Lexicon.GetDescription(typeId));
	}

	protected virtual string PopulateDescription(string description)
	{
		return description;
	}

	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(category, buffer, offset);
        offset = DataEncoder.Encode(zzz_researchBuildings, buffer, offset);
		offset = DataEncoder.EncodeList(researchBuildingAges, buffer, offset);
		offset = DataEncoder.EncodeList(requirements, buffer, offset);
		offset = DataEncoder.EncodeList(costs, buffer, offset);
		offset = DataEncoder.Encode(researchTime, buffer, offset);
        offset = DataEncoder.Encode(zzz_energyCost, buffer, offset);
        offset = DataEncoder.Encode(isAvailable, buffer, offset);
        offset = DataEncoder.Encode(isPreResearched, buffer, offset);
		offset = DataEncoder.Encode(gridPos, buffer, offset);
		// The nullable-list form allows gridLines to be null, as in the trade techs that never set
		// it.
		offset = DataEncoder.EncodeNullableList(gridLines, buffer, offset);
		offset = DataEncoder.Encode(repeatAmount, buffer, offset);
		return offset;
	}

	public virtual int Deserialise(byte[] buffer, int offset)
	{
        // Each version check must match the write order above. For example, a bundle below version
        // 96 has no category, so reading begins at zzz_researchBuildings.
        if (Game.instance.currentBundleVersion >= 96)
        {
            offset = DataEncoder.Decode(out category, buffer, offset);
        }
        offset = DataEncoder.Decode(out zzz_researchBuildings, buffer, offset);
		if (Game.instance.currentBundleVersion >= 205)
		{
			offset = DataEncoder.DecodeList(out researchBuildingAges, buffer, offset);
		}
		offset = DataEncoder.DecodeList(out requirements, buffer, offset);
        offset = DataEncoder.DecodeList(out costs, buffer, offset);
        offset = DataEncoder.Decode(out researchTime, buffer, offset);
        offset = DataEncoder.Decode(out zzz_energyCost, buffer, offset);
        if (Game.instance.currentBundleVersion >= 259)
        {
            offset = DataEncoder.Decode(out isAvailable, buffer, offset);
        }
        if (Game.instance.currentBundleVersion >= 1006)
        {
            offset = DataEncoder.Decode(out isPreResearched, buffer, offset);
        }
		// Grid position and lines are read together from version 1000 on. isPreResearched is gated
		// at 1006 but still comes before them in the byte order, so a 1003 bundle skips it and
		// still reads the grid.
		if (Game.instance.currentBundleVersion >= 1000) {
			offset = DataEncoder.Decode(out gridPos, buffer, offset);
			offset = DataEncoder.DecodeNullableList(out gridLines, buffer, offset);
		}
        if (Game.instance.currentBundleVersion >= 1399)
        {
            offset = DataEncoder.Decode(out repeatAmount, buffer, offset);
        }
		return offset;
	}
}
