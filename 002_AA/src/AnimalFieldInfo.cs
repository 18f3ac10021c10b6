/// <summary>
/// CowFieldInfo registers its pasture as a plain AnimalFieldInfo instance.
/// </summary>
public class AnimalFieldInfo : StructureInfo
{
}
