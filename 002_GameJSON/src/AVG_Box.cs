/*
 * Lays out and animates one dialogue box from an AVG_Data entry. Setup first returns any icon from
 * the previous entry, then places the name text, message text, a side decoration and either a
 * pooled card icon or a created menu icon, based on the entry's icon id and side. Each layout also
 * picks which of three black overlay sprites Blacken(true) will later show. FadeIn tweens every
 * part's alpha from 0 to 1, MoveTo slides the box in local space, and FadeOut stops tweens and
 * destroys the box's game object.
 */
using UnityEngine;
using TOS;

public class AVG_Box : iMonoBehaviour {

	/// <summary>
	/// Offsets in the box's local space. The _WITH_ICON variants move text right of a left-side
	/// icon, and the _R variants put the name and icon at the right edge.
	/// </summary>
	private static readonly Vector3 NAME_POS = new Vector3(30, -25, -10);
	private static readonly Vector3 NAME_POS_WITH_ICON_L = new Vector3(115, -25, -10);
	private static readonly Vector3 NAME_POS_WITH_ICON_R = new Vector3(440, -25, -10);
	private static readonly Vector3 MSG_POS = new Vector3(30, -10, -10);
	private static readonly Vector3 MSG_POS_WITH_ICON = new Vector3(115, -10, -10);
	private static readonly Vector3 ICON_POS_L = new Vector3(-5, 10, -20);
	private static readonly Vector3 ICON_POS_R = new Vector3(460, 10, -20);
	private static readonly Vector3 DECORATION_L = new Vector3(100, -10, 5); 
	private static readonly Vector3 DECORATION_R = new Vector3(0, -10, 5); 

	/// <summary>
	/// Message wrap widths. When an icon occupies either side, the text is 105 units narrower.
	/// </summary>
	private static readonly float LINE_LEN = 515.0f;
	private static readonly float LINE_LEN_WITH_ICON = 410.0f;

	/// <summary>
	/// Durations in seconds, passed as iTween "time" values.
	/// </summary>
	private readonly float FADE_LASTING = 0.5f;
	private readonly float MOVE_LASTING = 0.3f;

	public AVG_Data data;

	public tk2dSprite top_bg;
	public TextContent name_TC;
	public tk2dSlicedSprite bottom_bg;
	public TextContent msg_TC;
	public Transform iconRoot;
	public tk2dSprite decoration;
	/// <summary>
	/// Setup fills at most one of these. Positive ids use a cached card icon, and other ids except
	/// ICONTYPE_NONE use a created menu icon.
	/// </summary>
	private GridViewDataCardIcon icon;
	private MenuIcon menuIcon;

	// Background
	public tk2dSlicedSprite blackLayer_NoIcon;
	public tk2dSlicedSprite blackLayer_L;
	public tk2dSlicedSprite blackLayer_R;
	/// <summary>
	/// Chosen by _Setup to match the layout. Blacken(true) reads it, so Setup must run before it.
	/// </summary>
	public tk2dSlicedSprite currentBlackLayer;

	/// <summary>
	/// ResetComponents runs first so a card icon from the previous entry goes back to the cache
	/// before a new one is taken.
	/// </summary>
	public void Setup(AVG_Data in_data) {
		data = in_data;
		ResetComponents();
		_Setup(data.iconID, data.iconLR, data.name, data.text);
	}

