using UnityEngine;

/// <summary>
/// Shakes its object (a treasure box, a coin) by turning it a little back and forth: Vibrate sets the shake
/// (phase speed in degrees per period, duration, period, largest turn in degrees), StartAnim starts it; while
/// it runs, type is VIBRATE, and it is NONE again (the object turned back) when the time is over.
/// </summary>
public class MiniGameMoney_Animation : MonoBehaviour {

	public enum Type {
		NONE,
		VIBRATE
	}

	public Type type = Type.NONE;

	float _speed = 180f;
	float _duration = 1f;
	float _period = 0.1f;
	float _amplitude = 5f;
	float _elapsed;
	Vector3 _baseEuler;

	public void Vibrate(float speed, float duration, float period, float amplitude) {
		_speed = speed;
		_duration = duration;
		_period = period > 0f ? period : 0.1f;
		_amplitude = amplitude;
	}

	public void StartAnim() {
		if (type == Type.NONE) {
			_baseEuler = transform.localEulerAngles;
		}
		_elapsed = 0f;
		type = Type.VIBRATE;
	}

	public void StopAnim() {
		if (type != Type.NONE) {
			transform.localEulerAngles = _baseEuler;
		}
		type = Type.NONE;
	}

	void Update() {
		if (type != Type.VIBRATE) {
			return;
		}
		_elapsed += Time.deltaTime;
		if (_elapsed >= _duration) {
			StopAnim();
			return;
		}
		float angle = _amplitude * Mathf.Sin(_elapsed * _speed * Mathf.Deg2Rad / _period);
		transform.localEulerAngles = new Vector3(_baseEuler.x, _baseEuler.y, _baseEuler.z + angle);
	}
}
