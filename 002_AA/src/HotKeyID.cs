/// <summary>
/// Customisable hot keys. _SEP is a separator entry in the key bindings list, not a key.
/// </summary>
public enum HotKeyID
{
	_SEP,
	RemoveSkipWarning,
	SelectionUpgrade,
	SelectionTogglePrioritisation,
	SelectionCopySettings,
	SelectionPasteSettings,
	MapEditorChangeScale,
	MapEditorChangeRotation,
	MapEditorChangeBrushSize,
	MapEditorChangeFlow,
	ShowGridCoord,
	MapEditorSelectPaintFlora,
	MapEditorSelectPaintNaturalResources,
	SelectionTrack
}
