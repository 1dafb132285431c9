using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animated (Spine) monsters: GetSpine makes a new copy of the skin's Spine prefab
/// ("MonsterSpine/&lt;skin id&gt;" under Resources), or gives null when the skin has none (the card
/// then shows its texture). Prefabs are loaded once and kept; skins known to have none are
/// remembered. One instance, made on first use.
/// </summary>
public class SpineMonsterManager
{
	private static SpineMonsterManager _instance;

	private readonly Dictionary<int, GameObject> _prefabs = new Dictionary<int, GameObject>();
	private readonly HashSet<int> _missing = new HashSet<int>();

	public static SpineMonsterManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new SpineMonsterManager();
		}
		return _instance;
	}

	public GameObject GetSpine(int skinId)
	{
		GameObject prefab = _GetPrefab(skinId);
		return prefab != null ? Object.Instantiate(prefab) : null;
	}

	private GameObject _GetPrefab(int skinId)
	{
		if (skinId <= 0 || _missing.Contains(skinId))
		{
			return null;
		}
		GameObject prefab;
		if (!_prefabs.TryGetValue(skinId, out prefab))
		{
			prefab = Resources.Load(Common.GetPath.MonsterSpine(skinId)) as GameObject;
			if (prefab == null)
			{
				_missing.Add(skinId);
				return null;
			}
			_prefabs[skinId] = prefab;
		}
		return prefab;
	}
}
