/*
 * Pooled help content row whose raw image shows one help texture.
 */
using UnityEngine.UI;

public class HelpWindowContentsImageRowUI : AssetPoolItem
{
    public RawImage contentImg;
}
