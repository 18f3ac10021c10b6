/// <summary>
/// Event of type FieldHarvestTile carrying one field tile coordinate.
/// </summary>
public class FieldHarvestTileEvent : EntityEvent
{
	public FloorIntVector2 coord;

	public FieldHarvestTileEvent()
	{
		type = Type.FieldHarvestTile;
	}

	public override void Release()
	{
		base.Release();
	}
}
