using System.Collections.Generic;

/// <summary>
/// Base for pooled objects. ReusableData hands items out from a pool and records that pool here;
/// Release puts the item back so the next request reuses it. Subclasses clear their own fields and
/// then call base.Release. An item with no pool, or one already returned, is left alone.
/// </summary>
public class ObjectCacheItem
{
    /// <summary>
    /// Set by ReusableData when it hands the item out; null for items made outside a pool.
    /// </summary>
    internal Stack<ObjectCacheItem> pool;

    internal bool isInPool;

    public virtual void Release()
    {
        if (pool == null || isInPool)
        {
            return;
        }
        isInPool = true;
        pool.Push(this);
    }
}
