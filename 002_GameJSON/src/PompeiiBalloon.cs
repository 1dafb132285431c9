using UnityEngine;

/// <summary>
/// A balloon of the city terrain: StartEngine makes it rise at riseSpeed with a gentle sideways
/// drift, and it is removed after lifeTime seconds.
/// </summary>
public class PompeiiBalloon : MonoBehaviour
{
	public float riseSpeed = 1.5f;
	public float driftAmplitude = 0.5f;
	public float lifeTime = 15f;

	bool _running;
	float _time;
	Vector3 _start;

	public void StartEngine()
	{
		_running = true;
		_time = 0f;
		_start = transform.position;
	}

	void Update()
	{
		if (!_running) return;
		_time += Time.deltaTime;
		transform.position = _start + new Vector3(Mathf.Sin(_time) * driftAmplitude, _time * riseSpeed, 0f);
		if (_time >= lifeTime)
		{
			_running = false;
			Destroy(gameObject);
		}
	}
}
