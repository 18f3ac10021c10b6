/*
 * Empty pooled cliff piece that CliffRender picks for heights 7 to 8.
 */
using UnityEngine;

public class Cliff8Render : AssetPoolItem
{
}
