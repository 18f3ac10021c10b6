/// <summary>
/// How the plants of one plantable field sub-asset are laid out: numPerTile plants in a grid on
/// each tile, shifted by centreOffset and by up to randomOffsetRange each way (in tiles).
/// isContinuous runs the rows on across tile borders; doesCutCorners leaves the corner plants out.
/// </summary>
public class PlantableFieldPlantableRenderPositionSpec
{
    public FloorIntVector2 numPerTile = new FloorIntVector2(1, 1);
    public bool isContinuous;
    public bool doesCutCorners;
    public FloorVector2 centreOffset = new FloorVector2();
    public FloorVector2 randomOffsetRange = new FloorVector2();
}
