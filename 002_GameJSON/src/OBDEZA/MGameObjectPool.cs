using System.Collections.Generic;
using UnityEngine;

namespace OBDEZA
{
	/// <summary>
	/// A pool of copies of one prefab kept under a parent: AcquireObject hands out an inactive copy
	/// (switched on), ReleaseObject takes it back (switched off). With autoResize an empty pool
	/// grows by autoResizeFactor; without, it hands out null. CleanUp destroys every copy.
	/// </summary>
	public class MGameObjectPool
	{
		public bool autoResize;
		public float autoResizeFactor = 2f;

		private readonly GameObject _prefab;
		private readonly Transform _parent;
		private readonly List<GameObject> _free = new List<GameObject>();
		private readonly List<GameObject> _all = new List<GameObject>();
		private int _size;

		public MGameObjectPool(int initialSize, GameObject prefab, Transform parent)
		{
			_prefab = prefab;
			_parent = parent;
			Grow(initialSize);
		}

		public int Count
		{
			get { return _all.Count; }
		}

		private void Grow(int newSize)
		{
			for (int i = _size; i < newSize; i++)
			{
				GameObject go = _prefab != null ? (GameObject)Object.Instantiate(_prefab) : new GameObject("Pooled");
				go.transform.parent = _parent;
				go.SetActive(false);
				_free.Add(go);
				_all.Add(go);
			}
			if (newSize > _size)
			{
				_size = newSize;
			}
		}

		public GameObject AcquireObject()
		{
			if (_free.Count == 0)
			{
				if (!autoResize)
				{
					return null;
				}
				int newSize = (int)(_size * autoResizeFactor);
				Grow(newSize <= _size ? _size + 1 : newSize);
			}
			GameObject go = _free[_free.Count - 1];
			_free.RemoveAt(_free.Count - 1);
			go.SetActive(true);
			return go;
		}

		public void ReleaseObject(GameObject go)
		{
			if (go == null || _free.Contains(go))
			{
				return;
			}
			go.SetActive(false);
			go.transform.parent = _parent;
			_free.Add(go);
		}

		public void CleanUp()
		{
			for (int i = 0; i < _all.Count; i++)
			{
				if (_all[i] != null)
				{
					Object.Destroy(_all[i]);
				}
			}
			_all.Clear();
			_free.Clear();
			_size = 0;
		}
	}
}
