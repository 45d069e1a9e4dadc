/*
 * Pools instances by a group name and a prefab name. Spawner resolves the prefab, registered by
 * SpawnInitial or loaded on first use from "Prefab/<name>", reuses an idle live instance or
 * instantiates a new one, and records the instance with its group and name. Despawn looks that
 * record up, deactivates the object and parks it under a per-group root that is a child of the
 * pool object. Callers reach it through AssembleModel.Instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 预设体对象池（跨场景保留）：SpawnInitial 按 Resources 路径登记预设体，名字取路径最后一段；
/// Spawner 按名字取出一个实例（池里有闲置的就复用，没有就新建），Despawn 把实例关掉放回池里。
/// 池分组由名字区分，默认组 "prefabs"。
/// </summary>
public class AssembleModel : MonoSingleton<AssembleModel>
{
    private const string DefaultPool = "prefabs";
    /// <summary>
    /// Where a prefab that was never registered is looked up by name.
    /// </summary>
    private const string DefaultPrefabFolder = "Prefab/";

    //各组登记的预设体：组名 -> (名字 -> 预设体)
    private Dictionary<string, Dictionary<string, GameObject>> prefabs = new Dictionary<string, Dictionary<string, GameObject>>();
    //各组闲置的实例：组名 -> (名字 -> 实例列表)
    private Dictionary<string, Dictionary<string, List<Transform>>> despawned = new Dictionary<string, Dictionary<string, List<Transform>>>();
    //由本池生成的实例 -> 组名和名字
    private Dictionary<Transform, KeyValuePair<string, string>> spawned = new Dictionary<Transform, KeyValuePair<string, string>>();
    //各组闲置实例的父物体
    private Dictionary<string, Transform> poolRoots = new Dictionary<string, Transform>();

    /// <summary>
    /// 登记预设体，之后可按路径最后一段的名字生成。
    /// </summary>
    public void SpawnInitial(string path, string poolName = DefaultPool)
    {
        GameObject prefab = Resources.Load(path) as GameObject;
        // The name is the text after the last '/': "Effect/Blood2" registers as "Blood2", and a
        // path with no '/' gives LastIndexOf -1, so the whole path is the name.
        string prefabName = path.Substring(path.LastIndexOf('/') + 1);
        // Registering the same name again in a group replaces the earlier prefab.
        GetPrefabs(poolName)[prefabName] = prefab;
    }

    public Transform Spawner(string prefabName, Vector3 position)
    {
        // The short overloads use the default group and no parent.
        return Spawner(prefabName, position, Quaternion.identity, string.Empty, DefaultPool);
    }

    public Transform Spawner(string prefabName, Vector3 position, Quaternion rotation)
    {
        return Spawner(prefabName, position, rotation, string.Empty, DefaultPool);
    }

    /// <summary>
    /// 取出一个实例放到指定位置；parentName 不为空时挂到该名字的物体下。
    /// </summary>
    public Transform Spawner(string prefabName, Vector3 position, Quaternion rotation, string parentName, string poolName)
    {
        // The prefab is fetched even when an idle instance is reused, because its scale is applied
        // below.
        GameObject prefab = GetPrefab(prefabName, poolName);

        Transform instance = TakeDespawned(prefabName, poolName);
        if (instance == null)
        {
            // A new instance is renamed to the prefab name, dropping the "(Clone)" suffix that
            // Instantiate adds.
            GameObject go = Instantiate(prefab, position, rotation) as GameObject;
            go.name = prefabName;
            instance = go.transform;
        }

        Transform parent = null;
        // Without a parentName, or when no object has that name, the parent is cleared, which also
        // takes a reused instance out from under its pool root.
        if (!string.IsNullOrEmpty(parentName))
        {
            GameObject parentObj = GameObject.Find(parentName);
            if (parentObj != null)
            {
                parent = parentObj.transform;
            }
        }
        instance.parent = parent;
        // Position, rotation and the prefab's scale are set on reused and new instances alike, so
        // changes made while an instance was out do not carry over.
        instance.position = position;
        instance.rotation = rotation;
        instance.localScale = prefab.transform.localScale;
        // This record is what lets Despawn pool the instance instead of destroying it.
        spawned[instance] = new KeyValuePair<string, string>(poolName, prefabName);
        instance.gameObject.SetActive(true);
        return instance;
    }

    public void Despawn(Transform instance)
    {
        Despawn(instance, DefaultPool);
    }

    /// <summary>
    /// 放回池里；不是本池生成的物体直接销毁。重复放回同一个实例不会重复入池。
    /// </summary>
    public void Despawn(Transform instance, string poolName)
    {
        KeyValuePair<string, string> owner;
        // The group comes from this record, not from the poolName argument; an object this pool
        // never spawned is destroyed.
        if (!spawned.TryGetValue(instance, out owner))
        {
            Destroy(instance.gameObject);
            return;
        }
        List<Transform> idle = GetDespawned(owner.Key, owner.Value);
        // An instance that is already idle is not added twice.
        if (idle.Contains(instance))
        {
            return;
        }
        // Deactivated before being parked; Spawner reactivates it as its last step.
        instance.gameObject.SetActive(false);
        instance.parent = GetPoolRoot(owner.Key);
        idle.Add(instance);
    }

    private GameObject GetPrefab(string prefabName, string poolName)
    {
        Dictionary<string, GameObject> pool = GetPrefabs(poolName);
        GameObject prefab;
        if (pool.TryGetValue(prefabName, out prefab))
        {
            return prefab;
        }
        // Not registered with SpawnInitial: the prefab is loaded from the default folder once and
        // kept in the pool from then on.
        prefab = Resources.Load(DefaultPrefabFolder + prefabName) as GameObject;
        pool[prefabName] = prefab;
        return prefab;
    }

    private Transform TakeDespawned(string prefabName, string poolName)
    {
        List<Transform> idle = GetDespawned(poolName, prefabName);
        // Takes from the end of the list, so the most recently despawned instance comes back
        // first.
        while (idle.Count > 0)
        {
            Transform instance = idle[idle.Count - 1];
            idle.RemoveAt(idle.Count - 1);
            // Pooled objects that something destroyed meanwhile are dropped.
            if (instance != null)
            {
                return instance;
            }
        }
        return null;
    }

    private Dictionary<string, GameObject> GetPrefabs(string poolName)
    {
        Dictionary<string, GameObject> pool;
        if (!prefabs.TryGetValue(poolName, out pool))
        {
            pool = new Dictionary<string, GameObject>();
            prefabs[poolName] = pool;
        }
        return pool;
    }

    private List<Transform> GetDespawned(string poolName, string prefabName)
    {
        Dictionary<string, List<Transform>> pool;
        if (!despawned.TryGetValue(poolName, out pool))
        {
            pool = new Dictionary<string, List<Transform>>();
            despawned[poolName] = pool;
        }
        List<Transform> idle;
        if (!pool.TryGetValue(prefabName, out idle))
        {
            idle = new List<Transform>();
            pool[prefabName] = idle;
        }
        // Spawned objects that were destroyed (for example with their scene) leave the records.
        if (spawned.Count > 0)
        {
            // This sweep runs on every call, from both Spawner and Despawn; destroyed keys are
            // gathered first and removed after the loop, because removing from a Dictionary inside
            // its foreach throws.
            List<Transform> gone = null;
            foreach (Transform t in spawned.Keys)
            {
                // Unity's overloaded equality makes a destroyed Transform compare equal to null.
                if (t == null)
                {
                    if (gone == null) gone = new List<Transform>();
                    gone.Add(t);
                }
            }
            if (gone != null)
            {
                foreach (Transform t in gone)
                {
                    spawned.Remove(t);
                }
            }
        }
        return idle;
    }

    private Transform GetPoolRoot(string poolName)
    {
        Transform root;
        if (!poolRoots.TryGetValue(poolName, out root))
        {
            // The default group's root is named "Pool_prefabs" and sits under the pool object.
            GameObject go = new GameObject("Pool_" + poolName);
            root = go.transform;
            root.parent = transform;
            poolRoots[poolName] = root;
        }
        return root;
    }
}
