using System.Collections.Generic;

/// <summary>
/// One step of a tutorial scenario: its dialogue, the objectives that finish it (none means the
/// player moves on with Next), the actions run when it starts and when it is left, and where it
/// points: focus tiles with a building rotation (flipped or not), a start and end tile for a
/// road, a min/max tile box for building, an item or natural resource shown beside the text.
/// Unset tiles are FloorIntVector2.INVALID. isAutoAdvance moves on once every objective is
/// complete; isSkippable lets the player skip the step; isHideable lets the dialogue be hidden.
/// </summary>
public class TutorialSegment : ISerialisable
{
	public TutorialDialogueID dialogueId;
	public List<GameObjective> objectives = new List<GameObjective>();
	public List<TutorialActionType> startActions = new List<TutorialActionType>();
	public List<TutorialActionType> advanceActions = new List<TutorialActionType>();

	public List<FloorIntVector2> focusCoords = new List<FloorIntVector2>();
	public FloorIntVector2 focusRotation = FloorIntVector2.DEFAULT_ROTATION;
	public bool isFocusFlipped;
	public FloorIntVector2 focusStartCoord = FloorIntVector2.INVALID;
	public FloorIntVector2 focusEndCoord = FloorIntVector2.INVALID;
	public FloorIntVector2 minCoord = FloorIntVector2.INVALID;
	public FloorIntVector2 maxCoord = FloorIntVector2.INVALID;
	public ItemID focusItemTypeId = ItemID._NONE;
	public NaturalResourceID focusNaturalResourceTypeId = NaturalResourceID._NONE;

	public bool isAutoAdvance;
	public bool isSkippable;
	public bool isHideable;

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(dialogueId, buffer, offset);
		offset = DataEncoder.EncodeList(objectives, buffer, offset);
		offset = DataEncoder.EncodeList(startActions, buffer, offset);
		offset = DataEncoder.EncodeList(advanceActions, buffer, offset);
		offset = DataEncoder.EncodeList(focusCoords, buffer, offset);
		offset = DataEncoder.Encode(focusRotation, buffer, offset);
		offset = DataEncoder.Encode(isFocusFlipped, buffer, offset);
		offset = DataEncoder.Encode(focusStartCoord, buffer, offset);
		offset = DataEncoder.Encode(focusEndCoord, buffer, offset);
		offset = DataEncoder.Encode(minCoord, buffer, offset);
		offset = DataEncoder.Encode(maxCoord, buffer, offset);
		offset = DataEncoder.Encode(focusItemTypeId, buffer, offset);
		offset = DataEncoder.Encode(focusNaturalResourceTypeId, buffer, offset);
		offset = DataEncoder.Encode(isAutoAdvance, buffer, offset);
		offset = DataEncoder.Encode(isSkippable, buffer, offset);
		offset = DataEncoder.Encode(isHideable, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out dialogueId, buffer, offset);
		offset = DataEncoder.DecodeList(out objectives, buffer, offset);
		offset = DataEncoder.DecodeList(out startActions, buffer, offset);
		offset = DataEncoder.DecodeList(out advanceActions, buffer, offset);
		offset = DataEncoder.DecodeList(out focusCoords, buffer, offset);
		offset = DataEncoder.Decode(out focusRotation, buffer, offset);
		offset = DataEncoder.Decode(out isFocusFlipped, buffer, offset);
		offset = DataEncoder.Decode(out focusStartCoord, buffer, offset);
		offset = DataEncoder.Decode(out focusEndCoord, buffer, offset);
		offset = DataEncoder.Decode(out minCoord, buffer, offset);
		offset = DataEncoder.Decode(out maxCoord, buffer, offset);
		offset = DataEncoder.Decode(out focusItemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out focusNaturalResourceTypeId, buffer, offset);
		offset = DataEncoder.Decode(out isAutoAdvance, buffer, offset);
		offset = DataEncoder.Decode(out isSkippable, buffer, offset);
		offset = DataEncoder.Decode(out isHideable, buffer, offset);
		return offset;
	}
}
