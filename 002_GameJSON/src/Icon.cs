using UnityEngine;

/// <summary>
/// One icon of the shared icon sheet (sprite named by its IconIndex, e.g. "ICON077"), on its own object (the
/// Icon_Prefab, or a bare sprite). Create puts it under a parent with an anchor; SetIcon changes the picture
/// (NONE shows nothing); sizes: SetScale (times its base size), SetPresetScale (the sizes of the battle
/// screen's places), SetCameraScale (true: sized for the GUI camera, one design pixel a pixel; false: in its
/// parent's units); SetPosition in design pixels (x right, y up) or as a vector; SetVisibility shows or hides the
/// picture only, SetActive the whole object.
/// </summary>
public class Icon : MonoBehaviour {

	public const float DESIGN_ICON_SIZE = 128f;

	public tk2dSprite icon_Sprite;

	IconIndex _iconIndex = IconIndex.NONE;
	bool _cameraScale = true;
	float _scale = 1f;

	public IconIndex iconIndex {
		get { return _iconIndex; }
	}

	/// <summary>World size of one design pixel on the GUI camera (the screen's width is widthRatio pixels).</summary>
	public static float PixelSize {
		get {
			return GUILibObject.width > 0f ? GUILibObject.width / GUILibObject.widthRatio : 1f / 100f;
		}
	}

	public static Icon Create(Transform parent, IconIndex index, IconAnchor anchor) {
		Icon icon = ResourcesManager.PrefabLoader.Load<Icon>(ResourcesManager.PrefabLoader.ID.Icon_Prefab);
		if (icon == null) {
			GameObject go = new GameObject("Icon");
			icon = go.AddComponent<Icon>();
		}
		if (icon.icon_Sprite == null) {
			icon.icon_Sprite = icon.GetComponentInChildren<tk2dSprite>();
			if (icon.icon_Sprite == null) {
				GameObject body = new GameObject("Sprite");
				body.transform.parent = icon.transform;
				body.transform.localPosition = Vector3.zero;
				icon.icon_Sprite = body.AddComponent<tk2dSprite>();
			}
		}
		if (parent != null) {
			icon.transform.parent = parent;
			icon.transform.localPosition = Vector3.zero;
		}
		icon.SetAnchor(anchor);
		icon.SetIcon(index);
		icon.ApplyScale();
		return icon;
	}

	/// <summary>Moves the picture so that the anchor point of the icon is at the object's origin.</summary>
	void SetAnchor(IconAnchor anchor) {
		if (icon_Sprite == null || icon_Sprite.transform == transform) {
			return;
		}
		int a = (int)anchor;
		float half = DESIGN_ICON_SIZE / 2f;
		float x = (a % 3 == 0) ? half : (a % 3 == 2) ? -half : 0f;
		float y = (a / 3 == 0) ? -half : (a / 3 == 2) ? half : 0f;
		icon_Sprite.transform.localPosition = new Vector3(x, y, 0f);
	}

	public void SetIcon(IconIndex index) {
		_iconIndex = index;
		if (icon_Sprite == null) {
			return;
		}
		if (index == IconIndex.NONE) {
			icon_Sprite.gameObject.SetActive(false);
			return;
		}
		icon_Sprite.gameObject.SetActive(true);
		icon_Sprite.SetSprite(index.ToString());
	}

	void ApplyScale() {
		float s = _scale * (_cameraScale ? PixelSize : 1f);
		transform.localScale = new Vector3(s, s, 1f);
	}

	/// <summary>The icon's size, times its base size.</summary>
	public Icon SetScale(float scale) {
		_scale = scale;
		ApplyScale();
		return this;
	}

	public Icon SetCameraScale(bool useCameraScale) {
		_cameraScale = useCameraScale;
		ApplyScale();
		return this;
	}

	/// <summary>The sizes the battle screen uses for its places (UI corner, status rows, hints...).</summary>
	public static float PresetScale(IconPresetScaleType type) {
		switch (type) {
			case IconPresetScaleType.GAMEPLAY_UI_CORNER: return 0.3f;
			case IconPresetScaleType.GAMEPLAY_PLAYER_STATUS: return 0.35f;
			case IconPresetScaleType.GAMEPLAY_ENEMY_STATUS: return 0.3f;
			case IconPresetScaleType.GAMEPLAY_ENEMY_SKILL: return 0.4f;
			case IconPresetScaleType.GAMEPLAY_ATTACK_HINT: return 0.25f;
			case IconPresetScaleType.GAMEPLAY_BOSSDESCRIPION: return 0.5f;
			case IconPresetScaleType.GAMEPLAY_SMALLERBOSSDESCRIPTION: return 0.4f;
			case IconPresetScaleType.GAMEPLAY_LEVEL_LIMATED: return 0.35f;
			default: return 1f;
		}
	}

	public Icon SetPresetScale(IconPresetScaleType type) {
		return SetScale(PresetScale(type));
	}

	/// <summary>Position in design pixels (x right, y up) from the parent's origin (or the screen's upper-left without one), at depth z.</summary>
	public void SetPosition(int x, int y, float z) {
		float p = PixelSize;
		if (transform.parent == null) {
			transform.position = new Vector3(GUILibObject.left + x * p, GUILibObject.top + y * p, z);
		} else {
			transform.localPosition = new Vector3(x * p, y * p, z);
		}
	}

	/// <summary>The position as given: local to the parent when isLocal, else in the world.</summary>
	public void SetPosition(Vector3 position, bool isLocal) {
		if (isLocal) {
			transform.localPosition = position;
		} else {
			transform.position = position;
		}
	}

	/// <summary>Shows or hides the picture; the object stays as it is.</summary>
	public void SetVisibility(bool visible) {
		if (icon_Sprite != null) {
			Renderer r = icon_Sprite.GetComponent<Renderer>();
			if (r != null) {
				r.enabled = visible;
			} else {
				icon_Sprite.gameObject.SetActive(visible && _iconIndex != IconIndex.NONE);
			}
		}
	}

	public void SetActive(bool active) {
		gameObject.SetActive(active);
	}

	public bool IsActive() {
		return gameObject.activeSelf;
	}
}
