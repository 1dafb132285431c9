using UnityEngine;

/// <summary>
/// A skill description in a box (the BoxCollider on its object is the visible area): the text (text_TC) is laid
/// out from the box's top; when it is taller than the box, dragging a finger on the box scrolls it (within the
/// text's height), and with autoScroll it rolls up by itself and starts over. Setup puts a new text in (and,
/// with resetPosition, back to the top).
/// </summary>
public class SkillDescriptionText : MonoBehaviour {

	public const float AUTO_SCROLL_SPEED = 20f;
	public const float AUTO_SCROLL_PAUSE = 2f;

	public TextContent text_TC;

	float _offset;
	float _topY;
	bool _autoScroll;
	float _pauseUntil;
	Button _dragArea;
	Vector2 _lastFinger;

	void Awake() {
		if (text_TC != null) {
			_topY = text_TC.transform.localPosition.y;
		}
		_dragArea = GetComponent<Button>();
		if (_dragArea != null) {
			_dragArea.onFingerDown = p => { _lastFinger = p; _pauseUntil = Time.time + AUTO_SCROLL_PAUSE; };
			_dragArea.onFingerMove = p => {
				ScrollTo(_offset + (p.y - _lastFinger.y));
				_lastFinger = p;
				_pauseUntil = Time.time + AUTO_SCROLL_PAUSE;
			};
		}
	}

	public void Setup(string text, bool resetPosition = true, bool autoScroll = false) {
		if (text_TC == null) {
			text_TC = GetComponentInChildren<TextContent>();
			if (text_TC == null) {
				return;
			}
			_topY = text_TC.transform.localPosition.y;
		}
		text_TC.Text = text ?? string.Empty;
		_autoScroll = autoScroll;
		_pauseUntil = Time.time + AUTO_SCROLL_PAUSE;
		if (resetPosition) {
			ScrollTo(0f);
		} else {
			ScrollTo(_offset);
		}
	}

	/// <summary>How far the text can move up: its height beyond the box.</summary>
	public float maxOffset {
		get {
			if (text_TC == null) {
				return 0f;
			}
			BoxCollider box = GetComponent<BoxCollider>();
			float visible = box != null ? Mathf.Abs(box.size.y) : 0f;
			return Mathf.Max(0f, text_TC.GetTextHeight() - visible);
		}
	}

	public void ScrollTo(float offset) {
		_offset = Mathf.Clamp(offset, 0f, maxOffset);
		if (text_TC != null) {
			Vector3 p = text_TC.transform.localPosition;
			text_TC.transform.localPosition = new Vector3(p.x, _topY + _offset, p.z);
		}
	}

	public void SetActive(bool active) {
		gameObject.SetActive(active);
	}

	void Update() {
		if (!_autoScroll || Time.time < _pauseUntil) {
			return;
		}
		float max = maxOffset;
		if (max <= 0f) {
			return;
		}
		if (_offset >= max) {
			_pauseUntil = Time.time + AUTO_SCROLL_PAUSE;
			ScrollTo(0f);
			return;
		}
		ScrollTo(_offset + AUTO_SCROLL_SPEED * Time.deltaTime);
	}
}
