using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rewarded cards shown in a dialog (DialogCardIconTen_Prefab): one card icon per card, PER_ROW to a row,
/// ICON_GAP apart, rows centred under each other; long-tapping an icon opens the card's view.
/// </summary>
public class DialogCardIcon : MonoBehaviour {

	public const int PER_ROW = 5;
	public const float ICON_GAP = 110f;

	public Transform iconsContainer_T;

	readonly List<CardIcon> _icons = new List<CardIcon>();

	public static DialogCardIcon Create() {
		DialogCardIcon d = ResourcesManager.PrefabLoader.Load<DialogCardIcon>(ResourcesManager.PrefabLoader.ID.DialogCardIconTen_Prefab);
		if (d == null) {
			d = new GameObject("DialogCardIcon").AddComponent<DialogCardIcon>();
		}
		return d;
	}

	public void SetUp(List<Card> cards) {
		foreach (CardIcon old in _icons) {
			if (old != null) {
				Destroy(old.gameObject);
			}
		}
		_icons.Clear();
		if (cards == null) {
			return;
		}
		Transform parent = iconsContainer_T != null ? iconsContainer_T : transform;
		int n = cards.Count;
		for (int i = 0; i < n; i++) {
			CardIcon icon = CardIcon.Create(cards[i], parent);
			int row = i / PER_ROW;
			int inRow = Mathf.Min(PER_ROW, n - row * PER_ROW);
			int col = i % PER_ROW;
			icon.transform.localPosition = new Vector3((col - (inRow - 1) / 2f) * ICON_GAP, -row * ICON_GAP, -1f);
			_icons.Add(icon);
		}
	}
}
