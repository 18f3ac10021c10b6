/*
 * Exercises the asset pool manager of a started test program. A type-keyed pool of UI rows hands
 * items out, takes them back and grows past its initial two. Sub-asset pools, keyed by a combined
 * id, prefer custom registrations until those are cleared. Both tests read each pool's
 * availablePool and takenPool lists directly to see where every item sits.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("program")]
public class AssetPoolTests
{
    [Fact]
    public void PoolsHandOutTakeBackAndGrow()
    {
        TestProgram.Start();
        var pools = ResourceSingleton<AssetPoolManager>.Instance;
        var pool = pools.poolDict[typeof(SaveGameRowUI)];
        // Two rows exist before any Get, so the third Get below must grow the pool: all three end
        // up taken and none are left available.
        Assert.Equal(2, pool.availablePool.Count);

        var a = pools.Get<SaveGameRowUI>();
        var b = pools.Get<SaveGameRowUI>();
        var c = pools.Get<SaveGameRowUI>();
        Assert.Equal(3, pool.takenPool.Count);
        Assert.Empty(pool.availablePool);
        // A handed-out item stays inactive and parented under the manager until the caller
        // activates it.
        Assert.False(c.gameObject.activeSelf);
        Assert.Same(pools.transform, c.transform.parent);

        a.Activate();
        // Resetting the same item twice still leaves it in the available list only once, and
        // deactivated.
        pools.ResetItem(a);
        pools.ResetItem(a);
        Assert.False(a.gameObject.activeSelf);
        Assert.Single(pool.availablePool);

        pools.ResetItems<SaveGameRowUI>();
        Assert.Equal(3, pool.availablePool.Count);
        Assert.Empty(pool.takenPool);

        pools.Get<SaveGameRowUI>();
        pools.ResetEverything();
        Assert.Empty(pool.takenPool);

        Assert.Equal("Cache has already been created", Assert.Throws<Exception>(() => pools.CreateCache()).Message);
    }

    [Fact]
    public void SubAssetsPreferCustomRegistrations()
    {
        TestProgram.Start();
        var pools = ResourceSingleton<AssetPoolManager>.Instance;
        var builtIn = new GameObject("builtIn").AddComponent<AssetPoolItem>();
        var custom = new GameObject("custom").AddComponent<AssetPoolItem>();

        pools.RegisterSubAssetItem(builtIn, 2, 5);
        // Ids combine as first * 255 + second, so (2, 5) gives 515, which keys the pool
        // dictionaries below; (2, 6) was never registered and yields null.
        Assert.Equal(2 * 255 + 5, builtIn.subAssetId);
        Assert.Null(pools.GetSubAssetItem<AssetPoolItem>(2, 6));

        var first = pools.GetSubAssetItem<AssetPoolItem>(2, 5);
        var second = pools.GetSubAssetItem<AssetPoolItem>(2, 5);
        Assert.Equal(515, second.subAssetId);
        Assert.Equal(2, pools.subAssetPoolDict[515].takenPool.Count);

        pools.RegisterCustomSubAssetItem(custom, 2, 5);
        // Once a custom item is registered under the same id, Get draws from the custom pool
        // instead of the built-in one.
        var fromCustom = pools.GetSubAssetItem<AssetPoolItem>(2, 5);
        Assert.Contains(fromCustom, pools.customSubAssetPoolDict[515].takenPool);
        pools.ResetSubAssetItem(fromCustom);
        Assert.Single(pools.customSubAssetPoolDict[515].availablePool);

        pools.ClearCustomSubAssets();
        // Unity destroys objects at the end of a frame, so only after this frame do the cleared
        // custom objects compare equal to null.
        Host.Frame();
        Assert.True(custom == null);
        Assert.True(fromCustom == null);
        // The built-in pool for 515 survives the clearing and takes back both of its items.
        pools.ResetSubAssetItems(2, 5);
        Assert.Equal(2, pools.subAssetPoolDict[515].availablePool.Count);
        Assert.NotNull(pools.GetSubAssetItem<AssetPoolItem>(2, 5));
    }
}
