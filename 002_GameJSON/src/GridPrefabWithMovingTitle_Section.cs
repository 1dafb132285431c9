using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One section of a GridPrefabWithMovingTitle (GridPrefabWithMovingTitle_Section prefab): its title (the text of
/// the key given, Locale.t) and the card icons of the section (dataCardIcons), which the grid lays out below it.
/// </summary>
public class GridPrefabWithMovingTitle_Section : MonoBehaviour {

	public TextContent title_TC;

	public List<DataCardIcon> dataCardIcons = new List<DataCardIcon>();

	string _titleKey = string.Empty;

	public static GridPrefabWithMovingTitle_Section Create(Transform parent, string titleKey) {
		GridPrefabWithMovingTitle_Section s = ResourcesManager.PrefabLoader.Load<GridPrefabWithMovingTitle_Section>(ResourcesManager.PrefabLoader.ID.GridPrefabWithMovingTitle_Section, parent);
		if (s == null) {
			s = new GameObject("GridPrefabWithMovingTitle_Section").AddComponent<GridPrefabWithMovingTitle_Section>();
			s.transform.parent = parent;
			s.transform.localPosition = Vector3.zero;
		}
		s.SetTitle(titleKey);
		return s;
	}

	public void SetTitle(string titleKey) {
		_titleKey = titleKey ?? string.Empty;
		if (title_TC != null) {
			title_TC.Text = Locale.t(_titleKey);
		}
	}
}
