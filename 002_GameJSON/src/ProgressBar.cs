using System;
using UnityEngine;

/// <summary>
/// A bar filled from the left to a percentage (0 to 100): the fill is the nine-slice sprite hp_9Sprtie,
/// stretched across the fill area. ChangeTo sets the fill at once, or slides it there over a time.
/// </summary>
public class ProgressBar : MonoBehaviour {

	public tk2dSlicedSprite hp_9Sprtie;

	private Rect _fillArea;
	private float _percent;
	private bool _isSetup;

	/// <summary>
	/// The fill area taken from the fill sprite as it stands: its position and its full size.
	/// </summary>
	public void Setup() {
		Vector3 p = hp_9Sprtie.transform.localPosition;
		Vector2 d = hp_9Sprtie.dimensions;
		_fillArea = new Rect(p.x, -p.y, d.x, d.y);
		_isSetup = true;
		_Apply(_percent);
	}

	/// <summary>
	/// Puts the bar in the container (its frame, of the given size, is the prefab's own art) with the fill area
	/// inside the frame: x, y from the frame's top left, then the full width and the height of the fill.
	/// </summary>
	public void Setup(Transform container, Rect fillArea, Vector2 size) {
		transform.parent = container;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		_fillArea = fillArea;
		hp_9Sprtie.transform.localPosition = new Vector3(fillArea.x, -fillArea.y, hp_9Sprtie.transform.localPosition.z);
		_isSetup = true;
		_Apply(_percent);
	}

	/// <summary>
	/// Fills to percent; animated, the fill slides there from where it is over time seconds.
	/// </summary>
	public void ChangeTo(float percent, bool animated = false, float time = 0f) {
		iTween.Stop(gameObject);
		if (!animated || time <= 0f) {
			_Apply(percent);
			return;
		}
		iTween.ValueTo(gameObject, iTween.Hash("from", _percent, "to", percent, "time", time, "easetype", iTween.EaseType.easeOutCubic,
			"onupdate", (Action<object>)((object value) => _Apply((float)value))));
	}

	/// <summary>
	/// The alpha of the fill.
	/// </summary>
	public void AlphaChange(float alpha) {
		Color c = hp_9Sprtie.color;
		hp_9Sprtie.color = new Color(c.r, c.g, c.b, alpha);
	}

	void _Apply(float percent) {
		_percent = Mathf.Clamp(percent, 0f, 100f);
		if (!_isSetup) {
			return;
		}
		hp_9Sprtie.dimensions = new Vector2(_fillArea.width * _percent / 100f, _fillArea.height);
	}
}
