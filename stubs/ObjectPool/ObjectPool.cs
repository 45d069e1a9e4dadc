// Stand-in for the common ObjectPool script's extension methods (ObjectPoolExtensions, global namespace),
// written from the game's calls: CreatePool, Spawn, Recycle on a prefab's component or on a GameObject, also
// called statically as ObjectPoolExtensions.CreatePool<T>(prefab). A recycled object is deactivated and put
// under the hidden object "[ObjectPool]", and the next Spawn of its prefab hands it out again (re-activated,
// so it gets OnEnable again); Spawn of a prefab without a pool just instantiates, and Recycle of an object
// that came from no pool destroys it. A spawned object is always active, also when the prefab is an inactive
// template. Spawn without a position puts the object where the prefab is. The pool object belongs to the
// scene: loading another scene destroys it with the pooled objects, and the pool forgets them (it is made
// again when needed).
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
	static readonly Dictionary<GameObject, List<GameObject>> s_Pooled = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> s_SpawnedFrom = new Dictionary<GameObject, GameObject>();
	static GameObject s_Root;

	// ---- components ------------------------------------------------------------------------------------

	public static void CreatePool<T>(this T prefab) where T : Component
	{
		CreatePool(prefab.gameObject, 0);
	}

	public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
	{
		CreatePool(prefab.gameObject, initialPoolSize);
	}

	public static T Spawn<T>(this T prefab) where T : Component
	{
		return Spawn(prefab.gameObject).GetComponent<T>();
	}

	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
	{
		return Spawn(prefab.gameObject, position).GetComponent<T>();
	}

	public static void Recycle<T>(this T obj) where T : Component
	{
		Recycle(obj.gameObject);
	}

	// ---- GameObjects -----------------------------------------------------------------------------------

	public static void CreatePool(this GameObject prefab)
	{
		CreatePool(prefab, 0);
	}

	public static void CreatePool(this GameObject prefab, int initialPoolSize)
	{
		Prune();
		List<GameObject> list;
		if (!s_Pooled.TryGetValue(prefab, out list)) s_Pooled[prefab] = list = new List<GameObject>();
		while (list.Count < initialPoolSize)
		{
			GameObject obj = Object.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
			s_SpawnedFrom[obj] = prefab;
			Store(obj, list);
		}
	}

	public static GameObject Spawn(this GameObject prefab)
	{
		return Spawn(prefab, prefab.transform.position);
	}

	public static GameObject Spawn(this GameObject prefab, Vector3 position)
	{
		Prune();
		List<GameObject> list;
		GameObject obj;
		if (!s_Pooled.TryGetValue(prefab, out list))
		{
			obj = Object.Instantiate(prefab, position, prefab.transform.rotation);
			obj.SetActive(true);
			return obj;
		}
		if (list.Count > 0)
		{
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			obj.transform.SetParent(null, false);
			obj.transform.position = position;
			obj.transform.rotation = prefab.transform.rotation;
			obj.SetActive(true);
		}
		else
		{
			obj = Object.Instantiate(prefab, position, prefab.transform.rotation);
			s_SpawnedFrom[obj] = prefab;
			obj.SetActive(true);
		}
		return obj;
	}

	public static void Recycle(this GameObject obj)
	{
		Prune();
		GameObject prefab;
		List<GameObject> list;
		if (!s_SpawnedFrom.TryGetValue(obj, out prefab) || !s_Pooled.TryGetValue(prefab, out list))
		{
			s_SpawnedFrom.Remove(obj);
			Object.Destroy(obj);
			return;
		}
		if (list.Contains(obj)) return;
		Store(obj, list);
	}

	// ---- the pool --------------------------------------------------------------------------------------

	static void Store(GameObject obj, List<GameObject> list)
	{
		if (s_Root == null) s_Root = new GameObject("[ObjectPool]");
		obj.SetActive(false);
		obj.transform.SetParent(s_Root.transform, false);
		list.Add(obj);
	}

	/// <summary>Forgets destroyed objects and prefabs (a scene load or the engine's Reset destroys them).</summary>
	static void Prune()
	{
		List<GameObject> gone = new List<GameObject>();
		foreach (KeyValuePair<GameObject, List<GameObject>> pool in s_Pooled)
		{
			pool.Value.RemoveAll(o => o == null);
			if (pool.Key == null) gone.Add(pool.Key);
		}
		foreach (GameObject prefab in gone) s_Pooled.Remove(prefab);
		gone.Clear();
		foreach (KeyValuePair<GameObject, GameObject> pair in s_SpawnedFrom)
			if (pair.Key == null || pair.Value == null) gone.Add(pair.Key);
		foreach (GameObject obj in gone) s_SpawnedFrom.Remove(obj);
	}
}
