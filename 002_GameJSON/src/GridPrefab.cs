using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling grid of items (GridOption prefabs) built from a ListViewAdapter: itemInRow to a row, rows one item
/// height (plus _itemMargin) apart, below paddingRow empty rows. The items live in a container that the scroll
/// position moves up; dragging a finger on the drag layer scrolls it (unless locked), GoToPosition and ForceTop
/// move it there, and every change is reported to the owner (it keeps it to reopen there). A tap on an item
/// runs the adapter's action for it and onItemTapped. Items can come from a pool of objects (flushInPool) and go
/// back to it (flushOut). Rectangles are in design pixels from the upper-left (x right, y down).
/// </summary>
public class GridPrefab : iMonoBehaviour {

	public Action<object, GridOption> onItemTapped;

	public GameObject itemsContainer;
	public Button dragDetectionLayer;

	public int _rowsShowCount = 5;
	public int _itemMargin = 10;
	public int paddingRow = 0;

	protected Rect _dragDetectionLayerRect = new Rect(0, 0, 640, 960);
	protected Rect _scrollAreaRect = new Rect(15, 210, 625, 550);
	protected Rect _canvasAreaRect = new Rect(0, 100, 640, 780);

	protected ListViewAdapter _adapter = new ListViewAdapter();
	protected ResourcesManager.PrefabLoader.ID _templateId;
	protected int _itemInRow = 1;
	protected bool _multipleSelect;
	protected float _position;
	protected bool _scrollLock;
	protected Action<float> _OnPositionChange;
	protected List<GameObject> _pool;
	protected readonly List<GridOption> _items = new List<GridOption>();
	protected readonly Dictionary<object, GridOption> _itemOfData = new Dictionary<object, GridOption>();

	Vector2 _lastFingerPos;
	bool _dragging;

	public Rect dragDetectionLayerRect {
		get { return _dragDetectionLayerRect; }
		set { _dragDetectionLayerRect = value; LayoutDragLayer(); }
	}

	public Rect scrollAreaRect {
		get { return _scrollAreaRect; }
		set { _scrollAreaRect = value; }
	}

	public Rect canvasAreaRect {
		get { return _canvasAreaRect; }
		set { _canvasAreaRect = value; }
	}

	public float itemWidth {
		get { return _scrollAreaRect.width / Mathf.Max(1, _itemInRow); }
	}

	public float itemHeight {
		get { return itemWidth + _itemMargin; }
	}

	public int rowCount {
		get { return (_adapter.Count + _itemInRow - 1) / Mathf.Max(1, _itemInRow) + paddingRow; }
	}

	/// <summary>How far the grid can scroll: the rows' height beyond the scroll area.</summary>
	public float maxPosition {
		get { return Mathf.Max(0f, ContentHeight - _scrollAreaRect.height); }
	}

	/// <summary>The height of everything in the grid (rows, titles).</summary>
	protected virtual float ContentHeight {
		get { return rowCount * itemHeight; }
	}

	public static GridPrefab Create(Transform parent, Action<float> onPositionChange) {
		GridPrefab grid = ResourcesManager.PrefabLoader.Load<GridPrefab>(ResourcesManager.PrefabLoader.ID.Grid_Prefab, parent);
		if (grid == null) {
			grid = new GameObject("Grid_Prefab").AddComponent<GridPrefab>();
			grid.transform.parent = parent;
			grid.transform.localPosition = Vector3.zero;
		}
		grid.Init(onPositionChange);
		return grid;
	}

	protected void Init(Action<float> onPositionChange) {
		_OnPositionChange = onPositionChange;
		if (itemsContainer == null) {
			itemsContainer = new GameObject("itemsContainer");
			itemsContainer.transform.parent = transform;
			itemsContainer.transform.localPosition = Vector3.zero;
		}
		if (dragDetectionLayer == null) {
			GameObject go = new GameObject("dragDetectionLayer");
			go.transform.parent = transform;
			go.AddComponent<BoxCollider>();
			dragDetectionLayer = go.AddComponent<Button>();
			dragDetectionLayer.passThrough = true;
		}
		// The finger's world position is taken into the grid's own units before it moves the items.
		dragDetectionLayer.onFingerDown = p => { _dragging = true; _lastFingerPos = ToLocal(p); };
		dragDetectionLayer.onFingerMove = p => {
			if (_dragging) {
				Vector2 local = ToLocal(p);
				ScrollBy(local.y - _lastFingerPos.y);
				_lastFingerPos = local;
			}
		};
		dragDetectionLayer.onFingerUp = p => { _dragging = false; };
		LayoutDragLayer();
	}

