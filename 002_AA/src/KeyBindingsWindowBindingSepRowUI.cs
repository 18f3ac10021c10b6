/*
 * Adds nothing to AssetPoolItem; it only gives the pool a distinct separator row type.
 */
using MiroRix;

public class KeyBindingsWindowBindingSepRowUI : AssetPoolItem
{
}
