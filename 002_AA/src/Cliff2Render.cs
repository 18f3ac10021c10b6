/*
 * Empty pooled cliff piece that CliffRender picks for heights of 2 or less.
 */
using UnityEngine;

public class Cliff2Render : AssetPoolItem
{
}