	private void _Setup(int iconID, AVG_Data.Direction iconLR, string name, string msg) {
		// Hides all three overlays, because the overlay chosen for the new layout may differ from
		// the old one.
		Blacken(false);
		// Positive ids are card ids. Negative ids are special icon constants from AVG_Data.
		if (iconID != AVG_Data.ICONTYPE_NONE) {
			if (iconID > 0) {
				if (icon == null) {
					icon = ResourcesManager.CachedCardIconManager.GetIcon(iconRoot);
				}
				icon.Init(new DataCardIcon(iconID, false));
				// Clears handlers and turns off input, hover and blocking, so the icon only
				// displays.
				icon.cardIcon.CleanEvents();
				icon.CleanEvents();
				icon.enable = false;
				icon.passThrough = true;
				icon.enableHover = false;
			} else {
				// Negative ids with no mapping below, such as ICONTYPE_SYSTEM or ICONTYPE_PLAYER,
				// keep IconType.NONE and are still passed to MenuIcon.Create.
				MenuIcon.IconType iconType = MenuIcon.IconType.NONE;
				if (iconID == AVG_Data.ICONTYPE_ANONYMOUS) {
					iconType = MenuIcon.IconType.AVG_ANONYMOUS;
				} else if (iconID == AVG_Data.ICONTYPE_UNKNOWN_CLOSED) {
					iconType = MenuIcon.IconType.INVENTORY_UNKNOWN;
				} else if (iconID == AVG_Data.ICONTYPE_APP) {
					iconType = MenuIcon.IconType.OT_APP_ICON;
				} else if (iconID == AVG_Data.ICONTYPE_SCRIPT_PLAYER) {
					iconType = MenuIcon.IconType.SCRIPT_PLAYER;
				} else if (iconID == AVG_Data.ICONTYPE_UNKNOWN_DARK) {
					iconType = MenuIcon.IconType.UNKNOWN_DARK;
				} else if (iconID == AVG_Data.ICONTYPE_UNKNOWN_WHITE) {
					iconType = MenuIcon.IconType.UNKNOWN_WHITE;
				}

				menuIcon = MenuIcon.Create(iconType, iconRoot);
				menuIcon.CleanTap();
			}

			decoration.GetComponent<Renderer>().enabled = true;

			// Left layout: name and message start at x 115 after the icon, and the decoration sits
			// unflipped at x 100.
			if (iconLR == AVG_Data.Direction.LEFT) {
				name_TC.Text = name;
				name_TC.transform.localPosition = NAME_POS_WITH_ICON_L;
				name_TC.textmesh.anchor = TextAnchor.MiddleLeft;
				msg_TC.lineLength = LINE_LEN_WITH_ICON;
				msg_TC.Text = msg;
				msg_TC.transform.localPosition = MSG_POS_WITH_ICON;
 
				decoration.transform.localPosition = DECORATION_L;
				decoration.scale = new Vector3(1, 1, 1);

				iconRoot.localPosition = ICON_POS_L;
				currentBlackLayer = blackLayer_L;
			} else {
				name_TC.Text = name;
				name_TC.transform.localPosition = NAME_POS_WITH_ICON_R;
				name_TC.textmesh.anchor = TextAnchor.MiddleRight;
				msg_TC.lineLength = LINE_LEN_WITH_ICON;
				msg_TC.Text = msg;
				msg_TC.transform.localPosition = MSG_POS;

				decoration.transform.localPosition = DECORATION_R;
				decoration.scale = new Vector3(-1, 1, 1);

				iconRoot.localPosition = ICON_POS_R;
				currentBlackLayer = blackLayer_R;
			}

		} else {

			// No icon: the decoration is hidden and the message gets the full 515 width.
			decoration.GetComponent<Renderer>().enabled = false;

			name_TC.Text = name;
			name_TC.transform.localPosition = NAME_POS;
			name_TC.textmesh.anchor = TextAnchor.MiddleLeft;
			msg_TC.lineLength = LINE_LEN;
			msg_TC.Text = msg;
			msg_TC.transform.localPosition = MSG_POS;

			currentBlackLayer = blackLayer_NoIcon;
		}


		// These sizes are applied on every setup whatever the layout, and both side overlays share
		// one size.
		bottom_bg.dimensions = new Vector2(555, 130); 
		blackLayer_NoIcon.dimensions = new Vector2(560, 170);
		blackLayer_L.dimensions = new Vector2(282.5f, 92.5f);
		blackLayer_R.dimensions = new Vector2(282.5f, 92.5f);

		msg_TC.textmesh.lineSpacing = 0.9f;
	}

	public void ResetComponents() {
		if (icon != null) {
			ResourcesManager.CachedCardIconManager.ReleaseIcon(icon);
			icon = null;
		}
		if (menuIcon != null) {
			Destroy(menuIcon.gameObject);
		}
	}

	/// <summary>
	/// false hides all three overlays. true shows only the overlay from the last setup and leaves
	/// the others as they are.
	/// </summary>
	public void Blacken(bool isBlacken) {
		
		if (!isBlacken) {
			blackLayer_NoIcon.GetComponent<Renderer>().enabled = false;
			blackLayer_L.GetComponent<Renderer>().enabled = false;
			blackLayer_R.GetComponent<Renderer>().enabled = false;
		} else {
			currentBlackLayer.GetComponent<Renderer>().enabled = true;
		}
	}

	/// <summary>
	/// Every part starts fully transparent before the tween's first update sets its alpha.
	/// </summary>
	public void FadeIn() {
		top_bg.color = new Color(1, 1, 1, 0);
		bottom_bg.color = new Color(1, 1, 1, 0);	
		decoration.color = new Color(1, 1, 1, 0);	

		if(icon != null) {
			icon.SetColor(new Color(1, 1, 1, 0));
		}
		if (menuIcon != null) {
			menuIcon.texture_Sprite.color = new Color(1, 1, 1, 0);
		}
		name_TC.textmesh.color = new Color(1, 1, 1, 0);
		msg_TC.textmesh.color = new Color(1, 1, 1, 0);

		// iTween.Stop ends every tween on this object, a MoveTo in progress included, before the
		// 0.5 s alpha tween starts.
		iTween.Stop (gameObject);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0.0f,
			"to", 1.0f,
			"time", FADE_LASTING,
			"delay", 0f,
			"onupdate", (System.Action<object>)( (newVal) => {
			    // Each update writes the same alpha to every part. icon and menuIcon are checked
			    // again because either may be absent.
			    top_bg.color = new Color(1, 1, 1, (float)newVal);
			    bottom_bg.color = new Color(1, 1, 1, (float)newVal);
				decoration.color = new Color(1, 1, 1, (float)newVal);	
				if(icon != null) {
					icon.SetColor(new Color(1, 1, 1, (float)newVal));
				}
				if (menuIcon != null) {
					menuIcon.texture_Sprite.color = new Color(1, 1, 1, (float)newVal);
				}
				name_TC.textmesh.color = new Color(1, 1, 1, (float)newVal);
				msg_TC.textmesh.color = new Color(1, 1, 1, (float)newVal);
			})
		));
	}

	/// <summary>
	/// No fade runs here: tweens stop and the box's game object is destroyed at once.
	/// </summary>
	public void FadeOut() {
		iTween.Stop (gameObject);
		UnityEngine.Object.Destroy(gameObject);
	} 

	/// <summary>
	/// Tweens the box to newPos in its parent's local space over 0.3 s.
	/// </summary>
	public void MoveTo(Vector3 newPos) {
		iTween.MoveTo (gameObject, iTween.Hash(
			"position", newPos,
			"islocal", true,
			"time", MOVE_LASTING
		));
	}
}
