using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The background panel of a scroll menu option (ScrollMenuOption loads it under its texture): the panel sprite,
/// whose look panelType picks (sprite "ScrollMenuOptionPanel_" + the type's letter), and the place for the
/// option's icon: one icon (SetIcon: put in the container at its origin, with its border shown), or a grid of
/// card icons (SetMultipleIcons: rows of MAX_WIDTH, iconSize apart plus ICON_OBJECT_PADDING).
/// </summary>
public class ScrollMenuOptionPanel : MonoBehaviour {

	public enum PanelType {
		TYPE_A,
		TYPE_B,
		TYPE_C,
		TYPE_D,
		TYPE_E,
		TYPE_F,
		TYPE_G,
		TYPE_H,
		TYPE_I,
		TYPE_J,
		TYPE_K,
		TYPE_L,
		TYPE_M,
		TYPE_N
	}

	public const string SPRITE_PREFIX = "ScrollMenuOptionPanel_";

	public tk2dSlicedSprite panel_Sprite;
	public GameObject cardIconContainer;
	public GameObject cardIconsContainer;
	public tk2dSprite cardIconBorder;

	public int MAX_WIDTH = 5;
	public int iconSize = 110;
	public int ICON_OBJECT_PADDING = 10;

	PanelType _panelType = PanelType.TYPE_A;
	GameObject _icon;

	public PanelType panelType {
		get { return _panelType; }
		set {
			_panelType = value;
			if (panel_Sprite != null) {
				panel_Sprite.SetSprite(SPRITE_PREFIX + value.ToString().Substring("TYPE_".Length));
			}
		}
	}

	/// <summary>Puts the icon in the container (in place of the one there), at its origin, unit scale; the border shows.</summary>
	public void SetIcon(GameObject iconObject) {
		if (_icon != null && _icon != iconObject) {
			Destroy(_icon);
		}
		_icon = iconObject;
		if (iconObject == null) {
			return;
		}
		Transform parent = cardIconContainer != null ? cardIconContainer.transform : transform;
		iconObject.transform.parent = parent;
		iconObject.transform.localPosition = Vector3.zero;
		iconObject.transform.localScale = Vector3.one;
		if (cardIconBorder != null) {
			cardIconBorder.gameObject.SetActive(true);
		}
	}

	/// <summary>Lays the icons out in rows of MAX_WIDTH from the container's upper-left corner.</summary>
	public void SetMultipleIcons(List<CardIcon> icons) {
		if (icons == null) {
			return;
		}
		Transform parent = cardIconsContainer != null ? cardIconsContainer.transform : transform;
		int perRow = Mathf.Max(1, MAX_WIDTH);
		float step = iconSize + ICON_OBJECT_PADDING;
		for (int i = 0; i < icons.Count; i++) {
			if (icons[i] == null) {
				continue;
			}
			Transform t = icons[i].transform;
			t.parent = parent;
			t.localPosition = new Vector3((i % perRow) * step, -(i / perRow) * step, 0f);
		}
		if (cardIconBorder != null) {
			cardIconBorder.gameObject.SetActive(false);
		}
	}
}
