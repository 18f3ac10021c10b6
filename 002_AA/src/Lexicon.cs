using System;
using System.Collections.Generic;
using System.Globalization;
using I2.Loc;

/// <summary>
/// The game's words for its ids. An id's texts are translation terms named after its kind and
/// member: BuildingID.Wheat_Farm has "Building_Wheat_Farm_Name", "..._PluralName" and
/// "..._Description". Without a table entry a name reads as the member's words ("Wheat Farm"), a
/// plural as the name, and a description as its term, as I2 shows a missing term.
/// </summary>
public static class Lexicon
{
	static readonly Dictionary<EntityInfo.Type, Type> entityIdTypes = new Dictionary<EntityInfo.Type, Type>
	{
		{ EntityInfo.Type.ANIMAL, typeof(AnimalID) },
		{ EntityInfo.Type.BOAT, typeof(BoatID) },
		{ EntityInfo.Type.BUILDING, typeof(BuildingID) },
		{ EntityInfo.Type.FLAG, typeof(FlagID) },
		{ EntityInfo.Type.FLORA, typeof(FloraID) },
		{ EntityInfo.Type.RESOURCE, typeof(ItemID) },
		{ EntityInfo.Type.UNIT, typeof(UnitID) },
		{ EntityInfo.Type.LAND_ROUTE, typeof(LandRouteID) },
		{ EntityInfo.Type.STRUCTURE, typeof(StructureID) },
		{ EntityInfo.Type.TRAIN, typeof(TrainID) },
		{ EntityInfo.Type.TRAIN_ENGINE, typeof(TrainEngineID) },
		{ EntityInfo.Type.TRAIN_HOPPER, typeof(TrainHopperID) },
		{ EntityInfo.Type.PROJECTILE, typeof(ProjectileID) },
		{ EntityInfo.Type.NATURAL_RESOURCE, typeof(NaturalResourceID) },
		{ EntityInfo.Type.UTILITY, typeof(UtilityID) },
		{ EntityInfo.Type.BRIDGE, typeof(BridgeID) },
		{ EntityInfo.Type.TRACK, typeof(TrackID) },
		{ EntityInfo.Type.CLIFF, typeof(CliffID) },
		{ EntityInfo.Type.WATER_CONTENT, typeof(WaterContentID) },
		{ EntityInfo.Type.ICE, typeof(IceID) },
		{ EntityInfo.Type.ROAD_BRIDGE, typeof(RoadBridgeID) },
		{ EntityInfo.Type.ROAD_BRIDGE_SEGMENT, typeof(RoadBridgeSegmentID) },
		{ EntityInfo.Type.TUNNEL, typeof(TunnelID) },
		{ EntityInfo.Type.TUNNEL_SEGMENT, typeof(TunnelSegmentID) },
	};

	public static string GetName(Enum id)
	{
		return LookUp(Term(id, "Name"), false, out string text) ? text : Words(id);
	}

	public static string GetPluralName(Enum id)
	{
		return LookUp(Term(id, "PluralName"), false, out string text) ? text : GetName(id);
	}

	public static string GetDescription(Enum id, bool useEnglishOverride = false)
	{
		return GetLocalizedText(Term(id, "Description"), useEnglishOverride);
	}

	/// <summary>
	/// The long text ("Kind_Member_FullDescription"); the short description when no table has it.
	/// </summary>
	public static string GetFullDescription(Enum id, bool useEnglishOverride = false)
	{
		return LookUp(Term(id, "FullDescription"), useEnglishOverride, out string text) ? text : GetDescription(id, useEnglishOverride);
	}

	/// <summary>
	/// The text shown when choosing the thing while setting up a game
	/// ("Kind_Member_CreateDescription"); the description when no table has it.
	/// </summary>
	public static string GetCreateDescription(Enum id, bool useEnglishOverride = false)
	{
		return LookUp(Term(id, "CreateDescription"), useEnglishOverride, out string text) ? text : GetDescription(id, useEnglishOverride);
	}

