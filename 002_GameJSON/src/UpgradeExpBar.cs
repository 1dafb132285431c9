using UnityEngine;

/// <summary>
/// The exp bar of the upgrade information: set up under a holder with the bar's size and the inner rectangle
/// the fill may take (both in pixels); SetExp shows the exp of the current level as the filled part and what
/// the upgrade adds after it (to the end of the bar when the card goes up a level).
/// </summary>
public class UpgradeExpBar : MonoBehaviour {

	public tk2dSlicedSprite border_Sprite;
	public tk2dSlicedSprite current_Sprite;
	public tk2dSlicedSprite add_Sprite;

	Rect _inner = new Rect(0, 0, 100, 10);
	float _current;
	float _next;
	bool _levelUp;

	public void Setup(Transform parent, Rect inner, Vector2 size) {
		if (parent != null) {
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
		}
		_inner = inner;
		if (border_Sprite != null) {
			border_Sprite.dimensions = size;
		}
		Layout();
	}

	/// <summary>current and next are the parts (0..1) of their level; levelUp: next is on a later level.</summary>
	public void SetExp(float current, float next, bool levelUp) {
		_current = Mathf.Clamp01(current);
		_next = Mathf.Clamp01(next);
		_levelUp = levelUp;
		Layout();
	}

	/// <summary>Width (pixels) of the filled part and of the added part.</summary>
	public float currentWidth { get { return _inner.width * _current; } }

	public float addWidth {
		get {
			float end = _levelUp ? 1f : Mathf.Max(_next, _current);
			return _inner.width * (end - _current);
		}
	}

	void Layout() {
		if (current_Sprite != null) {
			current_Sprite.dimensions = new Vector2(currentWidth, _inner.height);
			current_Sprite.transform.localPosition = new Vector3(_inner.x, -_inner.y, -1f);
		}
		if (add_Sprite != null) {
			add_Sprite.dimensions = new Vector2(addWidth, _inner.height);
			add_Sprite.transform.localPosition = new Vector3(_inner.x + currentWidth, -_inner.y, -1f);
		}
	}
}
