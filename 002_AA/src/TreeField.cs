/// <summary>
/// A field whose plantables are trees; the pointer shows a field tooltip over it as over any
/// plantable field.
/// </summary>
public class TreeField : PlantableField
{
}
