/*
 * Empty pooled cliff piece that CliffRender picks for heights 5 to 6.
 */
using UnityEngine;

public class Cliff6Render : AssetPoolItem
{
}
