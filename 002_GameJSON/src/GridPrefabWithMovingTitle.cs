using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid in titled sections: each adapter entry is a section (a GridPrefabWithTitle_Title, or a
/// GridPrefabWithMovingTitle_Section) holding its card icons; the section's title takes a row, its icons follow
/// in rows of itemInRow, and gapBetweenRow separates the sections. Taps on icons go to onItemTapped with the
/// icon's DataCardIcon, as in the plain grid.
/// </summary>
public class GridPrefabWithMovingTitle : GridPrefab {

	public const float TITLE_HEIGHT = 60f;

	float _gapBetweenRow;
	readonly List<Component> _sections = new List<Component>();

	public static new GridPrefabWithMovingTitle Create(Transform parent, Action<float> onPositionChange) {
		GridPrefabWithMovingTitle grid = ResourcesManager.PrefabLoader.Load<GridPrefabWithMovingTitle>(ResourcesManager.PrefabLoader.ID.GridPrefabWithMovingTitle, parent);
		if (grid == null) {
			grid = new GameObject("GridPrefabWithMovingTitle").AddComponent<GridPrefabWithMovingTitle>();
			grid.transform.parent = parent;
			grid.transform.localPosition = Vector3.zero;
		}
		grid.Init(onPositionChange);
		return grid;
	}

	public void Setup(ListViewAdapter adapter, ResourcesManager.PrefabLoader.ID templatePrefabId, int itemInRow, float defaultScrollPos, float gapBetweenRow, List<GameObject> flushInPool) {
		_gapBetweenRow = gapBetweenRow;
		Setup(adapter, templatePrefabId, itemInRow, defaultScrollPos, flushInPool, false);
	}

	/// <summary>The card icons of a section entry.</summary>
	protected static List<DataCardIcon> SectionIcons(object section) {
		GridPrefabWithTitle_Title titled = section as GridPrefabWithTitle_Title;
		if (titled != null) {
			return titled.DataCardIcons;
		}
		GridPrefabWithMovingTitle_Section moving = section as GridPrefabWithMovingTitle_Section;
		if (moving != null) {
			return moving.dataCardIcons;
		}
		return null;
	}

	float _contentHeight;

	protected override void Build(ListViewAdapter adapter) {
		foreach (Component c in _sections) {
			if (c != null) {
				c.gameObject.SetActive(false);
			}
		}
		_sections.Clear();
		_adapter = adapter ?? new ListViewAdapter();
		// The icons of all sections go to the plain grid as one list; their places are set below.
		ListViewAdapter icons = new ListViewAdapter();
		List<Vector3> places = new List<Vector3>();
		float y = _scrollAreaRect.y + paddingRow * itemHeight;
		for (int s = 0; s < _adapter.Count; s++) {
			object section = _adapter.GetData(s);
			Component sectionObject = section as Component;
			if (sectionObject != null) {
				sectionObject.transform.parent = itemsContainer.transform;
				sectionObject.transform.localPosition = new Vector3(_scrollAreaRect.x, -y, 0f);
				sectionObject.gameObject.SetActive(true);
				_sections.Add(sectionObject);
			}
			y += TITLE_HEIGHT;
			List<DataCardIcon> list = SectionIcons(section);
			int n = list == null ? 0 : list.Count;
			for (int i = 0; i < n; i++) {
				icons.Add(list[i]);
				places.Add(new Vector3(_scrollAreaRect.x + ((i % _itemInRow) + 0.5f) * itemWidth, -(y + (i / _itemInRow + 0.5f) * itemHeight), 0f));
			}
			y += ((n + _itemInRow - 1) / _itemInRow) * itemHeight + _gapBetweenRow;
		}
		_contentHeight = y - _scrollAreaRect.y;
		base.Build(icons);
		for (int i = 0; i < _items.Count && i < places.Count; i++) {
			if (_items[i] != null) {
				_items[i].transform.localPosition = places[i];
				_items[i].StorePosition();
			}
		}
		_adapter = adapter ?? new ListViewAdapter();
	}

	protected override float ContentHeight {
		get { return _contentHeight; }
	}
}
