/*
 * Blinks the laser end by toggling its active state every _blinkInterval seconds, and lets callers
 * set that interval and show or hide the particle system's object.
 */
using UnityEngine;


public class LaserEffect2 : MonoBehaviour {




	public Transform _laserPlane;
	public Transform _laserEnd;
	public ParticleSystem _particleSystem;

	float _timer;
	float _blinkInterval = 1.0f;



	public void SetLaserEndBlinkInterval(float value)
	{
		// Zero or negative intervals fall back to 1 second.
		if(value <= 0.0f)
			value = 1.0f;
		_blinkInterval = value;
	}

	public void SetParticleSystemActive(bool value)
	{
		if(_particleSystem != null)
			_particleSystem.gameObject.SetActive(value);
	}


	void Update()
	{
		_timer += Time.deltaTime;
		if(_timer > _blinkInterval)
		{
			// Resetting to 0 drops any time past the interval, so blinks drift slightly later than
			// exact multiples of it.
			_timer = 0;
			_laserEnd.gameObject.SetActive(!(_laserEnd.gameObject.activeSelf));
		}
	}
}