	Vector2 ToLocal(Vector2 world) {
		Vector3 l = transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z));
		return new Vector2(l.x, l.y);
	}

	void LayoutDragLayer() {
		if (dragDetectionLayer == null) {
			return;
		}
		BoxCollider box = dragDetectionLayer.GetComponent<BoxCollider>();
		if (box != null) {
			box.size = new Vector3(_dragDetectionLayerRect.width, _dragDetectionLayerRect.height, 1f);
		}
		dragDetectionLayer.transform.localPosition = new Vector3(_dragDetectionLayerRect.x + _dragDetectionLayerRect.width / 2f,
		                                                         -(_dragDetectionLayerRect.y + _dragDetectionLayerRect.height / 2f), 10f);
	}

	/// <summary>Builds the grid from the adapter, items from the template (or the pool), opened at defaultScrollPos.</summary>
	public virtual void Setup(ListViewAdapter adapter, ResourcesManager.PrefabLoader.ID templatePrefabId, int itemInRow, float defaultScrollPos = 0f, List<GameObject> flushInPool = null, bool multipleSelect = false) {
		if (_OnPositionChange == null && itemsContainer == null) {
			Init(null);
		}
		_templateId = templatePrefabId;
		_itemInRow = Mathf.Max(1, itemInRow);
		_pool = flushInPool;
		_multipleSelect = multipleSelect;
		Build(adapter);
		SetPosition(defaultScrollPos, false);
	}

	protected virtual void Build(ListViewAdapter adapter) {
		ReleaseItems();
		_adapter = adapter ?? new ListViewAdapter();
		for (int i = 0; i < _adapter.Count; i++) {
			GridOption option = NewItem();
			if (option == null) {
				continue;
			}
			object data = _adapter.GetData(i);
			Action action = _adapter.GetAction(i);
			option.data = data;
			option.Init(data);
			// A card icon's own set-up (the owner's OnItemInit) runs once the icon shows its data.
			DataCardIcon dci = data as DataCardIcon;
			GridViewDataCardIcon cardOption = option as GridViewDataCardIcon;
			if (dci != null && cardOption != null && dci.initAction != null) {
				dci.initAction(dci, cardOption);
			}
			option.onTap = () => {
				if (action != null) {
					action();
				}
				if (onItemTapped != null) {
					onItemTapped(data, option);
				}
			};
			option.transform.localPosition = ItemLocalPosition(i);
			option.StorePosition();
			option.isSetup = true;
			option.Setup();
			option.Show();
			_items.Add(option);
			if (data != null && !_itemOfData.ContainsKey(data)) {
				_itemOfData.Add(data, option);
			}
		}
	}

	GridOption NewItem() {
		GridOption option = null;
		while (option == null && _pool != null && _pool.Count > 0) {
			GameObject go = _pool[_pool.Count - 1];
			_pool.RemoveAt(_pool.Count - 1);
			if (go != null) {
				option = go.GetComponent<GridOption>();
				if (option != null) {
					go.SetActive(true);
					go.transform.parent = itemsContainer.transform;
				}
			}
		}
		if (option == null) {
			option = ResourcesManager.PrefabLoader.Load<GridOption>(_templateId, itemsContainer.transform);
		}
		return option;
	}

	/// <summary>Where the i-th item sits in the container (the container moves with the scroll).</summary>
	public Vector3 ItemLocalPosition(int index) {
		int row = index / _itemInRow + paddingRow;
		int col = index % _itemInRow;
		return new Vector3(_scrollAreaRect.x + (col + 0.5f) * itemWidth, -(_scrollAreaRect.y + (row + 0.5f) * itemHeight), 0f);
	}

	void ReleaseItems() {
		foreach (GridOption option in _items) {
			if (option == null) {
				continue;
			}
			option.CleanEvents();
			if (_pool != null) {
				iTween.Stop(option.gameObject);   // a slide still running would move it again once reused
				option.Hide();
				option.gameObject.SetActive(false);
				option.transform.parent = null;
				_pool.Add(option.gameObject);
			} else {
				Destroy(option.gameObject);
			}
		}
		_items.Clear();
		_itemOfData.Clear();
	}

	public virtual void Refresh(ListViewAdapter adapter, bool forceTop = true) {
		Build(adapter);
		SetPosition(forceTop ? 0f : _position, true);
	}

	public virtual void Refresh(bool forceTop = true) {
		Refresh(_adapter, forceTop);
	}

	/// <summary>Lays the items out again (after paddingRow or the areas changed) and keeps the position within range.</summary>
	public void RefreshScrollArea() {
		for (int i = 0; i < _items.Count; i++) {
			if (_items[i] != null) {
				_items[i].transform.localPosition = ItemLocalPosition(i);
				_items[i].StorePosition();
			}
		}
		SetPosition(_position, true);
	}

	public Dictionary<object, GridOption> GetAvailableItems() {
		return new Dictionary<object, GridOption>(_itemOfData);
	}

	public List<GridOption> GetItems() {
		return new List<GridOption>(_items);
	}

	public void SetScrollLock(bool isLock) {
		_scrollLock = isLock;
		if (isLock) {
			_dragging = false;
		}
	}

	protected void ScrollBy(float delta) {
		if (_scrollLock) {
			return;
		}
		SetPosition(_position + delta, true);
	}

	protected void SetPosition(float value, bool report) {
		_position = Mathf.Clamp(value, 0f, maxPosition);
		if (itemsContainer != null) {
			itemsContainer.transform.localPosition = new Vector3(0f, _position, 0f);
		}
		if (report && _OnPositionChange != null) {
			_OnPositionChange(_position);
		}
	}

	public void ForceTop() {
		SetPosition(0f, true);
	}

	/// <summary>Moves to the position (clamped) and calls onComplete; returns the time it takes (0: at once).</summary>
	public float GoToPosition(float target, Action onComplete = null) {
		SetPosition(target, true);
		if (onComplete != null) {
			onComplete();
		}
		return 0f;
	}

	public float OnEnter() {
		float t = 0f;
		for (int i = 0; i < _items.Count; i++) {
			if (_items[i] != null) {
				t = Mathf.Max(t, _items[i].OnEnter((i / _itemInRow) * 0.03f));
			}
		}
		return t;
	}

	public float OnExit() {
		float t = 0f;
		for (int i = 0; i < _items.Count; i++) {
			if (_items[i] != null) {
				t = Mathf.Max(t, _items[i].OnExit((i / _itemInRow) * 0.03f));
			}
		}
		return t;
	}

	/// <summary>Gives the items back to the pool (or destroys them) and the grid itself.</summary>
	public void flushOut() {
		if (_flushed) {
			return;
		}
		_flushed = true;
		ReleaseItems();
		Destroy(gameObject);
	}

	bool _flushed;
}
