using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     키(문자열)별 게임오브젝트 풀입니다.
/// Every copy is named exactly its key, so callers can recycle by name. Waiting copies are
/// inactive and parked under one inactive holder object, so destroying a map does not take them
/// with it. A pool grows when it runs dry, so Spawn never returns null.
/// </summary>
public static class ObjectPool
{
    private class Pool
    {
        public GameObject prefab;
        public List<GameObject> waiting = new List<GameObject>();
        public List<GameObject> spawned = new List<GameObject>();
    }

    private static Dictionary<string, Pool> m_pools = new Dictionary<string, Pool>();
    private static Transform m_holder;

    #region public - Function
    /// <summary>
    /// Sets the prefab for the key and fills the pool up to count waiting copies. Calling it again
    /// for a known key keeps the copies it already has.
    /// </summary>
    public static void CreatePool(GameObject prefab, int count, string key)
    {
        Pool pool = getPool(key);
        if (prefab != null)
        {
            pool.prefab = prefab;
        }

        if (pool.prefab == null)
        {
            return;
        }

        pool.waiting.RemoveAll(go => go == null);
        while (pool.waiting.Count < count)
        {
            pool.waiting.Add(create(pool, key));
        }
    }

    public static GameObject Spawn(string key, Vector3 position)
    {
        return spawn(key, position, null, null, false);
    }

    public static GameObject Spawn(string key, Vector3 position, Transform parent)
    {
        return spawn(key, position, null, parent, parent != null);
    }

    public static GameObject Spawn(string key, Vector3 position, Vector3 eulerAngles)
    {
        return spawn(key, position, eulerAngles, null, false);
    }

    /// <summary>
    /// localPosition and eulerAngles are taken relative to parent.
    /// </summary>
    public static GameObject Spawn(string key, Vector3 localPosition, Vector3 eulerAngles, Transform parent)
    {
        return spawn(key, localPosition, eulerAngles, parent, parent != null);
    }

    /// <summary>
    /// Deactivates the object and keeps it for the next Spawn of key. Objects the pool never made
    /// are taken in as well, and recycling twice keeps a single entry.
    /// </summary>
    public static void Recycle(string key, GameObject go)
    {
        if (go == null)
        {
            return;
        }

        Pool pool = getPool(key);
        pool.spawned.Remove(go);

        go.SetActive(false);
        go.transform.SetParent(holder(), false);

        if (!pool.waiting.Contains(go))
        {
            pool.waiting.Add(go);
        }
    }

    /// <summary>
    /// Destroys every copy of key, waiting or still out in the scene. The prefab is kept, so the
    /// key can be spawned again.
    /// </summary>
    public static void Clear(string key)
    {
        Pool pool;
        if (!m_pools.TryGetValue(key, out pool))
        {
            return;
        }

        for (int i = 0; i < pool.waiting.Count; i++)
        {
            if (pool.waiting[i] != null) Object.Destroy(pool.waiting[i]);
        }
        for (int i = 0; i < pool.spawned.Count; i++)
        {
            if (pool.spawned[i] != null) Object.Destroy(pool.spawned[i]);
        }
        pool.waiting.Clear();
        pool.spawned.Clear();
    }
    #endregion

    #region private - Function
    private static Pool getPool(string key)
    {
        Pool pool;
        if (!m_pools.TryGetValue(key, out pool))
        {
            pool = new Pool();
            m_pools.Add(key, pool);
        }
        return pool;
    }

    private static Transform holder()
    {
        // Made again after a scene reset destroyed it; the copies it held are then gone too.
        if (m_holder == null)
        {
            GameObject go = new GameObject("ObjectPool");
            go.SetActive(false);
            Object.DontDestroyOnLoad(go);
            m_holder = go.transform;
        }
        return m_holder;
    }

    /// <summary>
    /// A new inactive copy under the holder; no message reaches it before it is spawned.
    /// </summary>
    private static GameObject create(Pool pool, string key)
    {
        if (pool.prefab == null)
        {
            // A key that was never given a prefab is loaded from Resources by its name.
            pool.prefab = Resources.Load<GameObject>(key);
            if (pool.prefab == null) pool.prefab = Resources.Load<GameObject>("Prefabs/" + key);
            if (pool.prefab == null) throw new System.Exception("[ObjectPool] no prefab for " + key);
        }

        GameObject go = Object.Instantiate(pool.prefab, holder());
        go.name = key;
        go.SetActive(false);
        return go;
    }

    private static GameObject spawn(string key, Vector3 position, Vector3? eulerAngles, Transform parent, bool local)
    {
        Pool pool = getPool(key);

        GameObject go = null;
        while (go == null && pool.waiting.Count > 0)
        {
            // Copies destroyed with their scene are skipped.
            go = pool.waiting[pool.waiting.Count - 1];
            pool.waiting.RemoveAt(pool.waiting.Count - 1);
        }
        if (go == null)
        {
            go = create(pool, key);
        }

        go.name = key;
        pool.spawned.RemoveAll(o => o == null);
        pool.spawned.Add(go);

        // Placed while still inactive, so OnEnable already sees the final position.
        Transform t = go.transform;
        t.SetParent(parent, false);
        Quaternion rotation = eulerAngles.HasValue ? Quaternion.Euler(eulerAngles.Value) : (pool.prefab != null ? pool.prefab.transform.localRotation : Quaternion.identity);
        if (local)
        {
            t.localPosition = position;
            t.localRotation = rotation;
        }
        else
        {
            t.position = position;
            t.rotation = rotation;
        }

        go.SetActive(true);
        return go;
    }
    #endregion
}
