/*
 * Empty pooled cliff piece that CliffRender picks for heights 3 to 4.
 */
using UnityEngine;

public class Cliff4Render : AssetPoolItem
{
}
