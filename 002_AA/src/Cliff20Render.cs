/*
 * Empty pooled cliff piece that CliffRender picks for any height above 18.
 */
using UnityEngine;

public class Cliff20Render : AssetPoolItem
{
}
