/*
 * Empty pooled cliff piece type; the asset pool can fetch it by type.
 */
using UnityEngine;

public class Cliff19Render : AssetPoolItem
{
}