	/// <summary>The heading of a notification of the given kind.</summary>
	public static string GetTitle(Notification2.Type type)
	{
		return GetName(type);
	}

	/// <summary>A floor layer is named by its kind (land, sea, bridge, ...).</summary>
	public static string GetName(FloorTileLayer layer)
	{
		return GetName(layer.type);
	}

	public static string GetName(EntityInfo.Type type, byte byteTypeId)
	{
		return GetName(ToId(type, byteTypeId));
	}

	public static string GetPluralName(EntityInfo.Type type, byte byteTypeId)
	{
		return GetPluralName(ToId(type, byteTypeId));
	}

	public static string GetDescription(EntityInfo.Type type, byte byteTypeId)
	{
		return GetDescription(ToId(type, byteTypeId));
	}

	/// <summary>
	/// A tutorial line: the term "TutorialDialogue_{id}" ("TutorialDialogue_T1_Intro1"), shown as
	/// the term when no table has it.
	/// </summary>
	public static string GetTutorialDialogue(TutorialDialogueID id)
	{
		return GetLocalizedText("TutorialDialogue_" + id, false);
	}

	/// <summary>
	/// Why a placement is refused, as the term "ValidityResult_{type}" reads; a type with no table
	/// entry reads as its words ("Outside Territory").
	/// </summary>
	public static string GetBuildingPlacementValidityResultType(ValidityResultType type)
	{
		return LookUp("ValidityResult_" + type, false, out string text) ? text : Words(type);
	}

	/// <summary>
	/// A loading-screen tip: one of the terms "Tip_1", "Tip_2", ... that the tables hold, picked at
	/// random; empty when no table has any.
	/// </summary>
	public static string GetRandomTip()
	{
		var tips = new List<string>();
		while (LookUp("Tip_" + (tips.Count + 1), false, out string tip))
		{
			tips.Add(tip);
		}
		return tips.Count == 0 ? "" : tips[UnityEngine.Random.Range(0, tips.Count)];
	}

	/// <summary>
	/// The term's text in the current language, or in English when useEnglishOverride is set; the
	/// term itself when no table has it.
	/// </summary>
	public static string GetLocalizedText(string term, bool useEnglishOverride)
	{
		return LookUp(term, useEnglishOverride, out string text) ? text : term;
	}

	static bool LookUp(string term, bool useEnglishOverride, out string text)
	{
		return LocalizationManager.TryGetTranslation(term, out text, overrideLanguage: useEnglishOverride ? "English" : null);
	}

	/// <summary>
	/// The id of an entity kind's own enum; an unknown kind keeps its type id as a number.
	/// </summary>
	static Enum ToId(EntityInfo.Type type, byte byteTypeId)
	{
		return entityIdTypes.TryGetValue(type, out Type idType) ? (Enum)Enum.ToObject(idType, byteTypeId) : (Enum)type;
	}

	/// <summary>
	/// "Kind_Member_Field", the kind being the id type's name without its "ID"/"Id" ending.
	/// </summary>
	static string Term(Enum id, string field)
	{
		string kind = id.GetType().Name;
		if (kind.EndsWith("ID") || kind.EndsWith("Id"))
		{
			kind = kind.Substring(0, kind.Length - 2);
		}
		return kind + "_" + id.ToString() + "_" + field;
	}

	/// <summary>
	/// The member's words: "WHEAT_FARM" and "Wheat_Farm" both read "Wheat Farm".
	/// </summary>
	static string Words(Enum id)
	{
		return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(id.ToString().Replace('_', ' ').ToLowerInvariant()).Trim();
	}

	/// <summary>
	/// The help texts panels open.
	/// </summary>
	public enum HelpType
	{
		EntityInfoPanel_BuildingPrioritisation,
		EntityInfoPanel_BuildingDeconstruction,
		MapPanel,
		MarketPanel,
	}
}
