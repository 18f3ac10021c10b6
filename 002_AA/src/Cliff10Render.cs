/*
 * Empty pooled cliff piece that CliffRender picks for heights 9 to 10.
 */
using UnityEngine;

public class Cliff10Render : AssetPoolItem
{
}
