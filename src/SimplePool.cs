using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool keyed by prefab. Spawn reuses an inactive copy of the prefab or makes a new one,
/// placing it before it wakes, so OnEnable already sees the spawn position and rotation.
/// Despawn deactivates the object, which makes it free for the next Spawn of its prefab.
/// </summary>
public static class SimplePool
{
    static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new List<GameObject>();
            pools[prefab] = pool;
        }
        // Copies destroyed with their scene are dropped here.
        pool.RemoveAll(obj => obj == null);
        foreach (GameObject obj in pool)
        {
            if (!obj.activeSelf)
            {
                obj.transform.position = pos;
                obj.transform.rotation = rot;
                obj.SetActive(true);
                return obj;
            }
        }
        GameObject created = Object.Instantiate(prefab, pos, rot);
        pool.Add(created);
        return created;
    }

    public static void Despawn(GameObject obj)
    {
        obj.SetActive(false);
    }
}
