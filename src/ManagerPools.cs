/*
 * Routes integer ids to registered pools and takes from or returns to the matching one. The last
 * pool found is cached with its id to skip the dictionary lookup on repeated calls. A failed
 * lookup leaves cachePool null, so the old cacheId then falls back to the dictionary.
 */
using System.Collections.Generic;

public class ManagerPools<T> : IManagerPools<int, T>, IReturnObjectByKey<int, T> where T : class {
    Dictionary<int, IPool<T>> pools;
    IPool<T> cachePool; int cacheId = 0;

    public ManagerPools(int capacity = 10) { pools = new Dictionary<int, IPool<T>>(capacity); }

    public T Get(int id) { T elem = null; TryGet(id, out elem); return elem; }

    public bool TryGet(int id, out IPool<T> pool) {
        if(cacheId == id) { if(cachePool != null || pools.TryGetValue(id, out cachePool)) { cacheId = id; pool = cachePool; return true; } }
        else { if(pools.TryGetValue(id, out cachePool)) { cacheId = id; pool = cachePool; return true; } }
        pool = null; return false;
    }

    public bool TryGet(int id, out T elem) {
        if(cacheId == id) { if(cachePool != null || pools.TryGetValue(id, out cachePool)) { cacheId = id; return cachePool.TryGet(out elem); } }
        else { if(pools.TryGetValue(id, out cachePool)) { cacheId = id; return cachePool.TryGet(out elem); } }
        elem = null; return false;
    }

    public bool Add(int id, IPool<T> pool) {
        // Null pools and ids already in use are refused; a registered pool is never replaced.
        if(pool == null || pools.ContainsKey(id)) return false;
        pools.Add(id, pool); return true;
    }

    public bool Return(int id, T elem) {
        // Reports true once a pool is found, whatever that pool's own Return does with the
        // element.
        if(cacheId == id) { if(cachePool != null || pools.TryGetValue(id, out cachePool)) { cacheId = id; cachePool.Return(elem); return true; } }
        else { if(pools.TryGetValue(id, out cachePool)) { cacheId = id; cachePool.Return(elem); return true; } }
        return false;
    }
}
