// Stand-in for the effects pack's spawn pool (CFX_SpawnSystem): hands out copies of a prefab,
// reusing an inactive copy it made earlier before instantiating a new one.
using System.Collections.Generic;
using UnityEngine;

public static class CFX_SpawnSystem
{
	public static bool AllObjectsLoaded = true;

	private static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject GetNextObject(GameObject source, bool activate)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(source, out pool))
		{
			pool = new List<GameObject>();
			pools[source] = pool;
		}
		// Copies destroyed by a scene load compare equal to null and are dropped.
		pool.RemoveAll(o => o == null);
		GameObject obj = pool.Find(o => !o.activeSelf);
		if (obj == null)
		{
			obj = Object.Instantiate(source);
			pool.Add(obj);
		}
		if (activate)
		{
			obj.SetActive(true);
		}
		return obj;
	}
}
