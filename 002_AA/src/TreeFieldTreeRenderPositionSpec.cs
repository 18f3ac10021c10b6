/// <summary>
/// How the trees of one tree field sub-asset are placed: a scale drawn between minScale and
/// maxScale, and a shift from the tile centre of up to centreOffsetRange (in tiles) each way.
/// </summary>
public class TreeFieldTreeRenderPositionSpec
{
    public float minScale = 1f;
    public float maxScale = 1f;
    public FloorVector2 centreOffsetRange = new FloorVector2();
}
