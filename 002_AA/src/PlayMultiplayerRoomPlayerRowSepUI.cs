/*
 * Adds no members, so all its behaviour comes from AssetPoolItem.
 */
using UnityEngine;

public class PlayMultiplayerRoomPlayerRowSepUI : AssetPoolItem {
}
