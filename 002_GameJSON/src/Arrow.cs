using UnityEngine;

/// <summary>
/// The tutorial's pointing arrow. Create makes one (from the Tutorial_Arrow_Prefab, or a bare sprite when the
/// prefab is missing) at a world position, turned to point in a direction; length (in gems, 0 for a plain
/// arrow) stretches its body along that direction. PlayAnimation / PlaySmallAnimation make it bob along the
/// direction it points (the small one half as far), Flash makes it blink, Kill removes it. The views keep the
/// current ones in instance and instance2.
/// </summary>
public class Arrow : MonoBehaviour {

	public enum direction {
		UP,
		DOWN,
		LEFT,
		RIGHT
	}

	public static Arrow instance;
	public static Arrow instance2;

	public const float BOB_DISTANCE = 20f;
	public const float BOB_SPEED = 6f;
	public const float FLASH_SPEED = 8f;

	public tk2dSprite sprite;

	public direction pointTo = direction.UP;
	public int length;

	bool _bobbing;
	float _bobDistance;
	bool _flashing;
	float _startTime;
	Vector3 _lastOffset;

	/// <summary>The unit step in the direction the arrow points.</summary>
	public static Vector3 ToVector(direction d) {
		switch (d) {
			case direction.DOWN: return new Vector3(0f, -1f, 0f);
			case direction.LEFT: return new Vector3(-1f, 0f, 0f);
			case direction.RIGHT: return new Vector3(1f, 0f, 0f);
			default: return new Vector3(0f, 1f, 0f);
		}
	}

	/// <summary>Rotation about z that turns an upward-drawn arrow to the direction.</summary>
	public static float ToAngle(direction d) {
		switch (d) {
			case direction.DOWN: return 180f;
			case direction.LEFT: return 90f;
			case direction.RIGHT: return -90f;
			default: return 0f;
		}
	}

	public static Arrow Create(Vector3 position, direction d = direction.DOWN, int length = 0) {
		Arrow arrow = ResourcesManager.PrefabLoader.Load<Arrow>(ResourcesManager.PrefabLoader.ID.Tutorial_Arrow_Prefab);
		if (arrow == null) {
			GameObject go = new GameObject("Tutorial_Arrow");
			arrow = go.AddComponent<Arrow>();
			GameObject body = new GameObject("Sprite");
			body.transform.parent = go.transform;
			body.transform.localPosition = Vector3.zero;
			arrow.sprite = body.AddComponent<tk2dSprite>();
		}
		if (arrow.sprite == null) {
			arrow.sprite = arrow.GetComponentInChildren<tk2dSprite>();
		}
		arrow.transform.position = position;
		arrow.Point(d, length);
		return arrow;
	}

	/// <summary>Turns the arrow to d; the body (the sprite, when it is a child) is stretched to length gems.</summary>
	public void Point(direction d, int len) {
		pointTo = d;
		length = len;
		transform.localEulerAngles = new Vector3(0f, 0f, ToAngle(d));
		if (sprite != null && sprite.transform != transform) {
			Vector3 s = sprite.transform.localScale;
			sprite.transform.localScale = new Vector3(s.x, Mathf.Max(1, len), s.z);
		}
	}

	public void PlayAnimation() {
		StartBob(BOB_DISTANCE);
	}

	public void PlaySmallAnimation() {
		StartBob(BOB_DISTANCE / 2f);
	}

	void StartBob(float distance) {
		RemoveOffset();
		_bobbing = true;
		_bobDistance = distance;
		_startTime = Time.time;
	}

	/// <summary>Blinks the arrow (its sprite's alpha goes up and down) until it is killed.</summary>
	public void Flash() {
		_flashing = true;
		_startTime = Time.time;
	}

	public void Kill() {
		_bobbing = false;
		_flashing = false;
		if (instance == this) {
			instance = null;
		}
		if (instance2 == this) {
			instance2 = null;
		}
		Destroy(gameObject);
	}

	void RemoveOffset() {
		if (_lastOffset != Vector3.zero) {
			transform.localPosition -= _lastOffset;
			_lastOffset = Vector3.zero;
		}
	}

	void Update() {
		float t = Time.time - _startTime;
		if (_bobbing) {
			// Moves back along the pointing direction and forward to the spot, so the tip taps the target.
			Vector3 dir = ToVector(pointTo);
			Vector3 offset = -dir * _bobDistance * (0.5f + 0.5f * Mathf.Sin(t * BOB_SPEED)) * transform.localScale.y;
			transform.localPosition += offset - _lastOffset;
			_lastOffset = offset;
		}
		if (_flashing && sprite != null) {
			Color c = sprite.color;
			c.a = 0.5f + 0.5f * Mathf.Cos(t * FLASH_SPEED);
			sprite.color = c;
		}
	}
}
