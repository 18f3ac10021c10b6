/// <summary>
/// Overlay kinds drawn on terrain tiles. _None is the default; None is the same value.
/// </summary>
public enum TerrainOverlayTypeId
{
	_None,
	MilitaryRangeSoloOwner,
	MilitaryRangeJointOwner,
	StructureExisting,
	SculptWhole,
	SculptCornerTL,
	SculptCornerTR,
	SculptCornerBL,
	SculptCornerBR,
	SculptSideNorthInvalid,
	SculptSideEastInvalid,
	SculptSideWestInvalid,
	SculptSideSouthInvalid,
	_Valid,
	_Invalid,
	CAN_BUILD,
	CANT_BUILD,
	MapEditorFishAll,
	MapEditorFishIcon,
	FishRemove,
	PriorityLayerRemoveIcon,
	PriorityLayerCreate,
	MapEditorFishCurrent,
	PriorityLayerCreateIcon,
	SculptWhole_Invalid,
	DEBUG_UNIT_CURRENT,
	None = _None
}
