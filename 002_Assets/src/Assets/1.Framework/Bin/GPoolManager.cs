/*
 * Pools GameObjects per Resources path. Add reuses the most recently freed instance for that path
 * or instantiates the prefab (a blank object named after the path when it does not load), then
 * reparents it, resets its local transform to the prefab's and activates it. Delete deactivates an
 * object and, only if Add made it, parks it under the manager in the free list for its path.
 * m_dicPath remembers each instance made here, m_setFree marks those currently parked, and every
 * 256th Add purges entries whose objects Unity has destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

// instances of prefabs from Resources, reused: Add gives one under parent, Delete gives it back (hidden under the pool)
public class GPoolManager : GSingletonMono<GPoolManager>
{
	private Dictionary<string, GameObject> m_dicPrefab = new Dictionary<string, GameObject>(System.StringComparer.OrdinalIgnoreCase);
	private Dictionary<string, List<GameObject>> m_dicFree = new Dictionary<string, List<GameObject>>(System.StringComparer.OrdinalIgnoreCase);
	private Dictionary<GameObject, string> m_dicPath = new Dictionary<GameObject, string>();
	private HashSet<GameObject> m_setFree = new HashSet<GameObject>();
	private int m_nAddCount = 0;

	public GameObject Add(string path, Transform parent)
	{
		if (0 == (++m_nAddCount % 256))
			_Purge();

		GameObject prefab = _GetPrefab(path);
		GameObject go = _PopFree(path);
		if (null == go)
		{
			if (null != prefab)
			{
				go = Object.Instantiate(prefab) as GameObject;
			}
			else
			{
				Debug.LogWarning(string.Format("GPoolManager: prefab '{0}' not found, blank object", path));
				go = new GameObject(_NameOf(path));
			}
			m_dicPath[go] = path;
		}

		Transform tm = go.transform;
		tm.SetParent(parent, false);
		if (null != prefab)
		{
			tm.localPosition = prefab.transform.localPosition;
			tm.localRotation = prefab.transform.localRotation;
			tm.localScale = prefab.transform.localScale;
		}
		else
		{
			tm.localPosition = Vector3.zero;
			tm.localRotation = Quaternion.identity;
			tm.localScale = Vector3.one;
		}

		if (!go.activeSelf)
			go.SetActive(true);

		return go;
	}

	// hides the object and keeps it for the next Add of its prefab
	public void Delete(GameObject go)
	{
		if (null == go)
			return;

		// Stops a double Delete from putting the same object in the free list twice, where two
		// later Adds would hand out the same instance.
		if (m_setFree.Contains(go))
			return;

		go.SetActive(false);

		string path;
		if (!m_dicPath.TryGetValue(go, out path))
			return;		// not made here: only hidden

		go.transform.SetParent(transform, false);
		List<GameObject> list;
		if (!m_dicFree.TryGetValue(path, out list))
		{
			list = new List<GameObject>();
			m_dicFree[path] = list;
		}
		list.Add(go);
		m_setFree.Add(go);
	}

	// =========================
	private GameObject _GetPrefab(string path)
	{
		if (string.IsNullOrEmpty(path))
			return null;

		GameObject prefab;
		// A cached null, from a path that did not load, is retried on every Add instead of being
		// remembered as missing.
		if (!m_dicPrefab.TryGetValue(path, out prefab) || null == prefab)
		{
			prefab = Resources.Load<GameObject>(path);
			m_dicPrefab[path] = prefab;
		}
		return prefab;
	}

	private GameObject _PopFree(string path)
	{
		List<GameObject> list;
		if (null == path || !m_dicFree.TryGetValue(path, out list))
			return null;

		while (0 < list.Count)
		{
			GameObject go = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			m_setFree.Remove(go);
			// Unity's overloaded null check catches destroyed objects; these are dropped from
			// m_dicPath and the loop tries the next one.
			if (null != go)
				return go;
			m_dicPath.Remove(go);
		}
		return null;
	}

	// forgets objects destroyed elsewhere (with their scene)
	private void _Purge()
	{
		List<GameObject> dead = new List<GameObject>();
		foreach (KeyValuePair<GameObject, string> pair in m_dicPath)
		{
			if (null == pair.Key)
				dead.Add(pair.Key);
		}

		for (int i = 0; i < dead.Count; ++i)
		{
			m_dicPath.Remove(dead[i]);
			m_setFree.Remove(dead[i]);
		}

		foreach (List<GameObject> list in m_dicFree.Values)
			list.RemoveAll(go => null == go);
	}

	private static string _NameOf(string path)
	{
		if (string.IsNullOrEmpty(path))
			return "GPoolObject";

		int n = path.LastIndexOf('/');
		// "FX/Hit" gives "Hit"; a path without '/' is used whole.
		return n < 0 ? path : path.Substring(n + 1);
	}
}
