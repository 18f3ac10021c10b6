/// <summary>
/// One tree model of a tree field: a pooled sub-asset registered per tree type
/// (GlobalAssetManager.SubAssetType.TreeFieldTree).
/// </summary>
public class TreeFieldTreeRender : AssetPoolItem
{
}
