/// <summary>
/// One plant model of a plantable field: a pooled sub-asset registered per plant type
/// (GlobalAssetManager.SubAssetType.PlantableFieldPlantable).
/// </summary>
public class PlantableFieldPlantableRender : AssetPoolItem
{
}
